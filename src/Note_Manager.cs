/*
 * Runs one play session of a rhythm game. Awake spawns the chosen character, looks up scene
 * objects and parses the chart into a time-sorted note list, and Game_Start then counts down and
 * starts the music. Each frame, Update spawns pooled notes 3.5 seconds ahead of their time, ends
 * fever and starts Show_Result once the music stops. Taps and holds come in through Touch__,
 * Press__ and Release and are judged in Check_Col and Long_Note_Check_Col against the target's
 * collision lists. Show_Eff and Calc_Score share the score, combo, SP and fever state. Skills set
 * isSkill for about three seconds, which blocks normal judging, and may start ten-second bonus
 * timers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using MyConst;
using static MyConst.Constants;

/// <summary>
/// Holds every piece of session state as fields, so coroutines started from input, Update and other
/// scripts all read and write the same score, combo, SP and flag values without locking; ordering
/// comes only from Unity running coroutines and callbacks on one thread.
/// </summary>
public class Note_Manager : MonoBehaviour {
    /// <summary>
    /// When set, Awake takes the character from the Inspector field Character, and set_note_list
    /// loads the chart from LoadFile or a resource named "Note" instead of the music and difficulty
    /// chosen in Conduit.
    /// </summary>
    public bool isTest;
    public Character_Kind Character;

    //Inspector에서 수동설정
    public UnityEngine.Object LoadFile;
    public GameObject Yellow_model;
    public GameObject Red_model;
    public GameObject Brown_model;
    public GameObject Black_model;
    public GameObject Loading_panel;
    public GameObject bg;
    public GameObject can;
    /// <summary>
    /// Indexed by item group as Set_item uses it: 0 heal, 1 fever start, 2 exp multiplier, 3 combo
    /// start, 4 miss block, 5 fever length. It must hold six tweens, and each used item slides its
    /// icon into the row.
    /// </summary>
    public TweenPosition[] using_item_icons = new TweenPosition[6];

    /// <summary>
    /// Bone transform inside the spawned character model. Update compares its local height with
    /// jump_judge_height to decide when a jump animation started by Play_anim has landed.
    /// </summary>
    public Transform My_Char;
    public GameObject[] CreatePos = new GameObject[4];

    //Public Values
    public GameObject ingame_effects, ui_panel, Level_Up;
    /// <summary>
    /// Stays false until the countdown in Game_Start finishes, and Show_Result clears it again, so
    /// the pause paths in Update and Touch__ do nothing before play starts or after it ends.
    /// </summary>
    private bool canpause = false;
    public bool ispause = false;
    /// <summary>
    /// Left_Press and Right_Press are true while a side is held. pressing_L and pressing_R become
    /// true only after 0.3 seconds of holding. Wait_End_Note is true between an accepted long-note
    /// start and the release that judges its end.
    /// </summary>
    public bool isJumping = false, Left_Press = false, Right_Press = false, pressing_L = false, pressing_R = false, Wait_End_Note = false;
    public UISlider SP;
    /// <summary>
    /// Now_Sp starts at zero, gains 2 per Perfect and 1 per Good in Show_Eff, is capped at Max_Sp
    /// and is spent by the skill buttons in Touch__. The SP slider always shows Now_Sp divided by
    /// Max_Sp.
    /// </summary>
    private int Max_Sp, Now_Sp;
    public All_Effects Effects;

    //Private Values
    private Character_Kind Playing_Character;
    private Skill_Direction Skill_Dir;
    private Animator c_anim;
    private float jump_judge_height;
    private Animator anim;
    private GameObject Target_Pos;
    private MeshRenderer Normal_target_img;
    private AudioSource audio_;
    /// <summary>
    /// now_Note_order is the index of the next Note_list entry to spawn. The Count_ fields feed the
    /// rank rate and the all-combo and all-perfect checks in Show_Result.
    /// </summary>
    private int now_Note_order = 0, Now_Combo = 0, Max_Combo = 0, Count_Bad = 0, Count_Good = 0, Count_Perfect = 0;
    private UILabel Score_label;
    private int Score = 0;
    private bool GameStarted = false;
    private GameObject Result, F_Result;
    private bool isFever;
    /// <summary>
    /// Audio time at which the current fever began. Update ends fever once the music passes
    /// FeverTime plus Fever_during_time.
    /// </summary>
    private float FeverTime;
    private bool isSkill;
    /// <summary>
    /// Score multiplier for notes destroyed by a skill, read by Skill_Note_Cal. Test_Skill sets it
    /// to 1 and Use_Skill to the skill's Add_Score.
    /// </summary>
    private float skill_mag;
    private Note_Target N_T;
    /// <summary>
    /// Collider of the start marker of the long note being held. It is kept so the end judgement
    /// can reset the start and end markers together.
    /// </summary>
    private GameObject Wait_Long_Start_obj;
    private List<notes_info> Note_list = new List<notes_info>();
    /// <summary>
    /// These arrays are replaced in Awake by the Flying_Note and Long_Note components found under
    /// the pool parents, so their sizes here do not matter.
    /// </summary>
    private Flying_Note[] Sausages = new Flying_Note[20], Rocks = new Flying_Note[20];
    private Long_Note[] Longs = new Long_Note[10];
    private float Fever_during_time = 10f;
    /// <summary>
    /// Block_Miss is how many Bad results turn into Perfect. Fever_Start is the fever length
    /// granted at song start. Heal is a one-time refill used when HP gets low. Fever_During
    /// multiplies only the next combo fever and then goes back to 1.
    /// </summary>
    private int EXP_Mag = 1, Block_Miss = 0, Fever_Start = 0, Heal = 0, Fever_During = 1;
    /// <summary>
    /// HealX2 and DoubleScore are switched on for ten seconds by skill options and double the
    /// healing and the score in Show_Eff and Calc_Score.
    /// </summary>
    private bool HealX2 = false, Decision = false, DoubleScore = false;

    //팝업창
    public GameObject Pause_Popup;

    private InGame_Skill_Btn[] Skill_Btn = new InGame_Skill_Btn[4];
    private Bomb_Bug_Scr bomb;
    private Conduit Conduit;
    public AudioSource long_audio;

    public Sound_Eff_manager s_m;
    public AudioClip All_Combo, All_Perfect, Get_Exp, Get_Gold, Failed;

    void Awake()
    {
        // Conduit is looked up by name and carries the selected character, music, difficulty,
        // items, account data and challenge target into this scene. Most later steps read from it.
        Conduit = GameObject.Find("Conduit").GetComponent<Conduit>();
        if (!isTest)
        {
            // The prefab comes from Conduit's character index. Each copy is renamed "Character"
            // because anim is looked up by that name further down, so the rename must happen
            // first. The bone path differs between models, so each case reaches My_Char
            // differently.
            switch (Conduit.Char_num)
            {
                case 0:
                    GameObject temp_Char = Instantiate(Yellow_model, Yellow_model.transform.position, Yellow_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Root_01").FindChild("Rotation_01").FindChild("Bip01");
                    Playing_Character = Character_Kind.Yellow;
                    break;
                case 1:
                    temp_Char = Instantiate(Red_model, Red_model.transform.position, Red_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Root_01").FindChild("Rotation_01").FindChild("Bip01");
                    Playing_Character = Character_Kind.Red;
                    break;
                case 2:
                    temp_Char = Instantiate(Brown_model, Brown_model.transform.position, Brown_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Bip01");
                    Playing_Character = Character_Kind.Brown;
                    break;
                case 3:
                    temp_Char = Instantiate(Black_model, Black_model.transform.position, Black_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Bip001");
                    Playing_Character = Character_Kind.Black;
                    break;
            }
        }
        else
        {
            switch (Character)
            {
                case Character_Kind.Yellow:
                    GameObject temp_Char = Instantiate(Yellow_model, Yellow_model.transform.position, Yellow_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Root_01").FindChild("Rotation_01").FindChild("Bip01");
                    Playing_Character = Character_Kind.Yellow;
                    break;
                case Character_Kind.Red:
                    temp_Char = Instantiate(Red_model, Red_model.transform.position, Red_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Root_01").FindChild("Rotation_01").FindChild("Bip01");
                    Playing_Character = Character_Kind.Red;
                    break;
                case Character_Kind.Brown:
                    temp_Char = Instantiate(Brown_model, Brown_model.transform.position, Brown_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Bip01");
                    Playing_Character = Character_Kind.Brown;
                    break;
                case Character_Kind.Black:
                    temp_Char = Instantiate(Black_model, Black_model.transform.position, Black_model.transform.rotation) as GameObject;
                    temp_Char.name = "Character";
                    My_Char = temp_Char.transform.FindChild("Bip001");
                    Playing_Character = Character_Kind.Black;
                    break;
            }
        }

        // Max_SP is truncated to int. It is the divisor for every SP slider update.
        Max_Sp = (int)Conduit.Now_My_Char.Max_SP;

        Transform Cat_Photo = GameObject.Find("User_Photo").transform;
        // Only the photo sprite matching the owned character's kind is switched on. The other
        // three stay as the scene leaves them.
        switch (Conduit.Now_My_Char.KInd)
        {
            case Character_Kind.Black:
                Cat_Photo.FindChild("black").GetComponent<UISprite>().enabled = true;
                break;
            case Character_Kind.Brown:
                Cat_Photo.FindChild("brown").GetComponent<UISprite>().enabled = true;
                break;
            case Character_Kind.Yellow:
                Cat_Photo.FindChild("yellow").GetComponent<UISprite>().enabled = true;
                break;
            case Character_Kind.Red:
                Cat_Photo.FindChild("red").GetComponent<UISprite>().enabled = true;
                break;
        }

        c_anim = Camera.main.GetComponent<Animator>();
        anim = GameObject.Find("Character").GetComponent<Animator>();
        audio_ = GameObject.Find("Sound_Manager").GetComponent<AudioSource>();
        // The note pools are the component children of three parent objects. Note_Init expects at
        // least 20 Flying_Note entries in each of the first two pools and 10 in Longs.
        Sausages = GameObject.Find("Sausages").transform.GetComponentsInChildren<Flying_Note>();
        Rocks = GameObject.Find("Stones").transform.GetComponentsInChildren<Flying_Note>();
        Longs = GameObject.Find("Longs").transform.GetComponentsInChildren<Long_Note>();
        Score_label = GameObject.Find("My_Score").GetComponent<UILabel>();
        Target_Pos = GameObject.Find("Target_Pos");
        Normal_target_img = Target_Pos.transform.FindChild("Target").GetComponent<MeshRenderer>();
        // set_note_list has no yield before its final line, so this call parses and sorts the
        // whole chart before it returns. It needs audio_ to be assigned above, because it sets the
        // BGM on that object. Game_Start waits a second before doing anything.
        StartCoroutine(set_note_list());
        StartCoroutine(Game_Start());
        // Both result panels are found while they are still active, because GameObject.Find skips
        // inactive objects. They are then hidden and later shown again through these stored
        // references.
        Result = GameObject.Find("Result_panel");
        F_Result = GameObject.Find("fight_Result");
        Result.SetActive(false);
        F_Result.SetActive(false);
        N_T = Target_Pos.GetComponent<Note_Target>();
        jump_judge_height = 0.1f;
        bomb = GameObject.Find("Bomb_Bug").GetComponent<Bomb_Bug_Scr>();


        // Binds buttons named "Skill_1" to "Skill_4" to slots 0 to 3. Touch__ and the pause code
        // index them in the same order.
        for (int i = 0; i < Skill_Btn.Length; i++)
        {
            Skill_Btn[i] = GameObject.Find("Skill_" + (i + 1)).GetComponent<InGame_Skill_Btn>();
        }

        Skill_Dir = GameObject.Find("Skill_Dir").GetComponent<Skill_Direction>();


        //협동 화면 label 설정
        if (Conduit.Target_Score > 0)
        {
            // Challenge mode shows the score to beat and the opponent name, and falls back to
            // My_Name when no target name was given. Without a target both labels are hidden.
            ui_panel.transform.FindChild("challenge_score").GetComponent<UILabel>().text = "도전 : " + Conduit.Target_Score;
            ui_panel.transform.FindChild("vs_username").GetComponent<UILabel>().text = "VS " + (Conduit.Target_Name == null ? My_Name : Conduit.Target_Name);
        }
        else
        {
            ui_panel.transform.FindChild("challenge_score").gameObject.SetActive(false);
            ui_panel.transform.FindChild("vs_username").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the equipped skills for every character and shows the four that belong to the current
    /// one, at index Char_num*4+i. For example, character 2, slot 3 reads entry 11. Null slots keep
    /// their default icon, and any exception from Conduit leaves all four unset.
    /// </summary>
    private IEnumerator Set_Skills()
    {
        bool Exist = true;
        Skill_Data[] Equiped_Skill = new Skill_Data[16];

        try { Equiped_Skill = Conduit.Get_Equiqed_Skill(); }
        catch { Exist = false; }
        if (Exist)
        {
            for (int i = 0; i < Skill_Btn.Length; i++)
            {
                if (Equiped_Skill[Conduit.Char_num * 4 + i] != null)
                {
                    Skill_Btn[i].Set_Icon(Equiped_Skill[Conduit.Char_num * 4 + i]);
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// Applies each owned item, 0.3 seconds apart, and slides its icon to x = 1800 - 100*n, where n
    /// counts the items already placed. The third item lands at x 1600. Effects are assignments,
    /// not sums, so a later item of the same group overwrites an earlier one. The list is cleared
    /// afterwards, so the items count for this session only.
    /// </summary>
    private IEnumerator Set_item()
    {
        bool Exist = true;
        if (Exist)
        {
            int using_items = 0;
            for (int i = 0; i < Conduit.Have_item_list.Count; i++)
            {

                switch (Conduit.Have_item_list[i])
                {
                    case Item_Kind.Block_Miss_5:
                        Block_Miss = 5;
                        using_item_icons[4].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[4].PlayForward();
                        using_items++;
                        break;

                    // Starting the combo at 10 means the first 30-combo fever in Calc_Score comes
                    // after 20 more hits, or after 10 with the value 20 below.
                    case Item_Kind.Combo_Jump:
                        Now_Combo = 10;
                        using_item_icons[3].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[3].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Exp_X2:
                        EXP_Mag = 2;
                        using_item_icons[2].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[2].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Fever_Started_10s:
                        Fever_Start = 10;
                        using_item_icons[1].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[1].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Fever_X2_Once:
                        Fever_During = 2;
                        using_item_icons[5].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[5].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Heal:
                        Heal = 20;
                        using_item_icons[0].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[0].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Block_Miss_5_S:
                        Block_Miss = 10;
                        using_item_icons[4].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[4].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Combo_Jump_S:
                        Now_Combo = 20;
                        using_item_icons[3].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[3].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Exp_X2_S:
                        EXP_Mag = 4;
                        using_item_icons[2].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[2].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Fever_Started_10s_S:
                        Fever_Start = 20;
                        using_item_icons[1].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[1].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Fever_X2_Once_S:
                        Fever_During = 4;
                        using_item_icons[5].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[5].PlayForward();
                        using_items++;
                        break;

                    case Item_Kind.Heal_S:
                        Heal = 40;
                        using_item_icons[0].to = new Vector3(1800 - using_items * 100, -1070, 0);
                        using_item_icons[0].PlayForward();
                        using_items++;
                        break;

                }
                yield return new WaitForSeconds(0.3f);
            }
            Conduit.Have_item_list.Clear();
        }
        yield return null;
    }

    /// <summary>
    /// The countdown lasts about three seconds from Awake: one second, then item and skill setup
    /// with the Ready effect, one second, the Go effect, one second, then the music starts and
    /// GameStarted turns on. Note_Init relies on this three-second offset for notes spawned before
    /// the music starts.
    /// </summary>
    IEnumerator Game_Start()
    {
        yield return new WaitForSeconds(1f);
        StartCoroutine(Set_item());
        StartCoroutine(Set_Skills());
        Effects.Eff_Ready.Play();
        yield return new WaitForSeconds(1f);
        Effects.Eff_Go.Play();
        yield return new WaitForSeconds(1f);
        audio_.Play();
        GameStarted = true;
        // A fever-start item opens the song in fever for its seconds. Fever_Start is then zeroed
        // so the grant is used only once.
        if (Fever_Start > 0)
            StartCoroutine(Fever(true, Fever_Start));
        Fever_Start = 0;
        canpause = true;
    }
    /// <summary>
    /// Chart text is a list of entries separated by ';', each "Kind:time,value". Hit and Clang take
    /// an integer lane from 1 to 4 as the value, and Long takes a float that becomes its length.
    /// Difficulty 3 loads the hard file, 2 normal, anything else easy. Unknown kinds are skipped.
    /// </summary>
    IEnumerator set_note_list()
    {
        string mc = ";";			//구분자 문자

        StringReader sr;
        if (!isTest)
        {
            audio_.gameObject.GetComponent<BGM_Manager>().Set_Bgm(Conduit.Selected_Music);
            string Note_Info = Constants.int_to_NoteFileName[(int)Conduit.Selected_Music];
            if(Conduit.dif==3)  //hard
                Note_Info += "_hard";
            else if(Conduit.dif==2)     //normal
                Note_Info += "_normal";
            else
                Note_Info += "_easy";
            print(Note_Info);
            sr = new StringReader((Resources.Load(Note_Info) as TextAsset).text);
        }
        else if (LoadFile != null)//test모드일때
            sr = new StringReader((Resources.Load(LoadFile.name) as TextAsset).text);
        else
            sr = new StringReader((Resources.Load("Note") as TextAsset).text);
        string[] strs = sr.ReadToEnd().Split(mc.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        // When the first entry does not start with one of the three kind words, its first
        // character is dropped so the kind comparison below can match.
        if (strs[0] != "Hit" && strs[0] != "Clang" && strs[0] != "Long")
            strs[0] = strs[0].Substring(1, strs[0].Length - 1);
        for (int i = 0; i < strs.Length; i++)
        {
            string mc2 = ":";
            string[] timeNkind = strs[i].Split(mc2.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string mc3 = ",";
            string[] timeNLine = timeNkind[1].Split(mc3.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            notes_info note_info;
            if (timeNkind[0] == "Hit")
            {
                note_info = new notes_info(Convert.ToSingle(timeNLine[0]), Note_Kind.Hit, Convert.ToInt32(timeNLine[1]));
                Note_list.Add(note_info);
            }
            else if (timeNkind[0] == "Clang")
            {
                note_info = new notes_info(Convert.ToSingle(timeNLine[0]), Note_Kind.Clang, Convert.ToInt32(timeNLine[1]));
                Note_list.Add(note_info);
            }
            else if (timeNkind[0] == "Long")
            {
                note_info = new notes_info(Convert.ToSingle(timeNLine[0]), Note_Kind.Long, Convert.ToSingle(timeNLine[1]));
                Note_list.Add(note_info);
            }
        }
        // Sorting by time is required because Update only ever checks the next entry in list
        // order. An unsorted chart would hold back every note behind a late one.
        Note_list.Sort(new m_Comparer());
        yield return null;
    }

    /// <summary>
    /// Z and X stand in for the two touch buttons. Z passes the rock button, while X passes this
    /// object, whose name falls through to the sausage branch of Touch__.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            Press__(GameObject.Find("Btn_Rock"));
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            Press__(gameObject);
        }

        if (Input.GetKeyUp(KeyCode.Z))
        {
            Release(GameObject.Find("Btn_Rock"));
        }
        if (Input.GetKeyUp(KeyCode.X))
        {
            Release(gameObject);
        }

        // Debug keys fire Test_Skill 1 to 20 whenever no skill is running. Test_Skill sets isSkill
        // before its first yield, which stops the held key from starting it again.
        if (Input.GetKey(KeyCode.Alpha1) && !isSkill) StartCoroutine(Test_Skill(1));
        if (Input.GetKey(KeyCode.Alpha2) && !isSkill) StartCoroutine(Test_Skill(2));
        if (Input.GetKey(KeyCode.Alpha3) && !isSkill) StartCoroutine(Test_Skill(3));
        if (Input.GetKey(KeyCode.Alpha4) && !isSkill) StartCoroutine(Test_Skill(4));
        if (Input.GetKey(KeyCode.Alpha5) && !isSkill) StartCoroutine(Test_Skill(5));
        if (Input.GetKey(KeyCode.Alpha6) && !isSkill) StartCoroutine(Test_Skill(6));
        if (Input.GetKey(KeyCode.Alpha7) && !isSkill) StartCoroutine(Test_Skill(7));
        if (Input.GetKey(KeyCode.Alpha8) && !isSkill) StartCoroutine(Test_Skill(8));
        if (Input.GetKey(KeyCode.Alpha9) && !isSkill) StartCoroutine(Test_Skill(9));
        if (Input.GetKey(KeyCode.Alpha0) && !isSkill) StartCoroutine(Test_Skill(10));
        if (Input.GetKey(KeyCode.Keypad1) && !isSkill) StartCoroutine(Test_Skill(11));
        if (Input.GetKey(KeyCode.Keypad2) && !isSkill) StartCoroutine(Test_Skill(12));
        if (Input.GetKey(KeyCode.Keypad3) && !isSkill) StartCoroutine(Test_Skill(13));
        if (Input.GetKey(KeyCode.Keypad4) && !isSkill) StartCoroutine(Test_Skill(14));
        if (Input.GetKey(KeyCode.Keypad5) && !isSkill) StartCoroutine(Test_Skill(15));
        if (Input.GetKey(KeyCode.Keypad6) && !isSkill) StartCoroutine(Test_Skill(16));
        if (Input.GetKey(KeyCode.Keypad7) && !isSkill) StartCoroutine(Test_Skill(17));
        if (Input.GetKey(KeyCode.Keypad8) && !isSkill) StartCoroutine(Test_Skill(18));
        if (Input.GetKey(KeyCode.Keypad9) && !isSkill) StartCoroutine(Test_Skill(19));
        if (Input.GetKey(KeyCode.Keypad0) && !isSkill) StartCoroutine(Test_Skill(20));
        // Escape pauses exactly as the on-screen pause button does in Touch__: it freezes
        // animators, music, tweens and the bomb, disables the skill buttons and shows the popup.
        // It also stops any resume countdown already running.
        if (Input.GetKeyDown("escape"))
        {
            if (!canpause) return;
            if (isSkill) return;
            ispause = true;
            for (int i = 0; i < Skill_Btn.Length; i++)
            {
                if (Skill_Btn[i] != null)
                {
                    Skill_Btn[i].Stop_Cooltimer();
                    Skill_Btn[i].collider.enabled = false;
                }
            }
            anim.enabled = false;
            c_anim.enabled = false;
            audio_.Pause();
            Holoville.HOTween.HOTween.Pause();
            bomb.pause();
            ui_panel.SetActive(false);
            ingame_effects.SetActive(false);
            Pause_Popup.SetActive(true);

            // A challenge run disables the popup's again button and swaps in its disabled sprite,
            // so a challenge cannot be restarted from the pause menu.
            if (Conduit.Target_Score > 0)
            {
                Transform Btn_again = Pause_Popup.transform.FindChild("Button_again");
                Btn_again.collider.enabled = false;
                Btn_again.GetComponent<UIImageButton>().normalSprite = Btn_again.GetComponent<UIImageButton>().disabledSprite;
            }
            StopCoroutine("_Pause_resume");
        }
        // The jump flag set by Play_anim clears once the character bone is back at or below 0.1 in
        // local height.
        if (isJumping)
        {
            if (My_Char.localPosition.y <= jump_judge_height)
                isJumping = false;
        }

        // Spawns at most one note per frame, 3.5 seconds ahead. A note at 20 seconds spawns once
        // the music time reaches 16.5. Before the music starts its time is 0, so every note up to
        // 3.5 seconds spawns during the countdown.
        if (now_Note_order < Note_list.Count)
        {
            if (audio_.time + 3.5f >= Note_list[now_Note_order].time)
            {
                Note_Init(now_Note_order);
            }
        }
        // Music stopping while play is running and not paused means the song ended. Show_Result
        // clears GameStarted first thing, so this starts it only once.
        if (!audio_.isPlaying && GameStarted && !ispause)
        {
            StartCoroutine(Show_Result(false));
        }
        // Fever ends when the music passes its start time plus its length. A fever begun at 42
        // seconds with a length of 10 ends on the first frame past 52 seconds.
        if (isFever)
        {
            if (audio_.time - Fever_during_time > FeverTime)
            {
                StartCoroutine(Fever(false, 0));
            }
        }
    }

    IEnumerator Create_Sound_eff(Sound_Eff kind)
    {
        s_m.Set_Eff(kind);
        yield return null;
    }

    /// <summary>
    /// Runs the whole end of a session in order: hides play objects, reports the score, waits for
    /// gold, challenge and experience updates through Conduit flags, sets the rank and title, then
    /// animates the counters and shows the level-up popup. isDead adds the explosion sequence
    /// before the title.
    /// </summary>
    public IEnumerator Show_Result(bool isDead)//죽었을 땐 isDead = true
    {
        canpause = false;//일시정지 금지
        GameStarted = false;
        bool isallcombo = false;
        bool isallperfect = false;
        // A finish while a skill is running turns the skill direction overlay off first and gives
        // it a tenth of a second.
        if (!isDead && isSkill)
        {
            Skill_Dir.Dir_Off();
            yield return new WaitForSeconds(0.1f);
        }

        //리절트창 활성화
        if (Conduit.Target_Score > 0)
            F_Result.SetActive(true);
        else
            Result.SetActive(true);
        ui_panel.SetActive(false);
        Target_Pos.gameObject.SetActive(false);
        GameObject.Find("3_Notes").SetActive(false);
        GameObject.Find("4_3D_Effects").SetActive(false);
        GameObject.Find("shadow").SetActive(false);
        Effects.Fever_During_Render.SetActive(false);
        GameObject.Find("Main_BackGround").GetComponent<MeshRenderer>().enabled = true;
        audio_.Stop();

        UILabel L_Total_Score;
        UILabel L_Gold;
        UILabel L_Bad;
        UILabel L_Good;
        UILabel L_Perfect;
        UILabel L_MaxCombo;
        UILabel L_HighScore;
        UILabel L_Exp;
        UISprite Exp_Gauge;

        // Label lookups follow whichever panel is showing. The gauge starts at the experience
        // ratio from before this play, and the animation further down adds to it.
        if (Conduit.Target_Score <= 0)
        {
            L_Total_Score = Result.transform.FindChild("1_Texts").FindChild("Total_Score").GetComponent<UILabel>();
            L_Gold = Result.transform.FindChild("1_Texts").FindChild("Gold").GetComponent<UILabel>();
            L_Bad = Result.transform.FindChild("1_Texts").FindChild("bad").GetComponent<UILabel>();
            L_Good = Result.transform.FindChild("1_Texts").FindChild("good").GetComponent<UILabel>();
            L_Perfect = Result.transform.FindChild("1_Texts").FindChild("perfect").GetComponent<UILabel>();
            L_MaxCombo = Result.transform.FindChild("1_Texts").FindChild("maxcombo").GetComponent<UILabel>();
            L_HighScore = Result.transform.FindChild("1_Texts").FindChild("highscore").GetComponent<UILabel>();
            L_Exp = Result.transform.FindChild("1_Texts").FindChild("Exp").GetComponent<UILabel>();
            Exp_Gauge = Result.transform.FindChild("Exp_Gauge").GetComponent<UISprite>();
            Exp_Gauge.fillAmount = (float)Conduit.Now_My_Char.Now_Exp / (float)Conduit.Now_My_Char.Next_Exp;

        }
        else
        {
            L_Total_Score = F_Result.transform.FindChild("1_Texts").FindChild("Total_Score").GetComponent<UILabel>();
            L_Gold = F_Result.transform.FindChild("1_Texts").FindChild("Gold").GetComponent<UILabel>();
            L_Bad = F_Result.transform.FindChild("1_Texts").FindChild("bad").GetComponent<UILabel>();
            L_Good = F_Result.transform.FindChild("1_Texts").FindChild("good").GetComponent<UILabel>();
            L_Perfect = F_Result.transform.FindChild("1_Texts").FindChild("perfect").GetComponent<UILabel>();
            L_MaxCombo = Result.transform.FindChild("1_Texts").FindChild("maxcombo").GetComponent<UILabel>();
            L_HighScore = Result.transform.FindChild("1_Texts").FindChild("highscore").GetComponent<UILabel>();
            L_Exp = F_Result.transform.FindChild("1_Texts").FindChild("Exp").GetComponent<UILabel>();
            Exp_Gauge = F_Result.transform.FindChild("Exp_Gauge").GetComponent<UISprite>();
            Exp_Gauge.fillAmount = (float)Conduit.Now_My_Char.Now_Exp / (float)Conduit.Now_My_Char.Next_Exp;

        }

        // All combo means no Bad. All perfect additionally needs no Good.
        if (Count_Bad == 0)
        {
            isallcombo = true;
            if (Count_Good == 0) isallperfect = true;
        }
        //랭크 갱신
        string Rank_Send_URL = Base_URL + "larva3d/play_result.php";
        // The result form sends the stored difficulty minus one, so hard (3) goes out as 2. The
        // all-combo and all-perfect flags are sent as 1 or 0. Only the reply text is logged.
        WWWForm form = new WWWForm();
        string my_id = Conduit.My_ID;
        int dif = Conduit.dif - 1;
        form.AddField("member_id", my_id);
        form.AddField("stage_num", Convert.ToInt32(Conduit.Selected_Music));
        form.AddField("difficulty", dif);
        form.AddField("score", Score);
        form.AddField("my_school", 0);
        form.AddField("all_combo", isallcombo ? 1 : 0);
        form.AddField("all_perfect", isallperfect ? 1 : 0);
        WWW www = new WWW(Rank_Send_URL, form);
        yield return www;
        Debug.Log("랭킹 점수 갱신 : " + www.text);

        // 꺼요는 꺼요고 쎈타고 쩌지고 머시기 그런가 단위에 맞게 골드 지급
        StartCoroutine(Conduit.Finance_Apply(Score / 100, 0, 0, 0, 0));
        // Gold equal to Score/100 is applied through Conduit. This loop polls the completion flag
        // each frame and resets it, so the next wait on the same flag is not satisfied by a stale
        // true.
        while (true)
        {
            if (Conduit.isApply_Finance)
            {
                Conduit.isApply_Finance = false;
                break;
            }
            yield return null;
        }

        //협동 컨텐츠면 결과 전송 후 삭제하기
        if (Conduit.Target_Score > 0)
        {
            // The challenge is won only by strictly beating the target. An equal score counts as a
            // loss here and in the titles below. A win first reports a pipe-separated line with
            // the player id and score, and then the challenge entry is closed either way.
            if (Conduit.Target_Score < Score)
            {
                string result_data = "3|" + Conduit.My_ID + "|" + Score;
                StartCoroutine(Conduit.Challenge_End(result_data));
                while (true)
                {
                    if (Conduit.isUpdate_Challenge)
                    {
                        Conduit.isUpdate_Challenge = false;
                        break;
                    }
                    yield return null;
                }
            }
            // 챔린지 목록 지우기
            StartCoroutine(Conduit.Challenge_End_Me(Conduit.Target_Score < Score ? true : false));
            while (true)
            {
                if (Conduit.isUpdate_Challenge)
                {
                    Conduit.isUpdate_Challenge = false;
                    break;
                }
                yield return null;
            }
        }

        //계급, 리액션 설정

        UISprite rank;
        Transform tr;

        if (Conduit.Target_Score <= 0)
        {
            rank = GameObject.Find("Rank").GetComponent<UISprite>();
            tr = Result.transform;
        }
        else
        {
            rank = GameObject.Find("F_Rank").GetComponent<UISprite>();
            tr = F_Result.transform;
        }

        // Rate counts a Good as half a Perfect over all chart notes. With 100 notes, 90 Perfect
        // and 10 Good give 0.95, which is not above 0.95, so the rank is B.
        float Rate = (Count_Perfect + (Count_Good / 2f)) / Note_list.Count;
        print(Rate);
        if (Rate > 0.98)
        {
            rank.spriteName = "result_rank_s";
            tr.FindChild("G_SA").GetComponent<UISprite>().enabled = true;
        }
        else if (Rate > 0.95)
        {
            rank.spriteName = "result_rank_a";
            tr.FindChild("G_SA").GetComponent<UISprite>().enabled = true;
        }
        else if (Rate > 0.9)
        {
            rank.spriteName = "result_rank_b";
            tr.FindChild("G_BC").GetComponent<UISprite>().enabled = true;
        }
        else if (Rate > 0.8)
        {
            rank.spriteName = "result_rank_c";
            tr.FindChild("G_BC").GetComponent<UISprite>().enabled = true;
        }
        else if (Rate > 0.7)
        {
            rank.spriteName = "result_rank_d";
            tr.FindChild("G_DF").GetComponent<UISprite>().enabled = true;
        }
        else
        {
            rank.spriteName = "result_rank_f";
            tr.FindChild("G_DF").GetComponent<UISprite>().enabled = true;
        }


        // A death plays five damage sounds at shrinking gaps of 0.6 down to 0.2 seconds, about two
        // seconds in all, then the end effect and the bomb sound, and waits a second before
        // setting the title.
        if (isDead)
        {
            c_anim.SetTrigger("Zoom");
            bomb.Bomb();
            //Damaged효과음 5개다
            StartCoroutine(Create_Sound_eff(Sound_Eff.Damaged));
            yield return new WaitForSeconds(0.6f);
            StartCoroutine(Create_Sound_eff(Sound_Eff.Damaged));
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(Create_Sound_eff(Sound_Eff.Damaged));
            yield return new WaitForSeconds(0.4f);
            StartCoroutine(Create_Sound_eff(Sound_Eff.Damaged));
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(Create_Sound_eff(Sound_Eff.Damaged));
            yield return new WaitForSeconds(0.2f);

            Effects.End_Sprite.Play();
            StartCoroutine(Create_Sound_eff(Sound_Eff.Bomb));
            yield return new WaitForSeconds(1f);

            if (Conduit.Target_Score > 0)
            {
                if (Conduit.Target_Score < Score)
                {
                    StartCoroutine(Create_Sound_eff(Sound_Eff.Success));
                    GameObject.Find("F_Result_Title").GetComponent<UISprite>().spriteName = "Win";
                }
                else
                {
                    audio.PlayOneShot(Failed);
                    GameObject.Find("F_Result_Title").GetComponent<UISprite>().spriteName = "Lose";
                }
            }
            else
            {
                audio.PlayOneShot(Failed);
                GameObject.Find("Result_Title").GetComponent<UISprite>().spriteName = "Failed";
            }

        }
        else
        {
            if (Conduit.Target_Score > 0)
            {
                if (Conduit.Target_Score < Score)
                {
                    StartCoroutine(Create_Sound_eff(Sound_Eff.Success));
                    GameObject.Find("F_Result_Title").GetComponent<UISprite>().spriteName = "Win";
                }
                else
                {
                    audio.PlayOneShot(Failed);
                    GameObject.Find("F_Result_Title").GetComponent<UISprite>().spriteName = "Lose";
                }
            }
            else
            {
                StartCoroutine(Create_Sound_eff(Sound_Eff.Success));
                GameObject.Find("Result_Title").GetComponent<UISprite>().spriteName = "Clear";
            }
        }

        // Hides every skinned mesh under the character animator and stops it. Any exception is
        // only printed, so the result screen still continues.
        try
        {
            SkinnedMeshRenderer[] Char_render = anim.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in Char_render)
            {
                renderer.enabled = false;
            }
            anim.enabled = false;
        }
        catch (Exception e)
        {
            print(e);
        }

        //레벨업 처리
        bool isLevelup = false;
        // Copies the character before experience is added, so the old values can be shown and used
        // as the start of the gauge animation.
        Character bf_char = new Character(Conduit.Now_My_Char);
        L_Exp.text = "[000000]" + bf_char.Now_Exp + "/" + bf_char.Next_Exp;

        int before_now = bf_char.Now_Exp;
        int before_next = bf_char.Next_Exp;
                    
        // Experience gained is Score/100 times EXP_Mag. A score of 12,345 with the doubled item
        // gives 123 * 2 = 246.
        Conduit.Now_My_Char.Now_Exp += (Score/100) * EXP_Mag;

        //경험치는 우선 내부적으로 업뎃
        if (Conduit.Now_My_Char.Now_Exp > Conduit.Now_My_Char.Next_Exp && Conduit.Now_My_Char.Level < 40)
        {
            isLevelup = true;
        }

        // A level-up needs experience strictly above Next_Exp and a level below 40. Char_LevelUP
        // runs before the reward, so the level checked is the new one: multiples of 10 pay 1000
        // and 5, others 500 and 1. Both paths then wait for isExp_Apply.
        if (isLevelup)
        {
            //레벨업
            Conduit.Char_LevelUP();

            //경험치 서버 업데이트
            if (Conduit.Now_My_Char.Level % 10 != 0)
                StartCoroutine(Conduit.Finance_Apply(500, 1, 0, 0, 0));
            else
                StartCoroutine(Conduit.Finance_Apply(1000, 5, 0, 0, 0));

            while (true)
            {
                if (Conduit.isApply_Finance)
                {
                    Conduit.isApply_Finance = false;
                    break;
                }
                yield return null;
            }
        }
        else
        {
            StartCoroutine(Conduit.Char_Exp_Apply());
        }
        while (true)
        {
            if (Conduit.isExp_Apply)
            {
                Conduit.isExp_Apply = false;
                break;
            }
            yield return null;
        }
        

        //버튼 기능 do it again! 돈으로한번더
        GameObject btn_l = Result.transform.FindChild("Btn_Lobby").gameObject;
        // All exit buttons are hidden during a level-up and shown again only after the level-up
        // popup is filled in further down.
        GameObject btn_r = Result.transform.FindChild("Btn_Replay").gameObject;
        GameObject btn_ok = F_Result.transform.FindChild("Image Button").gameObject;
        if (isLevelup)
        {
            btn_l.SetActive(false);
            btn_r.SetActive(false);
            btn_ok.SetActive(false);
        }


        //결과창 애니메이션
        if (Conduit.Target_Score > 0)
            F_Result.GetComponent<TweenScale>().PlayForward();
        else
            Result.GetComponent<TweenScale>().PlayForward();
        yield return new WaitForSeconds(0.5f);

        // The all-combo and all-perfect badges and sounds always use the normal Result panel, with
        // a tenth of a second between them.
        if (isallcombo)
        {
            Result.transform.FindChild("All_Combo").GetComponent<UISprite>().enabled = true;
            audio.PlayOneShot(All_Combo);
            yield return new WaitForSeconds(0.1f);
            if (isallperfect)
            {
                Result.transform.FindChild("All_Perfect").GetComponent<UISprite>().enabled = true;
                audio.PlayOneShot(All_Perfect);
                yield return new WaitForSeconds(0.1f);
            }
        }
        //높은 점수 가져온다
        int H_Score = Conduit.Best_Score;


        //리절트창 점수들 채워지는 애니메이션
        int index = 1;

        // Each counter counts up in ten steps, 0.03 seconds apart, showing value/10*index
        // truncated. 47 Perfects show 4, 9, 14 and so on up to 47.
        for (index = 1; index < 11; index++)
        {
            L_Perfect.text = ((int)(Count_Perfect / 10f * index)).ToString();
            yield return new WaitForSeconds(0.03f);
        }
        for (index = 1; index < 11; index++)
        {
            L_Good.text = ((int)(Count_Good / 10f * index)).ToString();
            yield return new WaitForSeconds(0.03f);
        }
        for (index = 1; index < 11; index++)
        {
            L_Bad.text = ((int)(Count_Bad / 10f * index)).ToString();
            yield return new WaitForSeconds(0.03f);
        }
        bool new_record = false;

        // Max combo and best score are only animated outside challenge mode. A higher score
        // replaces Conduit.Best_Score before the count-up, and then the new-record marker is
        // shown.
        if (Conduit.Target_Score <= 0)
        {
            for (index = 1; index < 11; index++)
            {
                L_MaxCombo.text = ((int)(Max_Combo / 10f * index)).ToString();
                yield return new WaitForSeconds(0.03f);
            }
            //신기록이면
            if (H_Score < Score)
            {
                H_Score = Score;
                Conduit.Best_Score = Score;
                new_record = true;
            }
            for (index = 1; index < 11; index++)
            {
                L_HighScore.text = ((int)(H_Score / 10f * index)).ToString("#,##0");
                yield return new WaitForSeconds(0.03f);
            }
        }
        if (new_record)//신기록이면
            L_Perfect.transform.parent.parent.FindChild("New_Record").gameObject.SetActive(true);
        for (index = 1; index < 11; index++)
        {
            L_Total_Score.text = ((int)(Score / 10 * index)).ToString("#,##0");
            yield return new WaitForSeconds(0.03f);
        }

        // On a level-up the gauge fills the remaining fraction, (next - now)/next, in ten equal
        // steps. Otherwise it adds gained/next per step: 300/1000 plus 246 adds 0.0246 a step,
        // ending near 0.546. The label tint depends on EXP_Mag.
        audio.PlayOneShot(Get_Exp);
        for (index = 1; index < 11; index++)
        {
            if (isLevelup)
            {
                Exp_Gauge.fillAmount += ((float)(before_next - before_now) / (float)before_next) * 0.1f;

                if (EXP_Mag == 1)
                {
                    L_Exp.text = "[000000]" + before_now + "(+" + (int)((before_next - before_now) * 0.1f * index) + ")" + "/" + before_next;
                }
                else if (EXP_Mag == 2)
                {
                    L_Exp.text = "[000000]" + before_now + "[-][0000ff](+" + (int)((before_next - before_now) * 0.1f * index) + ")[-][000000]" + "/" + before_next;
                }
                else
                {
                    L_Exp.text = "[000000]" + before_now + "[-][ff00ff](+" + (int)((before_next - before_now) * 0.1f * index) + ")[-][000000]" + "/" + before_next;
                }
            }
            else
            {
                Exp_Gauge.fillAmount += ((float)(Conduit.Now_My_Char.Now_Exp - before_now) / (float)(Conduit.Now_My_Char.Next_Exp)) * 0.1f;
                if (EXP_Mag == 1)
                {
                    L_Exp.text = "[000000]" + before_now + "(+" + (int)((Score / 1000f) * index) + ")" + "/" + before_next;
                }
                else if (EXP_Mag == 2)
                {
                    L_Exp.text = "[000000]" + before_now + "[-][0000ff](+" + (int)((Score / 1000f) * EXP_Mag * index) + ")[-][000000]" + "/" + before_next;
                }
                else
                {
                    L_Exp.text = "[000000]" + before_now + "[-][ff00ff](+" + (int)((Score / 1000f) * EXP_Mag * index) + ")[-][000000]" + "/" + before_next;
                }
            }
            yield return new WaitForSeconds(0.03f);
        }
        audio.PlayOneShot(Get_Gold);
        for (index = 1; index < 11; index++)
        {
            // Gold counts up to Score/100, the same amount passed to Finance_Apply above.
            L_Gold.text = ((int)((Score / 100) / 10f * index)).ToString("#,##0");
            yield return new WaitForSeconds(0.03f);
        }
        
        // The popup shows the sprite for the character kind (Yellow by default), the same reward
        // rule as the earlier Finance_Apply, and the new level. The score label shows the new
        // level minus one as a percentage.
        if (isLevelup)
        {
            StartCoroutine(Create_Sound_eff(Sound_Eff.Level_up));
            Level_Up.SetActive(true);
            UISprite char_sprite;

            switch (Conduit.Now_My_Char.KInd)
            {
                case Character_Kind.Black:
                    char_sprite = Level_Up.transform.FindChild("4").GetComponent<UISprite>();
                    break;
                case Character_Kind.Brown:
                    char_sprite = Level_Up.transform.FindChild("3").GetComponent<UISprite>();
                    break;
                case Character_Kind.Red:
                    char_sprite = Level_Up.transform.FindChild("2").GetComponent<UISprite>();
                    break;
                default:
                    char_sprite = Level_Up.transform.FindChild("1").GetComponent<UISprite>();
                    break;
            }
            char_sprite.enabled = true;
            Level_Up.transform.FindChild("Levelup_Gold").GetComponent<UILabel>().text = Conduit.Now_My_Char.Level % 10 == 0 ? "1000" : "500";
            Level_Up.transform.FindChild("Levelup_Candy").GetComponent<UILabel>().text = Conduit.Now_My_Char.Level % 10 == 0 ? "5" : "1";
            Level_Up.transform.FindChild("Levelup_Score").GetComponent<UILabel>().text = (Conduit.Now_My_Char.Level - 1) + "%";
            Level_Up.transform.FindChild("Levelup_Level").GetComponent<UILabel>().text = (Conduit.Now_My_Char.Level).ToString();

            if (Conduit.Target_Score == 0)
            {
                btn_l.SetActive(true);
                btn_r.SetActive(true);
            }
            else
            {
                btn_ok.SetActive(true);
            }
        }
        // Clearing the challenge target and name makes the next session start in normal mode
        // unless Conduit is set again.
        Conduit.Target_Score = 0;
        Conduit.Target_Name = null;
    }

    /// <summary>
    /// Starts the note at now_order in the first free slot of its pool. The chart's lane is
    /// 1-based, so lane 1 uses CreatePos[0]. Before the music starts, the time gets 3 minus the
    /// seconds since load: a note at 2.0 spawned at 0.5 seconds is passed 4.5. Long notes use only
    /// 10 slots. When no slot is free nothing spawns, but the index still advances.
    /// </summary>
    private void Note_Init(int now_order)
    {
        for (int i = 0; i < 20; i++)
        {
            if (Note_list[now_order].kind == Note_Kind.Hit)
            {
                if (Sausages[i].isAlive == false)
                {
                    if (!GameStarted)
                        StartCoroutine(Sausages[i].Note_Active(CreatePos[Note_list[now_order].pos - 1].transform.position, (Note_list[now_order].time) + (3 - Time.timeSinceLevelLoad), Note_list[now_order].pos - 1));
                    else
                        StartCoroutine(Sausages[i].Note_Active(CreatePos[Note_list[now_order].pos - 1].transform.position, (Note_list[now_order].time), Note_list[now_order].pos - 1));
                    break;
                }
            }
            else if (Note_list[now_order].kind == Note_Kind.Clang)
            {
                if (Rocks[i].isAlive == false)
                {
                    if (!GameStarted)
                        StartCoroutine(Rocks[i].Note_Active(CreatePos[Note_list[now_order].pos - 1].transform.position, (Note_list[now_order].time) + (3 - Time.timeSinceLevelLoad), Note_list[now_order].pos - 1));
                    else
                        StartCoroutine(Rocks[i].Note_Active(CreatePos[Note_list[now_order].pos - 1].transform.position, (Note_list[now_order].time), Note_list[now_order].pos - 1));
                    break;
                }
            }
            else if (Note_list[now_order].kind == Note_Kind.Long)
            {
                if (i >= 10)
                    break;
                if (Longs[i].isAlive == false)
                {
                    print("start : " + Note_list[now_order].time + (3 - Time.timeSinceLevelLoad) + "\n end : " + Note_list[now_order].length);
                    if (!GameStarted)
                        StartCoroutine(Longs[i].Note_Active((Note_list[now_order].time) + (3 - Time.timeSinceLevelLoad), (Note_list[now_order].length) + (3 - Time.timeSinceLevelLoad)));
                    else
                        StartCoroutine(Longs[i].Note_Active((Note_list[now_order].time), (Note_list[now_order].length)));
                    break;
                }
            }
        }
        now_Note_order++;
    }

    public void Close_LevelUP()
    {
        Level_Up.SetActive(false);
    }

    /// <summary>
    /// Dispatches by the object's name, and Release also sends each touch-up here. Inactive objects
    /// are ignored. Any name not listed falls to the last branch, which judges a sausage tap, so
    /// the X key and right-side input end up there.
    /// </summary>
    public void Touch__(GameObject obj)
    {
        if (!obj.activeSelf) return;
        if (obj.name == "Btn_Lobby")
        {
            // Returning to the lobby sets Conduit's next window, shows a spinning loading icon,
            // frees unused assets and memory, and loads scene 1 asynchronously. Replay and the
            // pause menu do the same with a different window value.
            Conduit.call = Call_Window.Music_Select;
            Result.SetActive(false);
            audio.enabled = false;
            Loading_panel.SetActive(true);
            iTween.RotateBy(Loading_panel.transform.FindChild("Progress").gameObject, iTween.Hash("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));

            Resources.UnloadUnusedAssets();
            GC.Collect();
            Application.LoadLevelAsync(1);
        }
        else if (obj.name == "Skill_1")
        {
            if (ispause) return;
            // A skill fires only when no skill is running, the button's first child sprite is
            // visible and SP covers the cost. The cost is taken after the coroutine starts, and
            // every button rechecks whether it can afford its skill at the new SP.
            if (!isSkill && obj.transform.GetChild(0).GetComponent<UISprite>().enabled && Now_Sp >= Skill_Btn[0].Get_Data().SP_Cost)
            {
                StartCoroutine(Use_Skill(Skill_Btn[0].Get_Data()));
                Now_Sp -= Skill_Btn[0].Get_Data().SP_Cost;
                SP.value = (float)Now_Sp / (float)Max_Sp;
                Skill_Btn[0].Init_Bg();
                for (int i = 0; i < Skill_Btn.Length; i++)
                {
                    Skill_Btn[i].Update_Useable(Now_Sp);
                }
            }
        }
        else if (obj.name == "Skill_2")
        {
            if (ispause) return;
            if (!isSkill && obj.transform.GetChild(0).GetComponent<UISprite>().enabled && Now_Sp >= Skill_Btn[1].Get_Data().SP_Cost)
            {
                StartCoroutine(Use_Skill(Skill_Btn[1].Get_Data()));
                Now_Sp -= Skill_Btn[1].Get_Data().SP_Cost;
                SP.value = (float)Now_Sp / (float)Max_Sp;
                Skill_Btn[1].Init_Bg();
                for (int i = 0; i < Skill_Btn.Length; i++)
                {
                    Skill_Btn[i].Update_Useable(Now_Sp);
                }

            }
        }
        else if (obj.name == "Skill_3")
        {
            if (ispause) return;
            if (!isSkill && obj.transform.GetChild(0).GetComponent<UISprite>().enabled && Now_Sp >= Skill_Btn[2].Get_Data().SP_Cost)
            {
                StartCoroutine(Use_Skill(Skill_Btn[2].Get_Data()));
                Now_Sp -= Skill_Btn[2].Get_Data().SP_Cost;
                SP.value = (float)Now_Sp / (float)Max_Sp;
                Skill_Btn[2].Init_Bg();
                for (int i = 0; i < Skill_Btn.Length; i++)
                {
                    Skill_Btn[i].Update_Useable(Now_Sp);
                }
            }
        }
        else if (obj.name == "Skill_4")
        {
            if (ispause) return;
            if (!isSkill && obj.transform.GetChild(0).GetComponent<UISprite>().enabled && Now_Sp >= Skill_Btn[3].Get_Data().SP_Cost)
            {
                StartCoroutine(Use_Skill(Skill_Btn[3].Get_Data()));
                Now_Sp -= Skill_Btn[3].Get_Data().SP_Cost;
                SP.value = (float)Now_Sp / (float)Max_Sp;
                Skill_Btn[3].Init_Bg();
                for (int i = 0; i < Skill_Btn.Length; i++)
                {
                    Skill_Btn[i].Update_Useable(Now_Sp);
                }
            }
        }

        //플레이중이면
        else if (obj.name == "Btn_Rock")
        {
            if (ispause) return;
            // A rock tap is judged only while no skill runs and the left side was not held past
            // 0.3 seconds, so releasing after a long hold is not also taken as a tap.
            if (GameStarted && !isSkill && !pressing_L)
            {
                StartCoroutine(Check_Col(true));
            }
        }
        else if (obj.name == "Btn_Replay")
        {
            Conduit.call = Call_Window.Gold_Item;
            Result.SetActive(false);
            Loading_panel.SetActive(true);
            audio.enabled = false;
            iTween.RotateBy(Loading_panel.transform.FindChild("Progress").gameObject, iTween.Hash("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
            Resources.UnloadUnusedAssets();
            GC.Collect();
            Application.LoadLevelAsync(1);
        }
        else if (obj.name == "btn_Pause")
        {
            if (!canpause) return;
            if (isSkill) return;
            ispause = true;
            for (int i = 0; i < Skill_Btn.Length; i++)
            {
                if (Skill_Btn[i] != null)
                {
                    Skill_Btn[i].Stop_Cooltimer();
                    Skill_Btn[i].collider.enabled = false;
                }
            }
            anim.enabled = false;
            c_anim.enabled = false;
            audio_.Pause();
            Holoville.HOTween.HOTween.Pause();
            bomb.pause();
            ui_panel.SetActive(false);
            ingame_effects.SetActive(false);
            Pause_Popup.SetActive(true);

            if (Conduit.Target_Score > 0)
            {
                Transform Btn_again = Pause_Popup.transform.FindChild("Button_again");
                Btn_again.collider.enabled = false;
                Btn_again.GetComponent<UIImageButton>().normalSprite = Btn_again.GetComponent<UIImageButton>().disabledSprite;
            }
            StopCoroutine("_Pause_resume");
        }

        //중복처리 방지용 플레이중이면 처리
        else if (GameStarted && !isSkill && !pressing_R && !ispause)
        {
            StartCoroutine(Check_Col(false));
        }
    }

    /// <summary>
    /// Starting the resume by its string name is what lets the pause paths cancel a running
    /// countdown with StopCoroutine("_Pause_resume").
    /// </summary>
    public void Pause_resume()
    {
        StartCoroutine("_Pause_resume");
    }

    /// <summary>
    /// Leaves for the lobby with no window to open, while Pause_restart asks for the item screen.
    /// Both free memory and load scene 1 behind the loading spinner.
    /// </summary>
    public void Pause_main()
    {
        Pause_Popup.SetActive(false);
        Loading_panel.SetActive(true);
        iTween.RotateBy(Loading_panel.transform.FindChild("Progress").gameObject, iTween.Hash("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Conduit.call = Call_Window.None;
        Application.LoadLevelAsync(1);
    }

    public void Pause_restart()
    {
        Pause_Popup.SetActive(false);
        Loading_panel.SetActive(true);
        iTween.RotateBy(Loading_panel.transform.FindChild("Progress").gameObject, iTween.Hash("z", -1f, "time", 1f, "loopType", "loop", "easeType", iTween.EaseType.linear));
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Conduit.call = Call_Window.Gold_Item;
        Application.LoadLevelAsync(1);
    }

    /// <summary>
    /// Marks a side as held and starts its 0.3-second hold timer. When both sides are down outside
    /// a skill, a long-note start is judged.
    /// </summary>
    public void Press__(GameObject obj)
    {
        if (obj == null)
            return;
        if (obj.name == "Btn_Rock")
        {
            Left_Press = true;
            StartCoroutine("Judge_Press_or_Click_L");
        }
        else
        {
            Right_Press = true;
            StartCoroutine("Judge_Press_or_Click_R");
        }

        if (Left_Press && Right_Press && !isSkill)
        {
            StartCoroutine(Long_Note_Check_Col(true));
        }
    }
    /// <summary>
    /// The tap goes to Touch__ before the hold flags are cleared, so a release after a long hold is
    /// still seen as a hold there. When a long note is waiting and both sides are up, its scoring
    /// stops and the end is judged.
    /// </summary>
    public void Release(GameObject obj)
    {
        Touch__(obj);
        if (obj.name == "Btn_Rock")
        {
            Left_Press = false;
            pressing_L = false;
            StopCoroutine("Judge_Press_or_Click_L");
        }
        else
        {
            Right_Press = false;
            pressing_R = false;
            StopCoroutine("Judge_Press_or_Click_R");
        }

        if (Wait_End_Note && !Left_Press && !Right_Press && !isSkill)
        {
            StopCoroutine("Long_Score");
            Wait_End_Note = false;
            StartCoroutine(Long_Note_Check_Col(false));
        }
    }

    /// <summary>
    /// Marks the left side as held if it is still down 0.3 seconds after the press. Release stops
    /// this coroutine by name, so a quick tap never sets the flag.
    /// </summary>
    IEnumerator Judge_Press_or_Click_L()
    {
        yield return new WaitForSeconds(0.3f);
        if (Left_Press)
            pressing_L = true;
    }

    IEnumerator Judge_Press_or_Click_R()
    {
        yield return new WaitForSeconds(0.3f);
        if (Right_Press)
            pressing_R = true;
    }

    /// <summary>
    /// Hides the popup, replays the Ready and Go effects a second apart, then restores animators,
    /// music, tweens, the bomb, effects and skill buttons. ispause turns false only at the end, so
    /// input stays blocked during the countdown.
    /// </summary>
    IEnumerator _Pause_resume()
    {
        Pause_Popup.SetActive(false);
        ui_panel.SetActive(true);
        Effects.Eff_Ready.Clear();
        Effects.Eff_Ready.Play();
        yield return new WaitForSeconds(1f);
        Effects.Eff_Go.Clear();
        Effects.Eff_Go.Play();
        yield return new WaitForSeconds(1f);
        anim.enabled = true;
        c_anim.enabled = true;
        audio_.Play();
        Holoville.HOTween.HOTween.Play();
        bomb.resume();
        ingame_effects.SetActive(true);
        for (int i = 0; i < Skill_Btn.Length; i++)
        {
            if (Skill_Btn[i] != null)
            {
                Skill_Btn[i].collider.enabled = true;
                Skill_Btn[i].Resume_Cooltimer();
            }
        }
        ispause = false;
    }

    /// <summary>
    /// Press mode looks for a start marker in the long-note collision list. It stops the marker's
    /// tween, remembers the marker, begins Long_Score by name and sets Wait_End_Note. Release mode
    /// looks for an end marker and resets the start and end markers through their Long_Note.
    /// Finding no matching marker counts as Bad and stops the hold effect and sound.
    /// </summary>
    IEnumerator Long_Note_Check_Col(bool isPress)
    {
        bool IsHit = false;
        for (int i = 0; i < N_T.Long_Oncols.Count; i++)
        {
            if (isPress)
            {
                if (N_T.Long_Oncols[i].name == "Note_Long_Start")
                {
                    Play_anim("Long_Eat");
                    Holoville.HOTween.HOTween.Kill(N_T.Long_Oncols[i].transform);
                    Wait_Long_Start_obj = N_T.Long_Oncols[i];
                    if (N_T.Long_Oncols[i].tag == "Perfect")
                    {
                        StartCoroutine(Show_Eff(Effect.Perfect));
                        StartCoroutine(show_Hit_Eff(true));
                        // Started by string so Release and Stop_Waiting can end the per-tick
                        // scoring with StopCoroutine("Long_Score").
                        StartCoroutine("Long_Score", true);
                    }
                    else
                    {
                        StartCoroutine(Show_Eff(Effect.Good));
                        StartCoroutine(show_Hit_Eff(false));
                        StartCoroutine("Long_Score", false);
                    }
                    Effects.Eff_Hit_Long.Play();
                    long_audio.Play();
                    N_T.Long_Oncols.Remove(N_T.Long_Oncols[i]);
                    Wait_End_Note = true;
                    IsHit = true;
                }
            }
            else
            {
                if (N_T.Long_Oncols[i].name == "Note_Long_End")
                {
                    Play_anim("Long_Eat_End");
                    Holoville.HOTween.HOTween.Kill(N_T.Long_Oncols[i].transform);
                    if (Wait_Long_Start_obj != null)
                    {
                        N_T.Long_Oncols[i].transform.parent.parent.GetComponent<Long_Note>().Init_Note(Wait_Long_Start_obj);
                        Wait_Long_Start_obj = null;
                    }
                    if (N_T.Long_Oncols[i].tag == "Perfect")
                    {
                        StartCoroutine(Show_Eff(Effect.Perfect));
                        StartCoroutine(show_Hit_Eff(true));
                    }
                    else
                    {
                        StartCoroutine(Show_Eff(Effect.Good));
                        StartCoroutine(show_Hit_Eff(false));
                    }
                    N_T.Long_Oncols[i].transform.parent.parent.GetComponent<Long_Note>().Init_Note(N_T.Long_Oncols[i]);
                    N_T.Long_Oncols.Remove(N_T.Long_Oncols[i]);
                    IsHit = true;
                    Effects.Eff_Hit_Long.Stop();
                    long_audio.Stop();
                }
            }
        }
        if (!IsHit)
        {
            StartCoroutine(Show_Eff(Effect.Bad));
            Effects.Eff_Hit_Long.Clear();
            Effects.Eff_Hit_Long.Stop();
            long_audio.Stop();
        }
        yield return null;
    }
    /// <summary>
    /// Judges every sausage (right) or rock (left) currently inside the target. The tag chooses
    /// Perfect or Good. Each hit stops its tweens, resets its Flying_Note and leaves the list, with
    /// i stepped back so the next entry is not skipped.
    /// </summary>
    IEnumerator Check_Col(bool theRock)
    {
        bool ishit = false;
        for (int i = 0; i < N_T.Oncols.Count; i++)
        {
            if (!theRock)
            {
                if (N_T.Oncols[i].name == "Sausage")
                {
                    ishit = true;
                    Play_anim("Sausage");
                    Holoville.HOTween.HOTween.Kill((N_T.Oncols[i].transform));
                    Holoville.HOTween.HOTween.Kill((N_T.Oncols[i].transform.parent));
                    if (N_T.Oncols[i].tag == "Perfect")
                    {
                        StartCoroutine(Show_Eff(Effect.Perfect));
                        StartCoroutine(show_Hit_Eff(true));
                    }
                    else
                    {
                        StartCoroutine(Show_Eff(Effect.Good));
                        StartCoroutine(show_Hit_Eff(false));
                    }
                    StartCoroutine(N_T.Oncols[i].transform.parent.GetComponent<Flying_Note>().Init_Note(0));
                    StartCoroutine(Create_Sound_eff(Sound_Eff.Sausage));
                    N_T.Oncols.Remove(N_T.Oncols[i]);
                    i--;
                }
            }
            else
            {
                if (N_T.Oncols[i].name == "Rock")
                {
                    ishit = true;
                    Holoville.HOTween.HOTween.Kill((N_T.Oncols[i].transform));
                    Holoville.HOTween.HOTween.Kill((N_T.Oncols[i].transform.parent));
                    Play_anim("Rock");
                    if (N_T.Oncols[i].tag == "Perfect")
                    {
                        StartCoroutine(Show_Eff(Effect.Perfect));
                        StartCoroutine(show_Hit_Eff(true));
                    }
                    else
                    {
                        StartCoroutine(Show_Eff(Effect.Good));
                        StartCoroutine(show_Hit_Eff(false));
                    }
                    StartCoroutine(N_T.Oncols[i].transform.parent.GetComponent<Flying_Note>().Init_Note(0));
                    StartCoroutine(Create_Sound_eff(Sound_Eff.Rock));
                    N_T.Oncols.Remove(N_T.Oncols[i]);
                    i--;
                    Effects.Eff_hit_Stone.Clear();
                    Effects.Eff_hit_Stone.Play();
                }
            }
        }
        // A left tap with no rock inside still throws the first overlapping note aside with
        // gravity and a random sideways speed of 1 to 3 before resetting it. Any miss then counts
        // as Bad.
        if (!ishit)
        {
            if (theRock && N_T.Oncols.Count != 0)
            {
                Holoville.HOTween.HOTween.Kill((N_T.Oncols[0].transform));
                Holoville.HOTween.HOTween.Kill((N_T.Oncols[0].transform.parent));
                if (!isSkill)
                    anim.SetTrigger("Miss_Up");
                N_T.Oncols[0].transform.parent.rigidbody.velocity = Vector3.right * UnityEngine.Random.Range(1f, 3f);
                N_T.Oncols[0].transform.parent.rigidbody.useGravity = true;
                StartCoroutine(N_T.Oncols[0].transform.parent.GetComponent<Flying_Note>().Init_Note(1));
                N_T.Oncols.Remove(N_T.Oncols[0]);
            }
            StartCoroutine(Show_Eff(Effect.Bad));
        }
        yield return null;
    }

    public IEnumerator Skill_Bomb_Eff(Transform tr)
    {
        GameObject eff = Instantiate(Effects.Skill_Boom, tr.position, transform.rotation) as GameObject;
        yield return null;
    }

    IEnumerator show_Hit_Eff(bool isPerfect)
    {
        if (isPerfect)
        {
            Effects.Eff_hit_Perfect.Play();
        }
        else
        {
            Effects.Eff_hit_Good.Play();
        }
        yield return null;
    }

    /// <summary>
    /// Scores a note removed by a skill as a Perfect worth 100 times skill_mag before the fever and
    /// double-score multipliers. Unlike a normal Perfect it gives no SP.
    /// </summary>
    public IEnumerator Skill_Note_Cal()
    {
        Effects.Eff_Bad_text.Clear();
        Effects.Eff_Perfect_text.Clear();
        Effects.Eff_Good_text.Clear();

        Effects.Eff_Perfect_text.Play();
        if (isFever)
            Effects.Eff_X2.Play();
        if (Now_Combo > 0)
            StartCoroutine(Show_Eff(Effect.Combo));
        StartCoroutine(Calc_Score((int)(100 * skill_mag)));
        if (HealX2)
            bomb.Heal(2);
        bomb.Heal(2);
        Count_Perfect++;
        yield return null;
    }
    /// <summary>
    /// Does nothing before the countdown ends. Perfect and Good add score, SP, healing and counts.
    /// Bad damages the bomb by 10 and resets the combo. OnFever changes the background and shows
    /// the fever text.
    /// </summary>
    public IEnumerator Show_Eff(Effect eff)
    {
        if (GameStarted == false)
        {
            yield break;
        }
        switch (eff)
        {
            case Effect.Bad:
                // Each remaining miss block turns this Bad into a full Perfect, with its score, SP
                // and heal, and uses one charge.
                if (Block_Miss > 0)
                {
                    Block_Miss--;
                    StartCoroutine(Show_Eff(Effect.Perfect));
                    break;
                }
                if (!isJumping && !isSkill)
                    anim.SetTrigger("Miss_Down");
                Effects.Eff_Bad_text.Clear();
                Effects.Eff_Perfect_text.Clear();
                Effects.Eff_Good_text.Clear();
                Effects.Eff_Bad_text.Play();
                bomb.Damage(10);
                if (Conduit.isVibe)
                    Handheld.Vibrate();
                Now_Combo = 0;
                Count_Bad++;
                // The heal item fires once, on the first Bad that leaves bomb HP at 30 or below,
                // and then its amount is zeroed.
                if (bomb.HP <= 30 && Heal > 0)
                {
                    bomb.Heal(Heal);
                    Heal = 0;
                }
                break;
            case Effect.Combo:
                Effects.Eff_Combo.Play(Now_Combo + 1);
                break;
            case Effect.Perfect:
                Effects.Eff_Bad_text.Clear();
                Effects.Eff_Perfect_text.Clear();
                Effects.Eff_Good_text.Clear();

                Effects.Eff_Perfect_text.Play();
                if (Now_Combo > 0)
                    StartCoroutine(Show_Eff(Effect.Combo));
                StartCoroutine(Calc_Score(100));
                Now_Sp += 2;
                if (Now_Sp > Max_Sp)
                    Now_Sp = Max_Sp;
                SP.value = (float)Now_Sp / (float)Max_Sp;
                for (int i = 0; i < Skill_Btn.Length; i++)
                {
                    Skill_Btn[i].Update_Useable(Now_Sp);
                }
                // Healing runs twice while HealX2 is on, so a Perfect heals 4 instead of 2.
                if (HealX2)
                    bomb.Heal(2);
                bomb.Heal(2);
                Count_Perfect++;
                break;
            case Effect.Good:
                Effects.Eff_Bad_text.Clear();
                Effects.Eff_Perfect_text.Clear();
                Effects.Eff_Good_text.Clear();

                Effects.Eff_Good_text.Play();
                if (Now_Combo > 0)
                    StartCoroutine(Show_Eff(Effect.Combo));
                StartCoroutine(Calc_Score(50));
                Now_Sp++;
                if (Now_Sp > Max_Sp)
                    Now_Sp = Max_Sp;
                SP.value = (float)Now_Sp / (float)Max_Sp;
                for (int i = 0; i < Skill_Btn.Length; i++)
                {
                    Skill_Btn[i].Update_Useable(Now_Sp);
                }
                if (HealX2)
                    bomb.Heal(1);
                bomb.Heal(1);
                Count_Good++;
                break;
            case Effect.OnFever:
                StartCoroutine(Show_Eff(Effect.OnFever_Text));
                bg.renderer.enabled = false;
                Effects.Fever_During_Render.SetActive(true);
                break;
            case Effect.OnFever_Text:
                Effects.Eff_Fever_text.Play();
                break;
        }
        yield return null;
    }
    /// <summary>
    /// Fever doubles the points and DoubleScore doubles them again, so a Perfect worth 100 adds 400
    /// with both. The combo rises on every scored note.
    /// </summary>
    private IEnumerator Calc_Score(int score)
    {
        if (isFever)
        {
            score += score;
            Effects.Eff_X2.Clear();
            Effects.Eff_X2.Play();
        }
        if (DoubleScore)
            score += score;
        
        Score += score;
        Score_label.text = Score.ToString();
        Now_Combo++;
        if (Now_Combo > Max_Combo)
        {
            Max_Combo = Now_Combo;
        }
        // Every 30th combo starts a fever of 10 seconds times Fever_During. The fever-length item
        // gives 20 or 40 seconds once, then the value goes back to 1.
        if (Now_Combo % 30 == 0 && Now_Combo != 0)
        {
            StartCoroutine(Fever(true, 10 * Fever_During));
            Fever_During = 1;
        }
        yield return null;
    }
    /// <summary>
    /// Adds points every 0.1 seconds while a long note is held, until it is stopped by name. A Good
    /// adds 30 a tick and a Perfect 60, and fever doubles both, so a Perfect in fever adds 120 a
    /// tick.
    /// </summary>
    private IEnumerator Long_Score(bool isPerfect)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (isFever)
            {
                if (isPerfect)//퍼펙트일경우 3배
                    Score += 30;
                Score += 30;
            }
            if (isPerfect) //퍼펙트일경우 2배
                Score += 30;
            Score += 30;
            Score_label.text = Score.ToString();
        }
    }

    /// <summary>
    /// Resets the long-note hold state, scoring and effects for another script, without judging the
    /// end of the note.
    /// </summary>
    public void Stop_Waiting()
    {
        Wait_End_Note = false;
        Effects.Eff_Hit_Long.Clear();
        Effects.Eff_Hit_Long.Stop();
        StopCoroutine("Long_Score");
        Effects.Eff_X2.Clear();
    }

    /// <summary>
    /// Starting records the music time and length that Update uses to end fever, and shows the
    /// fever visuals and sound. Starting while already in fever restarts the timer from now. Ending
    /// restores the background.
    /// </summary>
    private IEnumerator Fever(bool active, int during)
    {
        if (active)
        {
            isFever = true;
            FeverTime = audio_.time;
            StartCoroutine(Show_Eff(Effect.OnFever));
            Fever_during_time = during;
            StartCoroutine(Create_Sound_eff(Sound_Eff.Fever));

        }
        else
        {
            isFever = false;
            bg.renderer.enabled = true;
            Effects.Fever_During_Render.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Debug version of Use_Skill: the same animation, flash, three-second window and jump choice,
    /// but skill_mag is 1, no SP is spent and no option is applied.
    /// </summary>
    private IEnumerator Test_Skill(int num)
    {
        int Skill_Num = num;
        if (Skill_Num < 10)
            anim.Play("Skill_0" + Skill_Num);
        else
            anim.Play("Skill_" + Skill_Num);

        bg.renderer.material.color = Color.black;
        iTween.ColorTo(bg, Color.white, 0.2f);
        can.renderer.material.color = Color.black;
        iTween.ColorTo(can, Color.white, 0.2f);
        bomb.Skill_eff();
        Effects.Skill_Use.Clear(true);
        Effects.Skill_Use.Play(true);
        isSkill = true;
        Skill_Dir.Dir_ON();


        yield return new WaitForSeconds(0.2f);

        bool jumpani = false;
        switch (Playing_Character)
        {
            case Character_Kind.Yellow:
                if (Skill_Num == 1 || Skill_Num == 3 || Skill_Num == 4 || Skill_Num == 5 || Skill_Num == 6 || Skill_Num == 7 || Skill_Num == 8 || Skill_Num == 9 || Skill_Num == 10 || Skill_Num == 15 || Skill_Num == 16)
                {
                    jumpani = true;
                }
                break;

            case Character_Kind.Red:
                if (Skill_Num == 1 || Skill_Num == 2 || Skill_Num == 3 || Skill_Num == 4 || Skill_Num == 8 || Skill_Num == 9 || Skill_Num == 10 || Skill_Num == 12 || Skill_Num == 13 || Skill_Num == 18 || Skill_Num == 19 || Skill_Num == 20)
                {
                    jumpani = true;
                }
                break;

            case Character_Kind.Brown:
                if (Skill_Num == 1 || Skill_Num == 2 || Skill_Num == 6 || Skill_Num == 9 || Skill_Num == 13)
                {
                    jumpani = true;
                }
                break;

            case Character_Kind.Black:
                if (Skill_Num == 1 || Skill_Num == 2 || Skill_Num == 13)
                {
                    jumpani = true;
                }
                break;
        }

        if (jumpani)
            c_anim.SetTrigger("JumpAni");
        else
            c_anim.SetTrigger("NoJumpAni");
        skill_mag = 1f;
        StartCoroutine(Create_Sound_eff(Sound_Eff.Note_Bomb));
        yield return new WaitForSeconds(3f);
        N_T.Oncols.Clear();
        N_T.Long_Oncols.Clear();
        Skill_Dir.Dir_Off();
        isSkill = false;
    }

    /// <summary>
    /// The skill number is the last two characters of the icon name, so an icon ending "07" plays
    /// "Skill_07". isSkill stays set for 3.2 seconds. The collision lists are then cleared so notes
    /// touched during the skill are not judged afterwards, and the skill's option timers start.
    /// </summary>
    private IEnumerator Use_Skill(Skill_Data data)
    {
        int Skill_Num = Convert.ToInt32(data.Icon_Name.Substring(data.Icon_Name.Length - 2));
        if (Skill_Num < 10)
            anim.Play("Skill_0" + Skill_Num);
        else
            anim.Play("Skill_" + Skill_Num);

        bg.renderer.material.color = Color.black;
        iTween.ColorTo(bg, Color.white, 0.2f);
        can.renderer.material.color = Color.black;
        iTween.ColorTo(can, Color.white, 0.2f);
        bomb.Skill_eff();
        Effects.Skill_Use.Clear(true);
        Effects.Skill_Use.Play(true);
        isSkill = true;
        Skill_Dir.Dir_ON();
        if (Conduit.isVibe)
            Handheld.Vibrate();


        yield return new WaitForSeconds(0.2f);

        bool jumpani = false;
        // Whether the camera plays its jump animation depends on the character and skill number.
        // The sets are fixed per character.
        switch (Playing_Character)
        {
            case Character_Kind.Yellow:
                if (Skill_Num == 1 || Skill_Num == 3 || Skill_Num == 4 || Skill_Num == 5 || Skill_Num == 6 || Skill_Num == 7 || Skill_Num == 8 || Skill_Num == 9 || Skill_Num == 10 || Skill_Num == 15 || Skill_Num == 16)
                {
                    jumpani = true;
                }
                break;

            case Character_Kind.Red:
                if (Skill_Num == 1 || Skill_Num == 2 || Skill_Num == 3 || Skill_Num == 4 || Skill_Num == 8 || Skill_Num == 9 || Skill_Num == 10 || Skill_Num == 12 || Skill_Num == 13 || Skill_Num == 18 || Skill_Num == 19 || Skill_Num == 20)
                {
                    jumpani = true;
                }
                break;

            case Character_Kind.Brown:
                if (Skill_Num == 1 || Skill_Num == 2 || Skill_Num == 6 || Skill_Num == 9 || Skill_Num == 13)
                {
                    jumpani = true;
                }
                break;

            case Character_Kind.Black:
                if (Skill_Num == 1 || Skill_Num == 2 || Skill_Num == 14 || Skill_Num == 17)
                {
                    jumpani = true;
                }
                break;
        }

        if (jumpani)
            c_anim.SetTrigger("JumpAni");
        else
            c_anim.SetTrigger("NoJumpAni");
        skill_mag = data.Add_Score;
        StartCoroutine(Create_Sound_eff(Sound_Eff.Note_Bomb));
        yield return new WaitForSeconds(3f);
        N_T.Oncols.Clear();
        N_T.Long_Oncols.Clear();
        Skill_Dir.Dir_Off();
        StopCoroutine("Skill_Option_Active");
        StartCoroutine("Skill_Option_Active", data.Option);
        isSkill = false;
    }

    /// <summary>
    /// Each option restarts its ten-second timers by name, so using a skill again while one runs
    /// resets its full duration instead of stacking.
    /// </summary>
    private IEnumerator Skill_Option_Active(SKill_Option option)
    {
        switch (option)
        {
            case SKill_Option.None:
                break;
            case SKill_Option.Decision:
                StopCoroutine("Active_Decision");
                StartCoroutine("Active_Decision");
                break;
            case SKill_Option.Score_Double:
                StopCoroutine("Active_Double_Score");
                StartCoroutine("Active_Double_Score");
                break;
            case SKill_Option.Heal:
                StopCoroutine("Active_HealX2");
                StartCoroutine("Active_HealX2");
                break;
            case SKill_Option.HD:
                StopCoroutine("Active_Decision");
                StartCoroutine("Active_Decision");
                StopCoroutine("Active_HealX2");
                StartCoroutine("Active_HealX2");
                break;
            case SKill_Option.SD:
                StopCoroutine("Active_Decision");
                StartCoroutine("Active_Decision");
                StopCoroutine("Active_Double_Score");
                StartCoroutine("Active_Double_Score");
                break;
            case SKill_Option.SH:
                StopCoroutine("Active_Double_Score");
                StartCoroutine("Active_Double_Score");
                StopCoroutine("Active_HealX2");
                StartCoroutine("Active_HealX2");
                break;
            case SKill_Option.SHD:
                StopCoroutine("Active_Decision");
                StartCoroutine("Active_Decision");
                StopCoroutine("Active_Double_Score");
                StartCoroutine("Active_Double_Score");
                StopCoroutine("Active_HealX2");
                StartCoroutine("Active_HealX2");
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Enlarges the inner judging sphere from radius 0.2 to 0.35 for ten seconds and swaps the
    /// normal target image for the decision effect.
    /// </summary>
    private IEnumerator Active_Decision()
    {
        Normal_target_img.enabled = false;
        Effects.Eff_Decision.Play();
        Effects.Eff_Decision.GetComponent<MeshRenderer>().enabled = true;
        Target_Pos.transform.FindChild("Inner_Collider").GetComponent<SphereCollider>().radius = 0.35f;
        yield return new WaitForSeconds(10f);
        Target_Pos.transform.FindChild("Inner_Collider").GetComponent<SphereCollider>().radius = 0.2f;
        Effects.Eff_Decision.Stop();
        Effects.Eff_Decision.Clear();
        Effects.Eff_Decision.GetComponent<MeshRenderer>().enabled = false;
        Normal_target_img.enabled = true;
    }

    /// <summary>
    /// Turns on the doubling used by Calc_Score and its indicator for ten seconds.
    /// </summary>
    private IEnumerator Active_Double_Score()
    {
        DoubleScore = true;
        Effects.Eff_Double_score.enabled = true;
        StartCoroutine(Create_Sound_eff(Sound_Eff.Double_Score));
        yield return new WaitForSeconds(10f);
        DoubleScore = false;
        Effects.Eff_Double_score.enabled = false;
    }

    /// <summary>
    /// Turns on double healing for Show_Eff and Skill_Note_Cal for ten seconds, with its particle
    /// effect.
    /// </summary>
    private IEnumerator Active_HealX2()
    {
        HealX2 = true;
        Effects.Eff_Heal.Play(true);
        StartCoroutine(Create_Sound_eff(Sound_Eff.Heal));
        yield return new WaitForSeconds(10f);
        Effects.Eff_Heal.Stop(true);
        Effects.Eff_Heal.Clear(true);
        HealX2 = false;
    }
    /// <summary>
    /// The animation trigger is skipped during a skill, but the jump flag is set either way and
    /// Update clears it when the character lands.
    /// </summary>
    private void Play_anim(string anim_name)
    {
        if (!isSkill)
            anim.SetTrigger(anim_name);
        isJumping = true;
    }

    /// <summary>
    /// Orders notes by ascending time, with equal times comparing as 0. List.Sort is not stable, so
    /// notes sharing a time may come out in any order.
    /// </summary>
    public class m_Comparer : IComparer<notes_info>
    {
        public int Compare(notes_info a, notes_info b)
        {
            if (a.time == b.time)
                return 0;
            else if (a.time > b.time)
                return 1;
            else
                return -1;
        }
    }
}
