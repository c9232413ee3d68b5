// Scene 1, the lobby (the member's data, larva switch, skills, enhance, combine, shop); art is blank.
// The skeleton made here (LobbyWindows.cs, called at the end, adds the other windows to it):
//   UI Root                 Camera (MainCamera), Camera_Eff (lm.Camera_Eff)
//   UI Root/Anchor          parent of every panel below and of the Server_Loading clones
//   Anchor/Upper            Panel.Upper: label_Gold, label_Candy, label_sausage, label_sausage_Time (Sausage_Timer),
//                           Gift_Manager (lm.Gift_Manager: ForeGround, Can_Open_Count, Less_Point; click → Gift_View),
//                           Btn_Gold / Btn_Candy / Btn_Sausage → Shop_Gold / Shop_Candy / Shop_Sausage
//   Anchor/Main_Lobby       Panel.Main_Lobby_panel: New_Post, New_Challenge, Icon_Equiped_skills/Slot_1..4/Icon,
//                           Rank_Friends (Panel.Rank_Grid_panel)/Grid, Rank_All/Grid/1..50 (Ranking_Data rows),
//                           Rank_Time (Rank_Timer), Button_Skill → Goto_Skill_Equip, Button_Shop → Shop_View, the larva clone
//   Anchor/Skill_Equip      Panel.Skill_Equip: My_info_Bg (larva info, Next_Char, Prev_Char, Btns/Equiped_skill_1..4,
//                           Btns/Sort_Level, Btns/Sort_Grade), Skill_Grid (Panel.Skill_Grid_panel)/Skills_Grid/0..99, Label
//   Anchor/...              Skill_Popup, Mat_Select_window (Mat_Panel/Sort, Mat_Skills/Grid/0..99), Smith_Info, Mix_Info,
//                           Re_Smith, Re_Mix, Success_Smith, Fail_Smith, Success_Mix, Shop_Panel (Button/Toggle_*, Lottery,
//                           Characters, Gold, Sausage, Candy), Re_Buy, Lottery_Popup, Gold_Lack, Cant_Popup (Label),
//                           News_Window, Package, Attend (1..7/Done, check), Loading_Panel (Progress),
//                           Option_Panel (only the 8 toggles of lm.option_toggles, which Awake reads: bgm_on ... profile_off)
//   Manager                 Lobby_manager, Reader, Writer, GoogleIABEventListener, AudioSource
//   BGM                     AudioSource
// Prefabs: Conduit (Conduit, My_Skill_Manager), Server_Loading (Progress), Ranking_Obj, Btn_Prefab, the 4 larvae (Sprite/LV).
using UnityEngine;
using MyConst;
using static Build;

static partial class Scenes
{
	static void Lobby()
	{
		// The lobby's UI tree, built in a fixed order. LobbyWindows runs last because it reads the
		// panels, the option toggles and the anchor made here.
		var root = Go("UI Root");
		var cam = Go("Camera", root);
		cam.tag = "MainCamera";
		// The MainCamera tag is what Camera.main matches, and Player.UnderMouse maps the mouse
		// through Camera.main.
		cam.AddComponent<Camera>().enabled = false;
		var anchor = Go("Anchor", root);
		// The manager sits outside UI Root. Every button here names it as the target of its
		// message.
		var manager = Go("Manager");
		var lm = manager.AddComponent<Lobby_manager>();
		manager.AddComponent<Reader>().isMobile = true;
		manager.AddComponent<Writer>().isMobile = true;
		manager.AddComponent<GoogleIABEventListener>();
		manager.AddComponent<AudioSource>();
		var bgm = Go("BGM").AddComponent<AudioSource>();
		bgm.clip = Clip("lobby_bgm", 90f);
		bgm.loop = true;
		lm.Camera_Eff = Go("Camera_Eff", root).AddComponent<ParticleSystem>();
		lm.Draw_Success = Clip("draw_success", 1f);
		lm.Draw_Failed = Clip("draw_failed", 1f);
		lm.Get_Items = Clip("get_items", 1f);
		// Each panel made below is stored in this table, and LobbyWindows reads several of them
		// back.
		var p = lm.Panel;

		// a window (hidden) with its buttons: name, then button / function pairs sent to the manager
		UIPanel Popup(string name, params string[] buttons)
		{
			// Buttons come in name and function pairs. An odd count throws at buttons[i + 1].
			var w = Panel(anchor, name, false);
			for (int i = 0; i < buttons.Length; i += 2) Button(w.gameObject, buttons[i], manager, buttons[i + 1]);
			return w;
		}
		// a skill's icon with its grade and phase marks (Set_Mat / Init_Mat)
		void Slot(UIPanel parent, string name)
		{
			// The three marks start hidden, so an empty slot shows nothing until a skill is set.
			foreach (string n in new[] { "Icon", "Grade", "Phase" }) Sprite(parent.gameObject, name + "/" + n).enabled = false;
		}
		// The two sort toggles share one group, so only one of them is on at a time. Grade sort
		// starts on. Each window gets its own group (1 for skills, 2 for materials) so their sorts
		// don't switch each other off. The shop uses group 3 and the options use 11 to 14.
		void Sorts(GameObject parent, int group)
		{
			foreach (string n in new[] { "Sort_Level", "Sort_Grade" })
			{
				var t = Button(parent, n, manager, "_Skills_Sort").AddComponent<UIToggle>();
				t.group = group;
				t.value = n == "Sort_Grade";
			}
		}

		// the upper bar: gold, candy, sausages and their recharge countdown, the gift-point gauge
		p.Upper = Panel(anchor, "Upper");
		var up = p.Upper.gameObject;
		lm.My_Golds = Label(up, "label_Gold", "0");
		lm.My_Candys = Label(up, "label_Candy", "0");
		lm.My_Sausages = Label(up, "label_sausage", "0/5");
		lm.Sausage_Timer = Label(up, "label_sausage_Time", "00:00");
		lm.Sausage_Timer.gameObject.AddComponent<Sausage_Timer>();
		Button(up, "Btn_Gold", manager, "Shop_Gold");
		Button(up, "Btn_Candy", manager, "Shop_Candy");
		Button(up, "Btn_Sausage", manager, "Shop_Sausage");
		var gift = Button(up, "Gift_Manager", manager, "Gift_View");
		lm.Gift_Manager = gift.AddComponent<Gift_Point_Manager>();
		lm.Gift_Manager.ForeGround = Sprite(gift, "ForeGround", "gift_gauge");
		lm.Gift_Manager.Can_Open_Count = Label(gift, "Can_Open_Count", "0");
		lm.Gift_Manager.Less_Point = Label(gift, "Less_Point", "0/100");
		// The shake is left off so it runs only when something enables it. It turns 10 degrees on
		// z over 0.3 s.
		var shake = gift.AddComponent<TweenRotation>();
		shake.to = new Vector3(0, 0, 10);
		shake.duration = 0.3f;
		shake.enabled = false;

		// the main lobby: new mail / challenge marks, equipped skill icons, the rankings, the ranking week countdown
		p.Main_Lobby_panel = Panel(anchor, "Main_Lobby");
		var main = p.Main_Lobby_panel.gameObject;
		Sprite(main, "New_Post", "new").enabled = false;
		Sprite(main, "New_Challenge", "new").enabled = false;
		for (int i = 1; i <= 4; i++) Sprite(main, "Icon_Equiped_skills/Slot_" + i + "/Icon");
		Button(main, "Button_Skill", manager, "Goto_Skill_Equip");
		Button(main, "Button_Shop", manager, "Shop_View");
		Label(main, "Rank_Time").gameObject.AddComponent<Rank_Timer>();
		// The row template. Its parts must all be added before the clones below are made, because
		// each clone copies the row as it stands.
		var row = Prefab(Go("Ranking_Obj"));
		var rd = row.AddComponent<Ranking_Data>();
		rd.Bg = Sprite(row, "Bg", "lobby_scroll");
		rd.Rank = Sprite(row, "Rank");
		rd.Rank_Label = Label(row, "Rank_Label");
		rd.Rank_Label.enabled = false;
		rd.Picture = Path(row, "Picture").AddComponent<DownloadTexture>();
		rd.Picture.gameObject.AddComponent<UITexture>();
		rd.Name = Label(row, "Name");
		rd.Score = Label(row, "Score");
		// The present button messages the row itself, not the manager, so Ranking_Data handles
		// Present_.
		rd.Present = Sprite(Button(row, "Btn_Present", row, "Present_"), "Present", "lobby_scroll_sausage_gift");
		lm.Ranking_Obj = row;
		p.Rank_Grid_panel = Panel(main, "Rank_Friends");
		Go("Grid", p.Rank_Grid_panel.gameObject).AddComponent<UIGrid>();
		var rankAll = Panel(main, "Rank_All");
		// The world ranking starts hidden, so the friends ranking is shown first.
		rankAll.enabled = false;
		var allGrid = Go("Grid", rankAll.gameObject);
		allGrid.AddComponent<UIGrid>();
		for (int i = 1; i <= 50; i++) // the world ranking fills these rows in order (the server answers 50 at most)
		{
			// Each row is named by its rank (1..50) so it can be found by number, and it stays off
			// until it is filled.
			var r = (GameObject)Object.Instantiate(row);
			r.name = i.ToString();
			r.transform.parent = allGrid.transform;
			r.SetActive(false);
		}
		// The index order is Yellow, Red, Brown, Black. Code that indexes Char_Objs relies on this
		// order.
		lm.Char_Objs = new GameObject[4];
		string[] larvae = { "Yellow", "Red", "Brown", "Black" };
		for (int i = 0; i < 4; i++)
		{
			lm.Char_Objs[i] = Prefab(Go("Larva_" + larvae[i]));
			Label(lm.Char_Objs[i], "Sprite/LV");
		}

		// the skill window: larva info and switch, equipped slots, the owned skills
		p.Skill_Equip = Panel(anchor, "Skill_Equip", false);
		var se = p.Skill_Equip.gameObject;
		var info = Go("My_info_Bg", se);
		lm.Char_Name_Sprite = Sprite(info, "Char_Name");
		lm.Char_Img_Sprite = Sprite(info, "Char_Img");
		lm.Char_LV = Label(info, "label_LV");
		lm.Char_SP = Label(info, "label_SP");
		lm.Char_Luck = Label(info, "label_Luck");
		lm.Char_Exp = Label(info, "label_Exp");
		lm.Char_Exp_Bar = Go("Exp_Bar", info).AddComponent<UIProgressBar>();
		lm.Not_Have_Char = Sprite(info, "Not_Have_Char", "not_have").gameObject;
		Button(info, "Next_Char", manager, "Next_Char_Btn");
		Button(info, "Prev_Char", manager, "Prev_Char_Btn");
		for (int i = 1; i <= 4; i++) Sprite(Button(info, "Btns/Equiped_skill_" + i, manager, "Goto_Skill_UnEquip_Popup"), "Icon");
		// Sort group 1 is kept apart from the material window's group 2.
		Sorts(Path(info, "Btns"), 1);
		Label(se, "Label", "0 개");
		Button(se, "Button_return", manager, "return_Skill_Equip");
		p.Skill_Grid_panel = Panel(se, "Skill_Grid");
		// The skill button template. It must be complete before Buttons clones it at 174 and 194.
		var btn = Prefab(Go("Btn_Prefab"));
		btn.AddComponent<Skill_Btn_info>();
		// The BoxCollider is what makes a button touchable, since Player.UnderMouse only looks at
		// box colliders.
		btn.AddComponent<BoxCollider>();
		// The function name is left unset here. Buttons sets it per grid, so one template serves
		// both the skill list and the material list.
		btn.AddComponent<UIButtonMessage>().target = manager;
		btn.AddComponent<UIButton>().tweenTarget = Sprite(btn, "Background", "skill_slot").gameObject;
		foreach (string n in new[] { "Icon", "Grade", "Phase" }) Sprite(btn, n);
		Sprite(btn, "IsEquip", "equip_mark").enabled = false;
		lm.Btn_Prefab = btn;
		// Clones are named 0..99 and start inactive.
		void Buttons(GameObject grid, string function) // the 100 buttons Set_Own_Skill_Btns looks up by number
		{
			grid.AddComponent<UIGrid>();
			for (int i = 0; i < 100; i++)
			{
				var b = (GameObject)Object.Instantiate(btn);
				b.name = i.ToString();
				b.transform.parent = grid.transform;
				b.GetComponent<UIButtonMessage>().functionName = function;
				b.SetActive(false);
			}
		}
		Buttons(Go("Skills_Grid", p.Skill_Grid_panel.gameObject), "Goto_Skill_Equip_Popup");

		// Equip and unequip send the same Set_Skill handler.
		p.Skill_Popup = Popup("Skill_Popup", "Button_equip", "Set_Skill", "Button_Unequip", "Set_Skill", "Button_close", "return_Skill_Popup");
		var sp = p.Skill_Popup.gameObject;
		Sprite(sp, "bg_skillequip");
		Sprite(sp, "bg_skillrelease_Ex");
		// The image button's sprites come from the lowercased name. For example, Button_strength
		// gives normal "button_strength" and disabled "button_strength_off". The target is the
		// sprite at the button's own path.
		foreach (var b in new[] { new[] { "Button_compositon", "Open_Mix" }, new[] { "Button_strength", "Open_Smith" } })
		{
			var ib = Button(sp, b[0], manager, b[1]).AddComponent<UIImageButton>();
			ib.normalSprite = b[0].ToLower();
			ib.disabledSprite = ib.normalSprite + "_off";
			ib.target = Sprite(sp, b[0], ib.normalSprite);
		}
		var skillName = Label(sp, "skill name").gameObject;
		foreach (string n in new[] { "grade", "open level", "score", "skill effect", "skill explain", "SP_Cost", "strength level" }) Label(skillName, n);
		Slot(p.Skill_Popup, "Target");

		// enhance (smith) and combine (mix): the material list and their windows
		p.Mat_Select_window = Panel(anchor, "Mat_Select_window", false);
		Sorts(Path(p.Mat_Select_window.gameObject, "Mat_Panel/Sort"), 2);
		Buttons(Path(p.Mat_Select_window.gameObject, "Mat_Skills/Grid"), "Select_Material");
		// Smith and Mix share their handlers, and so do Re_Smith and Re_Mix.
		p.Smith_Info = Popup("Smith_Info", "Button_ok", "Reconfirm", "Button_close", "Close_Mix");
		p.Mix_Info = Popup("Mix_Info", "Button_ok", "Reconfirm", "Button_close", "Close_Mix");
		p.Re_Smith = Popup("Re_Smith", "Button_yes", "Re_Ok", "Button_no", "Re_Cancle");
		p.Re_Mix = Popup("Re_Mix", "Button_yes", "Re_Ok", "Button_no", "Re_Cancle");
		foreach (var w in new[] { p.Smith_Info, p.Mix_Info, p.Re_Smith, p.Re_Mix }) { Slot(w, "Target"); Slot(w, "Material"); }
		Label(p.Smith_Info.gameObject, "Label_percent", "-");
		Label(p.Smith_Info.gameObject, "Label_gold");
		Label(p.Smith_Info.gameObject, "Label_point", "0");
		Label(p.Mix_Info.gameObject, "Label");
		Label(p.Re_Smith.gameObject, "Label_gold");
		p.Success_Smith = Popup("Success_Smith", "Button_ok", "Success_Close");
		// Each value gets a before and after pair, e.g. textbox_beforelevel and textbox_level.
		foreach (string n in new[] { "level", "score", "skillpoint" })
		{
			Label(p.Success_Smith.gameObject, "textbox_before" + n);
			Label(p.Success_Smith.gameObject, "textbox_" + n);
		}
		p.Fail_Smith = Popup("Fail_Smith", "Button_ok", "Fail_Close");
		Label(p.Fail_Smith.gameObject, "textbox_point");
		Label(p.Fail_Smith.gameObject, "textbox_combined");
		p.Success_Mix = Popup("Success_Mix", "Button_ok", "Success_Close");
		foreach (var w in new[] { p.Success_Smith, p.Fail_Smith, p.Success_Mix }) Slot(w, "Target");
		p.Cant_Popup = Popup("Cant_Popup", "Button_ok", "Cant_Popup_Ok");
		Label(p.Cant_Popup.gameObject, "Label");

		// the shop: tabs, one button per item (Buy_Info), the confirm, draw and gold-lack popups
		p.Shop_Panel = Popup("Shop_Panel", "Button_close", "Shop_Close");
		var shop = p.Shop_Panel.gameObject;
		foreach (var t in new[] { "Lottery", "Character", "Gold", "Sausage", "Candy" })
			Button(shop, "Button/Toggle_" + t.ToLower(), manager, "Shop_" + t).AddComponent<UIToggle>().group = 3;
		// Each shop_Kind value gets a button automatically. Its tab comes from the name: "Pick…"
		// goes to Lottery, "Char…" to Characters, and anything else to the part before '_'. So a
		// new kind's prefix must match an existing tab panel.
		foreach (Constants.shop_Kind k in System.Enum.GetValues(typeof(Constants.shop_Kind)))
		{
			string kind = k.ToString(), tab = kind.StartsWith("Pick") ? "Lottery" : kind.StartsWith("Char") ? "Characters" : kind.Split('_')[0];
			var item = Button(shop, tab + "/" + kind, manager, "Buy_");
			item.AddComponent<Buy_Info>().Kind = k;
			// Every tab panel starts hidden. The same parent may be switched off once per item.
			item.transform.parent.gameObject.SetActive(false);
			if (tab != "Characters") continue;
			Sprite(item, "Background", "candyicon");
			// Prices are in candy: Char_R 99, Char_BR 119, any other Char kind 149. Any other Char
			// kind is also stored as Shop_black.
			var price = Label(item, "Label", k == Constants.shop_Kind.Char_R ? "99" : k == Constants.shop_Kind.Char_BR ? "119" : "149");
			if (k == Constants.shop_Kind.Char_R) lm.Shop_red = price;
			else if (k == Constants.shop_Kind.Char_BR) lm.Shop_brown = price;
			else lm.Shop_black = price;
		}
		p.Re_Buy = Popup("Re_Buy", "Button_yes", "Re_Buy_Ok", "Button_no", "Re_Buy_Cancle");
		p.Lottery_Popup = Popup("Lottery_Popup", "Button_ok", "Lottery_Close");
		Slot(p.Lottery_Popup, "Target");
		// "Yes" on the gold-lack popup opens the shop.
		p.Gold_Lack = Popup("Gold_Lack", "Button_yes", "Shop_View", "Button_no", "Gold_Charge_Cancle");

		// the first visit: news → package → daily attendance
		p.News_Window = Panel(anchor, "News_Window");
		Button(p.News_Window.gameObject, "Button_close", manager, "news_close");
		p.Package = Popup("Package", "Button_buy", "Package_Buy", "Button_close", "Package_Close");
		p.Attend = Popup("Attend", "Button_close", "Attend_Close");
		for (int d = 1; d <= 7; d++)
		{
			Sprite(p.Attend.gameObject, d + "/Done").enabled = false;
			var check = Sprite(p.Attend.gameObject, d + "/check");
			check.enabled = false;
			// Each day's check mark starts at twice its size and stays off until its tween is
			// enabled.
			var pop = check.gameObject.AddComponent<TweenScale>();
			pop.from = new Vector3(2, 2, 1);
			pop.enabled = false;
		}
		p.Loading_Panel = Panel(anchor, "Loading_Panel", false);
		Sprite(p.Loading_Panel.gameObject, "Progress", "loading");

		p.Option_Panel = Panel(anchor, "Option_Panel", false);
		var ot = lm.option_toggles;
		UIToggle Toggle(string n, int group)
		{
			var t = Path(p.Option_Panel.gameObject, n).With<UIToggle>();
			t.group = group;
			return t;
		}
		// The names must stay word_on and word_off, because LobbyWindows builds each handler name
		// from them. Paired toggles share a group so only one of each pair is on.
		ot.bgm_on = Toggle("bgm_on", 11); ot.bgm_off = Toggle("bgm_off", 11);
		ot.push_on = Toggle("push_on", 12); ot.push_off = Toggle("push_off", 12);
		ot.vibe_on = Toggle("vibe_on", 13); ot.vibe_off = Toggle("vibe_off", 13);
		ot.profile_on = Toggle("profile_on", 14); ot.profile_off = Toggle("profile_off", 14);

		var loading = Prefab(Go("Server_Loading"));
		Sprite(loading, "Progress", "loading");
		lm.Conduit = Prefab(Go("Conduit"));
		lm.Conduit.AddComponent<Conduit>().Server_Loading = loading;
		lm.Conduit.AddComponent<My_Skill_Manager>();

		// This must stay last, since it reads p.Upper, p.Main_Lobby_panel, p.Option_Panel and
		// lm.option_toggles.
		LobbyWindows(lm);
	}
}
