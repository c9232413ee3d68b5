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
		string tmp = Path.Combine(Path.GetTempPath(), "larva-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(tmp);
		Debug.Quiet = true;
		Player.Boot(scene, dataPath, tmp);
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public static string Do(params string[] commands) { return string.Concat(commands.Select(Player.Do)); }

	public static string Show(string obj) { return Player.Do("show " + obj); }

	/// <summary>Asks the game server a question, as the game does.</summary>
	public static string Ask(string page, params string[] fields)
	{
		var form = new WWWForm();
		for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
		return new WWW(Constants.Base_URL + "larva3d/" + page + ".php", form).text;
	}
}
