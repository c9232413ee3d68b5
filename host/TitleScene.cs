// Scene 0, the title: logo, title tweens, terms, Band sign-in, touch to start, quit popup.
using UnityEngine;
using static Build;

static partial class Scenes
{
	static void Title()
	{
		var root = Go("UI Root");
		// Title sits on the root, and every button and Cue below sends its message to the root.
		var title = root.AddComponent<Title>();
		root.AddComponent<AudioSource>().clip = Clip("title_bgm", 60f);
		var cam = Go("Camera", root);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().enabled = false;
		cam.AddComponent<UIScaling>();

		var ci = Go("Band_CI_Panel", root);
		title.Band_CI = Go("Band_CI", ci);
		title.Band_CI_Icon = Sprite(title.Band_CI, "Band_CI_Icon");
		var fade = Sprite(ci, "Sprite").gameObject.AddComponent<TweenAlpha>();
		fade.from = 1f; fade.to = 0f; fade.duration = 1f; fade.enabled = false;

		title.Logos = Panel(root, "Logos");
		// This cue waits until the fade is enabled, then until the fade ends, then 2 s more, and
		// sends Logo_End. The fade starts off, so nothing happens until something enables it.
		var logo = title.Logos.gameObject.AddComponent<Cue>();
		logo.tween = fade; logo.seconds = 2f; logo.target = root; logo.message = "Logo_End";

		var titlePanel = Go("Title_Panel", root);
		foreach (string n in new[] { "Title_Logo", "Title_Larva" })
		{
			var tp = Sprite(titlePanel, n).gameObject.AddComponent<TweenPosition>();
			tp.from = new Vector3(0, 600, 0); tp.to = Vector3.zero; tp.duration = 1.5f; tp.enabled = false;
			// Only Title_Logo's tween drives a Cue, with no extra seconds: Title_End goes out as
			// soon as that tween has run and stopped.
			if (n == "Title_Logo")
			{
				var end = titlePanel.AddComponent<Cue>();
				end.tween = tp; end.target = root; end.message = "Title_End";
			}
		}
		title.Title_ = Button(titlePanel, "Title_Box/Title_", root, "touch");
		title.Touch = Sprite(titlePanel, "Touch", "touch");
		title.Touch.enabled = false;
		// The touch prompt starts hidden, with a disabled fade from alpha 0 to 1.
		var touchFade = title.Touch.gameObject.AddComponent<TweenAlpha>();
		touchFade.from = 0f; touchFade.to = 1f; touchFade.duration = 1f; touchFade.enabled = false;

		title.Agree = Panel(root, "Agree", false);
		// Each toggle answers a click twice: UIToggle flips its value and UIButtonMessage sends
		// Toggle_Off. With group left at 0, the two toggles flip independently.
		title.toggle1 = Button(title.Agree.gameObject, "toggle1", root, "Toggle_Off").AddComponent<UIToggle>();
		title.toggle2 = Button(title.Agree.gameObject, "toggle2", root, "Toggle_Off").AddComponent<UIToggle>();
		title.ID_Input = Panel(root, "ID_Input", false);
		Button(title.ID_Input.gameObject, "Band_login", root, "Band_login");
		title.Loading_Panel = Panel(root, "Loading_Panel", false);
		Sprite(title.Loading_Panel.gameObject, "Progress", "loading");
		title.R_Quit = Panel(root, "R_Quit", false);
		Label(title.R_Quit.gameObject, "Label", "게임을 종료 하시겠습니까?");
		Button(title.R_Quit.gameObject, "Button_yes", root, "App_Quit");
		Button(title.R_Quit.gameObject, "Button_no", root, "Close_Popup");

		var sound = Prefab(Go("sound_eff"));
		var src = sound.AddComponent<AudioSource>();
		src.clip = Clip("title_sound", 1f);
		// The sound effect prefab plays its clip on Awake.
		src.playOnAwake = true;
		title.sound_eff = sound;
		title.prefab_BandManager = Prefab(Go("prefab_BandManager"));
		title.prefab_BandManager.AddComponent<Band_Manager>();
	}
}
