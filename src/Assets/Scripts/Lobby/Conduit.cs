/*
 * Holds the player's session state across scenes and runs this lobby's server exchanges. Each
 * exchange is a coroutine that posts a WWWForm to a path under MyConst.Constants.Base_URL, waits
 * for the WWW reply, splits it on '#' and then on '?', '&' or '|', and updates fields or lobby UI.
 * Many of them show a spinning Server_Loading copy under Anchor and destroy it at the end. Callers
 * learn that work is finished by polling public bool flags, and some waiting loops reset those
 * flags after reading them. Startup order matters: the character table must load before
 * Set_My_Char, and the loading panel hides only after both the character and finance loads have
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Several coroutines treat a reply equal to "5#", or a first '#' field of "5", as having no data,
/// and skip parsing in that case.
/// </summary>
public class Conduit : MonoBehaviour 
{
	/// <summary>
	/// 유저 고유의 키.
	/// </summary>
	public string My_ID;
	/// <summary>
	/// 유저별 이름.
	/// </summary>
	public string My_Name;
	/// <summary>
	/// 스테이지 Select 부분에 Dificulty값 체크.
	/// </summary>
	public int dif;
	/// <summary>
	/// 1인 캐릭터는 Game_Manager에서 사용하는데 Array의 index를 외부에서 사용할 수 있는 변수가 없기에 char_Num이 필요.
	/// </summary>
	public int Char_num=0;
	/// <summary>
	/// 도전완료시 최고 스코어 체크.
	/// </summary>
	public int Best_Score;
	/// <summary>
	/// The fields from here to the end of the list are filled by the coroutines below; the Char_num
	/// comment above explains why that index is exposed.
	/// </summary>
	public MyConst.Constants.Call_Window call;
	/// <summary>
	/// 선택된 한곡 조절용.
	/// </summary>
	public MyConst.Constants.Music Selected_Music;
	public MyConst.Constants.Character Now_My_Char;
	/// <summary>
	/// Completion flags. A coroutine sets one of these when its request finishes. Waiting loops
	/// such as those in Present_Send and Challenge_result_Confirm reset isApply_Finance after
	/// reading it, so each set is consumed once.
	/// </summary>
	public bool isInit_Char;
	public bool isinit_finance;
	public bool isApply_Finance;
	public bool isBuyed;
	public bool isSkill_add;
	public bool isSkill_del;
	public bool isExp_Apply;
	public bool Char_db_isDone;
	public bool isget_invite_lists;
	public bool isUpdate_Challenge;
	public bool isset_MusicInfo;
	public bool isconfirm_Challenge;
	public bool isApply_Items;
	public GameObject Loading_Panel;
	public GameObject Server_Loading;
	public bool isDone_Logout;
	public bool isDone_Disconnect;
	public int Total_invited_count;
	public int invited_count;
	public List<string> invited_list;
	public int Target_Score;
	/// <summary>
	/// Holds the member key of the current challenge opponent. Null means there is no opponent, and
	/// Challenge_End_Me then reports the result under My_ID.
	/// </summary>
	string Target_Key;
	public string Target_Name;
	
	/// <summary>
	/// 선택된 캐릭터의 스킬템 정보.
	/// 1001,1002,1003,1004
	/// </summary>
	MyConst.Constants.Skill_Data[] Equiped_Skill_List = new MyConst.Constants.Skill_Data[16];
	GameObject[] Equiped_Skill_Btns = new GameObject[4];
	/// <summary>
	/// Indexed by character index/100 - 1, so a character whose index is 301 is stored at position
	/// 2.
	/// </summary>
	public MyConst.Constants.Character[] My_Char = new MyConst.Constants.Character[4];
	List<MyConst.Constants.Character> Char_DB = new List<MyConst.Constants.Character>();
	public List<MyConst.Constants.Item_Kind> Have_item_list = new List<MyConst.Constants.Item_Kind>();
	public int attend = -1;
	//-1은 아직 호출ok않음
	public MyConst.Constants.Finance m_Finance= new MyConst.Constants.Finance();
	public bool isVibe = true;
	
	/// <summary>
	/// DontDestroyOnLoad keeps this object and all its state when scenes change. The character
	/// table starts loading at once because Set_My_Char waits on Char_db_isDone.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		StartCoroutine (Load_Character_DB ());
		attend = -1;
	}
	void Start()
	{
		StartCoroutine (Cheak_New_Challenge_Result());
		StartCoroutine (Cheak_New_Post ());
	}
	
	/// <summary>
	/// Unity passes true when the app gains focus. These rechecks therefore run when it passes
	/// false, and only while scene 1 is loaded.
	/// </summary>
	void OnApplicationFocus(bool isFocusLose)
	{
		if(!isFocusLose && Application.loadedLevel == 1)
		{
			StartCoroutine (Cheak_New_Challenge_Result());
			StartCoroutine (Cheak_New_Post ());
		}
	}
	
	/// <summary>
	/// Parses the whole Char_DB text asset in one frame, one comma-separated line per character.
	/// The yield comes only after the loop, so Char_db_isDone turns true one frame after parsing
	/// ends. The skill table load starts after that.
	/// </summary>
	IEnumerator Load_Character_DB()
	{
		StringReader S_R = new StringReader((Resources.Load("Char_DB") as TextAsset).text);
		string read_Data;
		char mc = ',';
		while(true)
		{
			read_Data = S_R.ReadLine();
			if(read_Data == null)
				break;
			
			string[] Read_Data = read_Data.Split(mc);	
			// The first field is the character index, and dividing it by 100 picks the entry of
			// MyConst.Constants.Char. For example, 203 picks entry 2. The other fields pass
			// straight to the Character constructor.
			Char_DB.Add(new MyConst.Constants.Character(
				MyConst.Constants.Char[Convert.ToInt32(Read_Data[0])/100]
				,Convert.ToInt32(Read_Data[0]) ,Convert.ToInt32(Read_Data[1])
				,Convert.ToSingle(Read_Data[2]),Convert.ToSingle(Read_Data[3])));
		}
		yield return null;
		Char_db_isDone = true;
		//--스킬 DB
		StartCoroutine(gameObject.GetComponent<My_Skill_Manager>().Load_Skills_DB());
	}
	
	/// <summary>
	/// Until the reply arrives, attend keeps its -1 value.
	/// </summary>
	IEnumerator Attend_Init()
	{
		string url = MyConst.Constants.Base_URL + "larva3d/daily_play_check.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		
		WWW www = new WWW (url, form);
		yield return www;
		// A reply of "5#", or a first field of 0, gives attend the value 0. Any other reply stores
		// its second '#' field. For example, "1#3" gives attend the value 3.
		if(www.text!="5#")
		{
			if(Convert.ToInt32(www.text.Split('#')[0]) != 0)
			{
				attend = Convert.ToInt32 (www.text.Split('#') [1]);
			}
			else
			{
				attend = 0;
			}
		}
		else
		{
			attend = 0;
		}
	}

	/// <summary>
	/// Shows the full loading panel, waits for the character table, and fetches the owned
	/// characters. It then starts the lobby's character display and waits for the hard-mode list
	/// before it marks the characters as ready.
	/// </summary>
	public IEnumerator Set_My_Char()
	{
		if(Loading_Panel == null)
			Loading_Panel = GameObject.Find ("Manager").GetComponent<Lobby_manager> ().Panel.Loading_Panel.gameObject;
		Loading_Panel.SetActive(true);
		iTween.RotateBy (Loading_Panel.transform.FindChild ("Progress").gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		// Busy-waits one frame at a time, because Char_DB lookups below need the table to be fully
		// loaded.
		while(true){if(Char_db_isDone){break;}yield return null;}
		string URL = MyConst.Constants.Base_URL + "larva3d/member_player_list.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		WWW www = new WWW (URL, form);
		yield return www;
		
		string[] data = www.text.Split ('#');
		if (data [0] != "5") {
			// The second '#' field holds up to four '&'-separated rows. Each row reads
			// "index?exp?selected", for example "203?150?1".
			string[] row = data [1].Split ('&');
			string[] col;
			for (int i =0; i<4; ++i) {
				if(row[i] != null)
				{
					col = row[i].Split('?');
					// An index of 0 marks an empty row. Otherwise the slot is index/100 - 1, so
					// 203 goes to My_Char[1] as a new Character built from the matching Char_DB
					// entry, with Now_Exp set from the row.
					if(Convert.ToInt32 (col[0]) != 0)
					{
						My_Char[Convert.ToInt32(col[0])/100 -1] = new MyConst.Constants.Character(Char_DB.Find((MyConst.Constants.Character c)=>{return c.Index == Convert.ToInt32(col[0]);}));
						My_Char[Convert.ToInt32(col[0])/100 -1].Now_Exp = Convert.ToInt32(col[1]);
						// A selected flag of "1" makes that character current and records its slot
						// in Char_num, which the skill slot math uses.
						if(col[2] == "1"){
							Char_num = Convert.ToInt32(col[0])/100 -1;
							Now_My_Char = My_Char[Char_num];
						}
					}
				}
			}
		}
		StartCoroutine(GameObject.Find("Manager").GetComponent<Lobby_manager>().Set_Char_Info());
		StartCoroutine(Get_Music_List());
		// Waits for Get_Music_List to raise isset_MusicInfo, then clears it so that Set_Music_List
		// can signal through the same flag later.
		while(true)
		{
			if(isset_MusicInfo)
			{
				isset_MusicInfo = false;
				break;
			}
			yield return null;
		}
		isInit_Char = true;
		// Finance_Receive runs the same check. Whichever of the two finishes last hides the panel,
		// stops its spinner and starts the attendance check.
		if(isInit_Char && isinit_finance && Loading_Panel.activeSelf)
		{
			iTween.Stop(Loading_Panel.transform.FindChild("Progress").gameObject);
			Loading_Panel.SetActive(false);
			StartCoroutine(Attend_Init());
		}
		yield return null;
	}

	/// <summary>
	/// Fills MyConst.Constants.Hardmode_Have_List from a '|' list in the second reply field. For
	/// example, "0#1|0|1" writes 1, 0 and 1 into positions 0 to 2.
	/// </summary>
	IEnumerator Get_Music_List()
	{
		string url = MyConst.Constants.Base_URL + "larva3d/stage_hard_list.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		WWW www = new WWW (url, form);
		yield return www;

		string[] reply = www.text.Split ('#');
		// If the reply has no second field or starts with "5", the array is empty, so nothing is
		// written and only the flag is raised.
		string[] data = reply.Length > 1 && reply[0] != "5" ? reply[1].Split ('|') : new string[0];
		for (int i = 0; i < data.Length; ++i) {
			MyConst.Constants.Hardmode_Have_List[i] = Convert.ToInt32(data[i]);
		}
		isset_MusicInfo = true;
	}

	/// <summary>
	/// Sends the full hard-mode list to the server with position index forced to "1". The local
	/// Hardmode_Have_List is not changed here.
	/// </summary>
	public IEnumerator Set_Music_List(int index)
	{
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));

		string data;
		// For example, with a list of 0,0,1 and index 1, the code builds "0|1|1". With index 0 it
		// builds "1|0|1".
		if (index == 0) {
			data = "1";
		} else {
			data = (MyConst.Constants.Hardmode_Have_List [0].ToString ());
		}
		for (int i = 1; i < MyConst.Constants.Hardmode_Have_List.Length; ++i) {
			if(i == index)
				data += ("|" + "1");
			else
				data += ("|" + MyConst.Constants.Hardmode_Have_List[i].ToString ());
		}

		string url = MyConst.Constants.Base_URL + "larva3d/stage_hard_edit.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("hard_stage", data);
		WWW www = new WWW (url, form);
		yield return www;
		print (www.text+"\n"+data);
		// The flag is raised whatever the reply says.
		isset_MusicInfo = true;
		Destroy (obj);
	}


	/// <summary>
	/// Starts the purchase without waiting. Callers watch isBuyed.
	/// </summary>
	public void Buy_Char(int num)
	{
		StartCoroutine (_Buy_Char (num));
	}
	
	
	IEnumerator _Buy_Char(int index)
	{
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/member_player_update.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		// Slot index maps to character index (index+1)*100+1, so slot 2 sends 301 with zero
		// experience.
		form.AddField ("player_index", ((index+1)*100+1).ToString());
		form.AddField ("current_exp", 0);
		
		WWW www = new WWW (url, form);
		yield return www;	
		// The local My_Char slot is filled only when the reply is not "5#". isBuyed is raised in
		// every case.
		if (www.text != "5#") {
			My_Char [index] = new MyConst.Constants.Character (Char_DB.Find ((MyConst.Constants.Character c) => {
				return c.Index == (index + 1) *100+1;
			}));
		}
		isBuyed = true;
		Destroy(obj);
	}
	
	/// <summary>
	/// Reads the currencies from the server into m_Finance and the given labels, then syncs the
	/// sausage refill timer. The small spinner appears only when the full loading panel is not
	/// already showing.
	/// </summary>
	public IEnumerator Finance_Receive(UILabel gold,UILabel candy,UILabel sausage)
	{
		GameObject obj = null;
		if(!Loading_Panel.activeSelf)
		{
			obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
			iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		}		
		// && binds before ||, so this first timer request runs on the first call or whenever the
		// sausage count is below 5. Its reply is not read.
		if(m_Finance.Sausage  <5 && isinit_finance || !isinit_finance)
		{
			string Timer_url = MyConst.Constants.Base_URL + "larva3d/charge_list.php";
			WWWForm Timer_form = new WWWForm ();
			Timer_form.AddField ("member_id", My_ID);
			WWW Timer_www = new WWW (Timer_url, Timer_form);
			yield return Timer_www;
		}
		
		string url = MyConst.Constants.Base_URL + "larva3d/member_expend_data.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("mode", "receive");	
		WWW www = new WWW (url, form);
		yield return www;	
		
		string[] data = www.text.Split ('#');
		if(data[0] != "5")
		{
			// The row reads "gold?sausage?candy?medal?gift_point". Gold and candy are shown with
			// group separators, so 12345 becomes "12,345". Sausage is shown as a count over 5,
			// such as "3/5".
			string[] row = data[1].Split('?');
			m_Finance.Gold = Convert.ToInt32(row[0]);
			m_Finance.Sausage = Convert.ToInt32(row[1]);
			m_Finance.Candy = Convert.ToInt32(row[2]);
			m_Finance.Medal = Convert.ToInt32(row[3]);
			m_Finance.Gift_Point = Convert.ToInt32(row[4]);
			gold.text = m_Finance.Gold.ToString("#,##0");
			candy.text = m_Finance.Candy.ToString("#,##0");
			sausage.text = m_Finance.Sausage + "/5";
			GameObject _manager;
			_manager = GameObject.Find("Manager");
			// Gift points are refreshed only when a Manager object exists in the scene.
			if(_manager != null)
			{
				_manager.GetComponent<Lobby_manager>().Gift_Manager.Refresh(m_Finance.Gift_Point);
			}
		}
		
		if(m_Finance.Sausage < 5)
		{
			string Timer_url = MyConst.Constants.Base_URL + "larva3d/charge_list.php";
			WWWForm Timer_form = new WWWForm ();
			Timer_form.AddField ("member_id", My_ID);
			WWW Timer_www = new WWW (Timer_url, Timer_form);
			yield return Timer_www;
			// On the first load the timer is requested a second time, but only the first reply is
			// parsed.
			if(!isinit_finance)
			{
				WWW Timer_www2  = new WWW(Timer_url,Timer_form);
				yield return Timer_www2;
			}
			
			string[] timer = Timer_www.text.Split ('#');
			// A timer reply of "1#n" passes n to the lobby's Sausage_Timer.
			if (timer [0] == "1") {
				int n_timer = Convert.ToInt32 (timer [1]);
				Sausage_Timer obj_ = GameObject.Find ("Manager").GetComponent<Lobby_manager> ().Sausage_Timer.GetComponent<Sausage_Timer> ();
				if (obj_ != null) {
					obj_.Set_Timer (n_timer);
				}
			}
		}
		
		// Marks finance as loaded, which also changes the timer condition above for later calls.
		// The check below can then hide the panel if the characters are already loaded.
		isinit_finance =true;
		if(obj != null)
			Destroy(obj);
		if (isInit_Char && isinit_finance && Loading_Panel.activeSelf) {
			iTween.Stop (Loading_Panel.transform.FindChild ("Progress").gameObject);
			Loading_Panel.SetActive (false);
			StartCoroutine (Attend_Init ());
		}
	}
	
	/// <summary>
	/// The arguments are deltas. The server receives the new totals, current plus delta, and the
	/// same sums are then written into m_Finance once the reply arrives, whatever its content.
	/// </summary>
	public IEnumerator Finance_Apply(int gold,int candy,int sausage,int medal,int gift_point)
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		// The test uses the sausage count after the delta. For example, 3 plus 1 gives 4, which is
		// below 5, so the refill timer is fetched and set before the totals are sent.
		if(m_Finance.Sausage + sausage < 5)
		{
			string Timer_url = MyConst.Constants.Base_URL + "larva3d/charge_list.php";
			WWWForm Timer_form = new WWWForm ();
			Timer_form.AddField ("member_id", My_ID);
			WWW Timer_www = new WWW (Timer_url, Timer_form);
			yield return Timer_www;
			
			string[] timer = Timer_www.text.Split ('#');
			if (timer [0] == "1") {
				int n_timer = Convert.ToInt32 (timer [1]);
				GameObject obj_ = GameObject.Find("Manager");
				if (obj_ != null) {
					obj_.GetComponent<Lobby_manager> ().Sausage_Timer.GetComponent<Sausage_Timer> ().Set_Timer (n_timer);
				}
			}
		}		
		string url = MyConst.Constants.Base_URL + "larva3d/member_expend_data.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("mode", "send");	
		form.AddField ("gold", (m_Finance.Gold+gold).ToString());
		form.AddField ("sausage", (m_Finance.Sausage+sausage).ToString());
		form.AddField ("candy", (m_Finance.Candy+candy).ToString());
		form.AddField ("medal", (m_Finance.Medal+medal).ToString());
		form.AddField ("gift_point", (m_Finance.Gift_Point+gift_point).ToString());
		WWW www = new WWW (url, form);
		yield return www;	
		m_Finance.Gold = m_Finance.Gold + gold;
		m_Finance.Sausage = m_Finance.Sausage + sausage;
		m_Finance.Candy = m_Finance.Candy + candy;
		m_Finance.Medal = m_Finance.Medal + medal;
		m_Finance.Gift_Point = m_Finance.Gift_Point + gift_point;
		// Labels are updated only while scene 1 is loaded.
		if( Application.loadedLevel == 1)
		{
			Lobby_manager m = GameObject.Find("Manager").GetComponent<Lobby_manager>();
			m.My_Golds.text = m_Finance.Gold.ToString("#,##0");
			m.My_Candys.text = m_Finance.Candy.ToString("#,##0");
			m.My_Sausages.text = m_Finance.Sausage.ToString() + "/5";
			m.Gift_Manager.Refresh(m_Finance.Gift_Point);
		}
		// Callers that wait on this flag reset it themselves.
		isApply_Finance = true;
		Destroy(obj);	
		
	}	

	public IEnumerator Skill_Add(MyConst.Constants.Skill_Data data)
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/member_skill_add.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("skill_index", data.Index);
		print (data.Index);
		print (data.Key);
		form.AddField ("skill_key", data.Key);
		
		WWW www = new WWW (url, form);
		yield return www;	
		// My_Skill_Manager.My_Skills gets the skill only when the reply is not "5#". isSkill_add
		// is raised in every case.
		if (www.text != "5#") {
			gameObject.GetComponent<My_Skill_Manager>().My_Skills.Add(data);
		}
		isSkill_add = true;
		Destroy(obj);
	}
	
	public IEnumerator Skill_Del(MyConst.Constants.Skill_Data data)
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/member_skill_delete.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("skill_key", data.Key);
		
		WWW www = new WWW (url, form);
		yield return www;	
		// Removal from the local list also requires a reply other than "5#". isSkill_del is raised
		// in every case.
		if (www.text != "5#") {
			gameObject.GetComponent<My_Skill_Manager>().My_Skills.Remove(data);
		}
		isSkill_del = true;
		Destroy(obj);
	}
	
	
	/// <summary>
	/// Sends the current character's index and experience. The reply is not read, and isExp_Apply
	/// is raised once the reply arrives.
	/// </summary>
	public IEnumerator Char_Exp_Apply()
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/member_player_update.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("player_index", Now_My_Char.Index);
		form.AddField ("current_exp", Now_My_Char.Now_Exp);
		
		WWW www = new WWW (url, form);
		yield return www;	
		isExp_Apply = true;
		Destroy(obj);
	}
	
	/// <summary>
	/// Replaces Now_My_Char with a copy of the Char_DB entry whose index is one higher, then saves
	/// it.
	/// </summary>
	public void Char_LevelUP()
	{
		Now_My_Char = new MyConst.Constants.Character(Char_DB.Find((MyConst.Constants.Character c)=>{return c.Index == Now_My_Char.Index + 1;}));
		// The level is the last two digits of the index, so index 104 becomes level 4.
		Now_My_Char.Level = Now_My_Char.Index % 100;
		StartCoroutine(Char_Exp_Apply());
	}

	/// <summary>
	/// Sends a gift to target_key, grants 10 gift points through Finance_Apply, and shows a popup
	/// naming target. R_D is not used here.
	/// </summary>
	public IEnumerator Present_Send(string target,string target_key,Ranking_Data R_D)
	{
		// Cleared first so that the wait below passes only on this call's Finance_Apply.
		isApply_Finance = false;
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));

		string I_url = MyConst.Constants.Base_URL + "larva3d/sausage_gift_list.php";
		WWWForm I_form = new WWWForm ();
		I_form.AddField ("member_id",My_ID);
		I_form.AddField ("mode","send");
		I_form.AddField ("to_id",target_key);
		WWW I_www = new WWW(I_url,I_form);
		yield return I_www;

		string Url = MyConst.Constants.Base_URL + "larva3d/gift_send.php";
		WWWForm form = new WWWForm ();
		form.AddField ("to_id", target_key);
		form.AddField ("from_id", MyConst.Constants.My_Name);
		form.AddField ("s_point", "1");
		WWW www = new WWW (Url, form);
		yield return www;	
		Destroy (obj);
		StartCoroutine (Finance_Apply (0, 0, 0, 0, 10));
		// Waits for Finance_Apply and consumes its flag before the popup.
		while(true){if(isApply_Finance){isApply_Finance = false;break;}yield return null;} 
		GameObject.Find ("Manager").GetComponent<Lobby_manager> ().Common_Popup (target + "님에게 선물을 보냈습니다. \n 선물포인트 10점을 획득하였습니다.");
	}

	/// <summary>
	/// Reply fields are status, invited count, total count, and a '?'-separated list of names in
	/// the fourth field.
	/// </summary>
	public IEnumerator get_Invited_List()
	{
		string url = MyConst.Constants.Base_URL + "larva3d/invite_list.php";
		WWWForm form = new WWWForm ();
		form.AddField ("mode", "list");
		form.AddField ("member_id", My_ID);

		WWW www = new WWW (url, form);
		yield return www;

		string[] data = www.text.Split ('#');
		if (data [0] != "5") {
			string[] row = data [3].Split ('?');
			for(int i=0; i<row.Length;++i){
				// Empty entries and entries that are a single space are skipped. New names are
				// appended to invited_list without clearing it first.
				if(row[i] != null & row[i] != " " & row[i] != string.Empty)
					invited_list.Add(row[i]);
			}
			invited_count = Convert.ToInt32(data[1]);
			Total_invited_count = Convert.ToInt32(data[2]);
		}
		// Band_Manager is told to continue even when the reply starts with "5".
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Get_Invite_List ();
	}
	
	/// <summary>
	/// Saves all 16 equipped skill slots and then the current character. The second request is sent
	/// only after the first reply arrives.
	/// </summary>
	public IEnumerator Save_Seleted_Char_and_Skills() {
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));

		string url1 = MyConst.Constants.Base_URL + "larva3d/member_skill_select.php";
		WWWForm form1 = new WWWForm ();
		form1.AddField ("member_id", My_ID);

		// Empty slots become "0", and the keys are joined with '|' into 16 fields. For example, a
		// single key "a" in slot 0 gives "a|0|0|..." with fifteen "0" fields.
		string[] skill_keys = new string[Equiped_Skill_List.Length];
		for (int j=0; j<skill_keys.Length; ++j) 
		{
			if (Equiped_Skill_List [j] != null) {
				skill_keys [j] = Equiped_Skill_List [j].Key;
			} else {
				skill_keys[j] = "0";
			}
		}

		string skill_list_str = skill_keys[0];
		for (int k=1; k<skill_keys.Length; ++k) {
			skill_list_str +=("|"+skill_keys[k]);
		}

		form1.AddField ("skill_list", skill_list_str);	
		WWW www1 = new WWW (url1, form1);	
		yield return www1;	

		string url2 = MyConst.Constants.Base_URL + "larva3d/member_player_select.php";
		WWWForm form2 = new WWWForm ();
		form2.AddField ("member_id", My_ID); 	
		form2.AddField ("player_index", Now_My_Char.Index);
		
		WWW www2 = new WWW (url2, form2);	
		yield return www2;	
		Destroy (obj);
	}
	
	/// <summary>
	/// Sets up a rematch against member key. It shows the challenge popup with their info, stores
	/// the target, hides the main lobby, and confirms the challenge message with no reward.
	/// </summary>
	public IEnumerator Revenge(string key,int music_kind,int target_Score, string Message_Key, GameObject obj_) {
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		Lobby_manager manager = GameObject.Find ("Manager").GetComponent<Lobby_manager> ();

		string url = MyConst.Constants.Base_URL + "larva3d/member_info.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", key);
		
		WWW www = new WWW (url, form);
		yield return www;
		string[] data = www.text.Split ('#');
		// A reply of "0#name?image" fills the popup. Any other reply shows a fixed placeholder
		// name with no image.
		if (data [0] == "0") {
			string[] row = data [1].Split ('?');
			manager.Challenge_Popup_View (row[0], row[1], target_Score, music_kind);
		} else {
			manager.Challenge_Popup_View ("익명", string.Empty, target_Score, music_kind);
		}

		Target_Key = key;
		Target_Score = target_Score;
		// music_kind selects the song through MyConst.Constants.int_to_Music.
		Selected_Music = MyConst.Constants.int_to_Music[music_kind];
		manager.Panel.Main_Lobby_panel.gameObject.SetActive (false);
		manager.Dif_Set ();
		manager.isChallengeMode = true;
		StartCoroutine (Challenge_result_Confirm (Message_Key, obj_, 0));
		Destroy (obj);
	}

	/// <summary>
	/// Asks the server for the opponent on the selected song. Fields 1, 3, 4 and 5 of the reply
	/// decide who it is and what score to beat.
	/// </summary>
	public IEnumerator Check_Challenge() {
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		Lobby_manager manager = GameObject.Find ("Manager").GetComponent<Lobby_manager> ();

		string url = MyConst.Constants.Base_URL + "larva3d/play_challenge_ranking.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("stage_num", (int)Selected_Music);
		
		WWW www = new WWW (url, form);
		yield return www;
		if (www.text != "5#") {
			string[] data = www.text.Split ('#');
			// The fourth field is always taken as the target score.
			Target_Score = Convert.ToInt32 (data [3]);
			// A second field of "1" means the player faces their own record. Target_Key becomes
			// null, so Challenge_End_Me reports under My_ID.
			if (data [1] == "1") {
				manager.Challenge_Popup_View (MyConst.Constants.My_Image_Url, data[3], data [1]);
				Target_Key = null;
			} else if (data [4] == "0") {
				string[] row = data [5].Split ('?');
				manager.Challenge_Popup_View (row [0], row [1], data [3], data [1]);
				Target_Key = row [2];
			} else {
				manager.Challenge_Popup_View ("익명", string.Empty, data [3], data [1]);
				Target_Key = data [5];
			}
			manager.Dif_Set ();
			manager.isChallengeMode = true;
		} else {
			manager.Common_Popup("해당 곡의 랭킹정보를 찾을 수 없습니다.\n한번은 플레이 하셔야 합니다.");
		}
		Destroy (obj);
	}

	public IEnumerator Challenge_End_Me(bool isSuccess){
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/challenge_result.php";
		WWWForm form = new WWWForm ();
		// For example, success against key "abc" sends "1|abc". Failure with no target sends "0|"
		// followed by My_ID.
		string result_data = (isSuccess? 1: 0) + "|"+(Target_Key==null?My_ID:Target_Key);
		form.AddField ("member_id", My_ID);
		form.AddField ("challenge_stage", (int)Selected_Music);
		form.AddField ("challenge_result", result_data);
		WWW www = new WWW (url, form);
		yield return www;	
		isUpdate_Challenge = true;	
		// Clears the target after reporting so that the next challenge starts fresh.
		Target_Key = null;
		Destroy (obj);
	}

	/// <summary>
	/// Posts result_data under the opponent's member id, and only when an opponent is set. Unlike
	/// Challenge_End_Me, it leaves Target_Key set.
	/// </summary>
	public IEnumerator Challenge_End(string result_data){
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		if (Target_Key != null) {
			string url = MyConst.Constants.Base_URL + "larva3d/challenge_result.php";
			WWWForm form = new WWWForm ();
			form.AddField ("member_id", Target_Key);
			form.AddField ("challenge_stage", (int)Selected_Music);
			form.AddField ("challenge_result", result_data);
			WWW www = new WWW (url, form);
			yield return www;	
		}
		isUpdate_Challenge = true;	
		Destroy (obj);
	}

	/// <summary>
	/// Rebuilds the challenge result grid from the server list.
	/// </summary>
	public IEnumerator Challenge_result_List(GameObject challenge_reult_obj) {
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));

		string url = MyConst.Constants.Base_URL + "larva3d/challenge_list.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		WWW www = new WWW (url, form);
		yield return www;
		print (www.text);
		if (www.text != "5#") {
			Transform tr = GameObject.Find("Challenge_Grid").transform;
			// Children are deactivated before Destroy because Destroy only takes effect at the end
			// of the frame.
			for (int i =0; i < tr.childCount; ++i) {
				tr.GetChild(i).gameObject.SetActive(false);
				Destroy (tr.GetChild(i).gameObject);
			}
			System.GC.Collect();
			Resources.UnloadUnusedAssets ();
			// Rows are '&'-separated with empty entries dropped. Each row reads "n?result?name",
			// and result is itself '|'-separated.
			string[] data = www.text.Split ('#') [1].Split ("&".ToCharArray (), StringSplitOptions.RemoveEmptyEntries);
			for (int i =0; i<data.Length; ++i)  {
				string[] row = data [i].Split ('?');
				GameObject newobj = GameObject.Instantiate (challenge_reult_obj) as GameObject;
				newobj.transform.parent = tr;
				newobj.transform.localScale = Vector3.one;
				Challenge_Result_Obj C_R = newobj.GetComponent<Challenge_Result_Obj> ();
				string[] result_data = row [1].Split ('|');
				int Result = Convert.ToInt32 (result_data [0]);
				// A first result value of 0 or 1 uses the four-argument Set_Data. Any larger value
				// also passes a third '|' field as an integer, for example "2|x|50".
				if (Result <= 1) {
					C_R.Set_Data (Convert.ToInt32 (row [0]), Result, row [2], result_data [1]);
				} else {
					C_R.Set_Data (Convert.ToInt32 (row [0]), Result, row [2], result_data [1], Convert.ToInt32 (result_data [2]));
				}
			}
			tr.GetComponent<UIGrid> ().Reposition ();
		}
		Destroy (obj);
	}

	/// <summary>
	/// Confirms one challenge message. It optionally adds reward as gold, then removes that
	/// message's entry from its grid.
	/// </summary>
	public IEnumerator Challenge_result_Confirm(string Key, GameObject result_obj, int reward) {
		GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"),Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash("z",-1f,"time",1f,"loopType","loop","easeType",iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/challenge_confirm.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("challenge_key", Key);
		WWW www = new WWW (url, form);
		yield return www;
		
		// The grid is taken before result_obj is destroyed, because it is needed afterwards.
		UIGrid grid = result_obj.transform.parent.GetComponent<UIGrid> ();
		if (reward > 0) {
			StartCoroutine(Finance_Apply(reward, 0, 0, 0, 0));
			while(true) {
				if(isApply_Finance) {
					isApply_Finance=false;
					GameObject.Find("Upper").transform.FindChild("label_Gold").GetComponent<UILabel>().text = m_Finance.Gold.ToString("#,##0");
					break;
				}					
				yield return null;
			}
		}
		// Deactivating the entry before Reposition keeps the grid from laying out the entry that
		// is still about to be destroyed.
		result_obj.SetActive(false);
		grid.Reposition();
		Destroy (result_obj);
		//우편도착 여부 APPLY
		Lobby_manager l_m = GameObject.Find ("Manager").GetComponent<Lobby_manager> ();
		// The destroyed entry still counts as a child this frame, so a count of one or fewer means
		// it was the last entry, and the new-challenge marker is hidden.
		if (grid.transform.childCount <= 1) {
			l_m.Panel.Main_Lobby_panel.transform.FindChild("New_Challenge").GetComponent<UISprite>().enabled = false;
		}

		isconfirm_Challenge = true;
		Lobby_manager m = GameObject.Find ("Manager").GetComponent<Lobby_manager> ();
		m.audio.PlayOneShot (m.Draw_Success);
		Destroy (obj);
	}

	public IEnumerator Set_Profile_option(string isOk) {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/member_option_edit.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("user_option", isOk);
		WWW www = new WWW (url, form);
		yield return www;
		Destroy (obj);
	}

	/// <summary>
	/// Each item value packs a flag and a count. For example, 23 gives count 3 and sets the flag,
	/// while 15 gives count 5 without the flag.
	/// </summary>
	public IEnumerator get_Item_List(UILabel[] item_labels, bool[] s_item) {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));

		string url = MyConst.Constants.Base_URL + "larva3d/use_item_data.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("mode", "get");
		WWW www = new WWW (url, form);
		yield return www;

		if (www.text != "5#") {
			string[] data = www.text.Split ('#') [1].Split ('|');
			for(int i=0; i<item_labels.Length; ++i)
			{
				// Integer division by 10 gives the tens digit. A tens digit of 2 or more tints the
				// label and marks the item in s_item.
				if(Convert.ToInt32(data[i]) / 10 >= 2)
				{
					item_labels[i].color = new Color(255, 0, 255);
					s_item[i] = true;
				}
				item_labels[i].text = ""+((Convert.ToInt32(data[i]))%10);
			}
		}
		isApply_Items = true;
		Destroy (obj);
	}

	/// <summary>
	/// Reverses get_Item_List's packing. A label of "0" is sent as "0". Any other label is prefixed
	/// with "2" if flagged and "1" if not, so "3" with the flag set becomes "23".
	/// </summary>
	public IEnumerator set_Item_List(UILabel[] item_labels, bool[] s_item) {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		
		string url = MyConst.Constants.Base_URL + "larva3d/use_item_data.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		form.AddField ("mode", "set");
		string data;
		if (item_labels [0].text == "0") {
			data = "0";
		} else {
			data = (s_item[0]? "2" : "1")+(item_labels [0].text);
		}
		for (int i = 1; i < item_labels.Length; ++i) {
			if (item_labels[i].text == "0") {
				data += ("|" + "0");
			}else{
				data += ("|" + (s_item[i]? "2" : "1")+(item_labels [i].text));
			}
		}
		form.AddField ("item_data", data);
		WWW www = new WWW (url, form);
		yield return www;
		isApply_Items = true;
		Destroy (obj);
	}
	
	/// <summary>
	/// Asks the server for a purchase key for product_id, then starts the GoogleIAB purchase with
	/// it.
	/// </summary>
	public IEnumerator Get_Buy_Key(string product_id){
		
		// Product ids not listed in the switch keep a price of 0.
		int price = 0;
		switch(product_id)
		{
			case "package":
				price = 20000;
			break;
			
			case "candy_10":
				price = 1100;
			break;
		
			case "candy_55":
				price = 5500;
			break;
			
			case "candy_120":
				price = 11000;
			break;
			
			case "candy_360":
				price = 29700;
			break;
			
			case "candy_675":
				price = 49500;
			break;
		}
		
		string url = MyConst.Constants.Base_URL + "larva3d/market_buy_order.php";
		WWWForm form = new WWWForm ();
		// This uses MyConst.Constants.My_ID rather than the My_ID field.
		form.AddField ("member_id", MyConst.Constants.My_ID);
		form.AddField ("buy_id", product_id);
		form.AddField ("buy_price", price);
		
		WWW www = new WWW (url, form);
		yield return www;
		print (www.text);
		string[] str = www.text.Split('#');
		// A non-empty second reply field is passed to purchaseProduct as its payload. Otherwise
		// the listener's Purchase is set to -1.
		if(!string.IsNullOrEmpty (str[1]))
		{
			GoogleIAB.MyID = MyConst.Constants.My_ID;
			GoogleIAB.purchaseProduct (product_id, str[1]);
		} else {
			GameObject.Find ("Manager").GetComponent<GoogleIABEventListener> ().Purchase = -1;
		}
	}
	
	/// <summary>
	/// Shows the New_Post marker unless the reply's first field is "5".
	/// </summary>
	public IEnumerator Cheak_New_Post()
	{
		string url = MyConst.Constants.Base_URL + "larva3d/gift_list.php";
		WWWForm form = new WWWForm ();
		form.AddField ("to_id", My_ID);
		WWW www = new WWW (url, form);
		yield return www;
		string[] data = www.text.Split ('#');
		Lobby_manager l_m = GameObject.Find ("Manager").GetComponent<Lobby_manager> ();
		if (data [0] != "5") {
			l_m.Panel.Main_Lobby_panel.transform.FindChild("New_Post").GetComponent<UISprite>().enabled = true;
		} else {
			l_m.Panel.Main_Lobby_panel.transform.FindChild("New_Post").GetComponent<UISprite>().enabled = false;
		}
		
	}
	
	/// <summary>
	/// Shows the New_Challenge marker unless the reply is exactly "5#".
	/// </summary>
	public IEnumerator Cheak_New_Challenge_Result() {
		string url = MyConst.Constants.Base_URL + "larva3d/challenge_list.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);
		WWW www = new WWW (url, form);
		yield return www;
		Lobby_manager l_m = GameObject.Find ("Manager").GetComponent<Lobby_manager> ();
		if (www.text != "5#") {
			l_m.Panel.Main_Lobby_panel.transform.FindChild("New_Challenge").GetComponent<UISprite>().enabled = true;
		} else {
			l_m.Panel.Main_Lobby_panel.transform.FindChild("New_Challenge").GetComponent<UISprite>().enabled = false;
		}
	}

	/// <summary>
	/// Nothing in this method destroys the spinner. It gets a fixed name before the list request
	/// starts.
	/// </summary>
	public void Get_Invite_List () {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		obj.name = "Server_Loading(clone)";
		StartCoroutine (get_Invited_List ());
	}

	public void Invite_Next() {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		obj.name = "Server_Loading(clone)";
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Invite_Next ();
	}

	public void Invite_Prev(int page) {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		obj.name = "Server_Loading(clone)";
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Invite_Prev (page);
	}

	public void Add_Item(MyConst.Constants.Item_Kind kind) {
		Have_item_list.Add (kind);
	}

	/// <summary>
	/// Looks up the four equip buttons and shows the icons for the current character's slots, both
	/// on those buttons and under Icon_Equiped_skills.
	/// </summary>
	public void Init_Btn_Data() {
		Transform Skill_Btns = GameObject.Find ("Manager").GetComponent<Lobby_manager>().Panel.Skill_Equip.transform.FindChild ("My_info_Bg").FindChild ("Btns");
		for(int i=0;i<Equiped_Skill_Btns.Length;++i)
		{
			Equiped_Skill_Btns[i] = Skill_Btns.FindChild ("Equiped_skill_"+(i+1)).gameObject;
			print (Char_num*4+i);
			if(Equiped_Skill_List[Char_num*4+i] != null){Equiped_Skill_Btns[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = Equiped_Skill_List[Char_num*4+i].Icon_Name;}
		}
		for(int i =0; i<4; ++i)
		{
			if(Equiped_Skill_List[Char_num*4+i] != null){
				GameObject.Find("Icon_Equiped_skills").transform.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName = Equiped_Skill_List[Char_num*4+i].Icon_Name;
			}
		}
	}
	
	/// <summary>
	/// Puts a skill into the first free slot of the character block given by skill.Index/1000 - 1.
	/// For example, 2005 maps to block 1, slots 4 to 7. It returns false when all four slots are
	/// full.
	/// </summary>
	public bool Skill_Equip(MyConst.Constants.Skill_Data skill)
	{
		// The buttons are looked up lazily the first time this runs.
		if (Equiped_Skill_Btns [0] == null) {
			Init_Btn_Data();
		}
		print (skill.Index + " : "+Char_num);
		for(int i=(skill.Index/1000-1)*4; i<(skill.Index/1000-1)*4+4; ++i)
		{
			print(Equiped_Skill_List[i]==null);
			if(Equiped_Skill_List[i] == null)
			{
				print(i);
				Equiped_Skill_List[i] = skill;
				// Button icons change only when the skill belongs to the character currently
				// shown. Equipping for another character only fills the slot.
				if(skill.Index/1000-1 == Char_num)
				{
					Equiped_Skill_Btns[i%4].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = skill.Icon_Name;
					Equiped_Skill_Btns[i%4].transform.FindChild("Icon").GetComponent<UISprite>().enabled = true;
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the internal array itself, so changes made by callers affect this object's slots.
	/// </summary>
	public MyConst.Constants.Skill_Data[] Get_Equiqed_Skill()
	{
		return Equiped_Skill_List;
	}
	
	/// <summary>
	/// index is a slot in the 16-slot layout, so slot 6 is button 2 of character 1.
	/// </summary>
	public void Skill_UnEquip(int index)
	{
		print (index + " : "+Char_num);
		Transform Grid = GameObject.Find("Skills_Grid").transform;
		for(int j=0;j<Grid.childCount;++j)
		{
			// Grid buttons are matched with ==, which compares references unless Skill_Data
			// defines its own equality.
			if(Grid.GetChild(j).GetComponent<Skill_Btn_info>().Get_Data() == Equiped_Skill_List[index])
			{
				Grid.GetChild(j).GetComponent<Skill_Btn_info>().UnEquiped();
			}
		}
		Equiped_Skill_List[index] = null;
		// The icon is hidden only when the slot belongs to the current character.
		if(index/4 == Char_num)
		{
			Equiped_Skill_Btns[index%4].transform.FindChild("Icon").GetComponent<UISprite>().enabled = false;
		}
	}
	/// <summary>
	/// Redraws the four buttons for Char_num's block, hiding icons for empty slots. Run it after
	/// changing Char_num.
	/// </summary>
	public void Skill_Btn_Init_By_Char_Change()
	{
		int index = Char_num*4;
		for(int i=0;i<Equiped_Skill_Btns.Length;++i)
		{
			if(Equiped_Skill_List[index+i] != null)
			{
				Equiped_Skill_Btns[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = Equiped_Skill_List[index+i].Icon_Name;
				Equiped_Skill_Btns[i].transform.FindChild("Icon").GetComponent<UISprite>().enabled = true;
			}else{
				Equiped_Skill_Btns[i].transform.FindChild("Icon").GetComponent<UISprite>().enabled = false;
			}
		}
	}
	/// <summary>
	/// Returns the first slot holding data. A match in slot 0 and no match both return 0.
	/// </summary>
	public int Find_data(MyConst.Constants.Skill_Data data)
	{
		for(int i=0;i<Equiped_Skill_List.Length;++i)
		{
			if(Equiped_Skill_List[i] == data)
				return i;
		}
		return 0;
	}
	
	/// <summary>
	/// Asks Band_Manager to log out, waits for isDone_Logout, then returns to the title. The
	/// spinner is not destroyed here.
	/// </summary>
	public IEnumerator Logout() {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Logout ();
		while(true)
		{
			if(isDone_Logout)
				break;
			yield return null;
		}
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Go_to_Title ();
	}

	/// <summary>
	/// Asks the server to delete the member's data, then asks Band_Manager to disconnect and waits
	/// for isDone_Disconnect. After that it resets the lobby options and returns to the title.
	/// </summary>
	public IEnumerator Disconnect () {
		GameObject obj = NGUITools.AddChild (GameObject.Find ("Anchor"), Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		string url = MyConst.Constants.Base_URL + "larva3d/member_data_delete.php";
		WWWForm form = new WWWForm ();
		form.AddField ("member_id", My_ID);//식별코드
		WWW www = new WWW (url, form);
		yield return www;
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Disconnect ();
		while(true)
		{
			if(isDone_Disconnect)
				break;
			yield return null;
		}
		GameObject.Find ("Manager").GetComponent<Lobby_manager>().Option_Reset_for_Disconnect();
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Go_to_Title ();
	}
}
