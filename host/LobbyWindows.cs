// Scene 1, the lobby's other windows (music, challenges, mail, friends, invites, options, gifts, events): built into the lobby that LobbyScene.cs makes.
//   UI Root (2D)            Camera (Music_Select_Panel's), Music_Panel (Panel.Music_Panel): Rotate_panel/Musics/Music_1..11
//                           (Artist, Length, Name), Rotate_panel/Music_Select_Panel (drag), Select → Dif_Set,
//                           Button_challenge → Challenge, Button_back → return_Music_Select
//   Anchor/Dif_Set_panel    Song_Info (Artist, Length, Title), High_Score, dif_easy|normal|hard (bg_All_Combo, bg_All_Perfect,
//                           btn_*; click → dif_*), dif_hard/Isbuy → Hard_Buy, Stars, Button_ok → Select_Dif_, Button_back
//   Anchor/Item_Shop_panel  Item_1..6 and Draw_Item (Background, Sprite, Label) → Select_Item, Cur_Select_item (Explain,
//                           Name, Price), Button_buy → Item_Buy, Button_start → Goto_Game, Button_back
//   Anchor/...              Challenge_Popup, Challenge_panel (Challenge_Scroll/Challenge_Grid), Message_Panel
//                           (Message_Grid_Panel/Grid), Invite_Panel (Btn_Prev, Btn_Next, Page, gauge, textbox_count, Today,
//                           bg_invite/S_10..40, Invite_Grid/Grid/1..6), Invite_Popup, Event_Panel, Tutorial_Panel
//                           (Tutorial_Window: Page, Button_next, Button_prev), gift_Lottery, Common_YorN_Panel
//   Main_Lobby              Button_start, Button_post, Button_challenge, Tab_All, Tab_Friends, Button_invite, Button_option,
//                           Button_event, Button_tutorial
//   Option_Panel            the toggles wired to their handlers, textbox_usernumber, Copy, Notice, Cafe, Logout, Withdraw
// Prefabs: Challenge_Obj (Challenge_Result_Obj), Message_Obj (Message_Data).
using UnityEngine;
using MyConst;
using static Build;

static partial class Scenes
{
	static void LobbyWindows(Lobby_manager lm)
	{
		var p = lm.Panel;
		var manager = lm.gameObject;
		// The anchor is found as Upper's parent, so Upper must stay directly under Anchor.
		var anchor = p.Upper.transform.parent.gameObject;
		var main = p.Main_Lobby_panel.gameObject;
		// Its name is what Player's show prints as texture=default_user.
		lm.Default_User_Picture = new Texture2D(64, 64) { name = "default_user" };

		// Buttons come in name and function pairs. An odd count throws at buttons[i + 1].
		UIPanel Popup(string name, params string[] buttons) // a hidden window with buttons sent to the manager
		{
			var w = Panel(anchor, name, false);
			for (int i = 0; i < buttons.Length; i += 2) Button(w.gameObject, buttons[i], manager, buttons[i + 1]);
			return w;
		}
		DownloadTexture Picture(GameObject parent, string name)
		{
			var go = Path(parent, name);
			go.AddComponent<UITexture>();
			return go.AddComponent<DownloadTexture>();
		}
		// Name and handler pairs. Tab_All and Tab_Friends send handlers with the same names as the
		// buttons.
		string[] mainButtons = { "Button_start", "Set_Music_Select", "Button_post", "Message_View", "Button_challenge", "Challenge_View",
			"Tab_All", "Tab_All", "Tab_Friends", "Tab_Friends", "Button_invite", "Invite_window", "Button_option", "Option_VIew",
			"Button_event", "Event_Panel_View", "Button_tutorial", "Tutorial_View" };
		for (int i = 0; i < mainButtons.Length; i += 2) Button(main, mainButtons[i], manager, mainButtons[i + 1]);

		// the music panel (a drag turns Rotate_panel; its x picks the song, 1100 a song), difficulty, item shop
		var root2d = Go("UI Root (2D)");
		Go("Camera", root2d).AddComponent<Camera>().enabled = false;
		// The music panel hangs under UI Root (2D), not under Anchor, and starts hidden.
		p.Music_Panel = Panel(root2d, "Music_Panel", false);
		var music = p.Music_Panel.gameObject;
		// Artists[i] goes with Constants.int_to_Music_Name[i], and Music_1 is index 0. The 11
		// songs match the 11 entries of Constants.Hardmode_Have_List that Player.Boot makes.
		string[] artists = { "Larva", "F. Liszt", "W. A. Mozart", "N. Rimsky-Korsakov", "J. Pachelbel", "E. Allen", "L. v. Beethoven",
			"G. Bizet", "Traditional", "J. Brahms", "P. Tchaikovsky" };
		for (int i = 0; i < 11; i++)
		{
			var song = Path(music, "Rotate_panel/Musics/Music_" + (i + 1));
			Label(song, "Artist", artists[i]);
			Label(song, "Length");
			Label(song, "Name", Constants.int_to_Music_Name[i]);
		}
		var drag = Path(music, "Rotate_panel/Music_Select_Panel");
		// Without the collider, the drag area could not be touched.
		drag.AddComponent<BoxCollider>();
		drag.AddComponent<Music_Select_Panel>();
		Button(music, "Select", manager, "Dif_Set");
		Button(music, "Button_challenge", manager, "Challenge");
		Button(music, "Button_back", manager, "return_Music_Select");

		p.Dif_Set_panel = Popup("Dif_Set_panel", "Button_ok", "Select_Dif_", "Button_back", "return_Dif_Set");
		var dif = p.Dif_Set_panel.gameObject;
		var info = Sprite(dif, "Song_Info").gameObject;
		foreach (string n in new[] { "Artist", "Length", "Title" }) Label(info, n);
		lm.High_Score = Label(dif, "High_Score", "---,---,---");
		var focus = new UISprite[3];
		string[] difs = { "Easy", "Normal", "Hard" };
		for (int i = 0; i < 3; i++)
		{
			// The object name is lowercase and the handler is capitalised, e.g. dif_easy sends
			// dif_Easy.
			var d = Button(dif, "dif_" + difs[i].ToLower(), manager, "dif_" + difs[i]);
			Sprite(d, "bg_All_Combo");
			Sprite(d, "bg_All_Perfect");
			focus[i] = Sprite(d, "btn_" + difs[i].ToLower(), "slect_difficulty_focus");
			focus[i].enabled = false;
		}
		// Focus marks are stored in easy, normal, hard order.
		lm.btn_easy = focus[0]; lm.btn_normal = focus[1]; lm.btn_hard = focus[2];
		Button(dif, "dif_hard/Isbuy", manager, "Hard_Buy");
		Sprite(dif, "Stars", "star").enabled = false;

		p.Item_Shop_panel = Popup("Item_Shop_panel", "Button_buy", "Item_Buy", "Button_start", "Goto_Game", "Button_back", "return_Gold_Item_Shop");
		var shop = p.Item_Shop_panel.gameObject;
		// Seven buttons. i 0..5 gives Item_1..Item_6, and i = 6 gives Draw_Item with sprite
		// item_07.
		for (int i = 0; i <= 6; i++)
		{
			var item = Button(shop, i < 6 ? "Item_" + (i + 1) : "Draw_Item", manager, "Select_Item");
			Sprite(item, "Background", "skill_bg");
			Sprite(item, "Sprite", "item_" + (i + 1).ToString("00"));
			var count = Label(item, "Label", "0");
			// Only the six item counts go to lm.items. The draw item's label is not kept.
			if (i < 6) lm.items[i] = count;
		}
		lm.Cur_Select_item = Sprite(shop, "Cur_Select_item");
		foreach (string n in new[] { "Explain", "Name", "Price" }) Label(lm.Cur_Select_item.gameObject, n);

		// the challenge popup and the challenge results list
		p.Challenge_Popup = Popup("Challenge_Popup", "Button_ok", "Challenge_Popup_Close");
		Label(p.Challenge_Popup.gameObject, "Label");
		Label(p.Challenge_Popup.gameObject, "Challenge_Target");
		Picture(p.Challenge_Popup.gameObject, "Target_Picture");
		p.Challenge_panel = Popup("Challenge_panel", "Button_close", "Challenge_Close");
		Path(p.Challenge_panel.gameObject, "Challenge_Scroll/Challenge_Grid").AddComponent<UIGrid>();
		var result = Prefab(Go("Challenge_Obj"));
		var cr = result.AddComponent<Challenge_Result_Obj>();
		cr.Music_Name = Label(result, "Music_Name");
		cr.Challenge_Result = Label(result, "Challenge_Result");
		cr.Target_Username = Label(result, "Target_Username");
		cr.user_tex = Picture(result, "User_Picture");
		// The reward button messages the row itself, so Challenge_Result_Obj handles Get_Reward.
		var take = Button(result, "Button_reward", result, "Get_Reward");
		cr.btn_bg = Sprite(take, "Background", "reward");
		cr.reward = Label(take, "Label");
		lm.Challenge_Obj = result;

		// the mailbox
		p.Message_Panel = Popup("Message_Panel", "Button_close", "Message_Close");
		p.Message_Grid_Panel = Panel(p.Message_Panel.gameObject, "Message_Grid_Panel");
		Go("Grid", p.Message_Grid_Panel.gameObject).AddComponent<UIGrid>();
		var mail = Prefab(Go("Message_Obj"));
		var md = mail.AddComponent<Message_Data>();
		md.Sender = Label(mail, "Sender");
		md.dt = Picture(mail, "Picture");
		md.Lesstime = Label(mail, "Lesstime");
		md.gift_Count = Label(mail, "gift_Count");
		// Take goes to the mail row's own Message_Data.
		Button(mail, "button_take", mail, "Take");
		lm.Message_Obj = mail;

		// the invite window (6 Band friends a page) and its confirm popup
		p.Invite_Panel = Popup("Invite_Panel", "Btn_Prev", "Invite_Prev", "Btn_Next", "Invite_Next", "Button_close", "Invite_Close");
		var inv = p.Invite_Panel.gameObject;
		Path(inv, "Btn_Prev").AddComponent<UIButton>();
		Path(inv, "Btn_Next").AddComponent<UIButton>();
		lm.Invite_pages = Label(inv, "Page", "1/1");
		Sprite(inv, "gauge", "invite_gauge").fillAmount = 0;
		Label(inv, "textbox_count", "0");
		Label(inv, "Today", "0 명");
		// Four stamps, S_10 to S_40, hidden until earned.
		for (int s = 10; s <= 40; s += 10) Sprite(inv, "bg_invite/S_" + s, "invite_stamp").enabled = false;
		p.Invite_Grid = Panel(inv, "Invite_Grid");
		var rows = Go("Grid", p.Invite_Grid.gameObject);
		rows.AddComponent<UIGrid>();
		// Rows are named 1..6 so a page's friends can be placed by number. Each row's button
		// messages the row itself.
		for (int i = 1; i <= 6; i++)
		{
			var r = Go(i.ToString(), rows, false);
			r.AddComponent<Invite_data>();
			Label(r, "name");
			Picture(r, "bg_invite_picture");
			Button(r, "button_message", r, "invite_btn");
		}
		p.Invite_Popup = Popup("Invite_Popup", "Button_yes", "Send_Invite_Message", "Button_no", "Invite_popup_Close");
		Label(p.Invite_Popup.gameObject, "texbox_name");

		// the option window (the toggles LobbyScene makes get their handlers), log out and withdraw
		var opt = p.Option_Panel.gameObject;
		var ot = lm.option_toggles;
		foreach (var t in new[] { ot.bgm_on, ot.bgm_off, ot.push_on, ot.push_off, ot.vibe_on, ot.vibe_off, ot.profile_on, ot.profile_off })
		{
			// The handler comes from the toggle's name. For example, bgm_on gives Bgm_On and
			// push_off gives Push_Off. Vibe is spelt Vibe_on and Vibe_Off. A name without '_'
			// throws at w[1].
			string[] w = t.name.Split('_');
			string on = w[1] == "on" ? "On" : "Off";
			Button(opt, t.name, manager, w[0] == "vibe" ? (on == "On" ? "Vibe_on" : "Vibe_Off") : char.ToUpper(w[0][0]) + w[0].Substring(1) + "_" + on);
		}
		Label(opt, "textbox_usernumber");
		foreach (var b in new[] { new[] { "Button_copy", "Copy_My_Key" }, new[] { "Button_notice", "Web_Notice" }, new[] { "Button_cafe", "Web_Cafe" },
			new[] { "Button_logout", "Clicked_Logout" }, new[] { "Button_withdraw", "Clicked_Disconnect" }, new[] { "Button_close", "Option_Close" } })
			Button(opt, b[0], manager, b[1]);

		// gift box result, event, tutorial pages, the yes/no popup
		p.gift_Lottery = Popup("gift_Lottery", "Button_ok", "Gift_Close");
		Label(p.gift_Lottery.gameObject, "Label");
		p.Event_Panel = Popup("Event_Panel", "Button_close", "Event_Panel_Close");
		p.Tutorial_Panel = Popup("Tutorial_Panel", "Button_close", "Tutorial_Close");
		var tw = Go("Tutorial_Window", p.Tutorial_Panel.gameObject).AddComponent<Tutorial_Window>();
		tw.img = Sprite(tw.gameObject, "Page", "01page");
		// Page turns go to the Tutorial_Window component, not the manager.
		Button(tw.gameObject, "Button_next", tw.gameObject, "Next");
		Button(tw.gameObject, "Button_prev", tw.gameObject, "Prev");
		p.Common_YorN_Panel = Popup("Common_YorN_Panel", "button_yes", "", "Button_no", "YorN_popup_Cancle");
		Label(p.Common_YorN_Panel.gameObject, "Label");
	}
}
