/*
 * Shows a gift-point total as a fill gauge, a count of openable gifts and a remainder label, and
 * rotates the object while at least one gift can open.
 */
using UnityEngine;

public class Gift_Point_Manager : MonoBehaviour {

	public UISprite ForeGround;
	public UILabel Can_Open_Count;
	public UILabel Less_Point;

	private int Gift_Point;
	//100이 된 수만큼 카운트된다.

	void Start () {
	}

	void Update () {
	}

	public void Refresh(int point){
		Gift_Point = point;
		// Integer remainder first, then float division: 250 points fills 0.5, shows 2 openable and
		// "50/100"; under 100 points the tween resets and stops.
		ForeGround.fillAmount = Gift_Point%100/100.0f;
		Can_Open_Count.text = (Gift_Point/100).ToString();
		Less_Point.text = Gift_Point%100+"/100";

		if(Gift_Point/100 > 0){
			transform.gameObject.GetComponent<TweenRotation>().enabled = true;
			transform.gameObject.GetComponent<TweenRotation>().PlayForward();
		}else{
			transform.gameObject.GetComponent<TweenRotation>().ResetToBeginning();
			transform.gameObject.GetComponent<TweenRotation>().enabled = false;
		}

	}
}
