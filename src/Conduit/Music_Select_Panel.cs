/*
 * Drag handle for a music selector. While pressed it shifts its parent sideways by the pointer's
 * world-space movement and disables the sibling Select collider. On release it snaps the parent's
 * Y rotation to a multiple of 60 degrees and stores the matching song in Conduit.Selected_Music.
 */
using UnityEngine;

public class Music_Select_Panel : MonoBehaviour {
	
	private float Before_Pos;
	private bool isPress=false;
	private Camera cam;

	// Use this for initialization
	void Awake () {
		cam = GameObject.Find("UI Root (2D)").transform.GetChild(0).GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		if(isPress){
			// The world-space delta since the last frame is scaled by 600; y is forced to 0 and z
			// to 1000.
			transform.parent.localPosition =new Vector3(transform.parent.localPosition.x+ (Before_Pos-cam.ScreenToWorldPoint(Input.mousePosition).x)*600,0,1000);
			Before_Pos=cam.ScreenToWorldPoint(Input.mousePosition).x;
		}
	}
	
	void OnPress(bool isDown){
		isPress=isDown;
		if(isPress){
			Before_Pos=cam.ScreenToWorldPoint(Input.mousePosition).x;
			transform.parent.parent.FindChild("Select").GetComponent<BoxCollider>().enabled=false;
		}
		else{
			float rot=transform.parent.rotation.eulerAngles.y;
			// Rounds to the nearest 60 degrees, with a remainder of exactly 30 rounding down. For
			// rot 95, i is 1, the remainder 35 exceeds 30, so i becomes 2 and q is 120.
			int i=(int)rot/60;
			if(rot%60>30)
				i++;
						
			float q= rot+(i*60-rot);
			Holoville.HOTween.HOTween.To(transform.parent,.3f,"rotation",new Vector3(0,q,0));
			transform.parent.parent.FindChild("Select").GetComponent<BoxCollider>().enabled=true;
			
			Conduit cd=GameObject.Find("Conduit").GetComponent<Conduit>();
			// 0, 180 and 360 select the same song; any other q leaves Selected_Music unchanged.
			if(q==60||q==60*4)
				cd.Selected_Music=  MyConst.Constants.Music.TurkishMarch;
			if(q==120||q==60*5)
				cd.Selected_Music=  MyConst.Constants.Music.Fighting_Larva;
			if(q==0||q==60*6||q== 180)
				cd.Selected_Music= MyConst.Constants.Music.LaCampanela;
            
			print(System.Convert.ToInt32(cd.Selected_Music));
		}
	}
}
