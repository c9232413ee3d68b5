// Scene 2, the game: the larva, the note pools flying to the target, the judging colliders, the bomb bug, skills,
// effects, pause, result and level-up panels. The notes fly 10 units from the four create positions to the target in
// 3.5 s; the note's sphere (0.1) meets the inner collider (0.2) within 0.3 units of the target (Perfect, about
// +-0.1 s) and the target's sphere (0.5) within 0.6 units (Good, about +-0.2 s); the 20% overshoot leaves the target.
using UnityEngine;
using static Build;

static partial class Scenes
{
	static void Game()
	{
		// The manager's object, go, receives the message of every button in this scene and holds
		// two AudioSources: the first gets no clip here, and long_audio loops a 1 s "long" clip.
		var nm = Go("Note_Manager").AddComponent<Note_Manager>();
		var go = nm.gameObject;
		go.AddComponent<AudioSource>();
		nm.long_audio = go.AddComponent<AudioSource>();
		nm.long_audio.clip = Clip("long", 1f);
		nm.long_audio.loop = true;
		// Each name must be a public field of Note_Manager: GetField gives null for any other name
		// and SetValue on that null throws. Each field gets a 1 s clip named after it.
		foreach (string c in new[] { "All_Combo", "All_Perfect", "Get_Exp", "Get_Gold", "Failed" })
			typeof(Note_Manager).GetField(c).SetValue(nm, Clip(c, 1f));

		var cam = Go("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Animator>();
		cam.transform.position = new Vector3(0, 3, -8);

		// the four larvae (models), cloned as "Character" by Note_Manager
		GameObject Model(string name, string bone)
		{
			// Each model gets an Animator and stands at z -1 before it becomes a prefab. Path
			// creates the bone chain as empty objects; Yellow and Red share one chain, and Brown
			// and Black each have their own root bone.
			var m = Go(name);
			m.AddComponent<Animator>();
			Path(m, bone);
			m.transform.position = new Vector3(0, 0, -1);
			return Prefab(m);
		}
		nm.Yellow_model = Model("Yellow", "Root_01/Rotation_01/Bip01");
		nm.Red_model = Model("Red", "Root_01/Rotation_01/Bip01");
		nm.Brown_model = Model("Brown", "Bip01");
		nm.Black_model = Model("Black", "Bip001");

		var sound = Go("Sound_Manager");
		var bgm = sound.AddComponent<BGM_Manager>();
		// Every public AudioClip field of BGM_Manager gets a 30 s clip named after the field. This
		// loop must come before the next line, which reads Fighting_Larva and would otherwise
		// assign null.
		foreach (var f in typeof(BGM_Manager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(bgm, Clip(f.Name, 30f));
		sound.AddComponent<AudioSource>().clip = bgm.Fighting_Larva;
		nm.s_m = sound.AddComponent<Sound_Eff_manager>();

		// the target: outer sphere (Good), inner sphere (Perfect)
		var target = Go("Target_Pos");
		// Note_Target reaches the manager through this field. The 0.5 sphere on the target itself
		// is the outer, Good zone.
		target.AddComponent<Note_Target>().manager = nm;
		target.AddComponent<SphereCollider>().radius = 0.5f;
		// Both Path calls end at one Target child: the second call finds the object the first one
		// made.
		Path(target, "Target").AddComponent<MeshRenderer>();
		Path(target, "Target").AddComponent<LookAtTheCamera>();
		var inner = Path(target, "Inner_Collider");
		inner.AddComponent<Inner_Collider>();
		inner.AddComponent<SphereCollider>().radius = 0.2f;

		// The four create positions lie on a circle of radius 10 around the origin, where
		// Target_Pos stays, at -15, -5, 5 and 15 degrees from +z. For i 0 the point is about
		// (-2.59, 0, 9.66). CreatePos is filled by index, so Note_Manager must already hold an
		// array of at least four.
		for (int i = 0; i < 4; i++)
		{
			double a = (-15 + 10 * i) * System.Math.PI / 180;
			nm.CreatePos[i] = Go("Create_Pos_" + (i + 1));
			nm.CreatePos[i].transform.position = new Vector3(10f * (float)System.Math.Sin(a), 0, 10f * (float)System.Math.Cos(a));
		}

		// the note pools, parked out of sight with their colliders off
		var notes = Go("3_Notes");
		// There are two pools of 20. Each note holds its model child (Sausage or Rock) and gets a
		// 0.1 sphere that starts off, plus a Rigidbody without gravity.
		foreach (var pool in new[] { ("Sausages", "Sausage"), ("Stones", "Rock") })
		{
			var p = Go(pool.Item1, notes);
			for (int i = 0; i < 20; i++)
			{
				var n = Go("Note_" + i, p);
				Go(pool.Item2, n);
				n.transform.position = new Vector3(-999, 0, 0);
				var col = n.AddComponent<SphereCollider>();
				col.radius = 0.1f; col.enabled = false;
				n.AddComponent<Rigidbody>().useGravity = false;
				n.AddComponent<Flying_Note>().Target = target;
			}
		}
		var longs = Go("Longs", notes);
		// Each of the ten long notes has start and end spheres under Body. They wait at
		// CreatePos[2], so this loop must follow the one that fills CreatePos.
		for (int i = 0; i < 10; i++)
		{
			var l = Go("Long_" + i, longs);
			l.AddComponent<Rigidbody>().useGravity = false;
			var ln = l.AddComponent<Long_Note>();
			ln.Target = target;
			foreach (string end in new[] { "Note_Long_Start", "Note_Long_End" })
			{
				var e = Path(l, "Body/" + end);
				var col = e.AddComponent<SphereCollider>();
				col.radius = 0.1f; col.enabled = false;
				if (end == "Note_Long_Start") ln.Start_obj = e; else ln.End_obj = e;
			}
			l.transform.position = nm.CreatePos[2].transform.position;
		}

		var bug = Go("Bomb_Bug");
		bug.AddComponent<Animator>();
		Path(bug, "default002").AddComponent<SkinnedMeshRenderer>();
		bug.transform.position = new Vector3(-3, 0, -1);
		var bs = bug.AddComponent<Bomb_Bug_Scr>();
		bs.NoShake = new Texture { name = "NoShake" }; bs.Shake = new Texture { name = "Shake" }; bs.Boom_Texture = new Texture { name = "Boom" };

		// the skill's blast: a sphere over the notes' way, on while a skill is cast
		var dir = Go("Skill_Dir");
		var dcol = dir.AddComponent<SphereCollider>();
		// A radius of 6 at (0, 0, 5) takes in the origin, 5 away, and every create position; the
		// outer ones are the farthest, at about 5.33. So the sphere covers each note's whole way.
		dcol.radius = 6f; dcol.enabled = false;
		Go("Eff", dir).AddComponent<MeshRenderer>().enabled = false;
		dir.transform.position = new Vector3(0, 0, 5);
		dir.AddComponent<Skill_Direction>();

		var shadow = Go("shadow");
		shadow.AddComponent<MeshRenderer>();
		shadow.AddComponent<ShadowControl>();
		nm.bg = Go("Main_BackGround");
		nm.bg.AddComponent<MeshRenderer>();
		nm.can = Go("Can");
		nm.can.AddComponent<MeshRenderer>();

		// 3D effects (hidden until played)
		var fx = Go("4_3D_Effects");
		nm.ingame_effects = fx;
		// Effects is written through, not created, so Note_Manager must already hold that object.
		var e3 = nm.Effects;
		ArraySpriteAnimation Sheet(GameObject parent, string name, bool keepEnd = false)
		{
			var s = Go(name, parent);
			s.AddComponent<MeshRenderer>().enabled = false;
			var a = s.AddComponent<ArraySpriteAnimation>();
			a.CountX = 4; a.CountY = 1; a.speed = 20f; a.playtype = ArraySpriteAnimation.ePlayType.ePT_ONCE; a.isEndSprite = keepEnd;
			return a;
		}
		ParticleSystem Particles(string name) { return Go(name, fx).AddComponent<ParticleSystem>(); }
		e3.Eff_hit_Perfect = Sheet(fx, "Eff_hit_Perfect");
		e3.Eff_hit_Good = Sheet(fx, "Eff_hit_Good");
		e3.End_Sprite = Sheet(Go("End_Effect"), "End_Sprite", true);
		e3.Eff_Hit_Long = Particles("Eff_Hit_Long");
		e3.Eff_hit_Stone = Particles("Eff_hit_Stone");
		e3.Skill_Use = Particles("Skill_Use");
		e3.Eff_Decision = Particles("Eff_Decision");
		// Eff_Decision is the only particle effect that also gets a renderer, and that renderer
		// starts off.
		e3.Eff_Decision.gameObject.AddComponent<MeshRenderer>().enabled = false;
		e3.Eff_Heal = Particles("Eff_Heal");
		e3.Fever_During_Render = Go("Fever_During_Render", fx, false);
		e3.Eff_Double_score = Go("Eff_Double_score", fx).AddComponent<MeshRenderer>();
		e3.Eff_Double_score.enabled = false;
		e3.Skill_Boom = Prefab(Go("Skill_Boom"));
		e3.Skill_Boom.AddComponent<ParticleSystem>();

		// the UI
		var root = Go("UI Root");
		Go("Camera", root).AddComponent<Camera>();
		// Path finds the Camera made on the line above and adds only Anchor under it. Every panel
		// and popup below hangs from this anchor.
		var anchor = Path(root, "Camera/Anchor");
		var ui = Go("UI_Panel", anchor);
		nm.ui_panel = ui;
		Label(ui, "My_Score", "0");
		nm.SP = Path(ui, "SP").AddComponent<UISlider>();
		// UIProgressBar starts at 1, so the SP gauge is emptied here.
		nm.SP.value = 0f;
		foreach (string c in new[] { "black", "brown", "yellow", "red" }) Sprite(ui, "User_Photo/" + c, "photo_" + c).enabled = false;
		Label(ui, "challenge_score");
		Label(ui, "vs_username");
		for (int i = 1; i <= 4; i++)
		{
			// Each skill button sends Touch__ with its own object as the argument. It starts
			// untouchable, because the BoxCollider that Button added is switched off, and its
			// icon, fill and label start hidden.
			var b = Button(ui, "Skill_" + i, go, "Touch__");
			b.collider.enabled = false;
			b.AddComponent<UISprite>().spriteName = "ingame_button_skill_cooltime";
			b.AddComponent<UIButton>();
			Sprite(b, "Icon").enabled = false;
			Sprite(b, "Sprite", "ingame_button_skill_fill").enabled = false;
			Label(b, "Label").enabled = false;
			b.AddComponent<InGame_Skill_Btn>();
		}
		Button(ui, "btn_Pause", go, "Touch__");
		foreach (string tap in new[] { "Btn_Rock", "Btn_Sausage" })
		{
			// Each tap button carries two messages. The one Button added is switched to send
			// Press__ on press, and a second one sends Release on release; both go to the manager.
			var b = Button(ui, tap, go, "Press__");
			var m = b.GetComponent<UIButtonMessage>();
			m.trigger = UIButtonMessage.Trigger.OnPress;
			m = b.AddComponent<UIButtonMessage>();
			m.target = go; m.functionName = "Release"; m.trigger = UIButtonMessage.Trigger.OnRelease;
		}
		string[] items = { "Heal", "Fever_Start", "Exp_X2", "Combo_Jump", "Block_Miss", "Fever_X2" };
		// Each of the six item icons, item_1 to item_6 in the order of items, starts at (2200,
		// -1070) and tweens from there over 0.3 s, with the tween off. using_item_icons is filled
		// by index and must hold at least six.
		for (int i = 0; i < 6; i++)
		{
			var tp = Sprite(ui, "Item_" + items[i], "item_" + (i + 1)).gameObject.AddComponent<TweenPosition>();
			// This chained assignment puts the icon at its start point and also copies that point
			// into from.
			tp.from = tp.transform.localPosition = new Vector3(2200, -1070, 0);
			tp.duration = 0.3f; tp.enabled = false;
			nm.using_item_icons[i] = tp;
		}
		Text_Eff Text(string name)
		{
			// A text effect is a hidden sprite named after itself, with a disabled TweenScale that
			// grows it from half size over 0.2 s.
			var s = Sprite(ui, name, name);
			s.enabled = false;
			var ts = s.gameObject.AddComponent<TweenScale>();
			ts.from = new Vector3(0.5f, 0.5f, 1); ts.duration = 0.2f; ts.enabled = false;
			return s.gameObject.AddComponent<Text_Eff>();
		}
		e3.Eff_Perfect_text = Text("Eff_Perfect_text");
		e3.Eff_Good_text = Text("Eff_Good_text");
		e3.Eff_Bad_text = Text("Eff_Bad_text");
		e3.Eff_X2 = Text("Eff_X2");
		e3.Eff_Ready = Text("Eff_Ready");
		e3.Eff_Go = Text("Eff_Go");
		var combo = Go("Eff_Combo", ui);
		Label(combo, "Label");
		var cs = combo.AddComponent<TweenScale>();
		cs.from = new Vector3(1.5f, 1.5f, 1); cs.duration = 0.2f; cs.enabled = false;
		e3.Eff_Combo = combo.AddComponent<Combo_Eff>();
		// The fever text is a sheet animation on the UI, not a Text_Eff.
		e3.Eff_Fever_text = Sheet(ui, "Eff_Fever_text");

		// the result panels, filled by Show_Result
		GameObject ResultPanel(string name, string rank, string title, bool solo)
		{
			// Each result panel scales up from a tenth over 0.3 s, with its tween off. The solo
			// panel's eight labels add maxcombo and highscore to the fight panel's six; every
			// label sits under 1_Texts and starts at "0".
			var p = Go(name, anchor);
			var ts = p.AddComponent<TweenScale>();
			ts.from = new Vector3(0.1f, 0.1f, 1); ts.duration = 0.3f; ts.enabled = false;
			foreach (string l in solo ? new[] { "Total_Score", "Gold", "perfect", "good", "bad", "maxcombo", "highscore", "Exp" } : new[] { "Total_Score", "Gold", "perfect", "good", "bad", "Exp" })
				Label(p, "1_Texts/" + l, "0");
			Sprite(p, "Exp_Gauge", "exp_gauge");
			// The three larva_G sprites start hidden. The rank and title sprites get no sprite
			// name.
			foreach (string g in new[] { "G_SA", "G_BC", "G_DF" }) Sprite(p, g, "larva_" + g).enabled = false;
			Sprite(p, rank);
			Sprite(p, title);
			return p;
		}
		var result = ResultPanel("Result_panel", "Rank", "Result_Title", true);
		// Only the solo result has the All_Combo and All_Perfect marks, both hidden. Its
		// New_Record object is made inactive, not just hidden.
		foreach (string m in new[] { "All_Combo", "All_Perfect" }) Sprite(result, m, m).enabled = false;
		Sprite(result, "New_Record", "new_record").gameObject.SetActive(false);
		Button(result, "Btn_Lobby", go, "Touch__");
		Button(result, "Btn_Replay", go, "Touch__");
		var fight = ResultPanel("fight_Result", "F_Rank", "F_Result_Title", false);
		Button(fight, "Image Button", go, "Pause_main");

		// Level_Up starts inactive, with four hidden larva sprites named 1 to 4 and four labels.
		nm.Level_Up = Go("Level_Up", anchor, false);
		for (int i = 1; i <= 4; i++) Sprite(nm.Level_Up, i.ToString(), "levelup_larva_" + i).enabled = false;
		foreach (string l in new[] { "Levelup_Gold", "Levelup_Candy", "Levelup_Score", "Levelup_Level" }) Label(nm.Level_Up, l);
		Button(nm.Level_Up, "Btn_Close", go, "Close_LevelUP");

		nm.Pause_Popup = Go("Pause_Popup", anchor, false);
		var again = Button(nm.Pause_Popup, "Button_again", go, "Pause_restart");
		// The again button's UIImageButton picks the normal or disabled sprite on its own
		// UISprite, based on the BoxCollider that Button added.
		var img = again.AddComponent<UIImageButton>();
		img.target = again.AddComponent<UISprite>();
		img.normalSprite = "btn_again"; img.disabledSprite = "btn_again_disabled";
		Button(nm.Pause_Popup, "Button_resume", go, "Pause_resume");
		Button(nm.Pause_Popup, "Button_main", go, "Pause_main");

		nm.Loading_panel = Go("Loading_panel", anchor, false);
		Sprite(nm.Loading_panel, "Progress", "loading");
	}
}
