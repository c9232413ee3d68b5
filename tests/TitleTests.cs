/*
 * Checks the title scene through the Play helpers, with each test booting scene 0 first. Most
 * tests then wait, tick both agreement toggles, click the login button, and assert on shown
 * objects, server answers and static flags.
 */
using MyConst;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void New_member_signs_in_and_touch_loads_the_lobby()
	{
		Play.Boot(0);
		Play.Do("wait 9");
		Assert.Contains("toggle1 value=False", Play.Show("Agree"));
		Play.Do("toggle toggle1", "toggle toggle2", "wait 2");
		Assert.Contains("Band_login", Play.Show("ID_Input"));
		Play.Do("click Band_login", "wait 4");
		Assert.DoesNotContain("Touch [hidden]", Play.Show("UI Root"));
		Assert.True(Constants.isNewbie);
		// The sign-in is checked on the server too: member_info for this member should start with
		// 0#Larva Player.
		Assert.StartsWith("0#Larva Player?", Play.Ask("member_info", "member_id", "band_me_01"));
		Play.Do("click Title_", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Known_member_is_not_new()
	{
		Play.Boot(0);
		// Registers the member through the login page before signing in, so isNewbie should come
		// back false.
		Play.Ask("login", "reg_id", "band_me_01", "user_name", "Larva Player", "photo_url", " ", "registration_ids", "x");
		Play.Do("wait 9", "toggle toggle1", "toggle toggle2", "wait 2", "click Band_login", "wait 4");
		Assert.False(Constants.isNewbie);
		Assert.DoesNotContain("Touch [hidden]", Play.Show("UI Root"));
	}

	[Fact]
	public void A_member_without_Band_friends_reaches_the_touch()
	{
		Play.Boot(0);
		// Empties the friends list before sign-in; the touch should still show, with no logged
		// errors.
		Player.Band.Friends.Clear();
		Play.Do("wait 9", "toggle toggle1", "toggle toggle2", "wait 2", "click Band_login", "wait 4");
		Assert.DoesNotContain("Touch [hidden]", Play.Show("UI Root"));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Escape_asks_to_quit()
	{
		Play.Boot(0);
		// Non-numeric arguments print a message instead of running, as "wait 1s" does.
		Assert.Equal("wait needs numbers\n", Play.Do("wait 1s"));
		Assert.Equal("mouse needs numbers\n", Play.Do("mouse 10 x"));
		Play.Do("key escape");
		Assert.StartsWith("R_Quit", Play.Show("R_Quit"));
		Play.Do("click Button_no");
		// After No, the dialog is hidden and shown with an "(off)" prefix.
		Assert.StartsWith("(off) R_Quit", Play.Show("R_Quit"));
		Play.Do("key escape", "click Button_yes");
		Assert.True(Runtime.QuitRequested);
	}
}
