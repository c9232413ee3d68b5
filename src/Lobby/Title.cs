/*
 * Drives the title screen: a brand icon animation plays, the logo phase ends in tweened title
 * elements, and then either an agreement panel with two toggles leads to ID input, or an existing
 * login goes straight to a server request. Login waits for a rank list flag set through
 * Rank_List_Done and for a registration id, posts a form, and on acceptance shows the touch
 * prompt. Touching then loads scene 1 asynchronously behind a spinning progress indicator.
 */
using UnityEngine;
using System.Collections;
using MyConst;
using System;

public class Title : MonoBehaviour {

	public UISprite Touch;
	public UIPanel Loading_Panel;
	public UIToggle toggle1;
	public UIToggle toggle2;
	public UIPanel Agree;
	public GameObject Title_;
	public UIPanel Logos;
    public UIPanel ID_Input;
    public GameObject Band_CI;
    public UISprite Band_CI_Icon;

    public GameObject sound_eff;



	private bool Loged_in;
	private bool Logo_ended;
	
    public TweenPosition[] TP;
    public GameObject prefab_BandManager;

    private Band_Manager band_Manager;
    private bool Rank_List_isDone;
    public UIPanel R_Quit;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The manager is created from the prefab only when no object named "BandManager" exists,
        // so the Find below succeeds whether it was just made or already present.
        if (GameObject.Find("BandManager") == null)
        {
            GameObject tmp = Instantiate(prefab_BandManager) as GameObject;
            tmp.name = "BandManager";
        }
        band_Manager = GameObject.Find("BandManager").GetComponent<Band_Manager>();
        print(band_Manager._Init());
        
		TP = Title_.transform.parent.parent.GetComponentsInChildren<TweenPosition>();
        StartCoroutine(Play_Band_CI());
    }
	void Update(){

		// Agreement counts only after Show_Agree has set Logo_ended, both toggles are on, and the
		// panel is still visible.
		if(Logo_ended && toggle1.value && toggle2.value && Agree.gameObject.activeSelf)
        {
            StartCoroutine(Delete_Agree_Panel());
		}
        if (Input.GetKey(KeyCode.Escape))
        {
            R_Quit.gameObject.SetActive(true);
        }
	}
    public void Close_Popup()
    {
        R_Quit.gameObject.SetActive(false);
    }
    public void App_Quit()
    {
        Application.Quit();
    }
	public void Toggle_Off(GameObject obj){
		obj.collider.enabled = false;
	}
    public void Rank_List_Done()
    {
        Rank_List_isDone = true;
    }

    public void Band_login()
    {
        ID_Input.gameObject.SetActive(false);
        band_Manager.Log_In();
    }
    IEnumerator Play_Band_CI()
    {
        yield return new WaitForSeconds(0.3f);
        // Frames 1 to 39 are chosen by a two-digit suffix, so i = 7 appends "07". At 0.03 s each,
        // the animation runs about 1.2 s.
        for (int i = 1; i < 40; i++)
        {
            Band_CI_Icon.spriteName = "BAND_GalaxyS3_1080x1920_00" + i.ToString("00");
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(0.5f);
        Band_CI.SetActive(false);
        Band_CI.transform.parent.FindChild("Sprite").GetComponent<TweenAlpha>().enabled = true;
    }
    public IEnumerator Log_in(string ID__)
    {
        ID_Input.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);

        band_Manager.Get_Rank_List();
        // Waits one frame at a time until Rank_List_Done is called after Get_Rank_List.
        while (true)
        {
            if (Rank_List_isDone)
            {
                break;
            }
            yield return null;
        }

        string Login_URL = Constants.Base_URL + "larva3d/login.php";
        print(Login_URL);
        WWWForm form = new WWWForm();
        Debug.Log(ID__);
        form.AddField("reg_id", ID__);
        form.AddField("user_name", Constants.My_Name);
        // A null image URL is sent as a single space, so the field is still present in the form.
        if (Constants.My_Image_Url == null)
        {
            form.AddField("photo_url", " ");
        }
        else
        {
            form.AddField("photo_url", Constants.My_Image_Url);
        }
        // The request is not sent until Constants.reg_id holds a non-empty value.
        while (true)
        {
            if (!string.IsNullOrEmpty(Constants.reg_id))
            {
                break;
            }
            yield return null;
        }
        form.AddField("registration_ids", Constants.reg_id);
        WWW www = new WWW(Login_URL, form);
        yield return www;
        print(www.text);
        // A reply of "5#" reopens ID input. Any other reply counts as logged in, and "1#" also
        // marks the player as new. The rank flag is reset to false, so a later login waits for a
        // fresh list.
        if (www.text != "5#")
        {
            while (true)
            {
                if (Rank_List_isDone)
                {
                    if (www.text == "1#")
                    {
                        Constants.isNewbie = true;
                    }
                    Loged_in = true;
                    Title_.SetActive(true);
                    Tween();
                    Rank_List_isDone = false;
                    break;
                }
                yield return null;
            }
            ID_Input.gameObject.SetActive(false);
        }
        else
        {
            ID_Input.gameObject.SetActive(true);
        }
    }
    IEnumerator Delete_Agree_Panel()
    {
        yield return new WaitForSeconds(1f);
        Agree.gameObject.SetActive(false);
        ID_Input.gameObject.SetActive(true);
    }
	private void Tween(){
		Touch.enabled = true;
		Touch.GetComponent<TweenAlpha>().PlayForward();
        ID_Input.gameObject.SetActive(false);
	}

	/// <summary>
	/// Acts only after a successful login. Disabling the title collider keeps further touches from
	/// starting another load.
	/// </summary>
	public void touch(){
		if(Loged_in){
			Title_.collider.enabled = false;
			Loading_Panel.gameObject.SetActive(true);
			
			iTween.RotateBy(Loading_Panel.transform.FindChild("Progress").gameObject, iTween.Hash(
				"z",-1f,
				"time",1f,
				"loopType","loop",
				"easeType",iTween.EaseType.linear));

			Application.LoadLevelAsync(1);
		}
	}
    public void Logo_End()
    {
        gameObject.audio.Play();
        Logos.gameObject.SetActive(false);
        // Enabling each TweenPosition collected in Awake from Title_'s grandparent starts the
        // title elements' movement.
        for (int i = 0; i < TP.Length; i++)
        {
            TP[i].enabled = true;
        }
        sound_Eff();
    }
    public void sound_Eff()
    {
        Instantiate(sound_eff);
    }
    /// <summary>
    /// Chooses the path after the title animation: the agreement panel when the manager reports no
    /// login, otherwise a direct login with the stored ID.
    /// </summary>
    public void Title_End()
    {
        if (!band_Manager.isLogined)
        {
            StartCoroutine(Show_Agree());
        }
        else
        {
            StartCoroutine(Log_in(Constants.My_ID));
        }
    }
    IEnumerator Show_Agree()
    {
        yield return new WaitForSeconds(1f);
        Agree.gameObject.SetActive(true);
        Logo_ended = true;
    }
}
