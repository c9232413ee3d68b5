using UnityEngine;

//노트 에디트 씬시 오디오의 초단위 앞 뒤 숫자를 분리하여 출력하는 기능
public class Audio_Time_View : MonoBehaviour {

    /// <summary>
    /// Shows play time against clip length. Minutes are packed as minutes*100+seconds so "00:00.00"
    /// splits them: 125.5 s gives 205.5, shown as "02:05.50".
    /// </summary>
    private UILabel label;

    private AudioSource audio_;

	// Use this for initialization
	void Start () {
        label = GetComponent<UILabel>(); //레이블 참조
        audio_ = GameObject.Find("Main_Sound").GetComponent<AudioSource>(); //메인 사운드 참조
	}
	
	// Update is called once per frame
	void Update () {
        // 현재 플레이 초 / 오디오 길이의 초
        //  초데이터(4.99초) => 04.99초 형태로 출력
        label.text = 
            
            ((int)(audio_.time / 60) * 100 + (audio_.time % 60)).ToString("00:00.00")
             + "/" +
            
            ((int)(audio_.clip.length / 60) * 100 + (audio_.clip.length % 60)).ToString("00:00.00");
	}
}
