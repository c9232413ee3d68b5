// Drives the host as a player would: typed commands, and the server's answers to check what it holds.
using System;
using System.IO;
using System.Linq;
using MyConst;
using UnityEngine;

static class Play
{
	/// <summary>A fresh player and server in the given scene; files the game writes go to a fresh folder.</summary>
	public static void Boot(int scene, string dataPath = null)
	{
		// A new folder per boot, so files one test writes never show up in the next.
		string tmp = Path.Combine(Path.GetTempPath(), "larva-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(tmp);
		Debug.Quiet = true;
		Player.Boot(scene, dataPath, tmp);
	}

	public const string Me = "band_me_01";

	/// <summary>The lobby for the signed-in member (started past the title); each seed (page, fields...) reaches the
	/// server as the member's (unless it names a member_id) before the lobby reads it.</summary>
	public static void Lobby(params string[][] seeds)
	{
		Boot(1);
		// s[0] names the page and the rest are name/value pairs. A seed with "member_id" anywhere
		// in it is sent as it stands; any other seed gets Play.Me's id put first.
		foreach (var s in seeds) Ask(s[0], (s.Contains("member_id") ? s.Skip(1) : new[] { "member_id", Me }.Concat(s.Skip(1))).ToArray());
		Do("wait 2");
	}

	/// <summary>Back in the lobby, as from a game's lobby button.</summary>
	public static void Revisit()
	{
		// Cleared before the load so the lobby opens with no window call left pending.
		Player.Find("Conduit").GetComponent<Conduit>().call = Constants.Call_Window.None;
		Application.LoadLevel(1);
		Do("wait 2");
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public static string Do(params string[] commands) { return string.Concat(commands.Select(Player.Do)); }

	public static string Show(string obj) { return Player.Do("show " + obj); }

	/// <summary>Asks the game server a question, as the game does.</summary>
	public static string Ask(string page, params string[] fields)
	{
		var form = new WWWForm();
		// Fields go in name/value pairs; an odd count throws on the last name.
		for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
		return new WWW(Constants.Base_URL + "larva3d/" + page + ".php", form).text;
	}
}
