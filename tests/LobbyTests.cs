using System;
using System.Linq;
using LarvaServer;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	const string Me = Play.Me;
	static void Lobby(params string[][] seeds) { Play.Lobby(seeds); }

	static string[] Seed(params string[] page) { return page; }
	static string[] Skill(int index, string key) { return Seed("member_skill_add", "skill_index", index.ToString(), "skill_key", key); }
	static string[] Money(string what, int amount) { return Seed("member_expend_data", "mode", "send", what, amount.ToString()); }
	static string Ask(string page) { return Play.Ask(page, "member_id", Me, "mode", "receive"); }
	static string Popup() { return Play.Show("Cant_Popup/Label") + Play.Do("click Cant_Popup/Button_ok"); }

	[Fact]
	public void Lobby_opens_with_the_members_data_then_news_package_and_attendance()
	{
		Lobby(Skill(1010, "a"), Seed("member_skill_select", "skill_list", "a"), Seed("gift_send", "to_id", Me, "from_id", "Minji", "s_point", "1"), Money("sausage", 3));
		string upper = Play.Show("Upper"), main = Play.Show("Main_Lobby");
		Assert.Contains("label_Gold \"1,000\"", upper);
		Assert.Contains("label_Candy \"10\"", upper);
		Assert.Contains("label_sausage \"3/5\"", upper);
		Assert.Contains("Less_Point \"0/100\"", upper);
		Assert.Contains("New_Post sprite=new", main);
		Assert.Contains("New_Challenge [hidden]", main);
		Assert.Contains("Icon sprite=yellow_01", main);
		Assert.Contains("LV \"1\"", main);
		Assert.Matches("Name \"Minji\"\\s+Score \"42,000\"", main);
		Assert.Matches("Rank_Time \"\\d.*분\"", main);
		Assert.Equal(3, Play.Show("Rank_All").Split("Rank sprite").Length - 1); // me and the two friends who play
		string time = Play.Show("label_sausage_Time");
		Assert.Matches("\"(09:5|10:00)", time);
		Play.Do("wait 2");
		Assert.NotEqual(time, Play.Show("label_sausage_Time"));

		Play.Do("click News_Window/Button_close", "click Package/Button_buy", "wait 1");
		Assert.Contains("구매에 실패했습니다.", Popup()); // billing answers unpaid
		Play.Do("click Package/Button_close", "wait 2");
		Assert.Contains("1\n    Done sprite=check_slot_frame\n    check sprite=check_mark", Play.Show("Attend"));
		Assert.Contains("사탕1개", Popup());
		Assert.Contains("label_Candy \"11\"", Play.Show("Upper"));
		Assert.Equal("0#1000?3?11?0?0", Ask("member_expend_data"));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Sausage_countdown_refills_through_the_server()
	{
		Play.Boot(1);
		var clock = Player.Server.Clock; // the game's time, as the host sets it
		float jump = 0;
		Player.Server.Clock = () => clock().AddSeconds(jump);
		Play.Ask("member_expend_data", "member_id", Me, "mode", "send", "sausage", "4");
		jump = 595;
		Play.Do("wait 1");
		Assert.Contains("\"4/5\"", Play.Show("label_sausage"));
		Assert.Matches("\"00:0[1-5]\"", Play.Show("label_sausage_Time"));
		Play.Do("wait 6");
		Assert.Contains("\"5/5\"", Play.Show("label_sausage"));
		Assert.Contains("\"00:00\"", Play.Show("label_sausage_Time"));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Larva_switch_shows_owned_and_not_owned_larvae()
	{
		Lobby(Seed("member_player_update", "player_index", "201", "current_exp", "7"));
		Play.Do("click Button_Skill", "wait 0.5", "click Next_Char");
		string red = Play.Show("My_info_Bg");
		Assert.Contains("Char_Name sprite=skill_myinfo_name_red", red);
		Assert.Contains("label_SP \"23\"", red);
		Assert.Contains("label_Exp \"7/50\"", red);
		Assert.Contains("(off) Not_Have_Char", red);
		Play.Do("click Next_Char");
		string brown = Play.Show("My_info_Bg");
		Assert.Contains("label_LV \"-\"", brown);
		Assert.Contains("label_Exp \"-/-\"", brown);
		Assert.Contains("\n  Not_Have_Char", brown);
		Play.Do("click Button_return", "wait 0.5"); // a larva not owned: back to the yellow one
		Assert.Contains("Larva_Yellow(Clone)", Play.Show("Main_Lobby"));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Skills_list_sort_equip_unequip_refusals_and_save()
	{
		Lobby(Skill(1010, "a"), Skill(1060, "b"), Skill(2010, "c"), Skill(1015, "d"), Seed("member_player_update", "player_index", "201", "current_exp", "0"));
		Play.Do("click Button_Skill", "wait 0.5");
		Assert.Contains("Label \"4 개\"", Play.Show("Skill_Equip"));
		// by grade (all Normal): level limit, then index, from the top: 1060, 2010, 1015, 1010
		Assert.Matches("0\n.*\n.*Icon sprite=yellow_06", Play.Show("Skills_Grid"));
		Play.Do("click Skills_Grid/0"); // level 3 needed
		Assert.Contains("(off) Button_equip", Play.Show("Skill_Popup"));
		Play.Do("click Skill_Popup/Button_close", "click Skills_Grid/1"); // the red larva's
		Assert.Contains("(off) Button_equip", Play.Show("Skill_Popup"));
		Play.Do("click Skill_Popup/Button_close", "click Equiped_skill_1");
		Assert.Contains("스킬을 착용하지 않았습니다.", Popup());
		Play.Do("click Sort_Level"); // by phase first: the +5 one leads
		Assert.Matches("0\n.*\n.*Icon sprite=yellow_01\n.*\n.*Phase sprite=5", Play.Show("Skills_Grid"));
		Play.Do("click Skills_Grid/3");
		Assert.Contains("skill name \"Yellow Jump\"", Play.Show("Skill_Popup"));
		Play.Do("click Skill_Popup/Button_equip");
		Assert.Contains("Icon sprite=yellow_01", Play.Show("Equiped_skill_1"));
		Assert.Contains("IsEquip sprite", Play.Show("Skills_Grid/3"));
		Play.Do("click Equiped_skill_1", "click Skill_Popup/Button_Unequip");
		Assert.Contains("Icon [hidden]", Play.Show("Equiped_skill_1"));
		Play.Do("click Skills_Grid/3", "click Skill_Popup/Button_equip", "click Next_Char", "click Button_return", "wait 0.5");
		Assert.StartsWith("0#a|0|", Play.Ask("member_skill_list", "member_id", Me));
		Assert.Contains("201?0?1", Play.Ask("member_player_list", "member_id", Me)); // the red larva is selected
		Assert.Contains("Larva_Red(Clone)", Play.Show("Main_Lobby"));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Enhance_costs_gold_raises_the_phase_and_refuses()
	{
		Lobby(Skill(1010, "a"), Skill(1020, "b"), Skill(1015, "c"), Skill(1010, "e"), Seed("member_skill_select", "skill_list", "a"), Money("gold", 1000));
		Play.Do("click Button_Skill", "wait 0.5", "click Skills_Grid/1", "click Button_strength"); // 1015 is +5 already
		Assert.Contains("더 이상 강화 할 수 없습니다.", Popup());
		Play.Do("click Skills_Grid/3", "click Button_strength", "wait 0.5", "click Smith_Info/Button_ok"); // the copy of the equipped 1010
		Assert.Contains("재료가 될 스킬을 선택해 주세요.", Popup());
		Assert.Contains("Label_gold \"990\"", Play.Show("Smith_Info"));
		Play.Do("click Mat_Skills/Grid/0"); // 1020: Normal on Normal
		Assert.Contains("Label_percent \"100%\"", Play.Show("Smith_Info"));
		Play.Do("click Smith_Info/Button_ok", "click Re_Smith/Button_yes", "wait 3");
		string done = Play.Show("Success_Smith");
		Assert.Contains("textbox_beforelevel \"0\"", done);
		Assert.Contains("textbox_level \"1\"", done);
		Assert.Contains("label_Gold \"10\"", Play.Show("Upper"));
		Assert.StartsWith("0#10?", Ask("member_expend_data"));
		Assert.Matches("^0#a\\|.*#1010\\?a&1015\\?c&1011\\?\\d+&$", Play.Ask("member_skill_list", "member_id", Me)); // the material and the copy are gone
		Play.Do("click Success_Smith/Button_ok", "click Mat_Skills/Grid/0", "click Smith_Info/Button_ok");
		Assert.Contains("골드가 부족합니다.", Popup()); // +1 → +2 costs 1,190
		Play.Revisit();
		Assert.Contains("IsEquip sprite", Play.Do("click Button_Skill", "wait 0.5", "show Skills_Grid/2")); // still equipped
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Enhance_chance_is_the_grade_ratio_and_a_failure_adds_points()
	{
		Lobby(Skill(1090, "rare"), Skill(1010, "a"), Skill(1020, "b"), Money("gold", 5000));
		Play.Do("click Button_Skill", "wait 0.5", "click Skills_Grid/0", "click Button_strength", "wait 0.5", "click Mat_Skills/Grid/1");
		Assert.Contains("Label_percent \"50%\"", Play.Show("Smith_Info")); // Normal material on a Rare skill
		int seed = 0;
		while (new System.Random(seed).Next(0, 100) < 50) seed++;
		UnityEngine.Random.seed = seed; // the roll misses
		Play.Do("click Smith_Info/Button_ok", "click Re_Smith/Button_yes", "wait 3");
		string fail = Play.Show("Fail_Smith");
		Assert.Contains("textbox_point \"15\"", fail);
		Assert.Contains("textbox_combined \"15/100\"", fail);
		Assert.StartsWith("0#3900?", Ask("member_expend_data")); // 1,100 for a Rare at +0
		Play.Do("click Fail_Smith/Button_ok", "click Mat_Skills/Grid/1");
		Assert.Contains("Label_percent \"65%\"", Play.Show("Smith_Info"));

		Play.Ask("member_skill_delete", "member_id", Me, "skill_key", "a"); // the material is gone from the server (another phone)
		while (new System.Random(seed).Next(0, 100) < 65) seed++;
		UnityEngine.Random.seed = seed;
		Play.Do("click Smith_Info/Button_ok", "click Re_Smith/Button_yes", "wait 3");
		Assert.Contains("textbox_combined \"30/100\"", Play.Show("Fail_Smith"));
		Assert.Null(Player.Find("Server_Loading(Clone)"));
	}

	[Fact]
	public void Combine_two_plus5_skills_into_the_next_grade()
	{
		Lobby(Skill(1015, "a"), Skill(1015, "b"), Skill(1010, "c"), Skill(1200, "d"), Money("gold", 8000));
		Play.Do("click Button_Skill", "wait 0.5", "click Skills_Grid/0", "click Button_compositon"); // Legend
		Assert.Contains("더이상 합성 할 수 없습니다.", Popup());
		Play.Do("click Skills_Grid/3", "click Button_compositon");
		Assert.Contains("+5 강화가 된 아이템만", Popup());
		Play.Do("click Skills_Grid/1", "click Button_compositon", "wait 0.5");
		Assert.Contains("Label \"7000\"", Play.Show("Mix_Info"));
		Assert.Equal(1, Play.Show("Mat_Skills").Split("Phase sprite=5").Length - 1); // only the other +5 Normal
		Play.Do("click Mat_Skills/Grid/2", "click Mix_Info/Button_ok", "click Re_Mix/Button_yes", "wait 4");
		Assert.Contains("Grade sprite=R", Play.Show("Success_Mix"));
		string skills = Play.Ask("member_skill_list", "member_id", Me);
		Assert.DoesNotContain("1015", skills);
		Assert.Matches("&1(09|1[0-4])0\\?\\d+&$", skills); // a Rare skill of the yellow larva
		Assert.StartsWith("0#1000?", Ask("member_expend_data"));
		Play.Do("click Success_Mix/Button_ok");
		Assert.StartsWith("Skill_Equip", Play.Show("Skill_Equip"));
		Assert.Empty(Debug.Errors);
	}

	static string Buy(string tab, string item)
	{
		return Play.Do("click Toggle_" + tab, "click " + item, "click Re_Buy/Button_yes", "wait 1.5") + Popup();
	}

	[Fact]
	public void Shop_candy_to_gold_and_sausages_a_larva_a_draw_and_unpaid_candy()
	{
		Lobby(Money("candy", 120));
		Play.Do("click Button_Shop");
		Assert.Contains("구매에 성공했습니다.", Buy("gold", "Gold_10k"));
		Assert.Contains("구매에 성공했습니다.", Buy("sausage", "Sausage_5"));
		Assert.Equal("0#11000?10?105?0?27", Ask("member_expend_data"));
		Assert.Contains("label_sausage \"10/5\"", Play.Show("Upper"));
		Assert.Contains("구매에 성공했습니다.", Buy("character", "Char_R"));
		Assert.Contains("201?0?0", Play.Ask("member_player_list", "member_id", Me));
		Play.Do("click Toggle_lottery", "click Pick_YN", "click Re_Buy/Button_yes", "wait 1.5");
		Assert.Contains("Grade sprite=", Play.Show("Lottery_Popup"));
		Assert.Matches("#1(0[1-9]|1[0-4])0\\?\\d+&$", Play.Ask("member_skill_list", "member_id", Me));
		Play.Do("click Lottery_Popup/Button_ok");
		Assert.Contains("구매에 실패했습니다.", Buy("candy", "Candy_10")); // billing answers unpaid
		Assert.Equal("0#3000?10?6?0?27", Ask("member_expend_data"));
		Play.Do("click Shop_Panel/Button_close", "click Button_Skill", "wait 0.5", "click Next_Char");
		Assert.Contains("label_LV \"1\"", Play.Show("My_info_Bg")); // the red larva is owned
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void Shop_refuses_without_candy_or_gold_an_owned_larva_and_a_101st_skill()
	{
		Lobby(Enumerable.Range(0, 100).Select(i => Skill(1010, "k" + i)).Concat(new[] { Seed("member_player_update", "player_index", "201", "current_exp", "0") }).ToArray());
		Play.Do("click Button_Shop");
		Assert.Contains("사탕이 부족합니다.", Buy("gold", "Gold_55k"));
		Assert.Contains("이미 소지하고 있는 캐릭터 입니다.", Buy("character", "Char_R"));
		Assert.Contains("사탕이 부족합니다.", Buy("character", "Char_BR"));
		Play.Do("click Toggle_lottery", "click Pick_YN");
		Assert.Contains("100개 까지만", Popup());
		Assert.StartsWith("(off) Re_Buy", Play.Show("Re_Buy"));
		Assert.Equal("0#1000?5?10?0?0", Ask("member_expend_data"));
		Assert.Empty(Debug.Errors);
	}
}
