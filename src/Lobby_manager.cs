/*
 * Runs the lobby scene: character and skill equipping, skill smithing and mixing, the shops,
 * options, rankings, messages, invites, and the song and difficulty pick that leads into play.
 * Awake finds or creates the shared "Conduit" object, whose Conduit and My_Skill_Manager
 * components hold the player's data and make the server calls. Most actions start a Conduit
 * coroutine, then poll one of its completion flags (isApply_Finance, isSkill_add, isSkill_del,
 * isApply_Items, isBuyed, isset_MusicInfo) each frame and clear it once seen. Windows are shown
 * and hidden through the Lobby_Panels references. Popuped works as a modal lock that most entry
 * points check first, and Now_Status tells the shared material window whether it serves smithing
 * or mixing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Public methods act as UI handlers. YorN_popup_Window shows that some are reached through
/// method-name strings, so renaming such a method breaks every string that names it.
/// </summary>
public class Lobby_manager : MonoBehaviour
{
    /// <summary>
    /// Placed on invite slots before a new picture is set, and restored on the challenge popup when
    /// it closes, so an old picture is not left showing.
    /// </summary>
    public Texture2D Default_User_Picture;

    #region Variables
    #region Common
    /// <summary>
    /// Holds the references to every window this class switches on and off. Nearly every method
    /// reaches its UI through here, usually followed by FindChild lookups by child name, so
    /// renaming a child object in the scene breaks those lookups.
    /// </summary>
    public Lobby_Panels Panel;
    /// <summary>
    /// Refreshed with the current gift point total after a shop purchase or a gift opening, so its
    /// display follows the Conduit's finance data.
    /// </summary>
    public Gift_Point_Manager Gift_Manager;
    /// <summary>
    /// Tells which flow the material window serves: None, Smith or Mix. Smith_Window_Set and
    /// Mix_Window_Set set it, Close_Mix returns it to None, and Set_Mat, Mat_Panel_Reset,
    /// Do_Smith_Or_Mix, Reconfirm and Re_Cancle branch on it.
    /// </summary>
    MyConst.Constants.UIStatus Now_Status;
    #endregion

    #region Equip
    public GameObject Btn_Prefab;

    #region Skill Select
    /// <summary>
    /// Last difficulty index handed to focus (1 easy, 2 normal, 3 hard).
    /// </summary>
    int focus_dif;
    /// <summary>
    /// Preview sprite on the gold item shop. Update_Selcet_Item copies the chosen item's sprite
    /// here and fills its Explain, Name and Price children.
    /// </summary>
    public UISprite Cur_Select_item;
    #endregion

    #region MyInfo
    /// <summary>
    /// Taken from the Conduit object in Awake, which replaces whatever the Inspector held. It owns
    /// the skill list (My_Skills) and the skill add, delete, smith and sort helpers used below.
    /// </summary>
    public My_Skill_Manager s_manager;

    /// <summary>
    /// Prefab instantiated by Awake only when no object named "Conduit" exists yet in the scene.
    /// </summary>
    public GameObject Conduit;
    /// <summary>
    /// Conduit component of the shared object. It holds finance, characters, equipped skills and
    /// the server coroutines, and it raises the completion flags this class waits on.
    /// </summary>
    Conduit Scr_Conduit;

    /// <summary>
    /// Best score label for the selected song. Its parent also holds the dif_easy, dif_normal and
    /// dif_hard groups whose all-combo and all-perfect sprites Read_HighScore sets.
    /// </summary>
    public UILabel High_Score;

    /// <summary>
    /// Currency labels. Gold and candy use the "#,##0" format (1234567 shows as 1,234,567), and
    /// sausages show as "count/5".
    /// </summary>
    public UILabel My_Golds;
    public UILabel My_Candys;
    public UILabel My_Sausages;
    public UILabel Sausage_Timer;

    /// <summary>
    /// Lobby-wide all-perfect and all-combo marker sprites.
    /// </summary>
    public UISprite isAllPerfect;
    public UISprite isAllCombo;
    #endregion

    #region Picked_Skill_Popup

    /// <summary>
    /// Item chosen in the gold item shop. It stays null until Select_Item runs, and Buy__ uses its
    /// name to tell the random draw from a normal item.
    /// </summary>
    GameObject selected_item_obj;
    /// <summary>
    /// Gold price of the selected shop item, set by Update_Selcet_Item. Item_Buy treats 0 as
    /// "nothing to buy" and skips the confirm step.
    /// </summary>
    int Selected_item_price;
    /// <summary>
    /// Skill button whose popup is open. Set_Skill, Open_Smith and Open_Mix read it;
    /// return_Skill_Popup clears it.
    /// </summary>
    Skill_Btn_info target_s_data;
    /// <summary>
    /// True while the open skill popup is in release mode, so Set_Skill releases slot UnEquipNum
    /// instead of equipping target_s_data.
    /// </summary>
    bool UnEquip;
    /// <summary>
    /// Index into the Conduit's equipped-skill array: four slots per character, so character 2 slot
    /// 3 is 2*4+2 = 10.
    /// </summary>
    int UnEquipNum;
    /// <summary>
    /// Modal lock. Popups set it, and character switching, menus, the skill equip screen and others
    /// return early while it is true. Cant_Popup_Ok, Re_Cancle, Option_Close and the popup close
    /// methods clear it.
    /// </summary>
    bool Popuped;

    /// <summary>
    /// Highlight sprites for the three difficulty buttons. init_Focus hides all three, and focus
    /// shows the chosen one.
    /// </summary>
    public UISprite btn_easy;
    public UISprite btn_normal;
    public UISprite btn_hard;
    #endregion

    #region Smith_or_Mix
    /// <summary>
    /// Price labels of the red, brown and black character cards. Shop_Character and Shop_View
    /// switch them to gold prices once the level conditions are met.
    /// </summary>
    public UILabel Shop_red;
    public UILabel Shop_brown;
    public UILabel Shop_black;

    /// <summary>
    /// Smith success chance in percent, worked out by Set_Mat in Smith mode as material grade value
    /// over target grade value. Do_Smith_Or_Mix rolls against it plus smith_point.
    /// </summary>
    int percent;
    #endregion
    #endregion

    #region My Char
    /// <summary>
    /// Character prefabs indexed by Char_num (0 to 3). Set_Char_Info instantiates the one for the
    /// current character.
    /// </summary>
    public GameObject[] Char_Objs;
    /// <summary>
    /// 3D model of the shown character. It stays null until Set_Char_Info spawns one, and each call
    /// destroys the old model and creates a new one. Panels that cover the lobby hide and show it.
    /// </summary>
    GameObject Now_My_Char;

    public UISprite Char_Name_Sprite;
    public UISprite Char_Img_Sprite;

    public UILabel Char_SP;
    public UILabel Char_Luck;
    public UILabel Char_Exp;
    public UILabel Char_LV;
    /// <summary>
    /// Reassigned by Set_Char_Info to the label inside each new model, so an Inspector value does
    /// not last past the first character load.
    /// </summary>
    public UILabel Char_LV_3D;

    /// <summary>
    /// Shown instead of stats when the current character slot has Character_Kind.None.
    /// </summary>
    public GameObject Not_Have_Char;

    public UIProgressBar Char_Exp_Bar;
    #endregion
    #endregion

    #region Smith_and_Mix

    #region Smith
    /// <summary>
    /// Slot inside Smith_Info or Mix_Info where Select_Material shows the chosen material skill.
    /// </summary>
    Transform Mat_Target;
    /// <summary>
    /// Weight of the target's grade for smithing: Normal 1, Rare 2, Unique 4, Legend 8.
    /// Smith_Window_Set sets it, and Set_Mat divides by it.
    /// </summary>
    int target_grade;
    /// <summary>
    /// Weight of the material's grade: Normal 100, Rare 200, Unique 400, Legend 800. Set_Mat sets
    /// it in Smith mode.
    /// </summary>
    int mat_grade;
    /// <summary>
    /// Gold cost of the pending smith or mix attempt. Reconfirm checks it against current gold, and
    /// Do_Smith_Or_Mix deducts it.
    /// </summary>
    int skill_price;
    /// <summary>
    /// Skill being smithed or mixed, returned by s_manager.Select_Skill. Its selected flag is
    /// cleared before a new target is chosen, so no more than one skill stays marked through this
    /// path.
    /// </summary>
    MyConst.Constants.Skill_Data Target_Data;
    /// <summary>
    /// Chosen material skill. Init_Mat nulls it, and Reconfirm refuses to go on while it is null.
    /// </summary>
    MyConst.Constants.Skill_Data Material_Data;
    /// <summary>
    /// Bonus percent built up from failed smith attempts. It is added to percent on the next roll
    /// and reset to 0 after a success.
    /// </summary>
    int smith_point;

    /// <summary>
    /// Effect played while a smith, mix or gift result is revealed, and cleared about a second
    /// after the result shows.
    /// </summary>
    public ParticleSystem Camera_Eff;
    #endregion
    #endregion

    #region Sub_Menu

    #region PalyData
    public GameObject Ranking_Obj;
    #endregion

    #region Messages
    public GameObject Message_Obj;
    #endregion

    #region Friends
    public GameObject Friends_Obj;
    #endregion

    #region Challenge
    public GameObject Challenge_Obj;
    #endregion
    #endregion

    #region LotteryParts

    #region GoldItemLottery
    /// <summary>
    /// Sort order last chosen on a sort button. Goto_Skill_Equip reuses it when it refreshes the
    /// skill list.
    /// </summary>
    bool bylevel = false;
    /// <summary>
    /// Shop item kind taken from the clicked button's Buy_Info in Buy_. Buy__ reads it after the
    /// player confirms.
    /// </summary>
    MyConst.Constants.shop_Kind shop_Selected_Item;

    /// <summary>
    /// Public flag read by Goto_Game and _Goto_Game: challenge plays cost two sausages, normal
    /// plays cost one. return_Dif_Set clears it.
    /// </summary>
    public bool isChallengeMode;
    /// <summary>
    /// True while the first tutorial was opened in place of the item shop. Tutorial_Close uses it
    /// to clear the newbie state and open the shop.
    /// </summary>
    bool first_tutorial;
    #endregion
    #endregion

    #region Invite
    /// <summary>
    /// Shows "current/last" invite page, written by Page_Number_Update.
    /// </summary>
    public UILabel Invite_pages;
    #endregion

    #region Option Toggles
    /// <summary>
    /// Serializable so that Unity can show and assign its paired on/off toggles in the Inspector.
    /// Option_Read sets these toggles from the saved file, and Option_Write reads only the "on"
    /// toggle of each pair.
    /// </summary>
    [System.Serializable]
    public class Option_Toggles
    {
        public UIToggle bgm_on;
        public UIToggle bgm_off;
        public UIToggle push_on;
        public UIToggle push_off;
        public UIToggle vibe_on;
        public UIToggle vibe_off;
        public UIToggle profile_on;
        public UIToggle profile_off;
    }
    public Option_Toggles option_toggles;
    #endregion

    /// <summary>
    /// One-shot sounds for good results, bad results and item gains, played through the object's
    /// AudioSource.
    /// </summary>
    public AudioClip Draw_Success;
    public AudioClip Draw_Failed;
    public AudioClip Get_Items;

    #region My_Skill_UI_Variables

    /// <summary>
    /// Sprite names for the character name plate and icon, indexed by Char_num 0 to 3 and filled in
    /// Awake.
    /// </summary>
    string[] Char_Names = new string[4];
    string[] Char_img_Names = new string[4];

    /// <summary>
    /// Count labels of the six gold shop items. Their text is parsed as an integer when a count is
    /// raised or lowered, and the order matches S_Items and the get_item_Kind tables.
    /// </summary>
    public UILabel[] items = new UILabel[6];
    /// <summary>
    /// Per item, true when the special drawn version is held. The draw picks only false slots, and
    /// _Goto_Game clears a flag once that item is used.
    /// </summary>
    bool[] S_Items = new bool[6];

    /// <summary>
    /// Cached buttons named "0".."99" from the skill grid and the material grid, filled lazily by
    /// Set_Own_Skill_Btns. Button i shows skill i of the sorted list, so there are at most 100
    /// skills on screen, the same as Buy_'s cap.
    /// </summary>
    Skill_Btn_info[] My_info_Skill_Btns = new Skill_Btn_info[100];
    Skill_Btn_info[] Mix_Skill_Btns = new Skill_Btn_info[100];
    /// <summary>
    /// Six invite slot components, filled on the first call to Invite_list_Set. A null array or
    /// null first entry makes Invite_window request the list again.
    /// </summary>
    Invite_data[] i_d = null;

    /// <summary>
    /// One-based invite page. Invite_list_Set takes it from the incoming string.
    /// </summary>
    int now_page = 1;
    #endregion

    /// <summary>
    /// Stops a second gift opening while the gift result window is still open. Gift_Close clears
    /// it.
    /// </summary>
    bool gift_viewing;

    /// <summary>
    /// The presence of an object named "Conduit" tells a first entry from a return to the lobby. On
    /// a return, the button data is rebuilt, the news window is skipped, and the window named by
    /// Scr_Conduit.call is reopened.
    /// </summary>
    private void Awake()
    {
		GoogleIAB.MyID = MyConst.Constants.My_ID;
		print(GoogleIAB.MyID);
        bool isFirstLogin = true;

        GameObject conduit_obj;

        // GameObject.Find sees only active objects, so a new Conduit is created unless an active
        // one already exists.
        if(GameObject.Find("Conduit") == null)
        {
            conduit_obj = Instantiate(Conduit, Vector3.one, Conduit.transform.rotation) as GameObject;
            conduit_obj.name = "Conduit";
        }
        else
        {
            conduit_obj = GameObject.Find("Conduit");
            isFirstLogin = false;
        }

        // Must be set before Option_Read, because Vibe_on, Push_On and their counterparts use
        // Scr_Conduit.
        Scr_Conduit = conduit_obj.GetComponent<Conduit>();
        Option_Read();

        // These coroutines run side by side. Each one runs at once up to its first yield, and the
        // later work fills in over the next frames.
        StartCoroutine(Scr_Conduit.Set_My_Char());
        StartCoroutine(Init_Finance());
        StartCoroutine(Rank_list_Init());

        s_manager = conduit_obj.GetComponent<My_Skill_Manager>();

        // On a return trip the Conduit already holds player data, so the skill button data is
        // rebuilt from it and the news window is not shown again.
        if (!isFirstLogin)
        {
            Scr_Conduit.Init_Btn_Data();
            Panel.News_Window.gameObject.SetActive(false);
        }

        Panel.Skill_Equip.gameObject.SetActive(false);

        Char_Names[0] = "skill_myinfo_name_yeollow";
        Char_Names[1] = "skill_myinfo_name_red";
        Char_Names[2] = "skill_myinfo_name_brown";
        Char_Names[3] = "skill_myinfo_name_black";

        Char_img_Names[0] = "Yellow_Icon";
        Char_img_Names[1] = "Red_Icon";
        Char_img_Names[2] = "Brown_Icon";
        Char_img_Names[3] = "Black_Icon";

        if (!isFirstLogin)
        {
            // call names the window to reopen after coming back from another scene. Any other
            // value just clears the chosen difficulty.
            switch (Scr_Conduit.call)
            {
                case MyConst.Constants.Call_Window.Gold_Item:
                    Panel.Main_Lobby_panel.gameObject.SetActive(false);
                    if (Now_My_Char != null)
                    {
                        Now_My_Char.SetActive(false);
                    }
                    Panel.Item_Shop_panel.gameObject.SetActive(true);
                    StartCoroutine(Init_Gold_Item_Shop());
                    break;

                case MyConst.Constants.Call_Window.Music_Select:
                    Panel.Upper.gameObject.SetActive(false);
                    // dif 0 means no difficulty chosen, so Select_Dif_ makes the player pick one
                    // again.
                    Scr_Conduit.dif = 0;
                    Panel.Main_Lobby_panel.gameObject.SetActive(false);
                    if (Now_My_Char != null)
                    {
                        Now_My_Char.SetActive(false);
                    }
                    Panel.Music_Panel.gameObject.SetActive(true);
                    break;
                default:
                    Scr_Conduit.dif = 0;
                    break;
            }

            // Refreshes the new-post and challenge-result markers that a returning player may have
            // missed.
            StartCoroutine(Scr_Conduit.Cheak_New_Challenge_Result());
            StartCoroutine(Scr_Conduit.Cheak_New_Post());
        }
    }

    #region Activety_Life_Cycles
    void Update()
    {
        // Escape also reports the Android back key in Unity. It opens a yes/no popup whose yes
        // button calls App_Quit by name.
        if (Input.GetKeyDown("escape"))
        {
            YorN_popup_Window("게임을 종료 하시겠습니까?", "App_Quit");
        }
        // Pressing A feeds a fixed literal string straight into Invite_list_Set, skipping the
        // Conduit request.
        if (Input.GetKeyDown(KeyCode.A))
        {
            Invite_list_Set("1|96|##USER_KEY_1,(#) 홍길동 (테스트),http://photos.example/user1.jpg##USER_KEY_2,(알고싶어도 알수없음),##USER_KEY_3,Test User,http://photos.example/user3.jpg##USER_KEY_4,테스트유저,http://photos.example/user4.jpg##USER_KEY_5,사용자,http://photos.example/user5.jpg##USER_KEY_6,이름없음,");
        }
    }
    #endregion

    #region Event
    public void Event_Panel_View()
    {
        Panel.Event_Panel.gameObject.SetActive(true);
    }
    public void Event_Panel_Close()
    {
        Panel.Event_Panel.gameObject.SetActive(false);
    }

    public void Package_View()
    {
        Panel.Package.gameObject.SetActive(true);
    }
    /// <summary>
    /// Closing the package offer goes on to the attendance check, so the chain is news_close, then
    /// Package_View, Package_Close and Attend_View.
    /// </summary>
    public void Package_Close()
    {
        Panel.Package.gameObject.SetActive(false);
        Attend_View();
    }

    public void Package_Buy()
    {
        StartCoroutine(Package_Buy_());
    }
    /// <summary>
    /// Starts the store purchase through the Conduit, shows a spinning loading object, then waits
    /// for GoogleIABEventListener.Purchase to become non-zero. A value of 1 grants the bundle and
    /// any other non-zero value counts as failure.
    /// </summary>
    IEnumerator Package_Buy_()
    {
        StartCoroutine(Scr_Conduit.Get_Buy_Key("package"));
        // Spinner added under the "Anchor" object and rotated endlessly by iTween. Its "(clone)"
        // name lets Invite_list_Set find and destroy a spinner by name.
        GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"), Scr_Conduit.Server_Loading);
        iTween.RotateBy(obj.transform.GetChild(0).gameObject, iTween.Hash("z", -1f, "time", 1.0f, "loopType", "loop", "easeType", iTween.EaseType.linear));
        obj.name = "Server_Loading(clone)";

        GoogleIABEventListener IAB = gameObject.GetComponent<GoogleIABEventListener>();
        // Cleared here so that only a result arriving after this point ends the wait loop.
        IAB.Purchase = 0;

        while (true)
        {
            if (IAB.Purchase != 0)
            {
                break;
            }
            yield return null;
        }
        if (IAB.Purchase == 1)
        {
            // Bundle: 50000 gold, 150 candy and 50 sausages, given through Apply_Finance (gold,
            // candy, gift point, sausage order).
            Apply_Finance(50000, 150, 0, 50);

            // Waits for the Conduit to finish applying the finance change. The flag is one shared
            // boolean that the first waiter to see it clears, so these waits rely on one pending
            // finance request at a time.
            while (true)
            {
                if (Scr_Conduit.isApply_Finance)
                {
                    Scr_Conduit.isApply_Finance = false;
                    break;
                }
                yield return null;
            }
            Common_Popup("구매에 성공했습니다.");
            audio.PlayOneShot(Draw_Success);
            IAB.Purchase = 0;
            Package_Close();
        }
        else
        {
            Common_Popup("구매에 실패했습니다.");
            audio.PlayOneShot(Draw_Failed);
            IAB.Purchase = 0;
        }
        // Removes the spinner on both success and failure.
        Destroy(obj);
    }

    /// <summary>
    /// Waits for the Conduit to report the attendance day count in attend (-1 means not yet known),
    /// then marks the attendance board, plays the check animation and grants that many candies.
    /// attend is set back to -1 so the next view waits for a fresh value.
    /// </summary>
    IEnumerator Attend_Wait()
    {
        GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"), Scr_Conduit.Server_Loading);
        iTween.RotateBy(obj.transform.GetChild(0).gameObject, iTween.Hash("z", -1f, "time", 1.0f, "loopType", "loop", "easeType", iTween.EaseType.linear));
        int attend_count = 0;
        while (true)
        {
            if (Scr_Conduit.attend > -1)
            {
                // Converts the day number into the count of earlier days. For attend 3,
                // attend_count is 2: slots "1" and "2" are marked as done and slot "3" as today,
                // and 3 candies are given. An attend of 0 gives -1, which skips the board.
                attend_count = Scr_Conduit.attend - 1;
                Scr_Conduit.attend = -1;
                break;
            }

            yield return null;
        }
        if (attend_count >= 0)
        {
            for (int i = 0; i < attend_count; i++)
            {
                // Slots are child objects named by day number ("1", "2", ...), each with "Done"
                // and "check" sprites.
                UISprite today_scaleUp = Panel.Attend.transform.FindChild((i + 1).ToString()).FindChild("Done").GetComponent<UISprite>();
                UISprite today_scaleUp2 = Panel.Attend.transform.FindChild((i + 1).ToString()).FindChild("check").GetComponent<UISprite>();

                today_scaleUp.spriteName = "check_slot_alpa";
                today_scaleUp.enabled = true;
                today_scaleUp2.spriteName = "check_mark";
                today_scaleUp2.enabled = true;
            }

            // Today's slot gets a frame sprite instead of the faded done sprite, so it stands out
            // from past days.
            UISprite today = Panel.Attend.transform.FindChild((attend_count + 1).ToString()).FindChild("Done").GetComponent<UISprite>();
            UISprite today2 = Panel.Attend.transform.FindChild((attend_count + 1).ToString()).FindChild("check").GetComponent<UISprite>();

            today.spriteName = "check_slot_frame";
            today.enabled = true;
            today2.spriteName = "check_mark";
            today2.enabled = true;

            Panel.Attend.gameObject.SetActive(true);

            yield return null;

            // Pops today's check mark with its TweenScale, one frame after the board is activated.
            today2.GetComponent<TweenScale>().PlayForward();

            yield return new WaitForSeconds(1);

            // Attendance reward: attend_count+1 candies, passed straight to Finance_Apply in
            // (gold, candy, sausage, 0, gift point) order.
            StartCoroutine(Scr_Conduit.Finance_Apply(0, attend_count + 1, 0, 0, 0));

            while (true)
            {
                if (Scr_Conduit.isApply_Finance)
                {
                    Scr_Conduit.isApply_Finance = false;
                    break;
                }
                yield return null;
            }
            Common_Popup("오늘의 출석 보상으로 사탕" + (attend_count + 1) + "개를 획득 하셨습니다.");
        }
        // The spinner is destroyed on every path, including when no board is shown.
        Destroy(obj);
    }
    public void Attend_View()
    {
        StartCoroutine(Attend_Wait());
    }
    public void Attend_Close()
    {
        Panel.Attend.gameObject.SetActive(false);
    }
    #endregion

    #region Finance

    /// <summary>
    /// Copies the player id into the Conduit, falling back to a fixed key when the constants hold
    /// none, then starts Finance_Receive to fill the gold, candy and sausage labels.
    /// </summary>
    IEnumerator Init_Finance()
    {
        Scr_Conduit.My_ID = MyConst.Constants.My_ID;
        // With a null id both the Conduit and the constants get the same fallback key, so later
        // server calls still send an id.
        if (Scr_Conduit.My_ID == null)
        {
            Scr_Conduit.My_ID = "DEFAULT_USER_KEY";
            MyConst.Constants.My_ID = "DEFAULT_USER_KEY";
        }
        StartCoroutine(Scr_Conduit.Finance_Receive(My_Golds, My_Candys, My_Sausages));
        yield return null;
    }

    /// <summary>
    /// Reorders arguments for Finance_Apply, which takes (gold, candy, sausage, 0, gift point).
    /// Apply_Finance(-8000, 0, 0, 0) becomes Finance_Apply(-8000, 0, 0, 0, 0). Values are signed
    /// changes, not totals.
    /// </summary>
    void Apply_Finance(int gold, int candy, int gift_point, int sausage)
    {
        StartCoroutine(Scr_Conduit.Finance_Apply(gold, candy, sausage, 0, gift_point));
    }
    #endregion

    #region Char
    /// <summary>
    /// Waits until the Conduit has its characters loaded, then fills the name, icon, stats and
    /// level of the current character and replaces the 3D model. A slot with Kind None gets dashes
    /// and the "not owned" marker instead of a model.
    /// </summary>
    public IEnumerator Set_Char_Info()
    {
        Not_Have_Char.SetActive(false);

        if (!Scr_Conduit.isInit_Char)
        {
            // Polls one frame at a time. Because StartCoroutine runs up to the first yield at
            // once, the method finishes in the same frame when isInit_Char is already true.
            while (true) { if (Scr_Conduit.isInit_Char) { break; } yield return null; }
        }

        MyConst.Constants.Character M_Char = Scr_Conduit.Now_My_Char;

        Char_Name_Sprite.spriteName = Char_Names[Scr_Conduit.Char_num];
        Char_Img_Sprite.spriteName = Char_img_Names[Scr_Conduit.Char_num];

        // The old model is destroyed before a new one is made, so switching characters leaves one
        // model in the lobby.
        if (Now_My_Char != null)
        {
            Destroy(Now_My_Char.gameObject);
        }

        if (M_Char.KInd != MyConst.Constants.Character_Kind.None)
        {
            // Luck is a fraction shown as a percent with format "##.0": 0.125 gives "12.5%", 0.05
            // gives "5.0%".
            Char_Luck.text = (M_Char.Luck * 100).ToString("##.0") + "%";
            Char_SP.text = M_Char.Max_SP.ToString();
            Char_Exp.text = M_Char.Now_Exp.ToString() + "/" + M_Char.Next_Exp.ToString();
            Char_LV.text = M_Char.Level.ToString();

            // Fraction of the way to the next level: 30 of 120 exp fills the bar to 0.25.
            Char_Exp_Bar.value = (float)M_Char.Now_Exp / (float)M_Char.Next_Exp;
            Now_My_Char = Instantiate(Char_Objs[Scr_Conduit.Char_num]) as GameObject;
            Now_My_Char.transform.parent = Panel.Main_Lobby_panel.transform;
            // The new model follows the lobby panel's visibility, so it stays hidden when loaded
            // behind another window.
            Now_My_Char.SetActive(Panel.Main_Lobby_panel.gameObject.activeSelf);

            Char_LV_3D = Now_My_Char.transform.FindChild("Sprite").GetChild(0).GetComponent<UILabel>();
            Char_LV_3D.text = M_Char.Level.ToString();
        }
        else
        {
            // No character in this slot: every stat shows as a dash and the exp bar is empty.
            Char_Luck.text = "-";
            Char_SP.text = "-";
            Char_Exp.text = "-/-";
            Char_LV.text = "-";

            Char_Exp_Bar.value = 0;
            Not_Have_Char.SetActive(true);
        }
    }

    /// <summary>
    /// Moves to the next character slot, wrapping past the end (with four slots, 3 goes to 0). It
    /// then refreshes the display, rebuilds the Conduit's button data and tells the skill manager
    /// about the change. Ignored while a popup is open.
    /// </summary>
    public void Next_Char_Btn()
    {
        if (Popuped)
        {
            return;
        }

        Scr_Conduit.Char_num++;
        if (Scr_Conduit.Char_num == Scr_Conduit.My_Char.Length)
        {
            Scr_Conduit.Char_num = 0;
        }

        // Now_My_Char on the Conduit must follow Char_num before Set_Char_Info runs, because that
        // coroutine reads both.
        Scr_Conduit.Now_My_Char = Scr_Conduit.My_Char[Scr_Conduit.Char_num];
        StartCoroutine(Set_Char_Info());

        Scr_Conduit.Skill_Btn_Init_By_Char_Change();

        s_manager.Char_Change(Scr_Conduit.Char_num);
    }
    /// <summary>
    /// Mirror of Next_Char_Btn: going below 0 wraps to the last slot (0 goes to 3 with four slots).
    /// </summary>
    public void Prev_Char_Btn()
    {
        if (Popuped)
        {
            return;
        }
        Scr_Conduit.Char_num--;

        if (Scr_Conduit.Char_num < 0)
        {
            Scr_Conduit.Char_num = Scr_Conduit.My_Char.Length - 1;
        }
        Scr_Conduit.Now_My_Char = Scr_Conduit.My_Char[Scr_Conduit.Char_num];

        StartCoroutine(Set_Char_Info());

        Scr_Conduit.Skill_Btn_Init_By_Char_Change();

        s_manager.Char_Change(Scr_Conduit.Char_num);
    }
    #endregion

    #region picked_skill_popup

    #region Equip

    /// <summary>
    /// Opens the skill popup in equip mode for the clicked skill button. It fills name, grade,
    /// unlock level, score multiplier, effect list, SP cost and strength level, and shows the skill
    /// icon. An already equipped skill is sent to the release popup instead.
    /// </summary>
    public void Goto_Skill_Equip_Popup(GameObject obj)
    {
        if (Popuped)
        {
            return;
        }
        Popuped = true;
        target_s_data = obj.GetComponent<Skill_Btn_info>();
        // For an equipped skill, its slot is found from its data. Popuped is cleared first because
        // Goto_Skill_UnEquip_Popup returns early while it is set. A grid button's name matches
        // none of the "Equiped_skill_N" cases, so the slot found here is the one used.
        if (target_s_data.isEquiped)
        {
            UnEquipNum = Scr_Conduit.Find_data(target_s_data.Get_Data());
            Popuped = false;
            Goto_Skill_UnEquip_Popup(obj);
            return;
        }

        Panel.Skill_Popup.gameObject.SetActive(true);

        Panel.Skill_Popup.transform.FindChild("bg_skillequip").GetComponent<UISprite>().spriteName = "skill_equip";
        Panel.Skill_Popup.transform.FindChild("bg_skillrelease_Ex").GetComponent<UISprite>().spriteName = "skill_equip_ex";
        Panel.Skill_Popup.transform.FindChild("bg_skillrelease_Ex").GetComponent<UISprite>().enabled = true;

        Panel.Skill_Popup.transform.FindChild("Button_equip").gameObject.SetActive(true);
        Panel.Skill_Popup.transform.FindChild("Button_Unequip").gameObject.SetActive(false);

        // The smith and mix buttons are turned back on here because the release popup disables
        // them.
        UIImageButton smith_btn = Panel.Skill_Popup.transform.FindChild("Button_compositon").GetComponent<UIImageButton>();
        smith_btn.collider.enabled = true;
        smith_btn.target.spriteName = smith_btn.normalSprite;

        UIImageButton mix_btn = Panel.Skill_Popup.transform.FindChild("Button_strength").GetComponent<UIImageButton>();
        mix_btn.collider.enabled = true;
        mix_btn.target.spriteName = mix_btn.normalSprite;

        // The equip button and its hint are hidden when the button says it cannot be equipped, or
        // when the skill's level limit is above the current character's level.
        if (!target_s_data.can_Equip)
        {
            Panel.Skill_Popup.transform.FindChild("Button_equip").gameObject.SetActive(false);
            Panel.Skill_Popup.transform.FindChild("bg_skillrelease_Ex").GetComponent<UISprite>().enabled = false;
        }
        if (target_s_data.Get_Data().Level_limit > Scr_Conduit.Now_My_Char.Level)
        {
            Panel.Skill_Popup.transform.FindChild("Button_equip").gameObject.SetActive(false);
            Panel.Skill_Popup.transform.FindChild("bg_skillrelease_Ex").GetComponent<UISprite>().enabled = false;
        }

        MyConst.Constants.Skill_Data data = target_s_data.Get_Data();
        // Effect text in NGUI color markup ([rrggbb]text[-]). It always starts with the note bomb
        // effect, and each option adds its parts: SHD adds all three, SH adds only the heal one,
        // and unlisted options add nothing.
        string effect = "[e3543c]노트 폭탄[-]";
        switch (data.Option)
        {
            case MyConst.Constants.SKill_Option.Decision:
                effect += ", [545dff]판정 강화[-]";
                break;
            case MyConst.Constants.SKill_Option.HD:
                effect += ", [545dff]판정 강화[-]";
                effect += ", [88f25e]회복 가속[-]";
                break;
            case MyConst.Constants.SKill_Option.Heal:
                effect += ", [88f25e]회복 가속[-]";
                break;
            case MyConst.Constants.SKill_Option.Score_Double:
                effect += ", [e3d73c]더블 스코어[-]";
                break;
            case MyConst.Constants.SKill_Option.SD:
                effect += ", [545dff]판정 강화[-]";
                effect += ", [e3d73c]더블 스코어[-]";
                break;
            case MyConst.Constants.SKill_Option.SH:
                effect += ", [88f25e]회복 가속[-]";
                break;
            case MyConst.Constants.SKill_Option.SHD:
                effect += ", [545dff]판정 강화[-]";
                effect += ", [88f25e]회복 가속[-]";
                effect += ", [e3d73c]더블 스코어[-]";
                break;

            default:
                break;
        }

        Transform target = Panel.Skill_Popup.transform.FindChild("skill name");

        target.GetComponent<UILabel>().text = data.Name;
        // Grade names from highest to lowest. Anything that is not Legend, Unique or Rare shows as
        // "Normal".
        target.FindChild("grade").GetComponent<UILabel>().text =
            data.Grade == MyConst.Constants.Skill_Grade.Legend ? "Legend" :
                 data.Grade == MyConst.Constants.Skill_Grade.Unique ? "Unique" :
                 data.Grade == MyConst.Constants.Skill_Grade.Rare ? "Rare" : "Normal"; ;
        target.FindChild("open level").GetComponent<UILabel>().text = data.Level_limit.ToString();
        target.FindChild("score").GetComponent<UILabel>().text = "x" + data.Add_Score;
        target.FindChild("skill effect").GetComponent<UILabel>().text = effect;
        target.FindChild("skill explain").GetComponent<UILabel>().text = data.Explain;
        target.FindChild("SP_Cost").GetComponent<UILabel>().text = data.SP_Cost.ToString();
        // Strength level is the last decimal digit of the skill index: index 123 shows 3.
        target.FindChild("strength level").GetComponent<UILabel>().text = (data.Index % 10).ToString();

        // Shows the skill icon, grade letter and phase badge in the popup's Target slot. In Smith
        // mode this also recomputes percent.
        Set_Mat(Panel.Skill_Popup.transform.FindChild("Target"), data);
    }
    /// <summary>
    /// Opens the skill popup in release mode. The slot comes from the clicked equipped-slot name,
    /// or, when the name matches no case, from the UnEquipNum already set by the caller. The smith
    /// and mix buttons are disabled, and an empty slot gives a message instead.
    /// </summary>
    public void Goto_Skill_UnEquip_Popup(GameObject obj)
    {
        if (Popuped)
        {
            return;
        }
        // Each character owns four consecutive equipped slots, so "Equiped_skill_3" of character 1
        // is slot 1*4+2 = 6.
        switch (obj.name)
        {
            case "Equiped_skill_1":
                UnEquipNum = Scr_Conduit.Char_num * 4 + 0;
                break;
            case "Equiped_skill_2":
                UnEquipNum = Scr_Conduit.Char_num * 4 + 1;
                break;
            case "Equiped_skill_3":
                UnEquipNum = Scr_Conduit.Char_num * 4 + 2;
                break;
            case "Equiped_skill_4":
                UnEquipNum = Scr_Conduit.Char_num * 4 + 3;
                break;
        }

        // An empty slot shows a message and leaves Popuped false, so other buttons keep working.
        if (Scr_Conduit.Get_Equiqed_Skill()[UnEquipNum] == null)
        {
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "스킬을 착용하지 않았습니다.";
            return;
        }

        Popuped = true;
        Panel.Skill_Popup.gameObject.SetActive(true);

        Panel.Skill_Popup.transform.FindChild("bg_skillequip").GetComponent<UISprite>().spriteName = "skill_release";
        Panel.Skill_Popup.transform.FindChild("bg_skillrelease_Ex").GetComponent<UISprite>().spriteName = "skill_release_ex";
        Panel.Skill_Popup.transform.FindChild("bg_skillrelease_Ex").GetComponent<UISprite>().enabled = true;

        Panel.Skill_Popup.transform.FindChild("Button_equip").gameObject.SetActive(false);
        Panel.Skill_Popup.transform.FindChild("Button_Unequip").gameObject.SetActive(true);

        // Release mode greys out smith and mix by switching off their colliders and showing the
        // disabled sprite, because those flows refuse equipped skills.
        UIImageButton smith_btn = Panel.Skill_Popup.transform.FindChild("Button_compositon").GetComponent<UIImageButton>();
        smith_btn.collider.enabled = false;
        smith_btn.target.spriteName = smith_btn.disabledSprite;

        UIImageButton mix_btn = Panel.Skill_Popup.transform.FindChild("Button_strength").GetComponent<UIImageButton>();
        mix_btn.collider.enabled = false;
        mix_btn.target.spriteName = mix_btn.disabledSprite;

        MyConst.Constants.Skill_Data data = Scr_Conduit.Get_Equiqed_Skill()[UnEquipNum];
        string effect = "[e3543c]노트 폭탄[-]";

        switch (data.Option)
        {
            case MyConst.Constants.SKill_Option.Decision:
                effect += ", [545dff]판정 강화[-]";
                break;
            case MyConst.Constants.SKill_Option.HD:
                effect += ", [545dff]판정 강화[-]";
                effect += ", [88f25e]회복 가속[-]";
                break;
            case MyConst.Constants.SKill_Option.Heal:
                effect += ", [88f25e]회복 가속[-]";
                break;
            case MyConst.Constants.SKill_Option.Score_Double:
                effect += ", [e3d73c]더블 스코어[-]";
                break;
            case MyConst.Constants.SKill_Option.SD:
                effect += ", [545dff]판정 강화[-]";
                effect += ", [e3d73c]더블 스코어[-]";
                break;
            case MyConst.Constants.SKill_Option.SH:
                effect += ", [88f25e]회복 가속[-]";
                break;
            case MyConst.Constants.SKill_Option.SHD:
                effect += ", [545dff]판정 강화[-]";
                effect += ", [88f25e]회복 가속[-]";
                effect += ", [e3d73c]더블 스코어[-]";
                break;

            default:
                break;
        }

        Transform target = Panel.Skill_Popup.transform.FindChild("skill name");

        target.GetComponent<UILabel>().text = data.Name;
        target.FindChild("grade").GetComponent<UILabel>().text =
            data.Grade == MyConst.Constants.Skill_Grade.Legend ? "Legend" :
                 data.Grade == MyConst.Constants.Skill_Grade.Unique ? "Unique" :
                 data.Grade == MyConst.Constants.Skill_Grade.Rare ? "Rare" : "Normal"; ;
        target.FindChild("open level").GetComponent<UILabel>().text = data.Level_limit.ToString();
        target.FindChild("score").GetComponent<UILabel>().text = "x" + data.Add_Score;
        target.FindChild("skill effect").GetComponent<UILabel>().text = effect;
        target.FindChild("skill explain").GetComponent<UILabel>().text = data.Explain;
        target.FindChild("SP_Cost").GetComponent<UILabel>().text = data.SP_Cost.ToString();
        target.FindChild("strength level").GetComponent<UILabel>().text = (data.Index % 10).ToString();

        Set_Mat(Panel.Skill_Popup.transform.FindChild("Target"), data);

        // Tells Set_Skill to release slot UnEquipNum instead of equipping.
        UnEquip = true;
    }

    /// <summary>
    /// Cancels the skill popup. It clears the material slot (which also nulls Material_Data),
    /// unlocks Popuped and drops the chosen skill and the release mode.
    /// </summary>
    public void return_Skill_Popup()
    {
        Init_Mat(Panel.Skill_Popup.transform.FindChild("Target"));
        Panel.Skill_Popup.gameObject.SetActive(false);
        Popuped = false;
        UnEquip = false;
        target_s_data = null;
    }

    /// <summary>
    /// Confirms the popup: in release mode it frees UnEquipNum; otherwise it asks the Conduit to
    /// equip the target and marks the button equipped only when that call returns true. The popup
    /// closes either way.
    /// </summary>
    public void Set_Skill()
    {
        if (UnEquip)
        {
            Scr_Conduit.Skill_UnEquip(UnEquipNum);
            UnEquip = false;
        }
        else
        {
            if (Scr_Conduit.Skill_Equip(target_s_data.Get_Data()))
            {
                target_s_data.Equiped();
            }
        }
        Panel.Skill_Popup.gameObject.SetActive(false);
        Popuped = false;

    }
    #endregion

    #region Smith_OR_Mix
    /// <summary>
    /// Hides the icon, grade and phase sprites of a skill slot and nulls Material_Data, which makes
    /// Reconfirm ask for a material again.
    /// </summary>
    void Init_Mat(Transform tr)
    {
        Material_Data = null;

        tr.FindChild("Icon").GetComponent<UISprite>().enabled = false;
        tr.FindChild("Grade").GetComponent<UISprite>().enabled = false;
        tr.FindChild("Phase").GetComponent<UISprite>().enabled = false;
    }

    /// <summary>
    /// Draws a skill into a slot: icon, grade letter (N, R, U, L) and a phase badge named by the
    /// phase number, hidden at phase 0. In Smith mode it also recomputes the success chance from
    /// the grade of the skill given, so the last call before a roll decides percent.
    /// </summary>
    void Set_Mat(Transform tr, MyConst.Constants.Skill_Data data)
    {
        tr.FindChild("Icon").GetComponent<UISprite>().enabled = true;
        tr.FindChild("Icon").GetComponent<UISprite>().spriteName = data.Icon_Name;

        switch (data.Grade)
        {
            case MyConst.Constants.Skill_Grade.Normal:
                tr.FindChild("Grade").GetComponent<UISprite>().spriteName = "N";
                break;
            case MyConst.Constants.Skill_Grade.Rare:
                tr.FindChild("Grade").GetComponent<UISprite>().spriteName = "R";
                break;
            case MyConst.Constants.Skill_Grade.Unique:
                tr.FindChild("Grade").GetComponent<UISprite>().spriteName = "U";
                break;
            case MyConst.Constants.Skill_Grade.Legend:
                tr.FindChild("Grade").GetComponent<UISprite>().spriteName = "L";
                break;
        }
        tr.FindChild("Grade").GetComponent<UISprite>().enabled = true;

        if (data.Phase == 0)
        {
            tr.FindChild("Phase").GetComponent<UISprite>().enabled = false;
        }
        else
        {
            tr.FindChild("Phase").GetComponent<UISprite>().enabled = true;
            tr.FindChild("Phase").GetComponent<UISprite>().spriteName = data.Phase.ToString();
        }

        // Success chance = material weight / target weight, in integer division. A Normal material
        // (100) on a Rare target (2) gives 50; a same-grade pair gives 100; a Normal material on a
        // Legend target gives 100/8 = 12.
        if (Now_Status == MyConst.Constants.UIStatus.Smith)
        {
            switch (data.Grade)
            {
                case MyConst.Constants.Skill_Grade.Unique:
                    mat_grade = 400;
                    break;
                case MyConst.Constants.Skill_Grade.Rare:
                    mat_grade = 200;
                    break;
                case MyConst.Constants.Skill_Grade.Normal:
                    mat_grade = 100;
                    break;
                case MyConst.Constants.Skill_Grade.Legend:
                    mat_grade = 800;
                    break;
            }

            percent = mat_grade / target_grade;

            // The 12 from a Normal material on a Legend target is rounded down to 10, which is
            // also a case in the failure-point table.
            if (percent == 12) { percent = 10; }

            // Only the shown value is capped at 100. The roll in Do_Smith_Or_Mix adds smith_point
            // to percent without a cap, so a sum of 100 or more always succeeds.
            int temp = percent + smith_point;
            if (temp > 100) { temp = 100; }

            Panel.Smith_Info.transform.FindChild("Label_percent").GetComponent<UILabel>().text = temp.ToString() + "%";
        }
    }

    /// <summary>
    /// Entry from the skill popup to smithing. Equipped skills and skills at phase 5 or higher get
    /// a message instead; otherwise the smith window is set up.
    /// </summary>
    public void Open_Smith()
    {
        if (target_s_data.isEquiped)
        {
            Panel.Skill_Popup.gameObject.SetActive(false);
            UnEquip = false;
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "장착중인 스킬은 강화 할 수 없습니다.";
            return;
        }

        if (target_s_data.Get_Data().Phase < 5)
        {
            StartCoroutine(Smith_Window_Set());
        }
        else
        {
            Panel.Skill_Popup.gameObject.SetActive(false);
            UnEquip = false;
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "더 이상 강화 할 수 없습니다.";
        }
    }
    /// <summary>
    /// Switches from the equip screen to the smith window. It scrolls the skill grid back, locks in
    /// the target through the skill manager, sorts and fills the material list, sets the gold cost
    /// and target weight, and shows the target.
    /// </summary>
    IEnumerator Smith_Window_Set()
    {
        // SpringPanel is NGUI's spring scroller. Setting its target and enabling it springs the
        // grid back to the start position, and one is added when the panel lacks it. The same
        // pattern appears wherever a list is scrolled back.
        if (Panel.Skill_Grid_panel.GetComponent<SpringPanel>() != null)
        {
            Panel.Skill_Grid_panel.GetComponent<SpringPanel>().target = new Vector3(20, -52, 0);
            Panel.Skill_Grid_panel.GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            SpringPanel sp = Panel.Skill_Grid_panel.gameObject.AddComponent<SpringPanel>();
            sp.target = new Vector3(20, -52, 0);
            sp.enabled = true;
        }

        Panel.Skill_Popup.gameObject.SetActive(false);
        Panel.Skill_Equip.gameObject.SetActive(false);
        Popuped = false;
        UnEquip = false;

        // Must be set before Skills_Sort and Set_Mat run below, because both branch on Now_Status.
        Now_Status = MyConst.Constants.UIStatus.Smith;

        Panel.Smith_Info.gameObject.SetActive(true);
        // Select_Material draws the chosen material into this slot.
        Mat_Target = Panel.Smith_Info.transform.FindChild("Material");

        Panel.Mat_Select_window.gameObject.SetActive(true);

        // The previous target's selected flag is cleared before Select_Skill marks the new one.
        if (Target_Data != null)
        {
            Target_Data.selected = false;
        }
        Target_Data = s_manager.Select_Skill(target_s_data.Get_Data());

        UIToggle grade_sort = GameObject.Find("Mat_Panel").transform.GetChild(0).FindChild("Sort_Grade").GetComponent<UIToggle>();

        // When the material panel's grade toggle is on, the list is sorted by grade; otherwise by
        // phase. The false second argument sends the refresh to the material panel.
        if (grade_sort.value)
        {
            Skills_Sort(false, false);
        }
        else
        {
            Skills_Sort(true, false);
        }

        // Gold cost of one smith attempt, looked up by target grade and current phase. Open_Smith
        // lets through only phases below 5, so phases 0 to 4 are the cases here. A Rare target at
        // phase 2 costs 2650. Another phase would leave skill_price as it was.
        switch (Target_Data.Grade)
        {
            case MyConst.Constants.Skill_Grade.Legend:
                if (Target_Data.Phase == 0)
                {
                    skill_price = 1320;
                }
                else if (Target_Data.Phase == 1)
                {
                    skill_price = 1550;
                }
                else if (Target_Data.Phase == 2)
                {
                    skill_price = 3290;
                }
                else if (Target_Data.Phase == 3)
                {
                    skill_price = 6110;
                }
                else if (Target_Data.Phase == 4)
                {
                    skill_price = 11500;
                }
                break;
            case MyConst.Constants.Skill_Grade.Normal:
                if (Target_Data.Phase == 0)
                {
                    skill_price = 990;
                }
                else if (Target_Data.Phase == 1)
                {
                    skill_price = 1190;
                }
                else if (Target_Data.Phase == 2)
                {
                    skill_price = 2380;
                }
                else if (Target_Data.Phase == 3)
                {
                    skill_price = 4760;
                }
                else if (Target_Data.Phase == 4)
                {
                    skill_price = 9520;
                }
                break;
            case MyConst.Constants.Skill_Grade.Rare:
                if (Target_Data.Phase == 0)
                {
                    skill_price = 1100;
                }
                else if (Target_Data.Phase == 1)
                {
                    skill_price = 1310;
                }
                else if (Target_Data.Phase == 2)
                {
                    skill_price = 2650;
                }
                else if (Target_Data.Phase == 3)
                {
                    skill_price = 5210;
                }
                else if (Target_Data.Phase == 4)
                {
                    skill_price = 10180;
                }
                break;
            case MyConst.Constants.Skill_Grade.Unique:
                if (Target_Data.Phase == 0)
                {
                    skill_price = 1210;
                }
                else if (Target_Data.Phase == 1)
                {
                    skill_price = 1430;
                }
                else if (Target_Data.Phase == 2)
                {
                    skill_price = 2920;
                }
                else if (Target_Data.Phase == 3)
                {
                    skill_price = 5660;
                }
                else if (Target_Data.Phase == 4)
                {
                    skill_price = 10840;
                }
                break;
        }
        Panel.Smith_Info.transform.FindChild("Label_gold").GetComponent<UILabel>().text = skill_price.ToString();

        // Target weight for the success formula in Set_Mat. It must be set before a material is
        // picked, because Set_Mat divides by it.
        switch (Target_Data.Grade)
        {
            case MyConst.Constants.Skill_Grade.Legend:
                target_grade = 8;
                break;
            case MyConst.Constants.Skill_Grade.Normal:
                target_grade = 1;
                break;
            case MyConst.Constants.Skill_Grade.Rare:
                target_grade = 2;
                break;
            case MyConst.Constants.Skill_Grade.Unique:
                target_grade = 4;
                break;
        }
        // In Smith mode this call also works out percent from the target itself. The line after
        // puts "-" back until a real material is chosen.
        Set_Mat(Panel.Smith_Info.transform.FindChild("Target"), Target_Data);
        Panel.Smith_Info.transform.FindChild("Label_percent").GetComponent<UILabel>().text = "-";

        yield return null;
    }

    /// <summary>
    /// Entry to mixing. Legend skills, equipped skills and skills below phase 5 get a message; only
    /// a phase 5 Normal, Rare or Unique skill opens the mix window.
    /// </summary>
    public void Open_Mix()
    {
        if (target_s_data.Get_Data().Grade == MyConst.Constants.Skill_Grade.Legend)
        {
            Panel.Skill_Popup.gameObject.SetActive(false);
            UnEquip = false;
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "이 스킬은 더이상 합성 할 수 없습니다.";
            return;
        }
        if (target_s_data.isEquiped)
        {
            Panel.Skill_Popup.gameObject.SetActive(false);
            UnEquip = false;
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "장착중인 스킬은 합성 할 수 없습니다.";
            return;
        }

        if (target_s_data.Get_Data().Phase == 5)
        {
            StartCoroutine(Mix_Window_Set());
        }
        else
        {
            Panel.Skill_Popup.gameObject.SetActive(false);
            UnEquip = false;
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "+5 강화가 된 아이템만 합성 할 수 있습니다.";
        }
    }
    /// <summary>
    /// Mix version of Smith_Window_Set: same scroll reset and target setup, with a fixed gold cost
    /// per grade and no success chance, since a mix in Do_Smith_Or_Mix does not roll.
    /// </summary>
    IEnumerator Mix_Window_Set()
    {
        if (Panel.Skill_Grid_panel.GetComponent<SpringPanel>() != null)
        {
            Panel.Skill_Grid_panel.GetComponent<SpringPanel>().target = new Vector3(20, -52, 0);
            Panel.Skill_Grid_panel.GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            SpringPanel sp = Panel.Skill_Grid_panel.gameObject.AddComponent<SpringPanel>();
            sp.target = new Vector3(20, -52, 0);
            sp.enabled = true;
        }

        Panel.Skill_Popup.gameObject.SetActive(false);
        Panel.Skill_Equip.gameObject.SetActive(false);
        Popuped = false;
        UnEquip = false;

        Now_Status = MyConst.Constants.UIStatus.Mix;

        Panel.Mix_Info.gameObject.SetActive(true);
        Mat_Target = Panel.Mix_Info.transform.FindChild("Material");

        Panel.Mat_Select_window.gameObject.SetActive(true);

        if (Target_Data != null)
        {
            Target_Data.selected = false;
        }

        Target_Data = s_manager.Select_Skill(target_s_data.Get_Data());

        UIToggle grade_sort = GameObject.Find("Mat_Panel").transform.GetChild(0).FindChild("Sort_Grade").GetComponent<UIToggle>();

        if (grade_sort.value)
        {
            Skills_Sort(false, false);
        }
        else
        {
            Skills_Sort(true, false);
        }

        // Cost of one mix by target grade: Normal 7000, Rare 8500, Unique 10500. The Legend entry
        // is never reached through Open_Mix.
        switch (Target_Data.Grade)
        {
            case MyConst.Constants.Skill_Grade.Legend:
                skill_price = 13500;
                break;
            case MyConst.Constants.Skill_Grade.Normal:
                skill_price = 7000;
                break;
            case MyConst.Constants.Skill_Grade.Rare:
                skill_price = 8500;
                break;
            case MyConst.Constants.Skill_Grade.Unique:
                skill_price = 10500;
                break;
        }
        Panel.Mix_Info.transform.FindChild("Label").GetComponent<UILabel>().text = skill_price.ToString();

        Set_Mat(Panel.Mix_Info.transform.FindChild("Target"), Target_Data);

        yield return null;
    }

    /// <summary>
    /// Material button handler: stores the button's skill and draws it in the current material
    /// slot. In Smith mode, Set_Mat then shows the success chance for this material.
    /// </summary>
    public void Select_Material(GameObject obj)
    {
        Material_Data = obj.GetComponent<Skill_Btn_info>().Get_Data();
        Set_Mat(Mat_Target, Material_Data);
    }

    /// <summary>
    /// Leaves the smith or mix window and returns to the equip screen. It clears the material slot
    /// of the window in use, frees unused assets, springs the material list back, refreshes the
    /// skill buttons and sets Now_Status back to None. Ignored while a popup is open.
    /// </summary>
    public void Close_Mix()
    {
        if (Popuped)
        {
            return;
        }

        if (Now_Status == MyConst.Constants.UIStatus.Mix)
        {
            Panel.Mix_Info.gameObject.SetActive(false);
            Init_Mat(Panel.Mix_Info.transform.FindChild("Material"));
        }
        else
        {
            Panel.Smith_Info.gameObject.SetActive(false);
            Init_Mat(Panel.Smith_Info.transform.FindChild("Material"));
        }
        // Asks Unity to unload assets no longer referenced and forces a .NET collection after the
        // panel change. The same pair is used elsewhere after lists are rebuilt.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        Panel.Mat_Select_window.gameObject.SetActive(false);
        if (Panel.Mat_Select_window.transform.FindChild("Mat_Skills").GetComponent<SpringPanel>() != null)
        {
            Panel.Mat_Select_window.transform.FindChild("Mat_Skills").GetComponent<SpringPanel>().target = new Vector3(333, -103, 0);
            Panel.Mat_Select_window.transform.FindChild("Mat_Skills").GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            SpringPanel sp = Panel.Mat_Select_window.transform.FindChild("Mat_Skills").gameObject.AddComponent<SpringPanel>();
            sp.target = new Vector3(333, -103, 0);
            sp.enabled = true;
        }

        Panel.Skill_Equip.gameObject.SetActive(true);
        // Rebuilds the equip grid, because smithing or mixing may have added, changed or removed
        // skills.
        s_manager.skill_reset(Scr_Conduit.Char_num, My_info_Skill_Btns);

        Now_Status = MyConst.Constants.UIStatus.None;
    }

    /// <summary>
    /// Runs one confirmed smith or mix. A mix always creates the next-grade skill and deletes both
    /// inputs; a smith rolls against percent + smith_point and consumes the material either way. It
    /// then deducts skill_price, updates the gold label and turns the confirm buttons back on.
    /// </summary>
    IEnumerator Do_Smith_Or_Mix()
    {
        // Hides the confirm panel and clears Popuped. This must happen before the Now_Status
        // checks below, because Re_Cancle also branches on Now_Status.
        Re_Cancle();

        if (Now_Status == MyConst.Constants.UIStatus.Mix)
        {
            MyConst.Constants.Skill_Data n_data_;
            // Mix result grade is one step up: Normal gives Rare, Rare gives Unique, and
            // everything else (Unique here) gives Legend. The new skill keeps the target's Index.
            switch (Target_Data.Grade)
            {
                case MyConst.Constants.Skill_Grade.Normal:
                    n_data_ = s_manager.New_Data(MyConst.Constants.Skill_Grade.Rare, Target_Data.Index);
                    break;
                case MyConst.Constants.Skill_Grade.Rare:
                    n_data_ = s_manager.New_Data(MyConst.Constants.Skill_Grade.Unique, Target_Data.Index);
                    break;
                default:
                    n_data_ = s_manager.New_Data(MyConst.Constants.Skill_Grade.Legend, Target_Data.Index);
                    break;
            }

            // Each server step waits for its own flag before the next starts, so the add finishes
            // before the target is deleted, and the target deletion before the material deletion.
            while (true)
            {
                if (Scr_Conduit.isSkill_add)
                {
                    Scr_Conduit.isSkill_add = false;
                    break;
                }
                yield return null;
            }
            s_manager.Skill_Delete(Target_Data);
            while (true)
            {
                if (Scr_Conduit.isSkill_del)
                {
                    Scr_Conduit.isSkill_del = false;
                    break;
                }
                yield return null;
            }
            // Cleared so that a later window does not clear the selected flag of a skill that has
            // been deleted.
            Target_Data = null;

            s_manager.Skill_Delete(Material_Data);

            while (true)
            {
                if (Scr_Conduit.isSkill_del)
                {
                    Scr_Conduit.isSkill_del = false;
                    break;
                }
                yield return null;
            }
            Camera_Eff.Play();

            yield return new WaitForSeconds(1.4f);

            audio.PlayOneShot(Draw_Success);
            Panel.Success_Mix.gameObject.SetActive(true);
            Set_Mat(Panel.Success_Mix.transform.FindChild("Target"), n_data_);

            Init_Mat(Panel.Mix_Info.transform.FindChild("Material"));
        }
        else
        {
            // Unity's integer Random.Range excludes the upper bound, so rand is 0 to 99. With
            // percent 50 and smith_point 9, values 0 to 58 succeed: a 59% chance.
            int rand = UnityEngine.Random.Range(0, 100);

            if (rand < percent + smith_point)
            {
                s_manager.Skill_Delete(Material_Data);
                while (true)
                {
                    if (Scr_Conduit.isSkill_del)
                    {
                        Scr_Conduit.isSkill_del = false;
                        break;
                    }
                    yield return null;
                }

                // Kept so the result panel can show phase, score and SP cost before and after the
                // upgrade.
                MyConst.Constants.Skill_Data Before_Data = Target_Data;
                Target_Data = s_manager.Smith(Target_Data);

                while (true)
                {
                    if (Scr_Conduit.isSkill_add)
                    {
                        Scr_Conduit.isSkill_add = false;
                        break;
                    }
                    yield return null;
                }
                Camera_Eff.Play();

                yield return new WaitForSeconds(1.4f);

                Panel.Success_Smith.gameObject.SetActive(true);

                Panel.Success_Smith.transform.FindChild("textbox_beforelevel").GetComponent<UILabel>().text = Before_Data.Phase.ToString();
                Panel.Success_Smith.transform.FindChild("textbox_beforescore").GetComponent<UILabel>().text = Before_Data.Add_Score.ToString();
                Panel.Success_Smith.transform.FindChild("textbox_beforeskillpoint").GetComponent<UILabel>().text = Before_Data.SP_Cost.ToString();

                Set_Mat(Panel.Success_Smith.transform.FindChild("Target"), Target_Data);

                Panel.Success_Smith.transform.FindChild("textbox_level").GetComponent<UILabel>().text = Target_Data.Phase.ToString();
                Panel.Success_Smith.transform.FindChild("textbox_score").GetComponent<UILabel>().text = Target_Data.Add_Score.ToString();
                Panel.Success_Smith.transform.FindChild("textbox_skillpoint").GetComponent<UILabel>().text = Target_Data.SP_Cost.ToString();

                // A success uses up the built-up failure bonus.
                smith_point = 0;
                Panel.Smith_Info.transform.FindChild("Label_point").GetComponent<UILabel>().text = smith_point.ToString();

                yield return new WaitForSeconds(0.1f);

                audio.PlayOneShot(Draw_Success);
            }
            else
            {
                s_manager.Skill_Delete(Material_Data);
                while (true)
                {
                    if (Scr_Conduit.isSkill_del)
                    {
                        Scr_Conduit.isSkill_del = false;
                        break;
                    }
                    yield return null;
                }
                Camera_Eff.Play();

                yield return new WaitForSeconds(1.4f);


                // Failure bonus by chance: 50% gives 15 points, 25% gives 9, 10% gives 3, and any
                // other chance gives 0. percent is read here, before the Set_Mat call below works
                // it out again from the target.
                int point = 0;
                switch (percent)
                {
                    case 50:
                        point = 15;
                        break;
                    case 25:
                        point = 9;
                        break;
                    case 10:
                        point = 3;
                        break;
                }

                Panel.Fail_Smith.gameObject.SetActive(true);
                Set_Mat(Panel.Fail_Smith.transform.FindChild("Target"), Target_Data);
                Panel.Fail_Smith.transform.FindChild("textbox_point").GetComponent<UILabel>().text = point.ToString();
                // The bonus adds up over failures. Two failures at 25% leave smith_point at 18,
                // shown as "18/100", and the next roll adds it to percent.
                smith_point += point;
                Panel.Fail_Smith.transform.FindChild("textbox_combined").GetComponent<UILabel>().text = smith_point.ToString() + "/100";
                Panel.Smith_Info.transform.FindChild("Label_point").GetComponent<UILabel>().text = smith_point.ToString();

                yield return new WaitForSeconds(0.1f);

                audio.PlayOneShot(Draw_Failed);
            }

            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            // Re-sorts and rebuilds the material list so the consumed material disappears from it.
            UIToggle grade_sort = GameObject.Find("Mat_Panel").transform.GetChild(0).FindChild("Sort_Grade").GetComponent<UIToggle>();

            if (grade_sort.value)
            {
                Skills_Sort(false, false);
            }
            else
            {
                Skills_Sort(true, false);
            }

            Init_Mat(Panel.Smith_Info.transform.FindChild("Material"));
            Panel.Smith_Info.transform.FindChild("Label_percent").GetComponent<UILabel>().text = "-";
        }
        // The price is charged after the result, on both outcomes of a smith roll and for a mix.
        Apply_Finance(-skill_price, 0, 0, 0);
        while (true)
        {
            if (Scr_Conduit.isApply_Finance)
            {
                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                Scr_Conduit.isApply_Finance = false;
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        Camera_Eff.Clear();

        // Turns back on the yes and no colliders that Re_Ok switched off, so the confirm panel
        // works again next time.
        if (Now_Status == MyConst.Constants.UIStatus.Mix)
        {
            Panel.Re_Mix.transform.FindChild("Button_yes").GetComponent<BoxCollider>().enabled = true;
            Panel.Re_Mix.transform.FindChild("Button_no").GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            Panel.Re_Smith.transform.FindChild("Button_yes").GetComponent<BoxCollider>().enabled = true;
            Panel.Re_Smith.transform.FindChild("Button_no").GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Checks a smith or mix request and shows the matching confirm panel with target and material.
    /// Popuped is set before the checks, so a "no material" or "not enough gold" message keeps the
    /// lock until Cant_Popup_Ok clears it.
    /// </summary>
    public void Reconfirm()
    {
        Popuped = true;

        // A result window still open means an attempt has just finished, so nothing more happens
        // until it is closed.
        if (Panel.Success_Smith.gameObject.activeSelf || Panel.Success_Mix.gameObject.activeSelf)
        {
            return;
        }
        if (Material_Data == null)
        {
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "재료가 될 스킬을 선택해 주세요.";
            return;
        }
        else if (Scr_Conduit.m_Finance.Gold < skill_price)
        {
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "골드가 부족합니다.";
            return;
        }

        if (Now_Status == MyConst.Constants.UIStatus.Mix)
        {
            Panel.Re_Mix.gameObject.SetActive(true);
            Set_Mat(Panel.Re_Mix.transform.FindChild("Target"), Target_Data);
            Set_Mat(Panel.Re_Mix.transform.FindChild("Material"), Material_Data);
        }
        else
        {
            Panel.Re_Smith.gameObject.SetActive(true);
            // The smith confirm copies the cost text from the smith window instead of formatting
            // skill_price again.
            Panel.Re_Smith.transform.FindChild("Label_gold").GetComponent<UILabel>().text =
                Panel.Smith_Info.transform.FindChild("Label_gold").GetComponent<UILabel>().text;
            // Target is drawn first and material last. In Smith mode each Set_Mat recomputes
            // percent, so this order leaves it based on the material, which is what the roll uses.
            Set_Mat(Panel.Re_Smith.transform.FindChild("Target"), Target_Data);
            Set_Mat(Panel.Re_Smith.transform.FindChild("Material"), Material_Data);
        }
    }

    /// <summary>
    /// Hides the confirm panel of the current mode and clears Popuped.
    /// </summary>
    public void Re_Cancle()
    {
        if (Now_Status == MyConst.Constants.UIStatus.Mix)
        {
            Panel.Re_Mix.gameObject.SetActive(false);
        }
        else
        {
            Panel.Re_Smith.gameObject.SetActive(false);
        }
        Popuped = false;
    }

    /// <summary>
    /// Switches off the yes and no colliders so repeated taps cannot start a second attempt while
    /// the first runs; Do_Smith_Or_Mix turns them back on at its end.
    /// </summary>
    public void Re_Ok()
    {
        if (Now_Status == MyConst.Constants.UIStatus.Mix)
        {
            Panel.Re_Mix.transform.FindChild("Button_yes").GetComponent<BoxCollider>().enabled = false;
            Panel.Re_Mix.transform.FindChild("Button_no").GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            Panel.Re_Smith.transform.FindChild("Button_yes").GetComponent<BoxCollider>().enabled = false;
            Panel.Re_Smith.transform.FindChild("Button_no").GetComponent<BoxCollider>().enabled = false;
        }
        StartCoroutine(Do_Smith_Or_Mix());
    }

    /// <summary>
    /// Closes the result windows. After a smith that reached phase 5 the window closes, since no
    /// further smithing is allowed; after a lower phase the target is redrawn and the cost
    /// recalculated for the new phase. After a mix the window closes.
    /// </summary>
    public void Success_Close()
    {
        Panel.Success_Mix.gameObject.SetActive(false);
        Panel.Success_Smith.gameObject.SetActive(false);

        if (Now_Status == MyConst.Constants.UIStatus.Smith)
        {
            if (Target_Data.Phase == 5)
            {
                Close_Mix();
            }
            else
            {
                MyConst.Constants.Skill_Data[] skills = s_manager.Get_My_Skills();
                
                Set_Mat(Panel.Smith_Info.transform.FindChild("Target"), Target_Data);
                Panel.Smith_Info.transform.FindChild("Label_percent").GetComponent<UILabel>().text = "-";
                // Same grade-and-phase price table as in Smith_Window_Set, run again because a
                // success raised the phase; a change to one table has to be made in the other too.
                switch (Target_Data.Grade)
                {
                    case MyConst.Constants.Skill_Grade.Legend:
                        if (Target_Data.Phase == 0)
                        {
                            skill_price = 1320;
                        }
                        else if (Target_Data.Phase == 1)
                        {
                            skill_price = 1550;
                        }
                        else if (Target_Data.Phase == 2)
                        {
                            skill_price = 3290;
                        }
                        else if (Target_Data.Phase == 3)
                        {
                            skill_price = 6110;
                        }
                        else if (Target_Data.Phase == 4)
                        {
                            skill_price = 11500;
                        }
                        break;
                    case MyConst.Constants.Skill_Grade.Normal:
                        if (Target_Data.Phase == 0)
                        {
                            skill_price = 990;
                        }
                        else if (Target_Data.Phase == 1)
                        {
                            skill_price = 1190;
                        }
                        else if (Target_Data.Phase == 2)
                        {
                            skill_price = 2380;
                        }
                        else if (Target_Data.Phase == 3)
                        {
                            skill_price = 4760;
                        }
                        else if (Target_Data.Phase == 4)
                        {
                            skill_price = 9520;
                        }
                        break;
                    case MyConst.Constants.Skill_Grade.Rare:
                        if (Target_Data.Phase == 0)
                        {
                            skill_price = 1100;
                        }
                        else if (Target_Data.Phase == 1)
                        {
                            skill_price = 1310;
                        }
                        else if (Target_Data.Phase == 2)
                        {
                            skill_price = 2650;
                        }
                        else if (Target_Data.Phase == 3)
                        {
                            skill_price = 5210;
                        }
                        else if (Target_Data.Phase == 4)
                        {
                            skill_price = 10180;
                        }
                        break;
                    case MyConst.Constants.Skill_Grade.Unique:
                        if (Target_Data.Phase == 0)
                        {
                            skill_price = 1210;
                        }
                        else if (Target_Data.Phase == 1)
                        {
                            skill_price = 1430;
                        }
                        else if (Target_Data.Phase == 2)
                        {
                            skill_price = 2920;
                        }
                        else if (Target_Data.Phase == 3)
                        {
                            skill_price = 5660;
                        }
                        else if (Target_Data.Phase == 4)
                        {
                            skill_price = 10840;
                        }
                        break;
                }
                Panel.Smith_Info.transform.FindChild("Label_gold").GetComponent<UILabel>().text = skill_price.ToString();
            }
        }
        else
        {
            Close_Mix();
        }
    }

    public void Fail_Close()
    {
        Panel.Fail_Smith.gameObject.SetActive(false);
    }
    #endregion
    #endregion

    #region Shop
    /// <summary>
    /// Hides all five shop tabs so the caller can show exactly one.
    /// </summary>
    public void Shop_Unvisible()
    {
        Panel.Shop_Panel.transform.FindChild("Candy").gameObject.SetActive(false);
        Panel.Shop_Panel.transform.FindChild("Characters").gameObject.SetActive(false);
        Panel.Shop_Panel.transform.FindChild("Lottery").gameObject.SetActive(false);
        Panel.Shop_Panel.transform.FindChild("Sausage").gameObject.SetActive(false);
        Panel.Shop_Panel.transform.FindChild("Gold").gameObject.SetActive(false);
    }

    #region OPEN
    /// <summary>
    /// Each tab opener shows the shop if hidden, hides every tab, shows its own and checks its tab
    /// toggle so the tab bar matches.
    /// </summary>
    public void Shop_Candy()
    {
        if (!Panel.Shop_Panel.gameObject.activeSelf)
        {
            Panel.Shop_Panel.gameObject.SetActive(true);
        }
        Shop_Unvisible();

        Panel.Shop_Panel.transform.FindChild("Candy").gameObject.SetActive(true);
        Panel.Shop_Panel.transform.FindChild("Button").FindChild("Toggle_candy").GetComponent<UIToggle>().value = true;
    }
    public void Shop_Character()
    {
        if (!Panel.Shop_Panel.gameObject.activeSelf)
        {
            Panel.Shop_Panel.gameObject.SetActive(true);
        }
        Shop_Unvisible();

        Panel.Shop_Panel.transform.FindChild("Characters").gameObject.SetActive(true);

        // Character prices switch to gold once earlier characters are levelled: black costs 90000
        // gold when slots 0, 1 and 2 are all above level 39, brown 40000 when 0 and 1 are above
        // 34, red 15000 when 0 is above 29. Buy__ uses the same thresholds when charging.
        if (Scr_Conduit.My_Char[0].Level > 39 && Scr_Conduit.My_Char[1].Level > 39 && Scr_Conduit.My_Char[2].Level > 39)
        {
            Shop_black.transform.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "goldicon";
            Shop_black.text = "90000";
        }

        if (Scr_Conduit.My_Char[0].Level > 34 && Scr_Conduit.My_Char[1].Level > 34)
        {
            Shop_brown.transform.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "goldicon";
            Shop_brown.text = "40000";
        }

        if (Scr_Conduit.My_Char[0].Level > 29)
        {
            Shop_red.transform.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "goldicon";
            Shop_red.text = "15000";
        }

        Panel.Shop_Panel.transform.FindChild("Button").FindChild("Toggle_character").GetComponent<UIToggle>().value = true;
    }
    public void Shop_Gold()
    {
        if (!Panel.Shop_Panel.gameObject.activeSelf)
        {
            Panel.Shop_Panel.gameObject.SetActive(true);
        }
        Shop_Unvisible();

        Panel.Shop_Panel.transform.FindChild("Gold").gameObject.SetActive(true);
        Panel.Shop_Panel.transform.FindChild("Button").FindChild("Toggle_gold").GetComponent<UIToggle>().value = true;
    }
    public void Shop_Lottery()
    {
        if (!Panel.Shop_Panel.gameObject.activeSelf)
        {
            Panel.Shop_Panel.gameObject.SetActive(true);
        }
        Shop_Unvisible();

        Panel.Shop_Panel.transform.FindChild("Lottery").gameObject.SetActive(true);
        Panel.Shop_Panel.transform.FindChild("Button").FindChild("Toggle_lottery").GetComponent<UIToggle>().value = true;
    }
    public void Shop_Sausage()
    {
        if (!Panel.Shop_Panel.gameObject.activeSelf)
        {
            Panel.Shop_Panel.gameObject.SetActive(true);
        }
        Shop_Unvisible();

        Panel.Shop_Panel.transform.FindChild("Sausage").gameObject.SetActive(true);
        Panel.Shop_Panel.transform.FindChild("Button").FindChild("Toggle_sausage").GetComponent<UIToggle>().value = true;
    }

    /// <summary>
    /// Opens the shop from the gold-shortage notice. It updates character prices if that tab is the
    /// one showing, then switches to the lottery tab, which is what the player sees.
    /// </summary>
    public void Shop_View()
    {
        Panel.Gold_Lack.gameObject.SetActive(false);
        Panel.Shop_Panel.gameObject.SetActive(true);
        if (Panel.Shop_Panel.transform.FindChild("Characters").gameObject.activeSelf)
        {
            if (Scr_Conduit.My_Char[0].Level > 39 && Scr_Conduit.My_Char[1].Level > 39 && Scr_Conduit.My_Char[2].Level > 39)
            {
                Shop_black.transform.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "goldicon";
                Shop_black.text = "90000";
            }

            if (Scr_Conduit.My_Char[0].Level > 34 && Scr_Conduit.My_Char[1].Level > 34)
            {
                Shop_brown.transform.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "goldicon";
                Shop_brown.text = "40000";
            }

            if (Scr_Conduit.My_Char[0].Level > 29)
            {
                Shop_red.transform.parent.FindChild("Background").GetComponent<UISprite>().spriteName = "goldicon";
                Shop_red.text = "15000";
            }
        }

        Shop_Lottery();
    }
    #endregion
    #region Close
    /// <summary>
    /// Closes the shop and, when the equip screen is open, reloads the current character from the
    /// Conduit's list so a character just bought is shown.
    /// </summary>
    public void Shop_Close()
    {
        Panel.Shop_Panel.gameObject.SetActive(false);

        if (Panel.Skill_Equip.gameObject.activeSelf)
        {
            Scr_Conduit.Now_My_Char = Scr_Conduit.My_Char[Scr_Conduit.Char_num];
            StartCoroutine(Set_Char_Info());
        }
    }
    #endregion

    #region Buy
    /// <summary>
    /// First step of a shop purchase: stores the item kind and opens the confirm panel; Re_Buy_Ok
    /// then starts Buy__.
    /// </summary>
    public void Buy_(GameObject obj)
    {
        shop_Selected_Item = obj.GetComponent<Buy_Info>().Kind;

        // The eight skill draw kinds. They are refused when the player already holds 100 skills,
        // the number of skill buttons in each grid.
        List<MyConst.Constants.shop_Kind> list = new List<MyConst.Constants.shop_Kind>();
        list.Add(MyConst.Constants.shop_Kind.Pick_BLN);
        list.Add(MyConst.Constants.shop_Kind.Pick_BLP);
        list.Add(MyConst.Constants.shop_Kind.Pick_BRN);
        list.Add(MyConst.Constants.shop_Kind.Pick_BRP);
        list.Add(MyConst.Constants.shop_Kind.Pick_RN);
        list.Add(MyConst.Constants.shop_Kind.Pick_RP);
        list.Add(MyConst.Constants.shop_Kind.Pick_YN);
        list.Add(MyConst.Constants.shop_Kind.Pick_YP);

        if (list.Exists(k => k == shop_Selected_Item) && s_manager.Get_My_Skills().Length >= 100)
        {
            Common_Popup("더 이상 구매할 수 없습니다.\n(스킬은 100개 까지만 보유 가능합니다.)");
            return;
        }

        Panel.Re_Buy.gameObject.SetActive(true);
    }

    /// <summary>
    /// Does a confirmed purchase. In the main shop it builds signed changes to gold, candy, gift
    /// points and sausages for the chosen kind, checks balances, and then either waits for a store
    /// purchase, grants a character, gives a drawn skill, or applies the currency exchange. Outside
    /// the main shop it buys from the gold item shop.
    /// </summary>
    IEnumerator Buy__()
    {
        // Signed changes passed to Apply_Finance: negative amounts are costs, positive ones are
        // gains.
        int price_candy = 0;
        int price_gold = 0;
        int price_gift = 0;
        int price_sausage = 0;
        int ischar = 0;
        bool isskill = false;
        bool ispurchase = false;

        // The main shop being visible chooses the currency shop; otherwise the purchase comes from
        // the gold item shop opened for a song.
        if (Panel.Shop_Panel.gameObject.activeSelf)
        {
            switch (shop_Selected_Item)
            {
                #region spend_candy
                #region BUY_Candy

                // Candy packs are real-money purchases: Get_Buy_Key starts the store flow with the
                // product key, and the candy plus bonus gift points are granted only after the
                // store reports success.
                case MyConst.Constants.shop_Kind.Candy_10:
                    ispurchase = true;
                    StartCoroutine(Scr_Conduit.Get_Buy_Key("candy_10"));

                    price_candy = 10;
                    price_gift = 10;
                    break;
                case MyConst.Constants.shop_Kind.Candy_55:
                    ispurchase = true;
                    StartCoroutine(Scr_Conduit.Get_Buy_Key("candy_55"));

                    price_candy = 55;
                    price_gift = 50;
                    break;

                case MyConst.Constants.shop_Kind.Candy_120:
                    ispurchase = true;
                    StartCoroutine(Scr_Conduit.Get_Buy_Key("candy_120"));

                    price_candy = 120;
                    price_gift = 100;

                    break;
                case MyConst.Constants.shop_Kind.Candy_360:
                    ispurchase = true;
                    StartCoroutine(Scr_Conduit.Get_Buy_Key("candy_360"));

                    price_candy = 360;
                    price_gift = 300;
                    break;
                case MyConst.Constants.shop_Kind.Candy_675:
                    ispurchase = true;
                    StartCoroutine(Scr_Conduit.Get_Buy_Key("candy_675"));

                    price_candy = 675;
                    price_gift = 500;
                    break;

                #endregion
                #region Characters
                // ischar is the slot in My_Char to grant (1 red, 2 brown, 3 black). Each check
                // that fails calls Common_Popup, and the code later treats a visible Cant_Popup as
                // the sign that nothing should be charged.
                case MyConst.Constants.shop_Kind.Char_BL:
                    if (Scr_Conduit.My_Char[3].KInd == MyConst.Constants.Character_Kind.None)
                    {
                        ischar = 3;

                        if (Scr_Conduit.My_Char[0].Level > 39 && Scr_Conduit.My_Char[1].Level > 39 && Scr_Conduit.My_Char[2].Level > 39)
                        {
                            if (Scr_Conduit.m_Finance.Gold >= 90000)
                            {
                                price_gold -= 90000;
                            }
                            else
                            {
                                Common_Popup("골드가 부족합니다.");
                            }
                        }
                        else
                        {
                            if (Scr_Conduit.m_Finance.Candy >= 149)
                            {
                                price_candy -= 149;
                            }
                            else
                            {
                                Common_Popup("사탕이 부족합니다.");
                            }
                        }
                    }
                    else
                    {
                        Common_Popup("이미 소지하고 있는 캐릭터 입니다.");
                    }
                    break;
                case MyConst.Constants.shop_Kind.Char_BR:
                    ischar = 2;
                    if (Scr_Conduit.My_Char[2].KInd == MyConst.Constants.Character_Kind.None)
                    {
                        if (Scr_Conduit.My_Char[0].Level > 34 && Scr_Conduit.My_Char[1].Level > 34)
                        {
                            if (Scr_Conduit.m_Finance.Gold >= 40000)
                            {
                                price_gold -= 40000;
                            }
                            else
                            {
                                Common_Popup("골드가 부족합니다.");
                            }
                        }
                        else
                        {
                            if (Scr_Conduit.m_Finance.Candy >= 119)
                            {
                                price_candy -= 119;
                            }
                            else
                            {
                                Common_Popup("사탕이 부족합니다.");
                            }
                        }
                    }
                    else
                    {
                        Common_Popup("이미 소지하고 있는 캐릭터 입니다.");
                    }
                    break;
                case MyConst.Constants.shop_Kind.Char_R:
                    ischar = 1;
                    if (Scr_Conduit.My_Char[1].KInd == MyConst.Constants.Character_Kind.None)
                    {
                        if (Scr_Conduit.My_Char[0].Level > 29)
                        {
                            if (Scr_Conduit.m_Finance.Gold >= 15000)
                            {
                                price_gold -= 15000;
                            }
                            else
                            {
                                Common_Popup("골드가 부족합니다.");
                            }
                        }
                        else
                        {
                            if (Scr_Conduit.m_Finance.Candy >= 99)
                            {
                                price_candy -= 99;
                            }
                            else
                            {
                                Common_Popup("사탕이 부족합니다.");
                            }
                        }
                    }
                    else
                    {
                        Common_Popup("이미 소지하고 있는 캐릭터 입니다.");
                    }
                    break;

                #endregion
                #endregion

                #region spend_gold
                // Candy-for-gold exchange: for example 50 candies become 55000 gold, and each pack
                // also adds 10 gift points.
                case MyConst.Constants.shop_Kind.Gold_10k:
                    if (Scr_Conduit.m_Finance.Candy >= 10)
                    {
                        price_candy -= 10;
                        price_gold += 10000;
                        price_gift += 10;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;

                case MyConst.Constants.shop_Kind.Gold_55k:
                    if (Scr_Conduit.m_Finance.Candy >= 50)
                    {
                        price_candy -= 50;
                        price_gold += 55000;
                        price_gift += 10;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;

                case MyConst.Constants.shop_Kind.Gold_132k:
                    if (Scr_Conduit.m_Finance.Candy >= 110)
                    {
                        price_candy -= 110;
                        price_gold += 132000;
                        price_gift += 10;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;

                case MyConst.Constants.shop_Kind.Gold_312k:
                    if (Scr_Conduit.m_Finance.Candy >= 240)
                    {
                        price_candy -= 240;
                        price_gold += 312000;
                        price_gift += 10;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;

                case MyConst.Constants.shop_Kind.Gold_720k:
                    if (Scr_Conduit.m_Finance.Candy >= 480)
                    {
                        price_candy -= 480;
                        price_gold += 720000;
                        price_gift += 10;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;

                #endregion

                #region spend_sausage
                // Candy-for-sausage exchange with gift points: 10 candies give 11 sausages and 33
                // gift points.
                case MyConst.Constants.shop_Kind.Sausage_5:
                    if (Scr_Conduit.m_Finance.Candy >= 5)
                    {
                        price_candy -= 5;
                        price_sausage += 5;
                        price_gift += 17;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;

                case MyConst.Constants.shop_Kind.Sausage_11:
                    if (Scr_Conduit.m_Finance.Candy >= 10)
                    {
                        price_candy -= 10;
                        price_sausage += 11;
                        price_gift += 33;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;
                case MyConst.Constants.shop_Kind.Sausage_24:
                    if (Scr_Conduit.m_Finance.Candy >= 20)
                    {
                        price_candy -= 20;
                        price_sausage += 24;
                        price_gift += 66;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;
                case MyConst.Constants.shop_Kind.Sausage_65:
                    if (Scr_Conduit.m_Finance.Candy >= 50)
                    {
                        price_candy -= 50;
                        price_sausage += 65;
                        price_gift += 165;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;
                case MyConst.Constants.shop_Kind.Sausage_150:
                    if (Scr_Conduit.m_Finance.Candy >= 100)
                    {
                        price_candy -= 100;
                        price_sausage += 150;
                        price_gift += 330;
                    }
                    else
                    {
                        Common_Popup("사탕이 부족합니다.");
                    }
                    break;
                #endregion

                #region Lottery

                // Skill draws. The "N" kinds cost 8000 gold and the "P" kinds 30 candies. Each
                // case charges, waits for the finance update, makes a skill through the skill
                // manager, waits for the Conduit to store it and shows it in the lottery popup.
                // isskill marks the purchase as done so the general charge below is skipped.
                case MyConst.Constants.shop_Kind.Pick_YN:
                    if (Scr_Conduit.m_Finance.Gold >= 8000)
                    {
                        price_gold -= 8000;

                        // Charged inside the case, so the generic Apply_Finance further down must
                        // not run again; isskill and ispurchase being false/true steer around it.
                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }
                        MyConst.Constants.Skill_Data new_data_YN = s_manager.Add_Skill_YN();
                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_YN));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_YN);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "골드가 부족합니다.";
                    }
                    break;
                case MyConst.Constants.shop_Kind.Pick_YP:
                    if (Scr_Conduit.m_Finance.Candy >= 30)
                    {
                        price_candy -= 30;

                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }


                        MyConst.Constants.Skill_Data new_data_YP = s_manager.Add_Skill_YP();
                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_YP));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_YP);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "캔디가 부족합니다.";
                    }
                    break;

                case MyConst.Constants.shop_Kind.Pick_RN:
                    if (Scr_Conduit.m_Finance.Gold >= 8000)
                    {
                        price_gold -= 8000;
                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }

                        MyConst.Constants.Skill_Data new_data_RN = s_manager.Add_Skill_RN();
                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_RN));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_RN);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "골드가 부족합니다.";
                    }
                    break;
                case MyConst.Constants.shop_Kind.Pick_RP:
                    if (Scr_Conduit.m_Finance.Candy >= 30)
                    {
                        price_candy -= 30;

                        MyConst.Constants.Skill_Data new_data_RP = s_manager.Add_Skill_RP();

                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }
                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_RP));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_RP);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "캔디가 부족합니다.";
                    }
                    break;

                case MyConst.Constants.shop_Kind.Pick_BRN:
                    if (Scr_Conduit.m_Finance.Gold >= 8000)
                    {
                        price_gold -= 8000;

                        MyConst.Constants.Skill_Data new_data_BRN = s_manager.Add_Skill_BRN();

                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }
                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_BRN));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_BRN);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "골드가 부족합니다.";
                    }
                    break;

                case MyConst.Constants.shop_Kind.Pick_BRP:
                    if (Scr_Conduit.m_Finance.Candy >= 30)
                    {
                        price_candy -= 30;

                        MyConst.Constants.Skill_Data new_data_BRP = s_manager.Add_Skill_BRP();

                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }
                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_BRP));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_BRP);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "캔디가 부족합니다.";
                    }
                    break;

                case MyConst.Constants.shop_Kind.Pick_BLN:
                    if (Scr_Conduit.m_Finance.Gold >= 8000)
                    {
                        price_gold -= 8000;
                        MyConst.Constants.Skill_Data new_data_BLN = s_manager.Add_Skill_BLN();

                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }

                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_BLN));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_BLN);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "골드가 부족합니다.";
                    }
                    break;
                case MyConst.Constants.shop_Kind.Pick_BLP:
                    if (Scr_Conduit.m_Finance.Candy >= 30)
                    {
                        price_candy -= 30;

                        MyConst.Constants.Skill_Data new_data_BLP = s_manager.Add_Skill_BLP();

                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }
                        StartCoroutine(Scr_Conduit.Skill_Add(new_data_BLP));

                        yield return null;

                        while (true)
                        {
                            if (Scr_Conduit.isSkill_add)
                            {
                                Scr_Conduit.isSkill_add = false;
                                break;
                            }
                            yield return null;
                        }
                        isskill = true;
                        Panel.Lottery_Popup.gameObject.SetActive(true);
                        audio.PlayOneShot(Draw_Success);
                        Set_Mat(Panel.Lottery_Popup.transform.FindChild("Target"), new_data_BLP);
                    }
                    else
                    {
                        Panel.Cant_Popup.gameObject.SetActive(true);
                        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "캔디가 부족합니다.";
                    }
                    break;

                #endregion
                // Kinds with no case here give a "coming soon" message and charge nothing.
                default:
                    Panel.Cant_Popup.gameObject.SetActive(true);
                    Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "죄송합니다. 준비중 입니다.";
                    break;
            }
            // Store purchase path: resets Purchase, waits for a non-zero result and grants the
            // pack only on 1.
            if (ispurchase)
            {
                GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"), Scr_Conduit.Server_Loading);
                iTween.RotateBy(obj.transform.GetChild(0).gameObject, iTween.Hash("z", -1f, "time", 1.0f, "loopType", "loop", "easeType", iTween.EaseType.linear));
                obj.name = "Server_Loading(clone)";

                GoogleIABEventListener IAB = gameObject.GetComponent<GoogleIABEventListener>();
                IAB.Purchase = 0;

                while (true)
                {
                    if (IAB.Purchase != 0)
                    {
                        break;
                    }
                    yield return null;
                }
                if (IAB.Purchase == 1)
                {
                    Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                    while (true)
                    {
                        if (Scr_Conduit.isApply_Finance)
                        {
                            My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                            Scr_Conduit.isApply_Finance = false;
                            break;
                        }
                        yield return null;
                    }
                    Common_Popup("구매에 성공했습니다.");
                    audio.PlayOneShot(Draw_Success);
                    IAB.Purchase = 0;
                }
                else
                {
                    Common_Popup("구매에 실패했습니다.");
                    audio.PlayOneShot(Draw_Failed);
                    IAB.Purchase = 0;
                }
                Destroy(obj);
            }
            else
            {
                if (ischar > 0)
                {
                    // A visible Cant_Popup here means a price or ownership check failed (or a
                    // message was already open), so nothing is charged and no character is
                    // granted.
                    if (!Panel.Cant_Popup.gameObject.activeSelf)
                    {
                        Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                        while (true)
                        {
                            if (Scr_Conduit.isApply_Finance)
                            {
                                My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                Scr_Conduit.isApply_Finance = false;
                                break;
                            }
                            yield return null;
                        }

                        // Asks the Conduit to grant the character slot and waits for isBuyed, the
                        // flag for this step.
                        Scr_Conduit.Buy_Char(ischar);
                        yield return null;
                        while (true)
                        {
                            if (Scr_Conduit.isBuyed)
                            {
                                Scr_Conduit.isBuyed = false;
                                break;
                            }
                            yield return null;
                        }
                        Common_Popup("구매에 성공했습니다.");
                        audio.PlayOneShot(Draw_Success);
                    }
                }
                else
                {
                    // Currency exchanges fall through to here. They are charged only when no
                    // failure message is showing.
                    if (!isskill)
                    {
                        if (!Panel.Cant_Popup.gameObject.activeSelf)
                        {
                            Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                            while (true)
                            {
                                if (Scr_Conduit.isApply_Finance)
                                {
                                    My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                                    My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                                    // Sausages display against a cap of 5. Once 5 or more are
                                    // held, the refill timer object, if found, is stopped with -1.
                                    My_Sausages.text = Scr_Conduit.m_Finance.Sausage.ToString() + "/5";
                                    Gift_Manager.Refresh(Scr_Conduit.m_Finance.Gift_Point);
                                    if (Scr_Conduit.m_Finance.Sausage >= 5)
                                    {
                                        GameObject obj = GameObject.Find("label_sausage_Time");
                                        if (obj != null)
                                        {
                                            obj.GetComponent<Sausage_Timer>().Set_Timer(-1);
                                        }
                                    }
                                    Scr_Conduit.isApply_Finance = false;
                                    break;
                                }
                                yield return null;
                            }

                            Common_Popup("구매에 성공했습니다.");
                            audio.PlayOneShot(Draw_Success);
                        }
                    }
                }
            }
        }
        else
        {
            // Gold item shop. The object named "Draw_Item" is the random special draw; any other
            // selection is a normal item.
            if (selected_item_obj.name == "Draw_Item")
            {
                bool can_draw = false;
                // A draw is possible only while some item slot lacks its special version.
                for (int i = 0; i < S_Items.Length; i++)
                {
                    if (S_Items[i] == false)
                    {
                        can_draw = true;
                    }
                }
                if (!can_draw)
                {
                    Common_Popup("더 이상 구매할 수 없습니다.");
                    yield break;
                }
                price_gold -= Selected_item_price;
                int rand = 0;

                // Keeps picking random slots until an empty one turns up. The check above ensures
                // at least one exists, so the loop ends.
                for (int i = 0; ; i++)
                {
                    rand = UnityEngine.Random.Range(0, S_Items.Length);

                    if (!S_Items[rand])
                    {
                        S_Items[rand] = true;
                        break;
                    }
                }

                // Here a visible Cant_Popup skips only the gold charge; the item is still granted
                // below.
                if (!Panel.Cant_Popup.gameObject.activeSelf)
                {
                    Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                    while (true)
                    {
                        if (Scr_Conduit.isApply_Finance)
                        {
                            My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                            My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                            Scr_Conduit.isApply_Finance = false;
                            break;
                        }
                        yield return null;
                    }
                }

                // The drawn item's count goes up by one and its label is coloured to show the
                // special version.
                items[rand].text = (Convert.ToInt32(items[rand].text) + 1).ToString();
                items[rand].color = new Color(255, 0, 255);

                // Saves counts and special flags through the Conduit and waits for isApply_Items.
                StartCoroutine(Scr_Conduit.set_Item_List(items, S_Items));
                while (true)
                {
                    if (Scr_Conduit.isApply_Items)
                    {
                        Scr_Conduit.isApply_Items = false;
                        break;
                    }
                    yield return null;
                }
                // Messages follow the slot order Heal, start fever, exp x2, combo skip, miss
                // guard, fever x2, the same order Select_Item maps Item_1 to Item_6.
                switch (rand)
                {
                    case 0:
                        Common_Popup("조금 특별한 '진정제' 아이템을 획득하였습니다.");
                        break;
                    case 1:
                        Common_Popup("조금 특별한 '스타트 피버타임' 아이템을 획득하였습니다.");
                        break;
                    case 2:
                        Common_Popup("조금 특별한 '경험치 2배' 아이템을 획득하였습니다.");
                        break;
                    case 3:
                        Common_Popup("조금 특별한 '10콤보 건너뛰기' 아이템을 획득하였습니다.");
                        break;
                    case 4:
                        Common_Popup("조금 특별한 '미스 5회 방지권' 아이템을 획득하였습니다.");
                        break;
                    case 5:
                        Common_Popup("조금 특별한 '피버타임 두배' 아이템을 획득하였습니다.");
                        break;
                }
                audio.PlayOneShot(Get_Items);
            }
            else
            {
                UILabel item_Label = selected_item_obj.transform.FindChild("Label").GetComponent<UILabel>();

                // A normal item count stops at 9: once the label reads 9, no more can be bought.
                if (Convert.ToInt32(item_Label.text) == 9)
                {
                    Common_Popup("이 아이템은 더 이상 구매할 수 없습니다.");
                    yield break;
                }

                price_gold -= Selected_item_price;
                Apply_Finance(price_gold, price_candy, price_gift, price_sausage);
                while (true)
                {
                    if (Scr_Conduit.isApply_Finance)
                    {
                        My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");
                        My_Candys.text = Scr_Conduit.m_Finance.Candy.ToString("#,##0");
                        Scr_Conduit.isApply_Finance = false;
                        break;
                    }
                    yield return null;
                }
                
                audio.PlayOneShot(Get_Items);
                item_Label.text = (Convert.ToInt32(item_Label.text) + 1).ToString();

                StartCoroutine(Scr_Conduit.set_Item_List(items, S_Items));
                while (true)
                {
                    if (Scr_Conduit.isApply_Items)
                    {
                        Scr_Conduit.isApply_Items = false;
                        break;
                    }
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Runs the purchase and closes the confirm panel at once; Buy__ shows its own result or error
    /// popups.
    /// </summary>
    public void Re_Buy_Ok()
    {
        StartCoroutine(Buy__());
        Panel.Re_Buy.gameObject.SetActive(false);
    }

    public void Re_Buy_Cancle()
    {
        Panel.Re_Buy.gameObject.SetActive(false);
    }

    public void Lottery_Close()
    {
        Panel.Lottery_Popup.gameObject.SetActive(false);
    }
    #endregion
    #endregion

    #region Option
    /// <summary>
    /// Loads "Option.txt" as "bgm#push#vibe#profile#", where "1" means on and any other value off,
    /// writing "1#1#1#2#" first when the file is missing. It then applies each setting and sets the
    /// matching toggle.
    /// </summary>
    public void Option_Read()
    {
        Reader reader = GetComponent<Reader>();
        Writer writer = GetComponent<Writer>();

        string option = reader.read("Option.txt");
        if (option == null)
        {
            writer.Write_Option("1#1#1#2#", "Option.txt");
        }
        option = reader.read("Option.txt");

        // Empty parts are dropped, so a file with fewer than four non-empty values would make the
        // indexing below fail.
        string[] values = option.Split("#".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        if (values[0] == "1")
        {
            Bgm_On();
            option_toggles.bgm_on.value = true;
        }
        else
        {
            Bgm_Off();
            option_toggles.bgm_off.value = true;
        }

        // Profile is read before push because Push_On and Push_Off build their server value from
        // profile_on; setting it first makes that value match the file.
        if (values[3] == "1")
        {
            option_toggles.profile_on.value = true;
        }
        else
        {
            option_toggles.profile_off.value = true;
        }

        if (values[1] == "1")
        {
            Push_On();
            option_toggles.push_on.value = true;
        }
        else
        {
            Push_Off();
            option_toggles.push_off.value = true;
        }

        if (values[2] == "1")
        {
            Vibe_on();
            option_toggles.vibe_on.value = true;
        }
        else
        {
            Vibe_Off();
            option_toggles.vibe_off.value = true;
        }
    }

    /// <summary>
    /// Saves the four toggles in file order (bgm, push, vibe, profile) as "1#" or "2#" each: bgm on
    /// with the rest off gives "1#2#2#2#".
    /// </summary>
    public void Option_Write()
    {
        string option = (option_toggles.bgm_on.value ? "1#" : "2#")
            + (option_toggles.push_on.value ? "1#" : "2#")
            + (option_toggles.vibe_on.value ? "1#" : "2#")
            + (option_toggles.profile_on.value ? "1#" : "2#");

        GetComponent<Writer>().Write_Option(option, "Option.txt");
    }

    /// <summary>
    /// Keeps bgm and vibe from the toggles but writes push and profile as on.
    /// </summary>
    public void Option_Reset_for_Disconnect()
    {
        string option = (option_toggles.bgm_on.value ? "1#" : "2#")
            + "1#"
            + (option_toggles.vibe_on.value ? "1#" : "2#")
            + "1#";

        GetComponent<Writer>().Write_Option(option, "Option.txt");
    }

    /// <summary>
    /// Opens options, shows the player id, sets Popuped and hides the lobby and character model
    /// behind it.
    /// </summary>
    public void Option_VIew()
    {
        if (Popuped)
        {
            return;
        }
        Panel.Option_Panel.gameObject.SetActive(true);
        Panel.Option_Panel.transform.FindChild("textbox_usernumber").GetComponent<UILabel>().text = Scr_Conduit.My_ID;
        Popuped = true;

        if (Now_My_Char != null)
        {
            Now_My_Char.SetActive(false);
        }
        Panel.Main_Lobby_panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Saves the toggles to file before closing, then brings back the lobby and model and clears
    /// Popuped.
    /// </summary>
    public void Option_Close()
    {
        Option_Write();
        Panel.Option_Panel.gameObject.SetActive(false);
        Popuped = false;

        if (Now_My_Char != null)
        {
            Now_My_Char.SetActive(true);
        }
        Panel.Main_Lobby_panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts the "BGM" audio source only when it is not already playing, so turning it on again
    /// does not restart the track.
    /// </summary>
    public void Bgm_On()
    {
        if (!GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying)
        {
            GameObject.Find("BGM").GetComponent<AudioSource>().Play();
        }
    }
    public void Bgm_Off()
    {
        GameObject.Find("BGM").GetComponent<AudioSource>().Stop();
    }

    public void Vibe_on()
    {
        Scr_Conduit.isVibe = true;
    }
    public void Vibe_Off()
    {
        Scr_Conduit.isVibe = false;
    }

    /// <summary>
    /// The profile option is sent as "profile|push" with 1 or 0, so each profile change also sends
    /// the current push setting.
    /// </summary>
    public void Profile_On()
    {
        StartCoroutine(Scr_Conduit.Set_Profile_option("1|" + (option_toggles.push_on.value ? "1" : "0")));
    }
    public void Profile_Off()
    {
        StartCoroutine(Scr_Conduit.Set_Profile_option("0|" + (option_toggles.push_on.value ? "1" : "0")));
    }

    /// <summary>
    /// Same "profile|push" value as Profile_On, with the push half fixed by the handler and the
    /// profile half read from its toggle.
    /// </summary>
    public void Push_On()
    {
        StartCoroutine(Scr_Conduit.Set_Profile_option((option_toggles.profile_on.value ? "1" : "0") + "|1"));
    }
    public void Push_Off()
    {
        StartCoroutine(Scr_Conduit.Set_Profile_option((option_toggles.profile_on.value ? "1" : "0") + "|0"));
    }

    /// <summary>
    /// Copies the id shown in the option panel through the Band_Manager component on the
    /// "BandManager" object.
    /// </summary>
    public void Copy_My_Key()
    {
        string key = Panel.Option_Panel.transform.FindChild("textbox_usernumber").GetComponent<UILabel>().text;
        GameObject.Find("BandManager").GetComponent<Band_Manager>().Text_Copy(key);
    }

    public void YorN_popup_Cancle()
    {
        Panel.Common_YorN_Panel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the shared yes/no popup. The yes button sends functionName to this object through
    /// NGUI's UIButtonMessage, so it must name a public method here; no closes the popup.
    /// </summary>
    public void YorN_popup_Window(string message, string functionName)
    {
        Panel.Common_YorN_Panel.gameObject.SetActive(true);
        UIButtonMessage yes = Panel.Common_YorN_Panel.transform.FindChild("button_yes").GetComponent<UIButtonMessage>();
        yes.target = this.gameObject;
        yes.functionName = functionName;

        UIButtonMessage no = Panel.Common_YorN_Panel.transform.FindChild("Button_no").GetComponent<UIButtonMessage>();
        no.target = this.gameObject;
        no.functionName = "YorN_popup_Cancle";

        Panel.Common_YorN_Panel.transform.FindChild("Label").GetComponent<UILabel>().text = message;
    }
    /// <summary>
    /// Same popup with a caller-chosen target object and method names for both buttons.
    /// </summary>
    public void YorN_popup_Window(string message, GameObject target, string y_functionName, string n_functionName)
    {
        Panel.Common_YorN_Panel.gameObject.SetActive(true);
        UIButtonMessage yes = Panel.Common_YorN_Panel.transform.FindChild("button_yes").GetComponent<UIButtonMessage>();
        yes.target = target;
        yes.functionName = y_functionName;

        UIButtonMessage no = Panel.Common_YorN_Panel.transform.FindChild("Button_no").GetComponent<UIButtonMessage>();
        no.target = target;
        no.functionName = n_functionName;

        Panel.Common_YorN_Panel.transform.FindChild("Label").GetComponent<UILabel>().text = message;
    }

    public void App_Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens a fixed web page in the device browser.
    /// </summary>
    public void Web_Notice()
    {
        Application.OpenURL("http://m.cafe.example/gamecafe/20");
    }
    public void Web_Cafe()
    {
        Application.OpenURL("http://cafe.example/gamecafe");
    }
    #endregion

    #region Gold_item&Shop
    /// <summary>
    /// Leaves the difficulty panel for the gold item shop. A new player sees the tutorial first,
    /// and Tutorial_Close comes back here once it has cleared the newbie flag.
    /// </summary>
    public void Gold_Item_Shop()
    {
        Panel.Dif_Set_panel.gameObject.SetActive(false);

        if (MyConst.Constants.isNewbie)
        {
            first_tutorial = true;
            Tutorial_View();
            return;
        }

        Panel.Item_Shop_panel.gameObject.SetActive(true);
        StartCoroutine(Init_Gold_Item_Shop());
    }

    /// <summary>
    /// Loads item counts and special flags into items and S_Items through the Conduit and waits for
    /// isApply_Items.
    /// </summary>
    IEnumerator Init_Gold_Item_Shop()
    {
        StartCoroutine(Scr_Conduit.get_Item_List(items, S_Items));

        while (true)
        {
            if (Scr_Conduit.isApply_Items)
            {
                Scr_Conduit.isApply_Items = false;
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Checks the selection and gold before the confirm step: too little gold opens the
    /// gold-shortage panel instead. With a zero price nothing further happens.
    /// </summary>
    public void Item_Buy()
    {
        if (selected_item_obj == null)
        {
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "아이템을 선택해 주세요.";
        }

        if (Selected_item_price != 0)
        {
            if (Scr_Conduit.m_Finance.Gold < Selected_item_price)
            {
                Panel.Gold_Lack.gameObject.SetActive(true);
            }
            else
            {
                Panel.Re_Buy.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Fills the item preview with the item's sprite, description, name and gold price, and stores
    /// the price for Item_Buy and Buy__. Any kind not listed, such as Draw, becomes the 5000-gold
    /// special draw.
    /// </summary>
    IEnumerator Update_Selcet_Item(MyConst.Constants.Item_Kind kind)
    {
        Cur_Select_item.spriteName = selected_item_obj.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName;
        string Explain = string.Empty;
        string Name = string.Empty;
        int Price = 0;
        switch (kind)
        {
            case MyConst.Constants.Item_Kind.Block_Miss_5:
                Explain = "Bad 판정을 Perfect로 5회 바꿔줘요~";
                Name = "미스 5회 방지권";
                Price = 2000;
                break;
            case MyConst.Constants.Item_Kind.Combo_Jump:
                Explain = "시작하자마자 10콤보로 플레이 시작~";
                Name = "10콤보 건너뛰기";
                Price = 1500;
                break;
            case MyConst.Constants.Item_Kind.Exp_X2:
                Explain = "게임이 끝난 후에 획득하는 경험치를 2배로!";
                Name = "경험치 2배";
                Price = 5000;
                break;
            case MyConst.Constants.Item_Kind.Fever_Started_10s:
                Explain = "우오오! 시작하자마자 피버타임 10초로 플레이 시작!";
                Name = "스타트 피버타임";
                Price = 1800;
                break;
            case MyConst.Constants.Item_Kind.Fever_X2_Once:
                Explain = "첫 피버타임 시간이 두 배!";
                Name = "피버타임 두배";
                Price = 2500;
                break;
            case MyConst.Constants.Item_Kind.Heal:
                Explain = "폭탄벌레가 터지기 직전의 상태가 되면, 폭탄벌레를 조금 진정시킵니다.";
                Name = "진정제";
                Price = 2000;
                break;
            default:
                Explain = "어떤 아이템이 나올까요? 두근두근~";
                Name = "스페셜 뽑기";
                Price = 5000;
                break;
        }

        Cur_Select_item.transform.FindChild("Explain").GetComponent<UILabel>().text = Explain;
        Cur_Select_item.transform.FindChild("Name").GetComponent<UILabel>().text = Name;
        Cur_Select_item.transform.FindChild("Price").GetComponent<UILabel>().text = Price.ToString();

        Selected_item_price = Price;
        yield return null;

    }

    /// <summary>
    /// Moves the highlight from the previous item to the clicked one and maps its name to an item
    /// kind: "Item_1" to "Item_6" in the S_Items slot order, anything else the special draw.
    /// </summary>
    public void Select_Item(GameObject item)
    {
        if (selected_item_obj != null)
        {
            selected_item_obj.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "skill_bg";
        }

        selected_item_obj = item;
        selected_item_obj.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "skill_select_bg";

        switch (item.name)
        {
            case "Item_1":
                StartCoroutine(Update_Selcet_Item(MyConst.Constants.Item_Kind.Heal));
                break;
            case "Item_2":
                StartCoroutine(Update_Selcet_Item(MyConst.Constants.Item_Kind.Fever_Started_10s));
                break;
            case "Item_3":
                StartCoroutine(Update_Selcet_Item(MyConst.Constants.Item_Kind.Exp_X2));
                break;
            case "Item_4":
                StartCoroutine(Update_Selcet_Item(MyConst.Constants.Item_Kind.Combo_Jump));
                break;
            case "Item_5":
                StartCoroutine(Update_Selcet_Item(MyConst.Constants.Item_Kind.Block_Miss_5));
                break;
            case "Item_6":
                StartCoroutine(Update_Selcet_Item(MyConst.Constants.Item_Kind.Fever_X2_Once));
                break;
            default:
                StartCoroutine(Update_Selcet_Item(MyConst.Constants.Item_Kind.Draw));
                break;
        }
    }

    /// <summary>
    /// Goes back from the item shop to the difficulty panel for the same song and clears the chosen
    /// difficulty and its highlight.
    /// </summary>
    public void return_Gold_Item_Shop()
    {
        Panel.Item_Shop_panel.gameObject.SetActive(false);
        Dif_Set();
        Scr_Conduit.dif = 0;
        init_Focus();
    }
    #endregion

    #region GameSelect_Window
    #region PlayData
    /// <summary>
    /// Asks the server for the player's best record on the selected song. On a reply starting "0"
    /// it shows the score and the all-combo and all-perfect markers for each difficulty; otherwise
    /// it shows dashes and resets Best_Score to 0.
    /// </summary>
    IEnumerator Read_HighScore()
    {
        string Url = MyConst.Constants.Base_URL + "larva3d/play_my_ranking.php";
        string my_id = Scr_Conduit.My_ID;

        WWWForm form = new WWWForm();
        form.AddField("member_id", my_id);
        form.AddField("stage_num", Convert.ToInt32(Scr_Conduit.Selected_Music));

        WWW www = new WWW(Url, form);

        yield return www;

        string[] data = www.text.Split('#');
        string[] all_combo_text = new string[2] { "slect_difficulty_select_combo_touch", "slect_difficulty_select_combo" };
        string[] all_perfect_text = new string[2] { "slect_difficulty_select_perfect_touch", "slect_difficulty_select_perfect" };
        if (data[0] == "0")
        {
            // The record fields are separated by '?': field 1 is the score, and fields 2 to 7 are
            // all-combo and all-perfect flags for easy, normal and hard in turn.
            string[] row = data[1].Split('?');

            High_Score.text = Convert.ToInt32(row[1]).ToString("#,##0");
            Scr_Conduit.Best_Score = Convert.ToInt32(row[1]);
            // A flag of "0" picks the "_touch" sprite variant; any other value picks the plain
            // one.
            High_Score.transform.parent.FindChild("dif_easy").FindChild("bg_All_Combo").GetComponent<UISprite>().spriteName = row[2] == "0" ? all_combo_text[0] : all_combo_text[1];
            High_Score.transform.parent.FindChild("dif_easy").FindChild("bg_All_Perfect").GetComponent<UISprite>().spriteName = row[3] == "0" ? all_perfect_text[0] : all_perfect_text[1];

            High_Score.transform.parent.FindChild("dif_normal").FindChild("bg_All_Combo").GetComponent<UISprite>().spriteName = row[4] == "0" ? all_combo_text[0] : all_combo_text[1];
            High_Score.transform.parent.FindChild("dif_normal").FindChild("bg_All_Perfect").GetComponent<UISprite>().spriteName = row[5] == "0" ? all_perfect_text[0] : all_perfect_text[1];

            High_Score.transform.parent.FindChild("dif_hard").FindChild("bg_All_Combo").GetComponent<UISprite>().spriteName = row[6] == "0" ? all_combo_text[0] : all_combo_text[1];
            High_Score.transform.parent.FindChild("dif_hard").FindChild("bg_All_Perfect").GetComponent<UISprite>().spriteName = row[7] == "0" ? all_perfect_text[0] : all_perfect_text[1];
        }
        else
        {
            High_Score.transform.parent.FindChild("dif_easy").FindChild("bg_All_Combo").GetComponent<UISprite>().spriteName = all_combo_text[0];
            High_Score.transform.parent.FindChild("dif_easy").FindChild("bg_All_Perfect").GetComponent<UISprite>().spriteName = all_perfect_text[0];

            High_Score.transform.parent.FindChild("dif_normal").FindChild("bg_All_Combo").GetComponent<UISprite>().spriteName = all_combo_text[0];
            High_Score.transform.parent.FindChild("dif_normal").FindChild("bg_All_Perfect").GetComponent<UISprite>().spriteName = all_perfect_text[0];

            High_Score.transform.parent.FindChild("dif_hard").FindChild("bg_All_Combo").GetComponent<UISprite>().spriteName = all_combo_text[0];
            High_Score.transform.parent.FindChild("dif_hard").FindChild("bg_All_Perfect").GetComponent<UISprite>().spriteName = all_perfect_text[0];

            High_Score.text = "---,---,---";
            Scr_Conduit.Best_Score = 0;
        }
        yield return null;
    }

    /// <summary>
    /// Shows the all-players ranking: it turns off the friends ranking panel and its colliders,
    /// then turns on the "Rank_All" panel and its colliders so only the visible list reacts to
    /// taps.
    /// </summary>
    public void Tab_All()
    {
        BoxCollider[] colliders = (Panel.Rank_Grid_panel.transform).GetComponentsInChildren<BoxCollider>();

        Panel.Rank_Grid_panel.enabled = false;
        foreach (BoxCollider bc in colliders)
        {
            bc.collider.enabled = false;
        }

        Panel.Rank_Grid_panel.transform.parent.FindChild("Rank_All").GetComponent<UIPanel>().enabled = true;

        BoxCollider[] colliders1 = (Panel.Rank_Grid_panel.transform.parent.FindChild("Rank_All")).GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider bc in colliders1)
        {
            bc.collider.enabled = true;
        }
    }

    /// <summary>
    /// Opposite of Tab_All: turns off the all-players list and its colliders and turns the friends
    /// list back on.
    /// </summary>
    public void Tab_Friends()
    {
        Panel.Rank_Grid_panel.transform.parent.FindChild("Rank_All").GetComponent<UIPanel>().enabled = false;

        BoxCollider[] colliders1 = (Panel.Rank_Grid_panel.transform.parent.FindChild("Rank_All")).GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider bc in colliders1)
        {
            bc.collider.enabled = false;
        }

        Panel.Rank_Grid_panel.enabled = true;

        BoxCollider[] colliders = (Panel.Rank_Grid_panel.transform).GetComponentsInChildren<BoxCollider>();

        foreach (BoxCollider bc in colliders)
        {
            bc.collider.enabled = true;
        }

    }

    /// <summary>
    /// Gets the ids the player has already sent sausages to today and passes them to Rank_list_Set.
    /// A reply starting "5" or without a payload passes null.
    /// </summary>
    IEnumerator Rank_list_Init()
    {
        string Url = MyConst.Constants.Base_URL + "larva3d/sausage_gift_list.php";
        string my_id = Scr_Conduit.My_ID;

        WWWForm form = new WWWForm();
        form.AddField("member_id", my_id);
        form.AddField("mode", "list");

        WWW www = new WWW(Url, form);
        yield return www;

        string[] data = www.text.Split('#');

        if (data[0] != "5" && data.Length > 1)
        {
            string[] row = data[1].Split('?');

            List<string> sended_list = new List<string>();

            for (int i = 0; i < row.Length; i++)
            {
                // Empty and single-space entries are dropped so they cannot match a friend id.
                if (row[i] != null && row[i] != " " && row[i] != string.Empty)
                {
                    sended_list.Add(row[i]);
                }
            }
            StartCoroutine(Rank_list_Set(sended_list));
        }
        else
        {
            StartCoroutine(Rank_list_Set(null));
        }
    }

    /// <summary>
    /// Fills the all-players ranking. The reply is split on '#', rows on '&amp;' and fields on '?'
    /// (id, score). Rows go into the existing children of Rank_All's first child in order, and for
    /// other players it asks member_info for name and picture one row at a time.
    /// </summary>
    IEnumerator Rank_List_Set_All()
    {
        string Url = MyConst.Constants.Base_URL + "larva3d/play_ranking.php";
        string my_id = Scr_Conduit.My_ID;

        WWWForm form = new WWWForm();
        form.AddField("member_id", my_id);
        form.AddField("stage_num", "-2");

        WWW www = new WWW(Url, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.text))
        {
            string[] data = www.text.Split('#');

            if (data[0] != "5")
            {
                // Rows are written into children that already exist, so the child count sets how
                // many ranks can be shown.
                Transform tr = Panel.Rank_Grid_panel.transform.parent.FindChild("Rank_All").GetChild(0);
                string[] row = data[1].Split('&');
                string[][] rows = new string[row.Length][];
                for (int i = 0; i < row.Length; i++)
                {
                    // Stops at the first empty row, such as the one left by a trailing '&'.
                    if (string.IsNullOrEmpty(row[i]))
                    {
                        break;
                    }

                    rows[i] = row[i].Split('?');
                    Ranking_Data R_D = tr.GetChild(i).GetComponent<Ranking_Data>();
                    // The player's own row uses the stored name and picture instead of a server
                    // lookup.
                    if (rows[i][0] == my_id)
                    {
                        R_D.gameObject.SetActive(true);
                        StartCoroutine(R_D.Set_Data(true, rows[i][0], rows[i][1], i + 1, MyConst.Constants.My_Image_Url, MyConst.Constants.My_Name, true));
                    }
                    else
                    {
                        // Each lookup is yielded in turn, so rows fill in one after another and a
                        // slow reply delays the rest.
                        string url = MyConst.Constants.Base_URL + "larva3d/member_info.php";

                        WWWForm form1 = new WWWForm();
                        form1.AddField("member_id", rows[i][0]);

                        WWW www1 = new WWW(url, form1);

                        yield return www1;

                        string user_name;
                        string user_image_url;

                        // "5#" and "1#" both show an anonymous name with no picture; otherwise the
                        // part after '#' holds "name?image_url".
                        if (www1.text != "5#")
                        {
                            if (www1.text == "1#")
                            {
                                user_name = "(익명)";
                                user_image_url = null;
                            }
                            else
                            {
                                string[] data1 = www1.text.Split('#')[1].Split('?');
                                user_image_url = data1[1];
                                user_name = data1[0];
                            }
                        }
                        else
                        {
                            user_name = "(익명)";
                            user_image_url = null;
                        }

                        R_D.gameObject.SetActive(true);
                        StartCoroutine(R_D.Set_Data(false, rows[i][0], rows[i][1], i + 1, user_image_url, user_name, true));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the friends ranking from the server's stage "-1" list, making a row only for the
    /// player and for ids found in My_Friends, marked when a gift was already sent. It then starts
    /// Rank_List_Set_All, so the all-players list loads after this one.
    /// </summary>
    IEnumerator Rank_list_Set(List<string> sended_lists)
    {
        string Url = MyConst.Constants.Base_URL + "larva3d/play_ranking.php";
        string my_id = Scr_Conduit.My_ID;

        WWWForm form = new WWWForm();
        form.AddField("member_id", my_id);
        form.AddField("stage_num", "-1");

        WWW www = new WWW(Url, form);

        // The all-players list's colliders are switched off while loading, so the friends tab
        // starts as the one taking input.
        BoxCollider[] colliders = (Panel.Rank_Grid_panel.transform.parent.FindChild("Rank_All")).GetComponentsInChildren<BoxCollider>();

        foreach (BoxCollider bc in colliders)
        {
            bc.collider.enabled = false;
        }

        yield return www;

        if (!string.IsNullOrEmpty(www.text))
        {
            string[] data = www.text.Split('#');

            if (data[0] != "5")
            {
                string[] row = data[1].Split('&');

                string[][] rows = new string[row.Length][];
                for (int i = 0; i < row.Length; i++)
                {
                    rows[i] = row[i].Split('?');
                }

                // The last entry is skipped: rows end with '&', which leaves an empty final entry.
                // Three players give "a&b&c&", four entries, and three rows.
                for (int i = 0; i < row.Length - 1; i++)
                {
                    GameObject obj = Instantiate(Ranking_Obj) as GameObject;
                    obj.transform.parent = Panel.Rank_Grid_panel.transform.GetChild(0);
                    obj.transform.localScale = Vector3.one;

                    Ranking_Data R_D = obj.GetComponent<Ranking_Data>();

                    // Ranks are 1-based list positions (i + 1), taken from the server's order.
                    if (rows[i][0] == my_id)
                    {
                        StartCoroutine(R_D.Set_Data(true, rows[i][0], rows[i][1], i + 1, MyConst.Constants.My_Image_Url, MyConst.Constants.My_Name, true));
                    }
                    else
                    {
                        bool issended = false;
                        if (sended_lists != null && sended_lists.Count > 0)
                        {
                            issended = sended_lists.Exists(send_list => send_list == rows[i][0]);
                        }
                        MyConst.Constants.Band_User_Info user_data = MyConst.Constants.My_Friends.Find(b_data => b_data.Key == rows[i][0]);

                        // Players not in My_Friends get no row, though the rank numbers still
                        // count them.
                        if (user_data != null)
                        {
                            R_D.gameObject.SetActive(true);
                            StartCoroutine(R_D.Set_Data(false, rows[i][0], rows[i][1], i + 1, user_data.Image_Url, user_data.Name, issended));
                        }
                    }
                }
                // UIGrid.Reposition lines up the newly added rows.
                Panel.Rank_Grid_panel.transform.GetChild(0).GetComponent<UIGrid>().Reposition();
            }
        }
        StartCoroutine(Rank_List_Set_All());
    }
    #endregion

    #region Message
    /// <summary>
    /// Opens the message box. It does nothing if the box is already open or a popup is up; it
    /// empties and resets the challenge list when that list is visible, hides the ranking and
    /// challenge panels and loads the messages.
    /// </summary>
    public void Message_View()
    {
        if (Panel.Message_Panel.gameObject.activeSelf)
        {
            return;
        }
        if (Popuped)
        {
            return;
        }
        // GameObject.Find sees only active objects, so this finds the challenge grid only while
        // the challenge panel is showing.
        if (GameObject.Find("Challenge_Grid") != null)
        {
            Transform grid = GameObject.Find("Challenge_Grid").transform;
            for (int i = 0; i < grid.childCount; i++)
            {
                Destroy(grid.GetChild(i).gameObject);
            }

            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            if (grid.parent.GetComponent<SpringPanel>() != null)
            {
                grid.parent.GetComponent<SpringPanel>().target = new Vector3(-3, -54, 0);
                grid.parent.GetComponent<SpringPanel>().enabled = true;
            }
            else
            {
                SpringPanel sp = grid.parent.gameObject.AddComponent<SpringPanel>();
                sp.target = new Vector3(-3, -54, 0);
                sp.enabled = true;
            }

            StartCoroutine(Scr_Conduit.Cheak_New_Challenge_Result());
        }
        Panel.Message_Panel.gameObject.SetActive(true);

        Panel.Rank_Grid_panel.transform.parent.gameObject.SetActive(false);
        Panel.Challenge_panel.gameObject.SetActive(false);
        StartCoroutine(Update_Messages());
    }
    /// <summary>
    /// Destroys the message rows, closes the box, shows the ranking again, springs the message list
    /// back to its start position and checks for new posts again.
    /// </summary>
    public void Message_Close()
    {
        Message_Data[] data = Panel.Message_Grid_Panel.transform.GetChild(0).GetComponentsInChildren<Message_Data>();
        foreach (Message_Data Md in data)
        {
            Destroy(Md.gameObject);
        }

        Panel.Message_Panel.gameObject.SetActive(false);

        Panel.Rank_Grid_panel.transform.parent.gameObject.SetActive(true);

        if (Panel.Message_Grid_Panel.GetComponent<SpringPanel>() != null)
        {
            Panel.Message_Grid_Panel.GetComponent<SpringPanel>().target = new Vector3(610, -589, 0);
            Panel.Message_Grid_Panel.GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            SpringPanel sp = Panel.Message_Grid_Panel.gameObject.AddComponent<SpringPanel>();
            sp.target = new Vector3(610, -589, 0);
            sp.enabled = true;
        }
        StartCoroutine(Scr_Conduit.Cheak_New_Post());
    }

    /// <summary>
    /// Shows a spinner, asks gift_list for the player's messages and makes one row per message.
    /// Rows are split on '&amp;' and fields on '?': sender, text, an integer and one more value,
    /// handed to Message_Data.Set_data.
    /// </summary>
    IEnumerator Update_Messages()
    {
        GameObject Loading = NGUITools.AddChild(GameObject.Find("Anchor"), Scr_Conduit.Server_Loading);
        iTween.RotateBy(Loading.transform.GetChild(0).gameObject, iTween.Hash("z", -1f, "time", 1.0f, "loopType", "loop", "easeType", iTween.EaseType.linear));
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        string my_id = Scr_Conduit.My_ID;

        string url = MyConst.Constants.Base_URL + "larva3d/gift_list.php";

        WWWForm form = new WWWForm();
        form.AddField("to_id", my_id);

        WWW www = new WWW(url, form);
        yield return www;

        string[] data = www.text.Split('#');

        // A reply starting "5", or one without a '#' payload, makes no rows.
        if (data[0] != "5" && data.Length > 1)
        {
            string[] row = data[1].Split('&');

            string[][] rows = new string[row.Length][];
            for (int i = 0; i < row.Length; i++)
            {
                rows[i] = row[i].Split('?');
            }

            // The last entry comes from the trailing '&' and is skipped, as in the ranking lists.
            for (int i = 0; i < row.Length - 1; i++)
            {
                GameObject obj = Instantiate(Message_Obj) as GameObject;
                obj.transform.parent = Panel.Message_Grid_Panel.transform.GetChild(0);
                obj.transform.localScale = Vector3.one;

                Message_Data M_D = obj.GetComponent<Message_Data>();

                M_D.Set_data(rows[i][0], rows[i][1], Convert.ToInt32(rows[i][2]), rows[i][3]);
            }
            Panel.Message_Grid_Panel.transform.GetChild(0).GetComponent<UIGrid>().Reposition();
        }
        yield return null;
        Destroy(Loading);
    }

    /// <summary>
    /// Removes a handled message row with a sound and re-lays the grid. When it was the last row,
    /// the new-post marker in the lobby is hidden.
    /// </summary>
    public IEnumerator Reposition_Message(GameObject obj)
    {
        audio.PlayOneShot(Draw_Success);
        obj.SetActive(false);
        Panel.Message_Grid_Panel.transform.GetChild(0).GetComponent<UIGrid>().Reposition();

        Destroy(obj);
        // Destroy takes effect only after the current frame, so the removed row still counts here;
        // a count of 1 or less means it was the last one.
        if (Panel.Message_Grid_Panel.transform.GetChild(0).childCount <= 1)
        {
            Panel.Main_Lobby_panel.transform.FindChild("New_Post").GetComponent<UISprite>().enabled = false;
        }

        yield return null;
    }
    #endregion

    #region Invite
    /// <summary>
    /// Opens the invite list, hiding the character model. The list is requested from the Conduit
    /// only while the slots have not been set up, and Popuped is set.
    /// </summary>
    public void Invite_window()
    {
        if (Popuped)
        {
            return;
        }
        if (Now_My_Char != null)
        {
            Now_My_Char.SetActive(false);
        }

        Panel.Invite_Panel.gameObject.SetActive(true);
        if (i_d == null || i_d[0] == null)
        {
            Scr_Conduit.Get_Invite_List();
        }
        Popuped = true;
    }

    public void Invite_Close()
    {
        Panel.Invite_Popup.gameObject.SetActive(false);
        Panel.Invite_Panel.gameObject.SetActive(false);
        Popuped = false;

        if (Now_My_Char != null)
        {
            Now_My_Char.SetActive(true);
        }
    }

    /// <summary>
    /// Asks to confirm an invite, pointing the yes button at the given slot object. The Conduit's
    /// daily count is capped at 30.
    /// </summary>
    public void Invite_popup(string name, GameObject target)
    {
        if (Scr_Conduit.invited_count >= 30)
        {
            Common_Popup("오늘은 더 이상 초대할 수 없습니다.");
            return;
        }
        Panel.Invite_Popup.gameObject.SetActive(true);
        Panel.Invite_Popup.transform.FindChild("texbox_name").GetComponent<UILabel>().text = name;
        Panel.Invite_Popup.transform.FindChild("Button_yes").GetComponent<UIButtonMessage>().target = target;
    }
    public void Invite_popup_Close()
    {
        Panel.Invite_Popup.gameObject.SetActive(false);
        Popuped = false;
    }

    /// <summary>
    /// Fills the six invite slots from "page|total|rows". It sets the page label and the prev and
    /// next buttons, reads the rows for this page, marks players already invited, updates the daily
    /// gauge and total-count stamps, and removes the loading spinner.
    /// </summary>
    public void Invite_list_Set(string str)
    {
        string[] total = str.Split('|');
        now_page = Convert.ToInt32(total[0]);
        int total_user = Convert.ToInt32(total[1]);

        print(str);

        Page_Number_Update(total_user);

        // Previous works from page 2 on; next works while earlier pages plus this one hold fewer
        // players than the total: with 96 players, page 16 (16*6 = 96) has no next.
        if (now_page > 1)
        {
            UIButton prev_btn = Panel.Invite_Panel.transform.FindChild("Btn_Prev").GetComponent<UIButton>();
            prev_btn.collider.enabled = true;
            prev_btn.UpdateColor(true, true);
        }
        else
        {
            UIButton prev_btn = Panel.Invite_Panel.transform.FindChild("Btn_Prev").GetComponent<UIButton>();
            prev_btn.collider.enabled = false;
            prev_btn.UpdateColor(false, true);
        }
        if (now_page * 6 < total_user)
        {
            UIButton next_btn = Panel.Invite_Panel.transform.FindChild("Btn_Next").GetComponent<UIButton>();
            next_btn.collider.enabled = true;
            next_btn.UpdateColor(true, true);
        }
        else
        {
            UIButton next_btn = Panel.Invite_Panel.transform.FindChild("Btn_Next").GetComponent<UIButton>();
            next_btn.collider.enabled = false;
            next_btn.UpdateColor(false, true);
        }

        // Rows are split on '&' with empty entries dropped, and the array holds rows for all
        // pages; each slot picks its own by page offset.
        string[] row = total[2].Split("&".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        // Slot components are looked up once, by child names "1" to "6" under the invite grid.
        if (i_d == null || i_d[0] == null)
        {
            i_d = new Invite_data[6];

            for (int i = 0; i < i_d.Length; i++)
            {
                i_d[i] = Panel.Invite_Grid.transform.GetChild(0).FindChild((i + 1).ToString()).GetComponent<Invite_data>();
            }
        }

        for (int i = 0; i < i_d.Length; i++)
        {
            // Page 2 shows rows 6 to 11 in slots 0 to 5; slots beyond the last row are hidden.
            int index = (now_page - 1) * 6 + i;

            if (index < row.Length)
            {
                if (string.IsNullOrEmpty(row[index]))
                {
                    i_d[i].gameObject.SetActive(false);
                    continue;
                }
                i_d[i].gameObject.SetActive(true);
                print(row[index]);
                string[] data = row[index].Split(','); //(band_key + ',' + band_name + ',' + band_image_url
                if (string.IsNullOrEmpty(data[0]))
                {
                    continue;
                }
                // The default picture is set first so an earlier player's picture is not left
                // showing while the new one loads.
                i_d[i].transform.FindChild("bg_invite_picture").GetComponent<UITexture>().mainTexture = Default_User_Picture;

                // A player already in the Conduit's invited_list is passed in as invited, so the
                // slot can show that state.
                bool is_invited = Scr_Conduit.invited_list.Exists(_str => _str == data[0]);
                print(data[0]);
                print(data[1]);
                print(data[2]);
                i_d[i].Set_data(data[0], data[1], data[2], is_invited);
            }
            else
            {
                i_d[i].gameObject.SetActive(false);
            }
        }
        // Gauge fills toward 30 invites a day: 12 invites give 0.4.
        Panel.Invite_Panel.transform.FindChild("gauge").GetComponent<UISprite>().fillAmount = Scr_Conduit.invited_count / 30.0f;
        Panel.Invite_Panel.transform.FindChild("textbox_count").GetComponent<UILabel>().text = Scr_Conduit.Total_invited_count.ToString();
        // Stamps turn on at 10, 20, 30 and 40 total invites and are never turned off here.
        if (Scr_Conduit.Total_invited_count >= 10)
        {
            Panel.Invite_Panel.transform.FindChild("bg_invite").FindChild("S_10").GetComponent<UISprite>().enabled = true;
        }
        if (Scr_Conduit.Total_invited_count >= 20)
        {
            Panel.Invite_Panel.transform.FindChild("bg_invite").FindChild("S_20").GetComponent<UISprite>().enabled = true;
        }
        if (Scr_Conduit.Total_invited_count >= 30)
        {
            Panel.Invite_Panel.transform.FindChild("bg_invite").FindChild("S_30").GetComponent<UISprite>().enabled = true;
        }
        if (Scr_Conduit.Total_invited_count >= 40)
        {
            Panel.Invite_Panel.transform.FindChild("bg_invite").FindChild("S_40").GetComponent<UISprite>().enabled = true;
        }
        Panel.Invite_Panel.transform.FindChild("Today").GetComponent<UILabel>().text = Scr_Conduit.invited_count.ToString() + " 명";
        Panel.Invite_Grid.transform.GetChild(0).GetComponent<UIGrid>().Reposition();

        // Removes a spinner named "Server_Loading(clone)", the name the purchase spinners are
        // given.
        Destroy(GameObject.Find("Server_Loading(clone)"));
    }
    #region Button
    public void Invite_Next()
    {
        Scr_Conduit.Invite_Next();
    }
    /// <summary>
    /// Both paging buttons call Invite_Prev with a target page number; only the next button has its
    /// own Conduit method.
    /// </summary>
    public void Invite_Prev()
    {
        Scr_Conduit.Invite_Prev(now_page - 1);
    }
    public void Invite_Set_Page(GameObject obj)
    {
        int set_page = Convert.ToInt32(obj.GetComponent<UILabel>().text);
        Scr_Conduit.Invite_Prev(set_page);
    }
    /// <summary>
    /// Last page is the total divided by six, rounded up: 96 players give 16, 97 give 17.
    /// </summary>
    private void Page_Number_Update(int total)
    {
        int last_page = total / 6;

        if (total % 6 > 0)
        {
            last_page += 1;
        }

        Invite_pages.text = now_page + "/" + (last_page);
    }
    #endregion
    #endregion
    #endregion

    #region Skill_Sorting_Buttons....
    /// <summary>
    /// Sort button handler: a button named "Sort_Level" sorts by phase, any other by grade. A
    /// parent named "Btns" means the equip screen list; anything else is the material list.
    /// </summary>
    public void _Skills_Sort(GameObject obj)
    {
        bylevel = false;
        if (obj.name == "Sort_Level") { bylevel = true; }

        if (obj.transform.parent.name == "Btns")
        {
            Skills_Sort(bylevel, true);
        }
        else
        {
            Skills_Sort(bylevel, false);
        }
    }
    /// <summary>
    /// Orders skills for the level sort: higher Phase first, then higher Level_limit, then higher
    /// Index. A null first argument is put before the other item.
    /// </summary>
    public class Level_Compare : IComparer<MyConst.Constants.Skill_Data>
    {
        public int Compare(MyConst.Constants.Skill_Data a, MyConst.Constants.Skill_Data b)
        {
            if (a == null)
            {
                return -1;
            }
            if (b == null)
            {
                return 1;
            }

            if (a.Phase < b.Phase)
            {
                return 1;
            }
            else if (a.Phase > b.Phase)
            {
                return -1;
            }
            else
            {
                if (a.Level_limit < b.Level_limit)
                {
                    return 1;
                }
                else if (a.Level_limit == b.Level_limit)
                {
                    if (a.Index < b.Index)
                    {
                        return 1;
                    }
                    else if (a.Index == b.Index)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }
    }

    /// <summary>
    /// Same ordering as Level_Compare, but the first key is the Grade enum value, higher first.
    /// </summary>
    public class Grade_Compare : IComparer<MyConst.Constants.Skill_Data>
    {
        public int Compare(MyConst.Constants.Skill_Data a, MyConst.Constants.Skill_Data b)
        {
            if (a == null)
            {
                return -1;
            }
            if (b == null)
            {
                return 1;
            }

            if (a.Grade < b.Grade)
            {
                return 1;
            }
            else if (a.Grade > b.Grade)
            {
                return -1;
            }
            else
            {
                if (a.Level_limit < b.Level_limit)
                {
                    return 1;
                }
                else if (a.Level_limit == b.Level_limit)
                {
                    if (a.Index < b.Index)
                    {
                        return 1;
                    }
                    else if (a.Index == b.Index)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }
    }

    /// <summary>
    /// Sorts the skill manager's My_Skills in place, then refreshes the equip screen or the
    /// material panel, because both show skill i on button i of the sorted list.
    /// </summary>
    void Skills_Sort(bool ByLevel, bool isMy_Info)
    {
        if (ByLevel)
        {
            s_manager.My_Skills.Sort(new Level_Compare());
        }
        else
        {
            s_manager.My_Skills.Sort(new Grade_Compare());
        }

        if (isMy_Info)
        {
            s_manager.skill_reset(Scr_Conduit.Char_num, My_info_Skill_Btns);
        }
        else
        {
            Mat_Panel_Reset();
        }
    }

    /// <summary>
    /// Rebuilds the material buttons: button i shows skill i if it may be used as material. In Mix
    /// mode that needs the same grade as the target, phase 5, not the target and not equipped; in
    /// Smith mode any skill that is not the target and not equipped. Every other button is hidden.
    /// </summary>
    void Mat_Panel_Reset()
    {
        MyConst.Constants.Skill_Data[] my_skills = s_manager.Get_My_Skills();

        Transform grid = GameObject.Find("Mat_Skills").transform.GetChild(0);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (Now_Status == MyConst.Constants.UIStatus.Mix)
        {
            for (int i = 0; i < Mix_Skill_Btns.Length; i++)
            {
                if (my_skills.Length > i)
                {
                    if (my_skills[i] != null)
                    {
                        bool isEquiped = false;
                        if (my_skills[i].Grade == Target_Data.Grade)
                        {
                            if (my_skills[i].Phase == 5)
                            {
                                if (my_skills[i] != Target_Data)
                                {
                                    // Equipped means the same skill object sits in any slot of the
                                    // equipped array, including other characters' slots.
                                    for (int j = 0; j < Scr_Conduit.Get_Equiqed_Skill().Length; j++)
                                    {
                                        if (my_skills[i] == Scr_Conduit.Get_Equiqed_Skill()[j])
                                        {
                                            isEquiped = true;
                                            Mix_Skill_Btns[i].gameObject.SetActive(false);
                                            break;
                                        }
                                    }
                                    if (!isEquiped)
                                    {
                                        Mix_Skill_Btns[i].gameObject.SetActive(true);
                                        StartCoroutine(Mix_Skill_Btns[i].Set_Btn(my_skills[i]));
                                    }
                                }
                                else
                                {
                                    Mix_Skill_Btns[i].gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                Mix_Skill_Btns[i].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            Mix_Skill_Btns[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        Mix_Skill_Btns[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    Mix_Skill_Btns[i].gameObject.SetActive(false);
                }
            }
        }
        if (Now_Status == MyConst.Constants.UIStatus.Smith)
        {
            for (int i = 0; i < Mix_Skill_Btns.Length; i++)
            {
                if (i < my_skills.Length)
                {
                    if (my_skills[i] != null)
                    {
                        bool isEquiped = false;
                        if (my_skills[i] != Target_Data)
                        {
                            for (int j = 0; j < Scr_Conduit.Get_Equiqed_Skill().Length; j++)
                            {
                                if (my_skills[i] == Scr_Conduit.Get_Equiqed_Skill()[j])
                                {
                                    isEquiped = true;
                                    Mix_Skill_Btns[i].gameObject.SetActive(false);
                                    break;
                                }
                            }
                            if (!isEquiped)
                            {
                                Mix_Skill_Btns[i].gameObject.SetActive(true);
                                StartCoroutine(Mix_Skill_Btns[i].Set_Btn(my_skills[i]));
                            }
                        }
                        else
                        {
                            Mix_Skill_Btns[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        Mix_Skill_Btns[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    Mix_Skill_Btns[i].gameObject.SetActive(false);
                }
            }
        }

        grid.GetComponent<UIGrid>().Reposition();
    }
    #endregion

    /// <summary>
    /// Both account actions go through the yes/no popup, whose yes button calls Logout or
    /// Disconnect by name.
    /// </summary>
    public void Clicked_Logout()
    {
        Panel.Common_YorN_Panel.gameObject.SetActive(true);
        YorN_popup_Window("정말로 로그아웃 하시겠습니까?", "Logout");
    }
    public void Clicked_Disconnect()
    {
        Panel.Common_YorN_Panel.gameObject.SetActive(true);
        YorN_popup_Window("탈퇴 시 모든 정보가 삭제되며 복구가 불가능합니다.\n 탈퇴하시겠습니까?", "Disconnect");
    }
    public void Disconnect()
    {
        Panel.Common_YorN_Panel.gameObject.SetActive(false);
        StartCoroutine(Scr_Conduit.Disconnect());
    }
    public void Logout()
    {
        Panel.Common_YorN_Panel.gameObject.SetActive(false);
        StartCoroutine(Scr_Conduit.Logout());
    }

    /// <summary>
    /// Closing the news goes on to the package offer, which leads to attendance.
    /// </summary>
    public void news_close()
    {
        Panel.News_Window.gameObject.SetActive(false);
        Package_View();
    }

    #region Game_Select
    #region Click_For_PlayScene
    /// <summary>
    /// Leaves the lobby for song selection, hiding the lobby, the character model and the upper
    /// bar. Ignored while a popup is open.
    /// </summary>
    public void Set_Music_Select()
    {
        if (Popuped)
        {
            return;
        }
        Panel.Main_Lobby_panel.gameObject.SetActive(false);
        if (Now_My_Char != null)
        {
            Now_My_Char.SetActive(false);
        }
        Panel.Upper.gameObject.SetActive(false);
        Panel.Music_Panel.gameObject.SetActive(true);
    }

    public void return_Music_Select()
    {
        Panel.Music_Panel.gameObject.SetActive(false);
        Panel.Main_Lobby_panel.gameObject.SetActive(true);
        if (Now_My_Char != null)
        {
            Now_My_Char.SetActive(true);
        }
        Panel.Upper.gameObject.SetActive(true);
    }

    /// <summary>
    /// Works out the song from the carousel position and starts the Conduit's challenge check for
    /// it.
    /// </summary>
    public void Challenge()
    {
        // Songs sit 1100 units apart on the carousel and the position is rounded to the nearest: x
        // = -2300 gives 2 (remainder 100), x = -2800 gives 3 (remainder 600 is over 550).
        int index = System.Math.Abs((int)(Panel.Music_Panel.transform.FindChild("Rotate_panel").localPosition.x));
        int Music_Num = index / 1100;

        if (index % 1100 > 550)
        {
            Music_Num += 1;
        }
        Scr_Conduit.Selected_Music = MyConst.Constants.int_to_Music[Music_Num];
        StartCoroutine(Scr_Conduit.Check_Challenge());
    }

    /// <summary>
    /// Caches the 100 equip and material buttons under a spinner, then calls Goto_Skill_Equip
    /// again, which now passes its null check.
    /// </summary>
    IEnumerator Set_Own_Skill_Btns()
    {
        GameObject obj = NGUITools.AddChild(GameObject.Find("Anchor"), Scr_Conduit.Server_Loading);
        iTween.RotateBy(obj.transform.GetChild(0).gameObject, iTween.Hash("z", -1f, "time", 1.0f, "loopType", "loop", "easeType", iTween.EaseType.linear));

        Transform tr = Panel.Skill_Grid_panel.transform.GetChild(0);
        Transform tr2 = Panel.Mat_Select_window.transform.FindChild("Mat_Skills").GetChild(0);
        for (int i = 0; i < My_info_Skill_Btns.Length; i++)
        {
            My_info_Skill_Btns[i] = tr.FindChild(i.ToString()).GetComponent<Skill_Btn_info>();
            Mix_Skill_Btns[i] = tr2.FindChild(i.ToString()).GetComponent<Skill_Btn_info>();
            // Yields at i = 0, 20, 40, 60 and 80, spreading the lookups over five frames.
            if (i % 20 == 0)
            {
                yield return null;
            }
        }
        Destroy(obj);
        Goto_Skill_Equip();
    }

    /// <summary>
    /// Opens the equip screen: caches the skill buttons on first use, hides the lobby and model,
    /// sorts and fills the grid with the last sort choice and loads the current character's
    /// display.
    /// </summary>
    public void Goto_Skill_Equip()
    {
        if (My_info_Skill_Btns == null || Mix_Skill_Btns == null || My_info_Skill_Btns[0] == null || Mix_Skill_Btns[0] == null)
        {
            StartCoroutine(Set_Own_Skill_Btns());
            return;
        }

        if (Popuped)
        {
            return;
        }

        Panel.Main_Lobby_panel.gameObject.SetActive(false);

        if (Now_My_Char != null)
        {
            Now_My_Char.SetActive(false);
        }

        Panel.Skill_Equip.gameObject.SetActive(true);

        Skills_Sort(bylevel, true);

        StartCoroutine(Set_Char_Info());
    }

    /// <summary>
    /// Leaves the equip screen for the lobby. It shows the current character's four equipped skill
    /// icons, springs the skill grid back and saves the chosen character and skills through the
    /// Conduit.
    /// </summary>
    public void return_Skill_Equip()
    {
        if (Popuped)
        {
            return;
        }

        // With no model loaded, the display goes back to character 0 before the model is shown.
        if (Now_My_Char == null)
        {
            Scr_Conduit.Char_num = 0;
            Scr_Conduit.Now_My_Char = Scr_Conduit.My_Char[0];
            StartCoroutine(Set_Char_Info());
        }
        Now_My_Char.SetActive(true);

        Panel.Skill_Equip.gameObject.SetActive(false);
        Panel.Main_Lobby_panel.gameObject.SetActive(true);

        MyConst.Constants.Skill_Data[] Equiped_Skills = Scr_Conduit.Get_Equiqed_Skill();
        // Slot icon i shows equipped entry Char_num*4 + i, hidden when that entry is empty.
        for (int i = 0; i < 4; i++)
        {
            if (Equiped_Skills[Scr_Conduit.Char_num * 4 + i] != null)
            {
                GameObject.Find("Icon_Equiped_skills").transform.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName = Equiped_Skills[Scr_Conduit.Char_num * 4 + i].Icon_Name;
                GameObject.Find("Icon_Equiped_skills").transform.GetChild(i).GetChild(0).GetComponent<UISprite>().enabled = true;
            }
            else
            {
                GameObject.Find("Icon_Equiped_skills").transform.GetChild(i).GetChild(0).GetComponent<UISprite>().enabled = false;
            }
        }

        if (Panel.Skill_Grid_panel.GetComponent<SpringPanel>() != null)
        {
            Panel.Skill_Grid_panel.GetComponent<SpringPanel>().target = new Vector3(20, -52, 0);
            Panel.Skill_Grid_panel.GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            SpringPanel sp = Panel.Skill_Grid_panel.gameObject.AddComponent<SpringPanel>();
            sp.target = new Vector3(20, -52, 0);
            sp.enabled = true;
        }

        StartCoroutine(Scr_Conduit.Save_Seleted_Char_and_Skills());
    }

    /// <summary>
    /// Opens the difficulty panel for a song: from the carousel position when the song list is
    /// showing, otherwise from Selected_Music. It shows artist, length, title and stamp, the
    /// hard-mode lock, and starts loading the best record.
    /// </summary>
    public void Dif_Set()
    {
        int index;
        // Same nearest-song rounding as Challenge: positions are 1100 apart and remainders above
        // 550 round up.
        if (Panel.Music_Panel.gameObject.activeSelf)
        {
            index = System.Math.Abs((int)(Panel.Music_Panel.transform.FindChild("Rotate_panel").localPosition.x));
            int Music_Num = index / 1100;

            if (index % 1100 > 550)
            {
                Music_Num += 1;
            }
            index = Music_Num;
        }
        else
        {
            index = (int)Scr_Conduit.Selected_Music;
        }
        Scr_Conduit.Selected_Music = MyConst.Constants.int_to_Music[index];

        // Song objects are named "Music_1", "Music_2", ..., so index 0 reads "Music_1".
        Transform tr = Panel.Music_Panel.transform.FindChild("Rotate_panel").GetChild(0).FindChild("Music_" + (index + 1).ToString());
        string Artist = tr.FindChild("Artist").GetComponent<UILabel>().text;
        string Length = tr.FindChild("Length").GetComponent<UILabel>().text;
        string Name = tr.FindChild("Name").GetComponent<UILabel>().text;

        Panel.Music_Panel.gameObject.SetActive(false);

        High_Score.text = "---,---,---";
        Panel.Dif_Set_panel.gameObject.SetActive(true);

        Panel.Upper.gameObject.SetActive(true);

        Transform tr_difset = Panel.Dif_Set_panel.transform.FindChild("Song_Info");

        tr_difset.gameObject.SetActive(true);
        UISprite stamp = tr_difset.GetComponent<UISprite>();
        // Stamp sprites are two-digit song numbers: index 0 uses "01", index 11 uses "12".
        stamp.spriteName = (((int)Scr_Conduit.Selected_Music) + 1).ToString("00");
        tr_difset.transform.FindChild("Artist").GetComponent<UILabel>().text = Artist;
        tr_difset.transform.FindChild("Length").GetComponent<UILabel>().text = Length;
        tr_difset.transform.FindChild("Title").GetComponent<UILabel>().text = Name;

        // A 0 in Hardmode_Have_List shows the lock overlay over hard mode; Hard_Buying sets it to
        // 1.
        if (MyConst.Constants.Hardmode_Have_List[index] == 0)
        {
            Panel.Dif_Set_panel.transform.FindChild("dif_hard").FindChild("Isbuy").gameObject.SetActive(true);
        }
        else
        {
            Panel.Dif_Set_panel.transform.FindChild("dif_hard").FindChild("Isbuy").gameObject.SetActive(false);
        }


        StartCoroutine(Read_HighScore());

        init_Focus();
    }

    /// <summary>
    /// Goes back to the song list and clears the challenge state, target score and name, and the
    /// chosen difficulty.
    /// </summary>
    public void return_Dif_Set()
    {
        GameObject.Find("Stars").transform.GetComponent<UISprite>().enabled = false;
        Panel.Dif_Set_panel.transform.FindChild("Song_Info").gameObject.SetActive(false);

        Panel.Dif_Set_panel.gameObject.SetActive(false);
        Panel.Music_Panel.gameObject.SetActive(true);

        Panel.Upper.gameObject.SetActive(false);

        isChallengeMode = false;
        Scr_Conduit.Target_Score = 0;
        Scr_Conduit.Target_Name = null;
        Scr_Conduit.dif = 0;
    }

    public void Hard_Buy()
    {
        YorN_popup_Window("5만 골드로 잠금 해제 하시겠습니까?", "_Hard_Buy");
    }
    /// <summary>
    /// Closes the question popup, then checks the 50000 gold price before starting the purchase.
    /// </summary>
    public void _Hard_Buy()
    {
        YorN_popup_Cancle();
        if (Scr_Conduit.m_Finance.Gold < 50000)
        {
            Common_Popup("골드가 부족합니다.");
        }
        else
        {
            StartCoroutine(Hard_Buying());
        }
    }
    /// <summary>
    /// Charges 50000 gold, asks the Conduit to store the song list, waits for isset_MusicInfo, and
    /// then unlocks hard mode for the song on screen.
    /// </summary>
    IEnumerator Hard_Buying()
    {
        Apply_Finance(-50000, 0, 0, 0);

        while (true)
        {
            if (Scr_Conduit.isApply_Finance)
            {
                Scr_Conduit.isApply_Finance = false;
                break;
            }
            yield return null;
        }

        StartCoroutine(Scr_Conduit.Set_Music_List((int)Scr_Conduit.Selected_Music));

        while (true)
        {
            if (Scr_Conduit.isset_MusicInfo)
            {
                Scr_Conduit.isset_MusicInfo = false;
                break;
            }
            yield return null;
        }

        My_Golds.text = Scr_Conduit.m_Finance.Gold.ToString("#,##0");

        MyConst.Constants.Hardmode_Have_List[(int)Scr_Conduit.Selected_Music] = 1;
        Panel.Dif_Set_panel.transform.FindChild("dif_hard").FindChild("Isbuy").gameObject.SetActive(false);
    }
    #endregion

    #region Goldshop

    /// <summary>
    /// Opens the challenge results in place of the ranking. It empties and resets the message list,
    /// checks for new posts and fills the results through the Conduit with the challenge row
    /// prefab.
    /// </summary>
    public void Challenge_View()
    {
        if (Popuped)
        {
            return;
        }
        Panel.Challenge_panel.gameObject.SetActive(true);
        Panel.Rank_Grid_panel.transform.parent.gameObject.SetActive(false);

        Message_Data[] data = Panel.Message_Grid_Panel.transform.GetChild(0).GetComponentsInChildren<Message_Data>();
        foreach (Message_Data Md in data)
        {
            Destroy(Md.gameObject);
        }

        Panel.Message_Panel.gameObject.SetActive(false);

        StartCoroutine(Scr_Conduit.Cheak_New_Post());

        if (Panel.Message_Grid_Panel.GetComponent<SpringPanel>() != null)
        {
            Panel.Message_Grid_Panel.GetComponent<SpringPanel>().target = new Vector3(610, -589, 0);
            Panel.Message_Grid_Panel.GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            SpringPanel sp = Panel.Message_Grid_Panel.gameObject.AddComponent<SpringPanel>();
            sp.target = new Vector3(610, -589, 0);
            sp.enabled = true;
        }

        StartCoroutine(Scr_Conduit.Challenge_result_List(Challenge_Obj));
    }
    /// <summary>
    /// Empties the challenge list, frees assets, springs the list back, shows the ranking again and
    /// checks for new challenge results.
    /// </summary>
    public void Challenge_Close()
    {

        Transform grid = GameObject.Find("Challenge_Grid").transform;
        for (int i = 0; i < grid.childCount; i++)
        {
            Destroy(grid.GetChild(i).gameObject);
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (grid.parent.GetComponent<SpringPanel>() != null)
        {
            grid.parent.GetComponent<SpringPanel>().target = new Vector3(-3, -54, 0);
            grid.parent.GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            SpringPanel sp = grid.parent.gameObject.AddComponent<SpringPanel>();
            sp.target = new Vector3(-3, -54, 0);
            sp.enabled = true;
        }


        Panel.Challenge_panel.gameObject.SetActive(false);

        Panel.Rank_Grid_panel.transform.parent.gameObject.SetActive(true);

        StartCoroutine(Scr_Conduit.Cheak_New_Challenge_Result());
    }

    /// <summary>
    /// The overload without a name sets no Target_Name, so the popup reads as a bid to beat the
    /// player's own record; the named overloads set Target_Name for a challenge against that
    /// player.
    /// </summary>
    public void Challenge_Popup_View(string url, string target_Score, string now_My_Rank)
    {
        Panel.Challenge_Popup.gameObject.SetActive(true);
        Transform tr = Panel.Challenge_Popup.transform;

        tr.FindChild("Label").GetComponent<UILabel>().text = "해당 곡의 " + target_Score +
            " 점의 기록 갱신에 도전합니다.\n해당 곡의 현재 랭킹 : " + now_My_Rank;



        tr.FindChild("Challenge_Target").GetComponent<UILabel>().text = "기록 갱신 도전!";

        tr.FindChild("Target_Picture").GetComponent<DownloadTexture>().url = url;

        StartCoroutine(tr.FindChild("Target_Picture").GetComponent<DownloadTexture>().Init_Img());
    }

    public void Challenge_Popup_View(string name, string url, string target_Score, string now_My_Rank)
    {
        Scr_Conduit.Target_Name = name;

        Panel.Challenge_Popup.gameObject.SetActive(true);
        Transform tr = Panel.Challenge_Popup.transform;

        tr.FindChild("Label").GetComponent<UILabel>().text = "해당 곡의 " + target_Score +
            " 점에 도전합니다.\n해당 곡의 현재 랭킹 : " + now_My_Rank;

        tr.FindChild("Challenge_Target").GetComponent<UILabel>().text = "도전 대상 : " + name;

        tr.FindChild("Target_Picture").GetComponent<DownloadTexture>().url = url;

        StartCoroutine(tr.FindChild("Target_Picture").GetComponent<DownloadTexture>().Init_Img());
    }

    /// <summary>
    /// This overload takes the song as an index into int_to_Music_Name and the score as an int.
    /// </summary>
    public void Challenge_Popup_View(string name, string url, int target_Score, int music_kind)
    {
        Scr_Conduit.Target_Name = name;

        Panel.Challenge_Popup.gameObject.SetActive(true);
        Transform tr = Panel.Challenge_Popup.transform;

        tr.FindChild("Label").GetComponent<UILabel>().text = MyConst.Constants.int_to_Music_Name[music_kind] + " 의 \n" + target_Score + " 점에 도전 합니다.";
        tr.FindChild("Challenge_Target").GetComponent<UILabel>().text = "도전 대상 : " + name;

        tr.FindChild("Target_Picture").GetComponent<DownloadTexture>().url = url;

        StartCoroutine(tr.FindChild("Target_Picture").GetComponent<DownloadTexture>().Init_Img());
    }
    public void Challenge_Popup_Close()
    {
        Panel.Challenge_Popup.transform.FindChild("Target_Picture").GetComponent<UITexture>().mainTexture = Default_User_Picture;
        Panel.Challenge_Popup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each star is 68 pixels of the "Stars" sprite: 3.5 stars give width 238.
    /// </summary>
    public void Set_Stars(float star_count)
    {
        UISprite stars = GameObject.Find("Stars").transform.GetComponent<UISprite>();
        stars.enabled = true;
        stars.width = (int)(star_count * 68);
    }

    /// <summary>
    /// Stores the difficulty (1 easy, 2 normal, 3 hard) in the Conduit and highlights its button;
    /// another index still sets dif but highlights nothing.
    /// </summary>
    public void focus(int index)
    {
        init_Focus();
        Scr_Conduit.dif = index;
        switch (index)
        {
            case 1:
                btn_easy.enabled = true;
                break;
            case 2:
                btn_normal.enabled = true;
                break;
            case 3:
                btn_hard.enabled = true;
                break;
        }
        focus_dif = index;
    }

    private void init_Focus()
    {
        btn_easy.enabled = false;
        btn_normal.enabled = false;
        btn_hard.enabled = false;
    }

    /// <summary>
    /// Star rating comes from Dif_To_Stars by song and column: 0 easy, 1 normal, 2 hard.
    /// </summary>
    public void dif_Easy()
    {
        focus(1);
        Set_Stars(MyConst.Constants.Dif_To_Stars[(int)Scr_Conduit.Selected_Music, 0]);

    }
    public void dif_Hard()
    {
        focus(3);
        Set_Stars(MyConst.Constants.Dif_To_Stars[(int)Scr_Conduit.Selected_Music, 2]);
    }
    public void dif_Normal()
    {
        focus(2);
        Set_Stars(MyConst.Constants.Dif_To_Stars[(int)Scr_Conduit.Selected_Music, 1]);
    }
    /// <summary>
    /// A difficulty must be chosen before the item shop opens.
    /// </summary>
    public void Select_Dif_()
    {
        if (Scr_Conduit.dif == 0)
        {
            Panel.Cant_Popup.gameObject.SetActive(true);
            Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = "난이도를 선택해 주세요.";
            return;
        }

        Gold_Item_Shop();
    }
    /// <summary>
    /// Checks sausages before starting: a challenge needs at least 2, a normal play at least 1.
    /// </summary>
    public void Goto_Game()
    {
        if (isChallengeMode)
        {
            if (Scr_Conduit.m_Finance.Sausage > 1)
            {
                StartCoroutine(_Goto_Game());
            }
            else
            {
                Common_Popup("도전하기는 2개의 소시지가 필요합니다.");
                return;
            }
        }
        else if (Scr_Conduit.m_Finance.Sausage > 0)
        {
            StartCoroutine(_Goto_Game());
        }
        else
        {
            Common_Popup("소시지가 부족합니다.");
        }
    }
    /// <summary>
    /// Hands one of each held item to the Conduit for the next play, using the special version when
    /// its flag is set and then clearing the flag. It saves the counts, charges sausages, shows
    /// loading, frees assets and loads scene 2.
    /// </summary>
    IEnumerator _Goto_Game()
    {
        for (int i = 0; i < S_Items.Length; i++)
        {
            // Item counts are label text; a slot with "0" is skipped, and the rest go down by one.
            if (items[i].text != "0")
            {
                if (S_Items[i])
                {
                    Scr_Conduit.Add_Item(MyConst.Constants.get_item_Kind_S[i]);
                    S_Items[i] = false;
                }
                else
                {
                    Scr_Conduit.Add_Item(MyConst.Constants.get_item_Kind[i]);
                }
                items[i].text = (Convert.ToInt32(items[i].text) - 1).ToString();
            }
        }

        StartCoroutine(Scr_Conduit.set_Item_List(items, S_Items));
        while (true)
        {
            if (Scr_Conduit.isApply_Items)
            {
                Scr_Conduit.isApply_Items = false;
                break;
            }
            yield return null;
        }

        // Sausage cost sits in Finance_Apply's third argument: -2 for a challenge, -1 otherwise.
        if (isChallengeMode)
        {
            StartCoroutine(Scr_Conduit.Finance_Apply(0, 0, -2, 0, 0));
        }
        else
        {
            StartCoroutine(Scr_Conduit.Finance_Apply(0, 0, -1, 0, 0));
        }
        while (true)
        {
            if (Scr_Conduit.isApply_Finance)
            {
                Scr_Conduit.isApply_Finance = false;
                break;
            }
            yield return null;
        }

        Panel.Loading_Panel.gameObject.SetActive(true);
        iTween.RotateBy(Panel.Loading_Panel.transform.FindChild("Progress").gameObject, iTween.Hash("z", -1f, "time", 1.0f, "loopType", "loop", "easeType", iTween.EaseType.linear));
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Starts loading scene index 2 in the background while the loading panel spins.
        Application.LoadLevelAsync(2);
        yield return null;
    }

    public void Gold_Charge()
    {
        Panel.Gold_Lack.gameObject.SetActive(false);
    }

    public void Gold_Charge_Cancle()
    {
        Panel.Gold_Lack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shared message popup; Cant_Popup_Ok closes it and also clears Popuped.
    /// </summary>
    public void Common_Popup(string str)
    {
        Panel.Cant_Popup.gameObject.SetActive(true);
        Panel.Cant_Popup.transform.FindChild("Label").GetComponent<UILabel>().text = str;
    }

    public void Cant_Popup_Ok()
    {
        Panel.Cant_Popup.gameObject.SetActive(false);
        Popuped = false;
    }
    #endregion
    #endregion

    #region Gift

    /// <summary>
    /// A gift opens only with at least 100 gift points, and not again while the last result is
    /// still showing.
    /// </summary>
    public void Gift_View()
    {
        if (Scr_Conduit.m_Finance.Gift_Point < 100)
        {
            return;
        }

        if (gift_viewing)
        {
            return;
        }

        StartCoroutine(_Open_Gift());
        gift_viewing = true;
    }

    IEnumerator _Open_Gift()
    {

        // Unity's integer Random.Range excludes 6, so the gift is 1000 to 5000 gold in steps of
        // 1000, paid for with 100 gift points.
        int rand = UnityEngine.Random.Range(1, 6);
        StartCoroutine(Scr_Conduit.Finance_Apply((rand * 1000), 0, 0, 0, -100));
        while (true)
        {
            if (Scr_Conduit.isApply_Finance)
            {
                Scr_Conduit.isApply_Finance = false;
                break;
            }
            yield return null;
        }

        Camera_Eff.Play();

        yield return new WaitForSeconds(1.4f);

        audio.PlayOneShot(Draw_Success);
        Gift_Manager.Refresh(Scr_Conduit.m_Finance.Gift_Point);
        Panel.gift_Lottery.gameObject.SetActive(true);
        Panel.gift_Lottery.transform.FindChild("Label").GetComponent<UILabel>().text = "선물 포인트로 " + (rand * 1000) + "골드를 획득했습니다.";

        yield return new WaitForSeconds(1.0f);

        Camera_Eff.Clear();
    }
    public void Gift_Close()
    {
        Panel.gift_Lottery.gameObject.SetActive(false);
        gift_viewing = false;
    }
    #endregion

    #region Tutorial
    public void Tutorial_View()
    {
        Panel.Tutorial_Panel.gameObject.SetActive(true);
    }
    /// <summary>
    /// When the tutorial was opened in place of the item shop, closing it ends the newbie state and
    /// opens the shop.
    /// </summary>
    public void Tutorial_Close()
    {
        Panel.Tutorial_Panel.gameObject.SetActive(false);
        if (first_tutorial)
        {
            MyConst.Constants.isNewbie = false;
            first_tutorial = false;

            Gold_Item_Shop();
        }
    }
    #endregion

}
