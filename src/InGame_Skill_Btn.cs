/*
 * Drives one in-game skill button. Set_Icon binds the skill data and caches the sprites and label,
 * Update_Useable shades the button by current SP, and Skill_Use runs a one-second countdown that
 * disables the button. Stop_Cooltimer and Resume_Cooltimer pause and restart that countdown by
 * name.
 */
using UnityEngine;
using System.Collections;

public class InGame_Skill_Btn : MonoBehaviour {

	MyConst.Constants.Skill_Data My_Data;
	UISprite Filled;
	UISprite bg;
	UILabel label;
	int now_sp=0;
	bool isused = false;
	int cooltime=20;

	public void Set_Icon(MyConst.Constants.Skill_Data data)
	{
		My_Data = data;
		collider.enabled = true;
		GetComponent<UISprite>().enabled = true;
		GetComponent<UIButton>().enabled = true;
		transform.FindChild("Icon").GetComponent<UISprite>().enabled = true;
		transform.FindChild("Icon").GetComponent<UISprite>().spriteName = data.Icon_Name;
		Filled = transform.FindChild("Sprite").GetComponent<UISprite>();
		Filled.enabled=true;
		bg = GetComponent<UISprite>();
		label = transform.FindChild("Label").GetComponent<UILabel>();
	}

	public MyConst.Constants.Skill_Data Get_Data()
	{
		return My_Data;
	}

	public void Update_Useable(int sp)
	{
		now_sp = sp;
		if(My_Data!=null)
		{
			if (My_Data.SP_Cost <= sp)
			{
				Filled.fillAmount=0;
				if (!label.enabled)
				{
					bg.spriteName = "ingame_button_skill";

				}
			}
			else
			{
				// The fill covers the missing share of the cost: SP 30 against a cost of 50 gives
				// 1 - 0.6 = 0.4.
				Filled.fillAmount = 1 - ((float)sp/(float)My_Data.SP_Cost);
				bg.spriteName = "ingame_button_skill_cooltime";
			}
		}
		
	}



	public IEnumerator Skill_Use()
	{
		// label is only set by Set_Icon, so the countdown does nothing before a skill is bound.
		if (label != null)
		{
			isused = true;
			label.enabled = true;
			collider.enabled = false;
			while (cooltime > 0)
			{


				label.text = ""+cooltime;
				yield return new WaitForSeconds(1);
				cooltime--;
			}

			label.enabled = false;
			collider.enabled = true;
			if (now_sp >= My_Data.SP_Cost)
			{
				bg.spriteName = "ingame_button_skill";
				gameObject.GetComponent<UIButton>().UpdateColor(true, true);
			}

			isused = false;
			// cooltime is reset only after a full run, so a stopped and restarted coroutine
			// continues from the remaining count.
			cooltime = 20;


		}
	}


	public void Init_Bg()
	{
		bg.spriteName = "ingame_button_skill_cooltime";
		StartCoroutine("Skill_Use");
	}

	public void Stop_Cooltimer()
	{
		if(isused)
			StopCoroutine("Skill_Use");
	}
	public void Resume_Cooltimer()
	{
		if (isused)
			StartCoroutine("Skill_Use");
		gameObject.GetComponent<UIButton>().UpdateColor(true, true);
	}
}
