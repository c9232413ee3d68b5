using UnityEngine;

public class LookAtTheCamera : MonoBehaviour {

    public bool x_90 = false;

    Transform Cam_Pos;
    /// <summary>
    /// LookAt aims +Z at the camera. This extra 180° turn about Y flips the object to show its
    /// other side.
    /// </summary>
    Vector3 Fix_vector = new Vector3(0, 180, 0);

	// Use this for initialization
	void Start () {
        Cam_Pos = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
        //움직일 오브젝트를 참조
        gameObject.transform.LookAt(Cam_Pos);

        //x축(전방)을 기준으로 y축을 180도 돌림
        transform.Rotate(Fix_vector);

        //x축을 기준으로 회전값(90) 적용
        if (x_90) { transform.Rotate(90, 0, 0); }
	}
}
