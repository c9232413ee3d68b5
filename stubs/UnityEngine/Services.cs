// Stand-in for Unity's services: game time in fixed frames, keys the host sets, the log, Application (paths the host
// sets, scene loading), Resources.Load from <dataPath>/Resources, Screen (960x540), WWW (real HTTP within the frame),
// WaitForSeconds, Cursor, Handheld, and the Android bridge whose activity is the Band stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static readonly float deltaTime = 1f / 60f;
		static int frames, levelFrame;
		public static float time { get { return frames * deltaTime; } }
		public static float timeSinceLevelLoad { get { return (frames - levelFrame) * deltaTime; } }
		/// <summary>
		/// Unity gives wall-clock time here, which keeps running during pauses and slow frames;
		/// this stub returns the same fixed-step game time as time, so it moves only when the host
		/// advances a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		internal static void Advance() { frames++; }
		internal static void Reset(float now) { frames = (int)Math.Round(now / deltaTime); levelFrame = frames; }
	}

	public enum KeyCode
	{
		None, A, E, I, O, P, Q, R, U, W, X, Z, Space, Escape, LeftShift, LeftArrow, RightArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static KeyCode Key(string name)
		{
			KeyCode k;
			if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name; // Unity's name of a number key: "1"
			// A name that matches no key gives None here, so the query is false; Unity throws an
			// exception for an unknown key name.
			return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
		}
		/// <summary>The host's part: a key goes down or up in this frame.</summary>
		public static void SetKey(KeyCode k, bool pressed)
		{
			if (pressed && held.Add(k)) down.Add(k);
			if (!pressed && held.Remove(k)) up.Add(k);
		}
		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Reset() { held.Clear(); EndFrame(); }
	}

	public static class Debug
	{
		/// <summary>Errors and exceptions logged since the start (the host and tests read them).</summary>
		public static readonly List<string> Errors = new List<string>();
		public static bool Quiet;
		public static void Log(object message) { if (!Quiet) Console.Error.WriteLine("log: " + message); }
		public static void LogWarning(object message) { if (!Quiet) Console.Error.WriteLine("warning: " + message); }
		public static void LogError(object message) { Errors.Add("" + message); Console.Error.WriteLine("error: " + message); }
		public static void LogException(Exception e) { LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}

	public class AsyncOperation { public bool isDone = true; }

	public static class Application
	{
		public static string dataPath = "";
		public static string persistentDataPath = "";
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) { Runtime.LoadLevel(index); }
		/// <summary>
		/// The level loads at once and the operation is already done; in Unity an async load
		/// finishes over later frames.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(int index) { Runtime.LoadLevel(index); return new AsyncOperation(); }
		public static void Quit() { Console.WriteLine("application quit"); Runtime.QuitRequested = true; }
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = new UTF8Encoding(false, false).GetString(File.ReadAllBytes(file)) };
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public struct Resolution { public int width, height; }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		public static int width = 960, height = 540;
		public static int sleepTimeout;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>A real HTTP request, done within the frame it is made in.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		public readonly string url;
		public string text = "";
		public string error;
		public byte[] bytes = new byte[0];
		public bool isDone = true;
		public WWW(string url) : this(url, null) { }
		/// <summary>
		/// The constructor blocks until the response arrives, so isDone is true on return; Unity's
		/// WWW works in the background and isDone starts false.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				var answer = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				bytes = answer.Content.ReadAsByteArrayAsync().Result;
				if (answer.IsSuccessStatusCode) text = Encoding.UTF8.GetString(bytes);
				else error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			}
			catch (Exception e) { error = (e.InnerException ?? e).Message; }
		}
		/// <summary>
		/// This gives a new 1x1 texture named after the url, whatever was downloaded; Unity builds
		/// the texture from the downloaded image bytes.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(1, 1) { name = url }; } }
	}

	public enum CursorMode { Auto, ForceSoftware }
	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
	}

	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("vibrate"); }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	/// <summary>A Java object; the Band stand-in's activity overrides Call.</summary>
	public class AndroidJavaObject
	{
		/// <summary>
		/// The body is empty unless a subclass overrides it; Unity calls the named Java method.
		/// </summary>
		public virtual void Call(string methodName, params object[] args) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>What the Java side's statics hold, by "class.field" (the Band stand-in puts its activity here).</summary>
		public static readonly Dictionary<string, object> Statics = new Dictionary<string, object>();
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		public T GetStatic<T>(string fieldName)
		{
			object v;
			return Statics.TryGetValue(className + "." + fieldName, out v) ? (T)v : default(T);
		}
	}
}
