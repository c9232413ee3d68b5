// Stand-in for the app's Android activity with the Band (Naver) sign-in plug-in, which Band_Manager reaches through
// AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").
// Each Call answers as the Java side does: by a message to a scene object, delivered on the next frame.
// The account and its friends come from band.txt beside this file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Band
{
	public class BandActivity : AndroidJavaObject
	{
		public class Account { public string Key, Name, Picture; public int Score; }

		public readonly Account Me;
		public readonly List<Account> Friends = new List<Account>();
		readonly List<string[]> outbox = new List<string[]>();
		public bool SignedIn;
		int page = 1;

		/// <summary>Reads the settings file and becomes the current activity; pictures are served under pictureBase.</summary>
		const string Key = "com.unity3d.player.UnityPlayer.currentActivity";

		public BandActivity(string settingsFile, string pictureBase)
		{
			foreach (string line in File.ReadAllLines(settingsFile).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
			{
				string[] f = line.Split(',');
				var a = new Account { Key = f[0], Name = f[1], Picture = pictureBase + f[2], Score = f.Length > 3 ? Convert.ToInt32(f[3]) : 0 };
				if (Me == null) Me = a; else Friends.Add(a);
			}
			object old;
			if (AndroidJavaClass.Statics.TryGetValue(Key, out old)) Runtime.LateFrame -= ((BandActivity)old).Deliver;
			AndroidJavaClass.Statics[Key] = this;
			Runtime.LateFrame += Deliver;
		}

		void Send(string obj, string method, string arg) { outbox.Add(new[] { obj, method, arg }); }

		void Deliver()
		{
			var now = outbox.ToArray();
			outbox.Clear();
			foreach (var m in now)
			{
				var go = GameObject.Find(m[0]);
				if (go != null) go.SendMessage(m[1], m[2]);
			}
		}

		string Invites()
		{
			return page + "|" + Friends.Count + "|" + string.Join("&", Friends.Select(f => f.Key + "," + f.Name + "," + f.Picture));
		}

		/// <summary>
		/// Method names not listed in the switch are silently ignored in this stub, and args are
		/// used without any signature check, unlike Unity's AndroidJavaObject.Call, which throws an
		/// AndroidJavaException when no Java method matches the name and arguments.
		/// </summary>
		public override void Call(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "Init_GCM": Send("BandManager", "Set_Reg_Id", "gcm-" + Me.Key); break;
				case "init_BandManager": Send("BandManager", "_Init_Complete", "ok"); break;
				case "Link_Check": Send("BandManager", "_Link_Check", SignedIn ? "linked" : "Fail"); break;
				case "band_Login": SignedIn = true; Send("BandManager", "_Login", "ok"); break;
				case "get_Pofile": Send("BandManager", "_My_Profile", SignedIn ? Me.Key + "|" + Me.Name + "|" + Me.Picture : "Fail"); break;
				case "Check_Cache_Data": Send("BandManager", "_Get_Rank_List", string.Concat(Friends.Select(f => "#" + f.Key + "," + f.Name + "," + f.Picture))); break;
				case "Get_Invite_list": page = 1; Send("Manager", "Invite_list_Set", Invites()); break;
				case "Get_Invite_list_Next": page++; Send("Manager", "Invite_list_Set", Invites()); break;
				case "Get_Invite_list_Prev": page = Convert.ToInt32(args[0]); Send("Manager", "Invite_list_Set", Invites()); break;
				case "Send_Invite_Message": Send("BandManager", "_Send_Invite_Message", Friends.Any(f => f.Key == (string)args[0]) ? "1" : "0"); break;
				case "band_Logout": SignedIn = false; Send("BandManager", "_Logout", "ok"); break;
				case "band_Disconnect": SignedIn = false; Send("BandManager", "_Disconnect", "ok"); break;
				case "Text_Copy": Console.WriteLine("copied: " + args[0]); break;
			}
		}
	}
}
