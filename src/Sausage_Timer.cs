using UnityEngine;

public class Sausage_Timer : MonoBehaviour {

    private UILabel label;

    private UILabel gold_label;

    private UILabel candy_label;

    private UILabel sausage_label;

    private float timer;

    /// <summary>
    /// Real time of the previous tick. Each frame subtracts only the time since then, and
    /// Time.timeScale doesn't affect it.
    /// </summary>
    private float b_t;

    private bool isworking = false;

	// Use this for initialization
	void Awake () {
        // 레이블 컴포넌트 참조
        label = this.transform.GetComponent<UILabel>();

        // 골드, 캔디, 소세지 레이블들을 참조
        gold_label = transform.parent.FindChild("label_Gold").GetComponent<UILabel>();
        candy_label = transform.parent.FindChild("label_Candy").GetComponent<UILabel>();
        sausage_label = transform.parent.FindChild("label_sausage").GetComponent<UILabel>();

	}
	
	// Update is called once per frame
	void Update () {
        if (isworking)
        {
            //timer에 시간 깎아서 적용
            timer -= Time.realtimeSinceStartup - b_t;

            //분:초 형태로 변경
            label.text = ((int)timer / 60).ToString("00") + ":" + ((int)timer % 60).ToString("00");

            // 시간 끝에 도달했을시
            if (timer <= 1)
            {
                // 레이블 00시 00분으로 재설정
                label.text = "00:00";

                // 소세지 충전 콜
                print("소세지 충전 콜");
                // Started once per countdown, because isworking is cleared just below.
                StartCoroutine(GameObject.Find("Conduit").GetComponent<Conduit>().Finance_Receive(gold_label, candy_label, sausage_label));

                // 업데이트문 반복 가동 중지
                isworking = false;
                return;
            }

            // 딜레이 보정
            b_t = Time.realtimeSinceStartup;
        }
	}

    /// <summary>
    /// Can run before Awake, so the label is fetched here if still null. A negative t stops the
    /// timer at "00:00".
    /// </summary>
    public void Set_Timer(int t)
    {
        if (t >= 0)
        {
            // 충전 남은 시간 설정
            timer = t;

            // 레이블 컴포넌트 참조
            if (label == null)
            {
                label = this.transform.GetComponent<UILabel>();
            }

            // 초기 타임을 분으로 변경 => 00:00 형태로 레이블에 적용
            label.text = ((int)timer / 60).ToString("00") + ":" + ((int)timer % 60).ToString("00");

            // 작동 시간 오차 맞추기 위한 초기화
            b_t = Time.realtimeSinceStartup;

            // 타이머 업데이트 시작
            isworking = true;
        }
        else
        {
            // 레이블 컴포넌트 참조
            if (label == null)
            {
                label = this.transform.GetComponent<UILabel>();
            }

            // 시간 값이 없는 경우 다 0
            timer = 0;
            label.text = "00:00";
            isworking = false;
        }
    }
}
