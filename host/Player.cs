// The start: plays the part of the Unity player. It starts the game server stand-in, points the game at it, sets the
// paths, registers one scene builder per scene, loads the asked scene and then takes a player's touches and keys as
// typed commands (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Band;
using LarvaServer;
using MyConst;
using UnityEngine;

public static class Player
{
	public static GameServer Server;
	public static BandActivity Band;
	static GameObject pressed;

	public static int Main(string[] args)
	{
		// The first argument is the scene number, 0 by default. Any other text throws
		// FormatException.
		Boot(args.Length > 0 ? Convert.ToInt32(args[0]) : 0);
		Runtime.Frame(); // the scene's first frame (every Start) is shown before a touch or key reaches it
		string line;
		while (!Runtime.QuitRequested && (line = Console.ReadLine()) != null)
			Console.Write(Do(line));
		// Server is null when LARVA_SERVER was given, so nothing is stopped then.
		Server?.Stop();
		return 0;
	}

	/// <summary>A fresh player on a fresh server (or the one LARVA_SERVER names), in the given scene.</summary>
	public static void Boot(int scene, string dataPath = null, string persistentDataPath = null)
	{
		// All static state is reset here, so Boot can be called again in the same process and
		// start fresh.
		Runtime.Reset();
		Debug.Errors.Clear();
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; // the game's numbers are written with '.'
		Constants.My_ID = Constants.My_Name = Constants.My_Image_Url = Constants.reg_id = null; // what a run keeps there starts empty
		Constants.My_Friends.Clear();
		Constants.isNewbie = false;
		pressed = null;
		// One entry per song, 11 in all.
		Constants.Hardmode_Have_List = new int[11];
		// A server from an earlier Boot is stopped before it is replaced.
		Server?.Stop();
		Server = null;
		string url = Environment.GetEnvironmentVariable("LARVA_SERVER");
		if (string.IsNullOrEmpty(url))
		{
			Server = new GameServer();
			url = Server.Start();
			DateTime start = DateTime.Now;
			// The server's clock starts at boot and follows the game time. After "wait 60", the
			// server is 60 s later too.
			Server.Clock = () => start.AddSeconds(Time.time); // the game's time (wait) passes on the server too
		}
		Constants.Base_URL = url;
		Application.persistentDataPath = persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Larva");
		string data = Environment.GetEnvironmentVariable("LARVA_DATA");
		// The argument comes first, then LARVA_DATA, and only otherwise a copy of the assets.
		Application.dataPath = dataPath ?? (string.IsNullOrEmpty(data) ? CopyAssets() : data);
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "LarvaBeat"));
		Band = new BandActivity(Path.Combine(AppContext.BaseDirectory, "band.txt"), url + "larva3d/images/");
		// Seeds the server with the playing friends' logins and scores (stage 0, difficulty 0), so
		// the lobby's rankings have rows.
		foreach (var f in Band.Friends.Where(f => f.Score > 0)) // the Band friends who play the game have signed in on their phones
		{
			Post("login", "reg_id", f.Key, "user_name", f.Name, "photo_url", f.Picture, "registration_ids", "gcm-" + f.Key);
			Post("play_result", "member_id", f.Key, "stage_num", "0", "difficulty", "0", "score", f.Score.ToString(), "all_combo", "0", "all_perfect", "0");
		}
		Scenes.Register();
		if (scene > 0) SignIn();
		// The game scene (2) is never started directly. The lobby loads first, and EnterGame goes
		// on from there.
		Runtime.Start(scene == 2 ? 1 : scene);
		if (scene == 2) EnterGame();
	}

	/// <summary>A start at the game goes through the lobby, as the program does: once the lobby has loaded the member's
	/// larva and data into the Conduit, its song is played at the first difficulty (easy), the lobby's only way in.</summary>
	static void EnterGame()
	{
		Conduit c = null;
		// Waits at most 600 frames, searching the scene again each frame, until the lobby's
		// Conduit has both the larva and the finances loaded.
		for (int i = 0; i < 600 && (c == null || !c.isInit_Char || !c.isinit_finance); i++, Runtime.Frame())
			c = Runtime.SceneObjects.Select(o => o.GetComponent<Conduit>()).FirstOrDefault(x => x != null);
		if (c.dif == 0) c.dif = 1;
		Application.LoadLevel(2);
		Runtime.Frame();
	}

	/// <summary>The player's copy of the game's data (the editor saves charts there; the repository's stay as they are):
	/// a file of the game's is copied unless the copy is newer.</summary>
	static string CopyAssets()
	{
		// The build must stamp an AssemblyMetadata entry named "Assets". Without it, First throws
		// InvalidOperationException.
		string from = typeof(Player).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
			.Cast<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "Assets").Value;
		string to = Path.Combine(Application.persistentDataPath, "Assets");
		Directory.CreateDirectory(Path.Combine(to, "Resources"));
		// Only the files directly in Resources are copied, not its subfolders.
		foreach (string f in Directory.GetFiles(Path.Combine(from, "Resources")))
		{
			string copy = Path.Combine(to, "Resources", Path.GetFileName(f));
			// Copies when the copy is missing or older, so an edited copy newer than the source is
			// kept.
			if (!File.Exists(copy) || File.GetLastWriteTimeUtc(copy) < File.GetLastWriteTimeUtc(f)) File.Copy(f, copy, true);
		}
		return to;
	}

	static string Post(string page, params string[] fields)
	{
		var form = new WWWForm();
		for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
		return new WWW(Constants.Base_URL + "larva3d/" + page + ".php", form).text;
	}

	/// <summary>What the title scene leaves behind when a player starts past it: the Band manager and a signed-in member.</summary>
	static void SignIn()
	{
		Constants.My_ID = Band.Me.Key;
		Constants.My_Name = Band.Me.Name;
		Constants.My_Image_Url = Band.Me.Picture;
		Constants.reg_id = "gcm-" + Band.Me.Key;
		foreach (var f in Band.Friends) Constants.My_Friends.Add(new Constants.Band_User_Info(f.Key, f.Name, f.Picture));
		// Friend keys go to the server joined by '|'.
		Post("friend_insert", "member_id", Band.Me.Key, "friend_key", string.Join("|", Band.Friends.Select(f => f.Key)));
		// Only the exact answer "1#" marks a new member.
		Constants.isNewbie = Post("login", "reg_id", Band.Me.Key, "user_name", Band.Me.Name, "photo_url", Band.Me.Picture, "registration_ids", Constants.reg_id) == "1#";
		var bm = new GameObject("BandManager");
		bm.AddComponent<Band_Manager>()._Init();
		// The Band manager survives the scene load, as it would coming from the title.
		UnityEngine.Object.DontDestroyOnLoad(bm);
		Runtime.Frame(); // its start-up answers now, as on the title before signing in (not linked), so no title work reaches the scene
		Band.SignedIn = true;
	}

	/// <summary>One typed command; returns what it prints.</summary>
	public static string Do(string line)
	{
		// words; "quoted words" keep their spaces, and a command with one object takes the rest of the line
		string[] w = System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
		if (w.Length == 0) return "";
		// Only send and mouse keep separate words. For example, click Anchor/Shop Panel looks up
		// "Anchor/Shop Panel". Runs of spaces there become one.
		if (w.Length > 2 && w[0] != "send" && w[0] != "mouse") w = new[] { w[0], string.Join(" ", w.Skip(1)) };
		// Minimum words: mouse and send need 3, wait and key commands need 2, the rest need 1.
		if (w.Length < (w[0] == "mouse" || w[0] == "send" ? 3 : w[0] == "wait" || w[0].StartsWith("key") ? 2 : 1)) return w[0] + " needs more words\n";
		if ((w[0] == "wait" || w[0] == "mouse") && w.Skip(1).Take(2).Any(x => !float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out _))) return w[0] + " needs numbers\n";
		bool touch = w[0] == "click" || w[0] == "press" || w[0] == "release";
		GameObject go = w.Length > 1 && w[0] != "wait" && !w[0].StartsWith("key") && w[0] != "mouse" ? Find(w[1])
			: touch ? (w[0] == "release" ? pressed : UnderMouse()) : null; // with no object, a touch is where the mouse is
		if (go == null && (touch || w[0] == "send" || w[0] == "toggle" || w[0] == "show"))
			return "no object " + (w.Length > 1 ? w[1] : w[0] == "release" ? "pressed" : touch ? "under the mouse" : "given") + "\n";
		if (touch && !Touchable(go)) return go.name + " is not touchable\n";
		if (w[0].StartsWith("key") && Input.Key(w[1]) == KeyCode.None) return "no key " + w[1] + "\n";
		switch (w[0])
		{
			case "wait": Runtime.RunSeconds(Convert.ToSingle(w[1], CultureInfo.InvariantCulture)); return "";
			case "click":
				// Press down, press up, then click, in this order, as a real tap arrives.
				go.SendMessage("OnPress", true);
				go.SendMessage("OnPress", false);
				go.SendMessage("OnClick");
				break;
			case "press": pressed = go; go.SendMessage("OnPress", true); break;
			case "release": pressed = null; go.SendMessage("OnPress", false); break;
			case "send": if (!Send(go, w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null)) return "no method " + w[2] + "\n"; break;
			case "toggle": var t = go.GetComponent<UIToggle>(); if (t == null) return w[1] + " is not a toggle\n"; t.value = !t.value; break;
			// The key is held for exactly one frame, then a second frame runs after the release
			// below.
			case "key": Input.SetKey(Input.Key(w[1]), true); Runtime.Frame(); Input.SetKey(Input.Key(w[1]), false); break;
			case "keydown": Input.SetKey(Input.Key(w[1]), true); break;
			case "keyup": Input.SetKey(Input.Key(w[1]), false); break;
			case "mouse": Input.mousePosition = new Vector3(Convert.ToSingle(w[1], CultureInfo.InvariantCulture), Convert.ToSingle(w[2], CultureInfo.InvariantCulture), 0); break;
			// Show, wait, quit and unknown commands return before the frame below. Every other
			// command advances one frame.
			case "show": var sb = new StringBuilder(); Show(go, 0, sb); return sb.ToString();
			case "quit": Runtime.QuitRequested = true; return "";
			default: return "unknown command " + w[0] + "\n";
		}
		Runtime.Frame();
		return "";
	}

	/// <summary>An active object by name or path, else an inactive one.</summary>
	public static GameObject Find(string path)
	{
		var go = GameObject.Find(path);
		if (go != null) return go;
		// GameObject.Find skips inactive objects. The fallback matches the first path part by name
		// and finds the rest under it, inactive or not.
		string[] parts = path.Split(new[] { '/' }, 2);
		foreach (var o in Runtime.SceneObjects.Where(o => o.name == parts[0]))
		{
			if (parts.Length == 1) return o;
			var t = o.transform.Find(parts[1]);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static bool Touchable(GameObject go)
	{
		var c = go.collider;
		// An object with no collider still counts as touchable if it is active.
		return go.activeInHierarchy && (c == null || c.enabled);
	}

	/// <summary>The touchable box collider under the mouse, as NGUI's UICamera finds the touched object; of several, the
	/// one made last (drawn on top).</summary>
	static GameObject UnderMouse()
	{
		if (Camera.main == null) return null;
		Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Only x and y are tested against the box's half size around its centre, so depth is
		// ignored.
		return Runtime.SceneObjects.LastOrDefault(o =>
		{
			var c = o.GetComponent<BoxCollider>();
			if (c == null || !Touchable(o)) return false;
			Vector3 l = o.transform.InverseTransformPoint(p) - c.center;
			return Mathf.Abs(l.x) <= c.size.x / 2 && Mathf.Abs(l.y) <= c.size.y / 2;
		});
	}

	static bool Send(GameObject go, string method, string arg)
	{
		foreach (var mb in go.GetComponents<MonoBehaviour>())
		{
			// The first component with a method of that name and 0 or 1 parameters wins.
			var m = mb.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) continue;
			object[] a = null;
			if (arg != null)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				GameObject named = Find(arg);
				// A GameObject parameter gets Find(arg), which may be null. Any other type is
				// converted with the invariant culture and throws if the text does not fit.
				a = new[] { pt == typeof(GameObject) ? named : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture) };
			}
			object r = m.Invoke(mb, a);
			// A returned IEnumerator is started as a coroutine, so a coroutine handler actually
			// runs.
			if (r is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)r);
			return true;
		}
		return false;
	}

	static void Show(GameObject go, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(go.activeSelf ? "" : "(off) ").Append(go.name);
		foreach (var c in go.GetComponents<Component>())
		{
			var wd = c as UIWidget;
			if (wd != null && !wd.enabled) sb.Append(" [hidden]");
			if (c is UILabel) sb.Append(" \"").Append(((UILabel)c).text.Replace("\n", "\\n")).Append('"');
			// Fill is printed only when it is below 1.
			if (c is UISprite) sb.Append(" sprite=").Append(((UISprite)c).spriteName).Append(((UISprite)c).fillAmount < 1 ? " fill=" + ((UISprite)c).fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "");
			if (c is UITexture && ((UITexture)c).mainTexture != null) sb.Append(" texture=").Append(((UITexture)c).mainTexture.name);
			if (c is UIToggle) sb.Append(" value=").Append(((UIToggle)c).value);
			if (c is UIProgressBar) sb.Append(" value=").Append(((UIProgressBar)c).value.ToString("0.##", CultureInfo.InvariantCulture));
			if (c is Collider && !((Collider)c).enabled) sb.Append(" [untouchable]");
		}
		sb.Append('\n');
		// Children of an inactive object are not listed.
		if (go.activeSelf)
			foreach (Transform ch in go.transform) Show(ch.gameObject, depth + 1, sb);
	}
}
