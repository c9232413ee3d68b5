/*
 * Shows a combo count in a child label with a scale pop. Play rewinds the tween before setting the
 * text, so each new count restarts the pop from the beginning.
 */
using UnityEngine;

public class Combo_Eff : MonoBehaviour {

	private UILabel label;
	private TweenScale tween;
	
	// Use this for initialization
	void Awake () {
	
		label = transform.FindChild("Label").GetComponent<UILabel>();
		tween = transform.GetComponent<TweenScale>();
	}
	
	public void Play(int combo){
		tween.ResetToBeginning();
		label.text = combo.ToString();
		tween.PlayForward();
	}
}
