/*
 * Builds a note chart editor over the clip in Main_Sound. On wake it lays out time grid lines
 * under Note_Panel and, if a chart asset is assigned, rebuilds its notes under Notes. After that,
 * keys and buttons start coroutines that seek, play or pause the audio, or add notes at the
 * current play time, and Clicked_Save_Btn writes each note back through the Writer component. One
 * mapping ties time to height everywhere: y = 59114 / clip length * seconds. Lanes 1 to 4 sit at
 * local x -212, -70, 72 and 214. Note colliders are switched on when paused and off when playback
 * starts.
 */
using UnityEngine;
using System.Collections;

using System.IO;

public class Note_Edit_Manager : MonoBehaviour {

    private AudioSource audio_;

    /// <summary>
    /// Only its name is used: the chart is loaded with Resources.Load under that name, so it must
    /// be a TextAsset inside a Resources folder.
    /// </summary>
    public Object LoadFile;                             //로딩할 파일

	private GameObject play_btn;

    private GameObject Notes_Parent_obj;                //노트들 담아낼 오브젝트

    public GameObject L1_H;                              //1'라인 히트 노트 생성 버튼
    public GameObject L1_C;                              //1'라인 크랑 노트 생성 버튼
    public GameObject L2_H;                              //2'라인 히트 노트 생성 버튼
    public GameObject L2_C;                              //2'라인 크랑 노트 생성 버튼
    public GameObject L3_H;                              //3'라인 히트 노트 생성 버튼
    public GameObject L3_C;                              //3'라인 크랑 노트 생성 버튼
    public GameObject L4_H;                              //4'라인 히트 노트 생성 버튼
    public GameObject L4_C;                              //4'라인 크랑 노트 생성 버튼

    public UILabel label;

    public string File_name;                             //파일 이름을 저장함

    /// <summary>
    /// Fetched from this same GameObject in Awake; it gets one Write call per note on save, then
    /// init__ after the last one.
    /// </summary>
    private Writer w;

    /// <summary>
    /// Read by Hit_to_Long as the cursor shown while hovering a note's stretch handle.
    /// </summary>
    public Texture2D cursur;


    /// <summary>
    /// Must be above zero, because it divides the clip length to count the grid lines.
    /// </summary>
    public float time_slice_facter; // 에디트 창상에서 몇 초에 하나의 라인을 표시하는지
    /// <summary>
    /// Instantiated once per grid line, and needs a child named Label to show that line's time.
    /// </summary>
    public GameObject T_G_L; // 라인 프리팹

    public GameObject Clang_prefab;               //크랑 프리팹
    public GameObject Normal_prefab;               //히트 프리팹

    /// <summary>
    /// The Notes object: parent of every note, and the set that saving and Colliders_Set walk
    /// through.
    /// </summary>
    private GameObject dir;

    private GameObject Note_Panel;

    /// <summary>
    /// Needs Main_Sound to have a clip, since its length drives both the grid and every note
    /// position.
    /// </summary>
    void Awake()
    {
        // 시간바와 무브 오브젝트를 참조
        Note_Panel = GameObject.Find("Note_Panel");
        dir = GameObject.Find("Notes");

        //플레이 버튼의 오브젝트 참조 및 사운드 매니져 참조
        play_btn = GameObject.Find("Play");
        audio_ = GameObject.Find("Main_Sound").GetComponent<AudioSource>();

        //노트 출력 및 로케이션 초기화
        w = gameObject.GetComponent<Writer>();      // 파일을 생성하고 씀

        // 시간바 참조
        GameObject temp_obj = GameObject.Find("Note_Panel");

        // Example: a 100 s clip with time_slice_facter 3 gives 33.33, and the loop runs while a <
        // 33.33, so it makes 34 lines at 0, 3, up to 99 s.
        float line_Count = audio_.clip.length / time_slice_facter;

        // Local units per second of audio, so the whole clip always spans 59114 units. Example: a
        // 120 s clip gives about 492.6, which puts 30 s at y about 14778.
        float Dis_per_sec = 59114 / audio_.clip.length;

        //주어진 오디오에 비례해서 라인 생성
        for (int a = 0; a < line_Count; a++)
        {
            // The label uses a format trick found across the editor: minutes * 100 plus the
            // leftover seconds, printed with 00:00.00. So 75.5 s becomes 115.5 and shows as
            // 01:15.50.
            float line_time = a * time_slice_facter;
            GameObject temp_Line = Instantiate(T_G_L, Vector3.zero, T_G_L.transform.rotation) as GameObject;
            // Grid lines go under Note_Panel, while notes go under Notes, so saving and collider
            // toggling never touch the lines.
            temp_Line.transform.parent = temp_obj.transform;
            temp_Line.transform.localScale = Vector3.one;
            // 일정 시간 간격으로 라인을 캔버스에 배치(캔버스의 크기가 줄면 시간바에서 출력되는 라인도 비례해서 줄어듬)
            temp_Line.transform.localPosition = new Vector3(0, Dis_per_sec * time_slice_facter * a, 0);
            // 해당 라인이 가르키는 시간도 같이 기입함(ex) Main_Sound.length / 2 길이 까지 표시)
            temp_Line.transform.FindChild("Label").GetComponent<UILabel>().text = ((int)(line_time / 60) * 100 + (line_time % 60)).ToString("00:00.00");
        }

        //들어온 파일 위치 대로 노트들 로딩
        if (LoadFile != null)
        {
            //노트 오브젝트 생성용 노트들을 읽는 구문
            string token = ";";
            TextAsset re_ = Resources.Load(LoadFile.name) as TextAsset;
            StringReader sr = new StringReader(re_.text);

            //세미콜론 단위로 쪼갬
            string[] temp = sr.ReadToEnd().Split(token.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

            //앞에 공백이 있었다.
            temp[0] = temp[0].Substring(1, temp[0].Length - 1);

            // Each entry is Kind:a,b. For Hit and Clang, a is the start in seconds and b the lane
            // 1 to 4. For Long, a is the start and b the end in seconds, matching the values
            // Clicked_Save_Btn writes.
            for (int a = 0; a < temp.Length; a++)
            {
                //콜론 단위로 쪼갬
                string token2 = ":";
                // temp2[0] is the kind name and temp2[1] holds the two comma-separated numbers.
                string[] temp2 = temp[a].Split(token2.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

                // 쪼개진 두번째 데이터를 콤마를 기준으로 쪼갬
                string token3 = ",";
                string[] temp3 = temp2[1].Split(token3.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

                GameObject Cpy_obj = null;
                // Long notes are built from the hit prefab and stretched further down.
                if(temp2[0] == "Hit")
                {
                    Cpy_obj = Normal_prefab;
                }
                else if (temp2[0] == "Clang")
                {
                    Cpy_obj = Clang_prefab;
                }
                else if (temp2[0] == "Long")
                {
                    Cpy_obj = Normal_prefab;
                }

                GameObject new_note = Instantiate(Cpy_obj, Cpy_obj.transform.position, Cpy_obj.transform.rotation) as GameObject;
                new_note.name = "note";
                new_note.transform.parent = dir.transform;
                new_note.transform.localScale = Vector3.one;
                // The second number picks the case: exactly 1, 2, 3 or 4 means a lane, and any
                // other text is taken as the end time of a long note. Each lane branch sets
                // Create_Pos to match its x.
                if (temp3[1] == "1")
                {
                    new_note.transform.localPosition = new Vector3(-212, Dis_per_sec * System.Convert.ToSingle(temp3[0]), 0);
                    new_note.GetComponent<Note_Script>().Create_Pos = 1;
                }
                else if (temp3[1] == "2")
                {
                    new_note.transform.localPosition = new Vector3(-70, Dis_per_sec * System.Convert.ToSingle(temp3[0]), 0);
                    new_note.GetComponent<Note_Script>().Create_Pos = 2;
                }
                else if (temp3[1] == "3")
                {
                    new_note.transform.localPosition = new Vector3(72, Dis_per_sec * System.Convert.ToSingle(temp3[0]), 0);
                    new_note.GetComponent<Note_Script>().Create_Pos = 3;
                }
                else if (temp3[1] == "4")
                {
                    new_note.transform.localPosition = new Vector3(214, Dis_per_sec * System.Convert.ToSingle(temp3[0]), 0);
                    new_note.GetComponent<Note_Script>().Create_Pos = 4;
                }
                else
                {
                    // Long notes are always placed on lane 2's x of -70, and Create_Pos is not set
                    // for them here.
                    new_note.transform.localPosition = new Vector3(-70, Dis_per_sec * System.Convert.ToSingle(temp3[0]), 0);
                    // Upper marks the end: its local y is the end y minus the start y. Example: in
                    // a 120 s clip, start 10 s (y 4926) and end 12 s (y 5911) give Upper y about
                    // 985.
                    new_note.transform.FindChild("Upper").localPosition = new Vector3(0, Dis_per_sec * System.Convert.ToSingle(temp3[1]) - new_note.transform.localPosition.y, 0);

                    UISprite new_note_img = new_note.GetComponent<UISprite>();
                    // The height is 5 plus the span, the same rule Hit_to_Long uses when a note is
                    // stretched by hand, so a span of 985 gives 990.
                    new_note_img.height = 5 +  (int)new_note.transform.FindChild("Upper").localPosition.y;

                    new_note.GetComponent<Note_Script>().Kind = MyConst.Constants.Edit_Note_Kind.Long;

                    BoxCollider new_note_col = new_note.GetComponent<BoxCollider>();
                    // The collider covers the stretched body. Height 990 gives size 985, and (990
                    // - 5) / 2 uses integer division, so the centre is y 492. The width of 142
                    // equals the gap between lanes.
                    new_note_col.center = new Vector3(0, (new_note_img.height - 5) / 2, 0);
                    new_note_col.size = new Vector3(142, (new_note_img.height - 5) , 1);

                }
            }
        }
    }

    /// <summary>
    /// Keyboard shortcuts start the same coroutines the on-screen buttons use. Q, W, E and R add
    /// clang notes on lanes 1 to 4, and U, I, O and P add hit notes, through the L*_C and L*_H
    /// objects. Those objects must carry the names and parents that Create_Note matches on.
    /// </summary>
    void Update()
    {

        print(label.text);
        // 플레이 / 정지(스페이스바)
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(Btn_Action(MyConst.Constants.Edit_btn_Kind.Play));
        }

        // 2초 단위로 이동(방향 키)
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            StartCoroutine(Btn_Action(MyConst.Constants.Edit_btn_Kind.Back));
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            StartCoroutine(Btn_Action(MyConst.Constants.Edit_btn_Kind.Forward));
        }

        //노트 생성 키보드 바인딩
        if (Input.GetKeyDown(KeyCode.Q))
        {
            StartCoroutine(Create_Note(L1_C));
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            StartCoroutine(Create_Note(L2_C));
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            StartCoroutine(Create_Note(L3_C));
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            StartCoroutine(Create_Note(L4_C));
        }
        if (Input.GetKeyDown(KeyCode.U))
        {
            StartCoroutine(Create_Note(L1_H));
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            StartCoroutine(Create_Note(L2_H));
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            StartCoroutine(Create_Note(L3_H));
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            StartCoroutine(Create_Note(L4_H));
        }
        
    }

    /// <summary>
    /// Picks the Btn_Action from the clicked GameObject's name; any other name does nothing.
    /// </summary>
    private void Clicked_btn(GameObject obj)
    {
        //obj의 이름을 판별해서 이벤트를 정해줌
        switch(obj.name)
        {
            case "jump_back_btn":
                StartCoroutine(Btn_Action(MyConst.Constants.Edit_btn_Kind.Back));
                break;
            case "jump_forward_btn":
                StartCoroutine(Btn_Action(MyConst.Constants.Edit_btn_Kind.Forward));
                break;
            case "Play":
                StartCoroutine(Btn_Action(MyConst.Constants.Edit_btn_Kind.Play));
                break;
        }
    }

    // 버튼 저장 부분
    public void Clicked_Save_Btn()
    {
        // 파일 명이 없거나 null인 경우
        if ((File_name == null) || (File_name == string.Empty))
        {
            // An empty or null name falls back to Note before anything is written.
            File_name = "Note";
        }

        // Notes are written in their child order under Notes, not sorted by time.
        for (int a = 0; a < dir.transform.childCount; a++)
        {

            // Each note gives three values. The first is start seconds, the inverse mapping y /
            // 59114 * clip length. The second is its Kind name. The third is the end seconds from
            // y plus Upper's y for Long notes, or the lane number otherwise. Example: y 4926 in a
            // 120 s clip saves as about 10 s.
            Note_Script temp = dir.transform.GetChild(a).GetComponent<Note_Script>();

            // 0 / 히트 노트 / 레인번호
            // 0 / 롱노트 / 시작시간, 끝시간
            w.Write((temp.transform.localPosition.y / 59114 * audio_.clip.length).ToString(),
                temp.Kind.ToString(),
                (temp.Kind == MyConst.Constants.Edit_Note_Kind.Long) ? 
                (((temp.transform.localPosition.y + temp.Upper.localPosition.y) / 59114 * audio_.clip.length).ToString()) : temp.Create_Pos.ToString()
                , File_name);

        }
        
        // 파일 입력 닫음
        w.init__();
    }

    //노트를 생성하는 메소드
    private void Clicked_Create_note_btn(GameObject obj)
    {
        // The object passed in is the pressed button; its name and its parent's name pick the note
        // type and the lane.
        StartCoroutine(Create_Note(obj));
    }

    /// <summary>
    /// Adds one note at the current play time. The button name picks the prefab (AddBtn_Clang or
    /// AddBtn_Note), and the parent name (Line_1 to Line_4) picks the lane x and Create_Pos.
    /// </summary>
    private IEnumerator Create_Note(GameObject obj)
    {
        //생성할 오브젝트가 담길 변수
        GameObject match_obj = null;

        //어떤 버튼인지 판별해서 생성할 오브젝트 구분
        switch(obj.name )
        {
            case "AddBtn_Clang":
                match_obj = Clang_prefab;
                break;
            case "AddBtn_Note":
                match_obj = Normal_prefab;
                break;
        }

        GameObject new_obj = Instantiate(match_obj, match_obj.transform.position, match_obj.transform.rotation) as GameObject;
        new_obj.name = "note";  

        //Dir을 부모로 잡음(트리 정리)
        new_obj.transform.parent = dir.transform;
        // Reset after reparenting, so the note keeps unit scale under Notes.
        new_obj.transform.localScale = Vector3.one;

        //생성 위치 라인 구분(부모 트리의 이름을 검색)
        switch(obj.transform.parent.name)
        {
            case "Line_1":
                // Same seconds-to-y mapping as Awake, using the live audio time. Example: 30 s
                // into a 120 s clip gives y about 14778.
                new_obj.transform.localPosition = new Vector3(-212, (59114 / audio_.clip.length) * audio_.time, 0);
                new_obj.GetComponent<Note_Script>().Create_Pos = 1;
                break;
            case "Line_2":
                new_obj.transform.localPosition = new Vector3(-70, (59114 / audio_.clip.length) * audio_.time, 0);
                new_obj.GetComponent<Note_Script>().Create_Pos = 2;
                break;
            case "Line_3":
                new_obj.transform.localPosition = new Vector3(72, (59114 / audio_.clip.length) * audio_.time, 0);
                new_obj.GetComponent<Note_Script>().Create_Pos = 3;
                break;
            case "Line_4":
                new_obj.transform.localPosition = new Vector3(214, (59114 / audio_.clip.length) * audio_.time, 0);
                new_obj.GetComponent<Note_Script>().Create_Pos = 4;
                break;
        }
        // 동시 생성 문제 해결
        if (!audio_.isPlaying)
        {
            // While paused, hit notes enable every BoxCollider in their children, child handles
            // included, and clang notes enable only the root one. During playback nothing is
            // enabled here; the next pause turns them on through Colliders_Set(true).
            if (obj.name == "AddBtn_Note")
            {
                BoxCollider[] col = new_obj.GetComponentsInChildren<BoxCollider>();

                foreach (BoxCollider temp in col)
                {
                    temp.enabled = true;
                }
            }
            else
            {
                new_obj.GetComponent<BoxCollider>().enabled = true;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Back and Forward move 2 s only when the whole step fits. At 1.5 s Back does nothing rather
    /// than clamping to 0, and Forward is skipped when 2 s or less remain.
    /// </summary>
    private IEnumerator Btn_Action(MyConst.Constants.Edit_btn_Kind kind)
    {
        switch (kind)
        {
            case MyConst.Constants.Edit_btn_Kind.Back:
                if (audio_.time > 2)
                {
                    audio_.time -= 2;
                }
            break;

            case MyConst.Constants.Edit_btn_Kind.Forward:
                if (audio_.time + 2 < audio_.clip.length)
                {
                    audio_.time += 2;
                }
            break;

            case MyConst.Constants.Edit_btn_Kind.Play:
                // Pausing enables the note colliders so notes can be dragged, stretched or
                // deleted, and playing disables them. The bg sprite then shows the action the next
                // press will take.
                if (audio_.isPlaying)
                {
                    audio_.Pause();
                    StartCoroutine(Colliders_Set(true));
                    play_btn.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "Play";
                }
                else
                {
                    audio_.Play();
                    StartCoroutine(Colliders_Set(false));
                    play_btn.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "Pause";
                }
            break;
        }
        yield return null;
    }
    
    // 동작 중 콜라이더 전환
    private IEnumerator Colliders_Set(bool val)
    {
        // Gathers colliders from every note under Notes, children included, so stretch handles
        // toggle along with their notes.
        BoxCollider[] colliders = dir.transform.GetComponentsInChildren<BoxCollider>();

        foreach (BoxCollider temp in colliders)
        {
            temp.enabled = val;
        }

        yield return null;
    }
}
