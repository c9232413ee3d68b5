using UnityEngine;

/// <summary>
/// Drag handle on a note. While pressed, the parent sprite's height follows this handle's local y.
/// On release, the collider is refitted and the note may become a long note.
/// </summary>
public class Hit_to_Long : MonoBehaviour {

    private Note_Edit_Manager manager;

    private UISprite img;                //UI스프라이트

    private Vector2 hots;

    private bool canScale = false;

	// Use this for initialization
	void Start () {
        manager = GameObject.Find("Note_Edit_Manager").GetComponent<Note_Edit_Manager>();
        img = transform.parent.GetComponent<UISprite>();
        hots = new Vector2(0.5f, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
        if (canScale)
        {
            // The 5 is the base height, so the handle at y=0 leaves the note at 5.
            img.height = 5 + (int)(transform.localPosition.y);
        }
	}

    void OnPress(bool isPress)
    {
        canScale = isPress;
        if (!isPress)
        {
            //마우스 커서 돌려놓기
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            
            // 부모의 콜라이더 다시 맞춰주기
            // 몇 칸의 일정한 상황만 발생됨을 전제로 한 코드
            BoxCollider my_col = transform.parent.GetComponent<BoxCollider>();

            // Integer division: height 46 gives a centre of 20, not 20.5.
            my_col.center = new Vector3(0, (img.height - 5) / 2, 0);
            my_col.size = new Vector3(142, img.height -5 , 1);
            

            // 만약 35 이상 커졌다면 롱노트로 전환(클릭해도 캡처됨)
            if (img.height > 35)
            {
                transform.parent.GetComponent<Note_Script>().Kind = MyConst.Constants.Edit_Note_Kind.Long;
            }
        }
    }

    //롱 변경 효과(커서 변경)
    void OnHover(bool isOver)
    {
        if (isOver)
        {
            Cursor.SetCursor(manager.cursur, hots, CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
        
    }

}
