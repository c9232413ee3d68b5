using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MyConst;
using UnityEngine;
using Xunit;

public class EditorTests
{
	/// <summary>The editor on the player's fresh copy of the game's charts (it saves fightingLarva_easy in dataPath/Resources).</summary>
	static string Boot()
	{
		Play.Boot(3);
		return Path.Combine(Application.dataPath, "Resources", "fightingLarva_easy.txt");
	}

	/// <summary>A chart as the game's Note_Manager.set_note_list reads it: ';' entries, the first without its one leading character.</summary>
	static string[] Entries(string chart)
	{
		string[] e = File.ReadAllText(chart).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		e[0] = e[0].Substring(1);
		return e;
	}

	static int NoteCount() { return Play.Show("Notes").Split('\n').Count(l => l.Trim().StartsWith("note ")); }

	static Note_Script First() { return Player.Find("note").GetComponent<Note_Script>(); }

	[Fact]
	public void Edit_a_chart_and_save_it()
	{
		string chart = Boot();
		Assert.Contains("Label \"00:28.00\"", Play.Show("Note_Panel"));
		Assert.Equal(12, NoteCount());
		Play.Do("key space", "wait 5", "key space");
		Assert.Contains("\"00:05.03/00:30.00\"", Play.Show("Time_Label"));
		Assert.Contains("value=0.83", Play.Show("Scroll_Bar"));
		Play.Do("key leftarrow");
		Assert.Contains("\"00:03.03/", Play.Show("Time_Label"));
		Play.Do("click jump_forward_btn");
		Assert.Contains("\"00:05.03/", Play.Show("Time_Label"));

		Play.Do("keydown leftshift", "press note", "keyup leftshift"); // the rock at 4.50 goes
		Assert.Equal(11, NoteCount());
		// a rock and a sausage in lane 1 at 5.03; the sausage, made last, is touched 5 px above the middle line at
		// screen x 374 and dragged two lanes right and 125 px up
		Play.Do("key q", "key u", "mouse 374 275", "press", "mouse 524 400", "wait 0.1");
		Assert.Contains("Label \"00:05.17\"", Play.Show("Notes"));
		Play.Do("release");
		// the sausage at 5.00 in lane 4 (its time 33 px under the middle line): its Upper handle stretched 30 px
		Play.Do("mouse 587 252", "press", "mouse 587 282", "release");
		Assert.Equal(Constants.Edit_Note_Kind.Long, First().Kind);
		Play.Do("click Save_Btn");

		string[] saved = Entries(chart);
		Assert.Equal(13, saved.Length);
		Assert.Matches(@"^Long:4\.99[\d]*,5\.04", saved[0]);
		Assert.Matches(@"^Clang:5\.03[\d]*,1$", saved[11]);
		Assert.Matches(@"^Hit:5\.16[\d]*,3$", saved[12]);
		Assert.Empty(Debug.Errors);

		// the scroll bar's thumb, held while the song plays, shows the time under it (x 920, 100 px over the middle:
		// 70% of the song) and seeks there when released
		Play.Do("key space", "press Thumb", "mouse 920 370", "wait 0.1");
		Assert.Contains("Label \"00:21.00\"", Play.Show("Thumb"));
		Play.Do("release", "wait 1");
		Assert.Contains("\"00:22.00/", Play.Show("Time_Label"));

		Play.Boot(2, Path.GetDirectoryName(Path.GetDirectoryName(chart))); // the game: fightingLarva on easy
		Play.Do("wait 0.1");
		var loaded = ((System.Collections.Generic.List<Constants.notes_info>)typeof(Note_Manager)
			.GetField("Note_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Player.Find("Note_Manager").GetComponent<Note_Manager>()));
		Assert.Equal(13, loaded.Count);
		Assert.Equal(Constants.Note_Kind.Long, loaded[0].kind);
		Assert.Equal(5.05f, loaded[0].length, 2);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Time_lines_every_half_second_are_labelled_with_their_times()
	{
		Boot();
		var editor = (Action)Delegate.CreateDelegate(typeof(Action), typeof(Player).Assembly.GetType("Scenes").GetMethod("Editor", BindingFlags.NonPublic | BindingFlags.Static));
		Runtime.RegisterScene(3, () => { editor(); Player.Find("Note_Edit_Manager").GetComponent<Note_Edit_Manager>().time_slice_facter = 0.5f; });
		Runtime.Start(3);
		string lines = Play.Show("Note_Panel");
		Assert.Contains("Label \"00:00.50\"", lines);
		Assert.Contains("Label \"00:29.50\"", lines);
	}

	[Fact]
	public void A_saved_chart_has_one_leading_character_and_nothing_of_the_older_file()
	{
		string chart = Boot();
		Play.Do("wait 0.1", "click Save_Btn"); // the 12 notes: longer than 127 bytes
		Assert.True(new FileInfo(chart).Length > 130);
		string[] saved = Entries(chart);
		Assert.Equal(12, saved.Length);
		Assert.All(saved, e => Assert.Matches(@"^((Hit|Clang):[\d.]+,[1-4]|Long:[\d.]+,[\d.]+)$", e));
		Assert.Equal("Long:15,16.25", saved[7]);

		Play.Do("key space", "key space", "keydown leftshift", "press note", "keyup leftshift", "click Save_Btn");
		Assert.Equal(saved.Skip(1), Entries(chart));
	}

	[Fact]
	public void A_saved_chart_loads_back_into_the_editor()
	{
		string chart = Boot();
		Play.Do("key space", "key space", "mouse 480 270", "press note/Upper", "mouse 480 290", "release note/Upper", "click Save_Btn");
		Play.Boot(3, Path.GetDirectoryName(Path.GetDirectoryName(chart)));
		Play.Do("wait 0.1");
		Assert.Equal(12, NoteCount());
		var notes = Player.Find("Notes").GetComponentsInChildren<Note_Script>();
		Assert.Equal(Constants.Edit_Note_Kind.Long, notes[1].Kind);
		Assert.Equal(75, notes[1].GetComponent<UISprite>().height); // 5 + Upper: 30 + 40 stretched
		Assert.Equal(Constants.Edit_Note_Kind.Clang, notes[0].Kind);
		Assert.Equal(4, notes[0].Create_Pos);
		Assert.Empty(Debug.Errors);
	}
}
