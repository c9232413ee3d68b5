/*
 * Fills one challenge-result row from either Set_Data overload, then fetches the opponent's name
 * and picture with Get_Target_Info. Get_Reward branches on isLose. A finished challenge is
 * confirmed through Conduit with the shown reward. A lost one opens a yes/no popup whose answers
 * call Lets_Revenge or No_Revenge by name. Both paths end in a Conduit coroutine that receives
 * this row's object.
 */
using UnityEngine;
using System.Collections;

public class Challenge_Result_Obj : MonoBehaviour {

	public UILabel reward;
	public UILabel Music_Name;
	public UILabel Challenge_Result;
	public UISprite btn_bg;

	public UILabel Target_Username;
	public DownloadTexture user_tex;
	string Key;
	/// <summary>
	/// Set only by the five-argument Set_Data, and it chooses the popup branch in Get_Reward.
	/// </summary>
	bool isLose = false;
	string Target_Key;
	int Target_Score = -1;
	int Target_music = -1;

	public void Set_Data(int music_name, int result , string key ,string target_key)
	{
		Music_Name.text = MyConst.Constants.int_to_Music_Name[music_name];
		Challenge_Result.text = result==1? "[00ff00]성공[-]":"[ff0000]실패[-]";
		// The reward text doubles as the payout because Get_Reward converts it to an int, so it
		// must stay numeric on this path.
		if(result==1)
			reward.text = "5000";
		else
		reward.text = "1000";
		Key = key;
		Target_Key = target_key;
		StartCoroutine(Get_Target_Info());
	}

	public void Set_Data(int music_name, int result, string key, string target_key,int target_score)
	{
		Target_music = music_name;
		Music_Name.text = MyConst.Constants.int_to_Music_Name[music_name];
		Challenge_Result.text = "[ff0000]패배[-]";
		reward.text = "확인";
		isLose = true;
		btn_bg.spriteName = "revenge";
		btn_bg.width = 128;
		Key = key;
		Target_Key = target_key;
		Target_Score = target_score;
		StartCoroutine(Get_Target_Info());
	}

	IEnumerator Get_Target_Info()
	{
		string url = MyConst.Constants.Base_URL + "larva3d/member_info.php";
		WWWForm form = new WWWForm();
		form.AddField("member_id", Target_Key);
		WWW www = new WWW(url, form);
		yield return www;
		print(www.text);
		if (www.text != "5#")
		{
			if (www.text == "1#")
			{
				Target_Username.text = "(익명)";
			
			}
			else
			{
				// Takes the text after the first '#' and splits it on '?': the first part is the
				// shown name and the second is the image URL.
				string[] data = www.text.Split('#')[1].Split('?');
				user_tex.url = data[1];
				user_tex.enabled = true;
				Target_Username.text = data[0];
				StartCoroutine(user_tex.Init_Img());
			}
		}
		else {
			Target_Username.text = "(익명)";
		}
	}

	public void Get_Reward()
	{
		if (!isLose)
		{
			StartCoroutine(GameObject.Find("Conduit").GetComponent<Conduit>().Challenge_result_Confirm(Key,this.gameObject, System.Convert.ToInt32(reward.text)));
		}
		else {
			GameObject.Find("Manager").GetComponent<Lobby_manager>().YorN_popup_Window("다른 사용자의 도전에 패배했어요! \n [ff0000]복수[-]를 해볼까요?\n\n(다시 볼수 없는 메시지입니다.)", this.gameObject, "Lets_Revenge", "No_Revenge");
		}
	}

	public void Lets_Revenge(GameObject obj)
	{
		obj.transform.parent.gameObject.SetActive(false);
		// Passes the opponent key, song and score stored by the five-argument Set_Data;
		// Target_music and Target_Score stay -1 otherwise.
		StartCoroutine(GameObject.Find("Conduit").GetComponent<Conduit>().Revenge(Target_Key, Target_music,Target_Score, Key, this.gameObject));
	}

	public void No_Revenge(GameObject obj)
	{
		obj.transform.parent.gameObject.SetActive(false);
		StartCoroutine(GameObject.Find("Conduit").GetComponent<Conduit>().Challenge_result_Confirm(Key, this.gameObject, 0));
	}
}
