/*
 * Makes one chart note editable by mouse. While pressed, it snaps one lane (142 units) left or
 * right as the cursor crosses a threshold, its height follows the cursor, and a label shows the
 * matching time. A shift-press deletes it. Note_Edit_Manager reads Kind, Create_Pos and Upper when
 * saving.
 */
using UnityEngine;

public class Note_Script : MonoBehaviour {

    private bool isPressed = false;

    private UILabel label;

    private float before_pos;

    private AudioSource audio_;

    private Camera cam;

    public MyConst.Constants.Edit_Note_Kind Kind;

    public int Create_Pos;

    public Transform Upper;

	// Use this for initialization
	void Start () {
        label = transform.GetComponentInChildren<UILabel>();
        audio_ = GameObject.Find("Main_Sound").GetComponent<AudioSource>();
        cam = GameObject.Find("Camera").GetComponent<Camera>();

        // Needs a child named Upper, which Note_Edit_Manager reads to save a long note's end time.
        Upper = transform.FindChild("Upper");
	}

    void Update()
    {
        if (isPressed)
        {
            //좌우 이동하는 부분
            if (cam.ScreenToWorldPoint(Input.mousePosition).x > before_pos + 0.28f)
            {
                // Right steps stop at lane 4 (x 214) and left steps stop at lane 1 (x -212).
                if (transform.localPosition.x < 214)
                {
                    // The reference point moves 0.26 while the trigger is 0.28, so each further
                    // step needs a little more travel, and only one step can happen per frame.
                    before_pos = before_pos + 0.26f;

                    transform.localPosition += new Vector3(142, 0, 0);
                }
            }
            else if (cam.ScreenToWorldPoint(Input.mousePosition).x < before_pos - 0.28f)
            {
                if (transform.localPosition.x > -212)
                {
                    before_pos = before_pos - 0.26f;

                    transform.localPosition -= new Vector3(142, 0, 0);

                }
            }

            // 상하 이동하는 부분
            transform.position = new Vector3(transform.position.x, cam.ScreenToWorldPoint(Input.mousePosition).y, transform.position.z);

            // 시간 체크
            float time = transform.localPosition.y / 59114 * audio_.clip.length; //현재 노트의 Position값에 사운드 정보를 넣어서 초를 맞춤
            // Inverse of the editor mapping, y / 59114 * clip length, shown as minutes and
            // seconds; for example, 75.5 s shows as 01:15.50.
            label.text = ((int)(time / 60) * 100 + (time % 60)).ToString("00:00.00");
        }
    }

    void OnPress(bool isDown)
    {
        //shift를 누르고 있을때 터치하면 오브젝트가 사라짐
        if( ( isDown ) && ( Input.GetKey(KeyCode.LeftShift) ) )
        {
            // Holding Left Shift while pressing removes the note at once, so it is missing from
            // the next save.
            Destroy(gameObject);
        }
        else
        {
            isPressed = isDown;

            if (isDown)
            {
                label.enabled = true;

                // 완전 드래그 이동를 대비하여 가능 여부 장을 위한 초기 커서 X값
                before_pos = cam.ScreenToWorldPoint(Input.mousePosition).x;
            }
            else
            {
                // On release, the lane is worked out again from x. Only the four exact lane x
                // values change Create_Pos; any other x keeps the previous lane.
                label.enabled = false;

                // 마우스 놓을때 노트의 위치를 판단하여 할당
                switch ((int)transform.localPosition.x)
                {
                    case -212:
                        Create_Pos = 1;
                        break;
                    case -70:
                        Create_Pos = 2;
                        break;
                    case 72:
                        Create_Pos = 3;
                        break;
                    case 214:
                        Create_Pos = 4;
                        break;
                }
            }

        }

    }
}
