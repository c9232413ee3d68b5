/*
 * Bridges the game to login, friend and invite functions on the Android activity through JNI. C#
 * methods call named Java methods on _AndroidpluginObj, and results come back through the
 * underscore-prefixed methods, each taking one string, where "Fail" marks failure. _Init must
 * succeed before any other call, since the plugin object is null until then. Login runs through
 * Log_In, _Login, _Link_Check and _My_Profile, which stores the user in MyConst and starts
 * Title.Log_in. Results are pushed into Title, Lobby_manager and Conduit objects found by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Band_Manager : MonoBehaviour {
	public bool isLogined= false;
	private AndroidJavaObject			_AndroidpluginObj;
	bool login_called = false;
	bool second_rank_call = false;
	Invite_data D;
	void Start () {
		// Survives scene loads, so the plugin object and the login and rank flags persist across
		// scenes.
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	
	public void Test_Log(string str)
	{
	}
	
	public void _Init_Complete(string str){
		try{
		Debug.Log("init Success");
		_AndroidpluginObj.Call("Link_Check");}
		catch(System.Exception e){
			Debug.Log(e.ToString());
		}
	}
	
	public void _Link_Check(string str){
		try{
		if(str != "Fail")
		{
			isLogined = true;
			
			_AndroidpluginObj.Call("get_Pofile");
		}
		Debug.Log("link_result : "+str);
		}
		catch(System.Exception e){
			Debug.Log(e.ToString());
		}
	}
	
	//밴드로그인
	public void Log_In()
	{
		Debug.Log("로그인 call : ");
		login_called = true;
		StartCoroutine(Wait_For_Login_Result());
		_AndroidpluginObj.Call("band_Login");
	}
	
	/// <summary>
	/// If _Login has not cleared login_called within 3 seconds, the ID input field on Title is
	/// shown as a fallback.
	/// </summary>
	IEnumerator Wait_For_Login_Result()
	{
		yield return new WaitForSeconds(3);
		if(login_called)
		{
			GameObject.Find("UI Root").GetComponent<Title>().ID_Input.gameObject.SetActive(true);
		}
	}
	
	public void _Login(string str)
	{
		
		login_called = false;
		Debug.Log("로그인 result : "+ str);
		if(str != "Fail")
		{
			GameObject.Find("UI Root").GetComponent<Title>().ID_Input.gameObject.SetActive(false);

			_AndroidpluginObj.Call("Link_Check");
		}
		else
		{
			GameObject.Find("UI Root").GetComponent<Title>().ID_Input.gameObject.SetActive(true);
		}
	}
	
	public void _My_Profile(string str)
	{
		Debug.Log("밴드 로그인 : " + str);
		if(str != "Fail")
		{
			// Expects "id|name|imageUrl". Fewer than three fields throws IndexOutOfRangeException.
			string[] split_data = str.Split('|');
			MyConst.Constants.My_ID = split_data[0];
			MyConst.Constants.My_Name = split_data[1];
			MyConst.Constants.My_Image_Url = split_data[2];
			StartCoroutine(GameObject.Find("UI Root").GetComponent<Title>().Log_in(MyConst.Constants.My_ID));
		}
		else
		{
			GameObject.Find("UI Root").GetComponent<Title>().ID_Input.gameObject.SetActive(true);
			Debug.Log("2차 겟 프로필 실패");
		}
	}
	
	public void Disconnect()
	{
		try{
			_AndroidpluginObj.Call("band_Disconnect");
		}
		catch(System.Exception e){
			Debug.Log(e.ToString());
		}
	}
	
	public void Logout()
	{
		try{
			_AndroidpluginObj.Call("band_Logout");
		}
		catch(System.Exception e){
			Debug.Log(e.ToString());
		}
	}
	
	public void _Logout(string str)
	{
		GameObject.Find("Conduit").GetComponent<Conduit>().isDone_Logout = true;
			
	}
	
	public void _Disconnect(string str)
	{
		GameObject.Find("Conduit").GetComponent<Conduit>().isDone_Disconnect = true;
	}
	
	public void Go_to_Title()
	{
		Destroy(GameObject.Find("Conduit"));
		Application.LoadLevel(0);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	public void Get_Rank_List()
	{
		_AndroidpluginObj.Call("Check_Cache_Data");
	}
	/// <summary>
	/// The first response is only printed, and it triggers a second Check_Cache_Data request.
	/// second_rank_call is never set back to false, so that second response and every later one are
	/// parsed by Set_Rank_List.
	/// </summary>
	public void _Get_Rank_List(string str)
	{
		
		if(!second_rank_call)
		{
			print(str);	
			second_rank_call = true;
			Get_Rank_List();
		}
		else
		{
		try{
			print(str);
			StartCoroutine(Set_Rank_List(str));

		}
		catch(System.Exception e){
			Debug.Log(e.ToString());
		}
		}
	}
	
	IEnumerator Set_Rank_List(string str)
	{
		
			// Entries are separated by '#' and fields by ','. The first three fields become key,
			// name and image URL, so an entry with fewer than three fields throws and ends the
			// coroutine. Entries or keys equal to the text "null" are skipped.
			string [] U_data = str.Split("#".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			
			
			for(int i = 0; i < U_data.Length; i++)
			{
				
				if(U_data[i]	!=	null	&&	U_data[i]	!=	"null"	)
				{
					string[] data = U_data[i].Split(',');
					
					if(data[0] == null || data[0] == "null"){continue;}
					MyConst.Constants.My_Friends.Add(new MyConst.Constants.Band_User_Info(data[0],data[1],data[2]));
					
				}
			}
			print("친구 숫자 : " + MyConst.Constants.My_Friends.Count);
			
			// Joins the keys with '|'. Friends with keys k1, k2 and k3 give "k1|k2|k3", and an
			// empty list gives an empty string.
			string user_Keys = MyConst.Constants.My_Friends.Count > 0 ? MyConst.Constants.My_Friends[0].Key : "";
			for(int i = 1; i < MyConst.Constants.My_Friends.Count; i++)
			{
				user_Keys += "|"+MyConst.Constants.My_Friends[i].Key;
			}
			Debug.Log(user_Keys);
			string url = MyConst.Constants.Base_URL+"larva3d/friend_insert.php";
			WWWForm form = new WWWForm();
			form.AddField("member_id",MyConst.Constants.My_ID);
			form.AddField("friend_key",user_Keys);
			
			WWW www = new WWW(url, form);
			yield return www;
			
			// Title is told the list is done once the request finishes, whether or not it
			// succeeded.
			GameObject.Find("UI Root").GetComponent<Title>().Rank_List_Done();
	}
		
	
	public void Get_Invite_List()
	{
		_AndroidpluginObj.Call("Get_Invite_list");
	}
	
	
	
	
	/// <summary>
	/// Stores d so that the later _Send_Invite_Message result can report back to it. A new call
	/// before that result arrives replaces it.
	/// </summary>
	public void Send_Invite_Message(string key, Invite_data d)
	{
		
		D = d;
		_AndroidpluginObj.Call("Send_Invite_Message",key);
	}
	
	public void _Send_Invite_Message(string data){
		   // Result "1" lets the stored Invite_data run its success step. "2" and any other value
		   // show a lobby popup and remove its loading image.
		   switch(data)
		   {
		   	case	"1" :
		   	{	
		   		
				StartCoroutine( D.Invite_Message_Success());
		   	}
		   	break;
		   	case	"2" :
		   	{
				GameObject.Find("Manager").GetComponent<Lobby_manager>().Common_Popup("해당 사용자는 메시지 수신을 거부한 상태입니다.");
				D.delete_loading_img();
				
		   	}	
		   	break;
		   	default :
		   	{	
		   		GameObject.Find("Manager").GetComponent<Lobby_manager>().Common_Popup("초대 메시지를 보내지 못했습니다.");
				Debug.Log(data);
				D.delete_loading_img();
				
		   	}	
		   	break;
		   }
	} 
	
	
	public void Invite_Next()
	{
		_AndroidpluginObj.Call("Get_Invite_list_Next");
	}
	
	public void Invite_Prev(int page)
	{
		_AndroidpluginObj.Call("Get_Invite_list_Prev", page);
	}
	
	public void Text_Copy(string str)
	{
		_AndroidpluginObj.Call("Text_Copy", str);
	}
	
	/// <summary>
	/// Returns 0 once the current activity is obtained and the plugin's two init methods have been
	/// called, otherwise -1. Exceptions are swallowed and also give -1.
	/// </summary>
	public int _Init()
	{
		isLogined = false;
		
		AndroidJNI.AttachCurrentThread();
		try{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");			
				if(jc != null)
				{
					_AndroidpluginObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
					jc.Dispose();
		
			if(_AndroidpluginObj == null) 
			return -1;
			
			           	 
			_AndroidpluginObj.Call("Init_GCM");
			_AndroidpluginObj.Call("init_BandManager");
			return 0;
			}
		}
		catch(System.Exception)
		{
				
		}
		return -1;
	}
	/// <summary>
	/// Null or empty ids are ignored, so any earlier reg_id stays in place.
	/// </summary>
	public void Set_Reg_Id(string str){
		if (string.IsNullOrEmpty(str)){
			print("Reg_Id_Is_Null");
			return;
		}
			MyConst.Constants.reg_id = str;
			
		print(str+"#######################");
	}
}
