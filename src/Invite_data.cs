/*
 * One row of an invite list: Set_data fills the row, invite_btn opens the lobby's invite popup,
 * and Send_Invite_Message checks today's cap of 30, shows a spinner and hands the target key and
 * this row to Band_Manager. Invite_Message_Success then posts the invite to the server, updates
 * counters, badges and gauges, waits for a reward call to finish, records the key and removes the
 * spinner.
 */
using UnityEngine;
using System.Collections;

public class Invite_data : MonoBehaviour {

	private string Key;		//초대해줄 대상 ID
	private Conduit conduit;
	private GameObject obj;	//생성해주는 프리팹 loading_img 프리팹 다 된 다음 지워줌

	/// <summary>
	/// Send_Invite_Message and Invite_Message_Success read conduit, so Start must have run before
	/// either is called.
	/// </summary>
	void Start () {
		conduit = GameObject.Find ("Conduit").GetComponent<Conduit> ();
	}

	/// <summary>
	/// The picture download starts at once; an already invited target gets its message button
	/// hidden.
	/// </summary>
	public void Set_data(string key, string name, string url, bool isInvited)
	{
		Key = key;
		transform.FindChild ("name").GetComponent<UILabel> ().text = name;
		transform.FindChild ("bg_invite_picture").GetComponent<DownloadTexture> ().url = url;
		transform.FindChild ("bg_invite_picture").GetComponent<DownloadTexture> ().start_www ();
		if (isInvited) {
			transform.FindChild("button_message").gameObject.SetActive(false);
		}else{
			transform.FindChild("button_message").gameObject.SetActive(true);
		}
	}

	public void stop_www()
	{
		transform.FindChild ("bg_invite_picture").GetComponent<DownloadTexture> ().stop_www ();
	}

	public void invite_btn()			//월드 채팅페이지에서 초대 버튼을 누르면 
	{
		GameObject.Find ("Manager").GetComponent<Lobby_manager> ().Invite_popup (transform.FindChild ("name").GetComponent<UILabel> ().text,gameObject);
	}

	public void Send_Invite_Message(){
		// Counts against today's invited_count, the same value drawn as the gauge below.
		if (conduit.invited_count >= 30) {
			GameObject.Find("Manager").GetComponent<Lobby_manager>().Common_Popup("오늘은 더 이상 초대할 수 없습니다.");
			return;
		}
		StartCoroutine (Invite_Message_Send ());
	}

	public IEnumerator Invite_Message_Success()
	{	
		string url = MyConst.Constants.Base_URL+"larva3d/invite_list.php";
		WWWForm form = new WWWForm();
		form.AddField("mode", "invite");
		form.AddField("member_id", GameObject.Find("Conduit").GetComponent<Conduit>().My_ID);
		form.AddField("to_id",Key);
		WWW www = new WWW(url,form);
		yield return www;
		// A network error or a reply of exactly "5#" counts as failure: the spinner is removed and
		// no counter changes.
		if (!string.IsNullOrEmpty(www.error) || www.text == "5#") {
			GameObject.Find("Manager").GetComponent<Lobby_manager>().Common_Popup("초대 메시지를 보내지 못했습니다.");
			Destroy (obj);
			yield break;
		}
		conduit.invited_count++;
		conduit.Total_invited_count++;
		// Thresholds are cumulative, so at a total of 25 both S_10 and S_20 show.
		if(conduit.Total_invited_count >=10){
			transform.parent.parent.parent.FindChild("bg_invite").FindChild("S_10").GetComponent<UISprite>().enabled = true;
		}

		if(conduit.Total_invited_count >=20){
			transform.parent.parent.parent.FindChild("bg_invite").FindChild("S_20").GetComponent<UISprite>().enabled = true;
		}

		if(conduit.Total_invited_count >=30){
			transform.parent.parent.parent.FindChild("bg_invite").FindChild("S_30").GetComponent<UISprite>().enabled = true;
		}

		if(conduit.Total_invited_count >=40){
			transform.parent.parent.parent.FindChild("bg_invite").FindChild("S_40").GetComponent<UISprite>().enabled = true;
		}

		transform.FindChild("button_message").gameObject.SetActive(false);

		//invite_count 갱신
		transform.parent.parent.parent.FindChild("textbox_count").GetComponent<UILabel>().text = conduit.Total_invited_count.ToString();
		// Today's count over the cap of 30: 15 invites fill half the gauge.
		transform.parent.parent.parent.FindChild("gauge").GetComponent<UISprite>().fillAmount = conduit.invited_count/30.0f;
		transform.parent.parent.parent.FindChild("Today").GetComponent<UILabel>().text = conduit.invited_count.ToString()+" 명";

		// Cleared before Finance_Apply so the loop below exits only after that call sets it true
		// again. Totals of exactly 10, 20, 30 and 40 pass their own arguments; any other total
		// passes (0,1,0,0,20).
		conduit.isApply_Finance = false;
		if (conduit.Total_invited_count == 10) {
			StartCoroutine(conduit.Finance_Apply(5000,1,0,0,20));
				}
		else if (conduit.Total_invited_count == 20) {
			StartCoroutine(conduit.Finance_Apply(10000,1,0,0,20));
		}
		else if (conduit.Total_invited_count == 30) {
			StartCoroutine(conduit.Finance_Apply(0,21,0,0,20));
		}
		else if (conduit.Total_invited_count == 40) {
			StartCoroutine(conduit.Finance_Apply(0,31,0,0,20));
				}
		else {
			StartCoroutine(conduit.Finance_Apply(0,1,0,0,20));
		}

		// Polls once per frame; the key is added and the spinner removed only after the flag turns
		// true.
		while (true) {
			if(conduit.isApply_Finance)
			{conduit.isApply_Finance = false;
				break;}
			yield return null;
		}

		conduit.invited_list.Add(Key);

		Destroy (obj);
	}

	IEnumerator Invite_Message_Send(){
		// The spinner goes under "Anchor" and its first child turns one full loop per second; obj
		// keeps only the latest spinner.
		obj = NGUITools.AddChild (GameObject.Find ("Anchor"), GameObject.Find ("Conduit").GetComponent<Conduit> ().Server_Loading);
		iTween.RotateBy (obj.transform.GetChild (0).gameObject, iTween.Hash ("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
		GameObject.Find ("BandManager").GetComponent<Band_Manager> ().Send_Invite_Message (Key,this);
		// The popup closes right after the hand-off, without waiting for a result.
		GameObject.Find ("Manager").GetComponent<Lobby_manager> ().Invite_popup_Close ();
		yield return null;
	}

	/// <summary>
	/// Removes the spinner stored in obj, outside the coroutines above.
	/// </summary>
	public void delete_loading_img()
	{
		Destroy (obj);
	}
}
