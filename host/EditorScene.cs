// Scene 3, the note editor: a time canvas (a line every 2 s, notes in four lanes) that scrolls with the song,
// add buttons and keys, play / seek buttons, the time label and the scroll bar, save. The chart it opens and
// saves is fightingLarva_easy in <dataPath>/Resources. Geometry as NGUI's: the UI Root scales 1080 units to the
// screen's height (2 world units), so a lane (142 units) is the 0.26 world units that Note_Script drags by. On the
// 960x540 screen the lanes are at x 374, 445, 516, 587, the play time at y 270, and a pixel up is 1/985 s later;
// a note is touched in the 15 pixels above its time, a sausage's Upper handle 2.5 pixels around the 15th. The
// scroll bar runs at x 920 from y 520 (the song's end, value 0) down to y 20 (its start, value 1).
using UnityEngine;
using static Build;

static partial class Scenes
{
	static void Editor()
	{
		var root = Go("UI Root");
		var cam = Go("Camera", root);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		var sound = Go("Main_Sound", root).AddComponent<AudioSource>();
		sound.clip = Clip("fighting_larva", 30f);

		var canvas = Go("Note_Panel", root);
		Go("Notes", canvas);
		var bar = Go("Scroll_Bar", root).AddComponent<UIScrollBar>();
		bar.transform.localPosition = new Vector3(880, 0, 0);
		bar.height = 1000;
		var follow = canvas.AddComponent<ScrollContent>();
		follow.bar = bar; follow.height = 59114f;
		var thumb = Go("Thumb", bar.gameObject);
		bar.thumb = thumb.transform;
		thumb.AddComponent<BoxCollider>();
		Label(thumb, "Label");
		thumb.AddComponent<Pointer>();

		var m = Go("Note_Edit_Manager", root).AddComponent<Note_Edit_Manager>();
		m.gameObject.AddComponent<Reader>();
		m.gameObject.AddComponent<Writer>();
		m.label = Label(root, "Time_Label");
		m.label.gameObject.AddComponent<Audio_Time_View>();
		m.time_slice_facter = 2f;
		m.cursur = new Texture2D(32, 32);
		m.File_name = "fightingLarva_easy";
		m.LoadFile = Resources.Load(m.File_name);

		m.T_G_L = Prefab(Go("Time_Line"));
		Sprite(m.T_G_L, "Line", "line");
		Label(m.T_G_L, "Label");
		m.Normal_prefab = Note("sausage", MyConst.Constants.Edit_Note_Kind.Hit, true);
		m.Clang_prefab = Note("rock", MyConst.Constants.Edit_Note_Kind.Clang, false);

		System.Func<int, string, GameObject> add = (i, n) => Button(root, "Line_" + i + "/" + n, m.gameObject, "Clicked_Create_note_btn");
		m.L1_H = add(1, "AddBtn_Note"); m.L1_C = add(1, "AddBtn_Clang");
		m.L2_H = add(2, "AddBtn_Note"); m.L2_C = add(2, "AddBtn_Clang");
		m.L3_H = add(3, "AddBtn_Note"); m.L3_C = add(3, "AddBtn_Clang");
		m.L4_H = add(4, "AddBtn_Note"); m.L4_C = add(4, "AddBtn_Clang");
		Sprite(Button(root, "Play", m.gameObject, "Clicked_btn"), "bg", "Play");
		Button(root, "jump_back_btn", m.gameObject, "Clicked_btn");
		Button(root, "jump_forward_btn", m.gameObject, "Clicked_btn");
		Button(root, "Save_Btn", m.gameObject, "Clicked_Save_Btn");
		root.transform.localScale = Vector3.one * (2f / 1080f);
	}

	/// <summary>A note template: its sprite's bottom is the note's time; the sausage has the Upper handle to stretch.</summary>
	static GameObject Note(string sprite, MyConst.Constants.Edit_Note_Kind kind, bool upper)
	{
		var note = Prefab(Go(sprite));
		var img = note.AddComponent<UISprite>();
		img.spriteName = sprite;
		img.width = 142; img.height = 35;
		var col = note.AddComponent<BoxCollider>();
		col.center = new Vector3(0, 15, 0); col.size = new Vector3(142, 30, 1);
		col.enabled = false;
		note.AddComponent<Note_Script>().Kind = kind;
		Label(note, "Label").enabled = false;
		if (upper)
		{
			var u = Go("Upper", note);
			u.transform.localPosition = new Vector3(0, 30, 0);
			var handle = u.AddComponent<BoxCollider>();
			handle.size = new Vector3(142, 10, 1);
			handle.enabled = false;
			u.AddComponent<DragUp>();
			u.AddComponent<Hit_to_Long>();
		}
		return note;
	}
}

/// <summary>NGUI's UIScrollView as the editor uses it: the time canvas follows the scroll bar (value 1 = its bottom,
/// the play time at the screen's middle).</summary>
public class ScrollContent : MonoBehaviour
{
	public UIScrollBar bar;
	public float height;

	void Update() { transform.localPosition = new Vector3(0, -(1f - bar.value) * height, 0); }
}

/// <summary>NGUI's UIDragObject as the sausage's Upper handle uses it: while pressed, it follows the mouse up and down.</summary>
public class DragUp : MonoBehaviour
{
	bool pressed;
	float from, start;

	void OnPress(bool isDown) { pressed = isDown; from = MouseY(); start = transform.localPosition.y; }

	void Update()
	{
		if (pressed) transform.localPosition = new Vector3(transform.localPosition.x, start + (MouseY() - from) / transform.parent.lossyScale.y, 0);
	}

	static float MouseY() { return Camera.main.ScreenToWorldPoint(Input.mousePosition).y; }
}
