/*
 * Holds the game's shared static state and lookup tables: the signed-in user's id, name and image
 * URL, the friend list that Band_Manager fills, the registration id, and enums and small data
 * classes used across scenes. Songs are identified by index. int_to_Music, int_to_NoteFileName,
 * int_to_Music_Name, Dif_To_Stars and Hardmode_Have_List are parallel by that index, so adding a
 * song means extending each of them in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MyConst{
public static class Constants{
	
	public static string My_ID;
	public static string My_Name;
	public static string My_Image_Url;
		 
	public enum Call_Window{Music_Select,Gold_Item,None}	

	/// <summary>
	/// Shared across scenes. Band_Manager.Set_Rank_List appends to this list without clearing it
	/// first.
	/// </summary>
	public	static	List<Band_User_Info>	My_Friends = new List<Band_User_Info>();
	[System.Serializable]
	public class Finance{
			public int Gold;
		    public int Sausage;
		    public int Candy;
		    public int Medal;
		    public int Gift_Point;
	}
	

	
	public	class	Band_User_Info
	{
			public Band_User_Info(string key, string name, string url)
			{
				Key = key;
				Name = name;
				Image_Url = url;
			}
			
			public	string	Key;
			public	string	Name;
			public	string	Image_Url;
	}
	
	public enum UIStatus
	{None, Mix, Smith}
	
	
	public enum Item_Kind
	{Heal, Combo_Jump, Exp_X2, Fever_X2_Once, Fever_Started_10s, Block_Miss_5,
	Heal_S, Combo_Jump_S, Exp_X2_S, Fever_X2_Once_S, Fever_Started_10s_S, Block_Miss_5_S,Draw}
	
	public	static	string reg_id	=	null;
	
	
	public	static	bool isNewbie = false;
	
	
	public enum Edit_Note_Kind
	{Hit,	Long,	Clang}

	public enum Edit_btn_Kind
	{	Back,	Play,	Forward}
	public enum Edit_Note_Create_Pos
	{Line1, Line2, Line3, Line4}
	
	public enum shop_Kind	
		{Pick_YN, Pick_YP, Pick_RN, Pick_RP, Pick_BRN, Pick_BRP,
		Pick_BLN,	Pick_BLP,
		Char_R	,	Char_BR	,	Char_BL,
		Sausage_5,
		Sausage_11,
		Sausage_24,
		Sausage_65,
		Sausage_150,
		Gold_10k,
		Gold_55k,
		Gold_132k,
		Gold_312k,
		Gold_720k,
		Candy_10,
		Candy_55,
		Candy_120,
		Candy_360,
		Candy_675}
	
	
	public enum Music
	{	Fighting_Larva,	LaCampanela,	TurkishMarch,	Bumblebee,		Canon,	Chopstick,	Destiny,	HabaneraTango,	Hokeypokey,	HungarianDance,	SwanLake	}
	/// <summary>
	/// Listed in the same order as the Music enum, so int_to_Music[i] equals (Music)i. For example,
	/// index 2 gives TurkishMarch, whose note file is "turkishMarch" at the same index of
	/// int_to_NoteFileName.
	/// </summary>
	public	static	Music[]	int_to_Music = new Music[]{Music.Fighting_Larva,Music.LaCampanela,Music.TurkishMarch,Music.Bumblebee,	Music.Canon,	Music.Chopstick,Music.Destiny,Music.HabaneraTango,Music.Hokeypokey,Music.HungarianDance,	Music.SwanLake};
	
	/// <summary>
	/// Static initializers run in textual order, so this must stay below int_to_Music. If it were
	/// moved above, int_to_Music would still be null here and the type initializer would throw. It
	/// gets one slot per song, 11 in all.
	/// </summary>
	public	static	int[]	Hardmode_Have_List = new int[int_to_Music.Length];
	
	public	static	string[]	int_to_NoteFileName = new string[]{"fightingLarva",	"lacampanela",	"turkishMarch",	"bumbleBee",	"canon",	"chopStick",	"destiny",	"habaneraTango",	"hokeypokey",	"hungarianDance",	"swanLake"	};
	public	static	string[]	int_to_Music_Name = new string[]{"힘내 라바",	"라 캄파넬라",	"터키 행진곡",	"왕벌의 비행",	"캐논",	"젓가락 행진곡",	"운명",	"하바네라 탱고",	"호키포키",	"헝가리 무곡",	"백조의 호수"	};
	
	/// <summary>
	/// One row per song index, 11 rows in all, with three star values each. Index 2, TurkishMarch,
	/// reads {1.5, 3, 3.5}.
	/// </summary>
	public	static	float[,] Dif_To_Stars = new float[,] { {0.5f,1.5f,2},{1,2,3},{1.5f,3,3.5f},{2.5f,3,4},{2,2.5f,3},{2,2.5f,3}
		,{1.5f,2,3}, {2,2.5f,3},{1.5f,2.5f,3},{2,2.5f,3},{1.5f,2.5f,3}};
	
	public	static	string	Base_URL = "http://203.0.113.10/";
	
	public	static	string[]	Lobby_Char_sprite_names = new string[]{"lobby_scroll_chr_yellow","lobby_scroll_chr_red","lobby_scroll_chr_fly","lobby_scroll_chr_Black"};
	public	static	string[]	Lobby_Present_sprite_names = new string[]{"lobby_scroll_sausage_gift","lobby_scroll_sausage_gift_cooltime","lobby_scroll_sausage_me"};
	
	/// <summary>
	/// get_item_Kind and get_item_Kind_S share one order, so position i names the plain item in one
	/// and its _S counterpart in the other. For example, position 1 is Fever_Started_10s and
	/// Fever_Started_10s_S.
	/// </summary>
	public	static	Item_Kind[] get_item_Kind = new Item_Kind[6]{Item_Kind.Heal,Item_Kind.Fever_Started_10s,Item_Kind.Exp_X2,Item_Kind.Combo_Jump,Item_Kind.Block_Miss_5,Item_Kind.Fever_X2_Once};
	public	static	Item_Kind[] get_item_Kind_S = new Item_Kind[6]{Item_Kind.Heal_S,Item_Kind.Fever_Started_10s_S,Item_Kind.Exp_X2_S,Item_Kind.Combo_Jump_S,Item_Kind.Block_Miss_5_S, Item_Kind.Fever_X2_Once_S};
	
	
	/// <summary>
	/// Listed in the same order as Character_Kind, so Char[i] equals (Character_Kind)i for i from 0
	/// to 4.
	/// </summary>
	public	static	Character_Kind[] Char = new Character_Kind[5]{Character_Kind.None, Character_Kind.Yellow, Character_Kind.Red, Character_Kind.Brown, Character_Kind.Black};
	/// <summary>
	/// Experience needed to leave each level, read as Character_Next_EXP[Level - 1]. Level 1 needs
	/// 50, level 20 needs 4650, and the last entry, for level 40, is 0.
	/// </summary>
	public	static	int[] Character_Next_EXP = new int[40] { 50, 372, 558, 744, 930, 1116, 1302, 1488, 1674, 1860, 2046, 2232,  
		2418,  2604, 2790, 2976, 3162, 3348, 3534, 4650, 5115, 5580, 6045, 6510, 6975, 7440, 7905, 8370, 8835, 9300, 10230  , 11160 , 
		12090 , 13020, 13950, 14880 , 15810 , 16740 , 17670 , 0 };
	
	public enum Character_Kind	{None, Yellow,Red, Brown, Black}
	

	public enum Effect {Good, Perfect, Bad, Combo, OnFever, OnFever_Text, Fever_Hit}

	public	enum	Note_Kind {Hit,	Clang,	Long}

	[System.Serializable]
	public	class	notes_info
	{
		public	float	time;	
		public	Note_Kind kind;
		public	int	pos;
		public	float	length;	
		
		/// <summary>
		/// The two overloads differ only in the third argument. An int picks this one, which sets
		/// pos and leaves length at 0. A float such as 2f picks the next one, which sets length and
		/// leaves pos at 0.
		/// </summary>
		public	notes_info(float t, Note_Kind k, int p)
		{
			time = t;
			kind =k;
			pos = p;
		}	
		public	notes_info(float t, Note_Kind k, float l)
		{
			time = t;
			kind =k;
			length = l;
		}	
	};

	[System.Serializable]
	public	class	Skill_Data	
	{
		public	string Name;
		public	int	Index;
		public	int	Level_limit;
		public	int	SP_Cost;
		public	float	Add_Score;
		public	Skill_Grade	Grade;
		public	string Icon_Name;
		public	int	Phase;
		public	SKill_Option Option;
		public	bool selected;
		public	string Key;
		public	string Explain;
		
		public	Skill_Data(int index, string name, int level_limit, int sp_cost, float add_Score, Skill_Grade grade, string icon_name, int phase, SKill_Option option, string explain)
		{
			Index = index;
			Name = name;
			Level_limit = level_limit;
			SP_Cost = sp_cost;
			Add_Score = add_Score;
			Grade = grade;
			Icon_Name  = icon_name;
			Phase = phase;
			Option = option;
			Explain = explain;
		}
		
		/// <summary>
		/// Copies every field of data except selected, which starts false, and tags the copy with
		/// key.
		/// </summary>
		public	Skill_Data(Skill_Data data, string key)
		{
			Index = data.Index;
			Name = data.Name;
			Level_limit = data.Level_limit;
			SP_Cost = data.SP_Cost;
			Add_Score = data.Add_Score;
			Grade = data.Grade;
			Icon_Name  = data.Icon_Name;
			Phase = data.Phase;
			Option = data.Option;
			Explain = data.Explain;
			Key = key;
		}
		
	}
	public	enum Skill_Grade	{Normal, Rare, Unique, Legend}
	
	public	enum SKill_Option	{None,Score_Double,	Heal,	Decision,	SH,	SD,	HD,	SHD}
	
	public	class Friends_Info {
			private string Name;
			private int Score;
			private Texture Picture;
			
			public Friends_Info(string name, int score, Texture picture){
				Name = name;
				Score = score;
				Picture = picture;
			}
	}
	
	public enum Sound_Eff{Sausage,Rock,Bomb,Success,Damaged,Fever,Expansion,Double_Score,Heal,Note_Bomb,Level_up,Long}
	
	
	[System.Serializable]
	public	class	Character
	{
			public	Character_Kind KInd;
			public	int	Index;
			public	int	Level;
			public	int	Now_Exp;
			public	int	Next_Exp;
			public	float Luck;
			public	float	Max_SP;
			
			/// <summary>
			/// level must be from 1 to 40, because Next_Exp is read from Character_Next_EXP at
			/// level - 1; level 0 or a level above 40 throws IndexOutOfRangeException. Now_Exp
			/// always starts at 0.
			/// </summary>
			public	Character(Character_Kind kind, int index, int level, float luck, float max_sp)
			{
				KInd = kind;
				Index = index;
				Level = level;
				Now_Exp = 0;
				Next_Exp = Character_Next_EXP[Level-1];
				Luck = luck;
				Max_SP = max_sp;
			}
			
			/// <summary>
			/// Copies every field, including experience progress. All fields are value types, so
			/// changing the copy leaves the source unchanged.
			/// </summary>
			public	Character( Character character)
			{
				KInd = character.KInd;
				Index = character.Index;
				Level = character.Level;
				Now_Exp =  character.Now_Exp;
				Next_Exp =  character.Next_Exp;
				Luck =  character.Luck;
				Max_SP = character.Max_SP;
			}
			
	}
	}
	}	
