using UnityEngine;
using System.Collections;

using Holoville.HOTween;

/// <summary>
/// One long note made of a start child and an end child. Each child tweens toward Target on its own
/// and is judged through its own SphereCollider, so the start can be cleared while the end is still
/// travelling.
/// </summary>
public class Long_Note : MonoBehaviour {

	public GameObject Target;              //목표 지점
	public GameObject End_obj;             //롱노트의 끝 지점 오브젝트
    public GameObject Start_obj;            //롱노트의 시작 오브젝트
	public bool isAlive;                   //노트 존재 여부

	Vector3 Start_pos;              //노트 생성위치
    Vector3 Target_pos;

    private AudioSource audio_;

    private SphereCollider my_col_E;        //끝 오브젝트 콜라이더
    private SphereCollider my_col_S;        //시작 오브젝트 콜라이더

	// Use this for initialization
	void Awake () {
		Target_pos = Target.transform.position;
		transform.LookAt(Target_pos);                                                    //타겟을 바라보게 만들고
		// LookAt sets the rotation outright, so the -90 degree yaw has to come after it. In the
		// other order LookAt would overwrite the turn.
		transform.Rotate(new Vector3(0,-90,0));                                                    //타겟을 3차원적으로 보정

        audio_ = GameObject.Find("Sound_Manager").GetComponent<AudioSource>();

        Start_pos = GameObject.Find("Create_Pos_3").transform.position;

        my_col_E = End_obj.GetComponent<SphereCollider>();
        my_col_S = Start_obj.GetComponent<SphereCollider>();
    }

	//여기서부터 노트 이동
	//Start_Time = 롱노트가 등장하는 시간
	//End_Time = 롱노트가 끝나는 시간
	public IEnumerator Note_Active(float Start_Time, float End_time)
    {
		transform.position = Start_pos;                                                  //생성위치에 노트의 중간을 잡았다가 사라지게 만들어준다
		isAlive = true;                                                       //제어권 얻어옴
		
		//위치까지의 등장 시간를 제외한다.
		float lead_time = (Start_Time - audio_.time) * 1.2f;
		
		// lead_time and the tween distance are both scaled by 1.2, so the start still crosses
		// Target exactly at Start_Time and then runs 20% further. Example: Start_Time 10, audio 7
		// gives lead 3.6s, and Target is reached after 3s.
		bool YetStarted = false;                                                  //노트의 상태 - 시작 이전 여부
		
		//audio의 초기값이 0일때
		if (audio_.time == 0)
        {
			YetStarted = true;                                                    //시작하지 않음에 true;`
		}
		
		//노트를 이동시킨다.
		HOTween.To(Start_obj.transform, lead_time, new TweenParms()
                                 .Prop("position", (Target_pos - Start_pos) * 1.2f, true)                                               //Start_pos는 new로 만들어진 것이라 값 참조가 안됨.
                                 .Ease(EaseType.Linear));                                           //Linear로 선형으로 이동 시킨다.
		
        // 시작 오브젝트 콜라이더 활성화
        my_col_S.enabled = true;

		// Snapshot of playback time. Audio stops while paused but WaitForSeconds keeps counting,
		// so the gap actually played is measured against this value.
		float now_audio_time = audio_.time;
		
		// 딜레이 만큼 잠시 대기
		yield return new WaitForSeconds(End_time - Start_Time);

        // 오디오 중지 될때 다시 오디오 딜레이 부여
        bool ispaused = false;
        // Repeats until a frame arrives that is neither paused nor waiting to resume.
        while (true)
        {
            if (GameObject.Find("Note_Manager").GetComponent<Note_Manager>().ispause)
            {
                ispaused = true;
                yield return null;
            }
            else if (ispaused)
            {
                ispaused = false;
                // Waits only for the part of the gap that audio has not yet played. Example: a 2s
                // gap with 0.5s played before the pause waits another 1.5s.
                yield return new WaitForSeconds(End_time - Start_Time - (audio_.time - now_audio_time));
            }
            else
            {
                break;
            }
        }

		//롱노트가 먼저 제거되는 경우가 존재하기 때문에 다시 초기 설정을해서 바꿔주어야 한다!
		if (isAlive)
        {
			// Recomputed from the current audio time because the first segment may have been
			// stretched by a pause.
			lead_time = (End_time - audio_.time) * 1.2f;
			
			if (YetStarted) {
				// When activation happened with audio still at 0, the gap is taken off the end's
				// lead time.
				lead_time -= (End_time - Start_Time);
			}
			HOTween.To(End_obj.transform, lead_time, new TweenParms()
                            .Prop("position", (Target_pos - Start_pos) * 1.2f, true)
                            .Ease(EaseType.Linear));
		}
		print(Start_Time + "/" + End_time);

        // 끝 오브젝트 콜라이더 활성화
        my_col_E.enabled = isAlive;
	}
	
	//여기서부터 노트 이벤트
	
	//노트를 제어함과 동시에 노트에 등록된 타겐 설정
	public void Init_Note(GameObject obj)
    {
		// Stops the tween so the object stays where it is reset below.
		HOTween.Kill(obj.transform);
        // A start hit only turns off the start collider, and the note stays alive for its end. Any
        // other object retires the whole note and returns both children to the local origin for
        // reuse.
        if (obj == Start_obj)
        {
            my_col_S.enabled = false;
        }
        else
        {
            isAlive = false;
            Start_obj.transform.localPosition = Vector3.zero;
            End_obj.transform.localPosition = Vector3.zero;
            my_col_E.enabled = false;
        }
        // Judging reads this tag and treats anything but "Perfect" as Good.
        obj.tag = "None";                                //노트로 되돌림
    }
	
	//이벤트 실패시 이펙트 출력
	//실패시 이펙트 출력 및 롱노트 초기화 시킴
	public void Note_Fail(GameObject obj)
    {
		Note_Manager manager = GameObject.Find("Note_Manager").GetComponent<Note_Manager>();
		//실패 이펙트 호출
		StartCoroutine(manager.Show_Eff(MyConst.Constants.Effect.Bad));
	
		//실패하면 롱노트 사운드 정지
		manager.long_audio.Stop();
	
		//노트 초기화
		Init_Note(obj);
	}
	
	//롱노트 끝 모듈
	public void Both_init()
    {
		// Start first, because only the end path clears isAlive and resets positions.
		Init_Note(Start_obj);
		Init_Note(End_obj);
	}
}
