/*
 * Tracks the bomb bug's health from 0 to 100 and shows it by tinting the material with (1, HP/100,
 * HP/100), so HP 50 gives (1, 0.5, 0.5). Damage that leaves HP at 0 starts
 * Note_Manager.Show_Result(true). The shake texture and animation turn on at 50 or below and turn
 * off only once Heal lifts HP above 50.
 */
using UnityEngine;
using System.Collections;

public class Bomb_Bug_Scr : MonoBehaviour {
	
	bool eff = false;
	private Material mat;
	private Animator anim;
	public Texture NoShake;
	public Texture Shake;
	public Texture Boom_Texture;
	public int HP = 100;
	
	bool isShaking = false;
	bool isBoom = false;
	Note_Manager manager;
	void Awake()
	{
		manager = GameObject.Find("Note_Manager").GetComponent<Note_Manager>();
		mat =  transform.FindChild("default002").GetComponent<SkinnedMeshRenderer>().material;
		anim = transform.GetComponent<Animator>();
	}
	public void Damage(int dmg)
	{
		
		if(isBoom)
			return;
		
		HP -= dmg;
		if(HP < 0)
			HP = 0;
		
		mat.color = new Color(1f, HP/100.0f, HP/100.0f);
		if(HP == 0)
			StartCoroutine(manager.Show_Result(true));
		else if(HP <= 50 && !isShaking)
		{
			isShaking = true;
			mat.mainTexture = Shake;
			anim.SetTrigger("Shake");
		}
	}
	public void Heal(int heal)
	{
		
		if(isBoom)
			return;
		
		HP += heal;
		if(HP > 100)
			HP = 100;
		mat.color = new Color(1f, HP/100.0f,HP/100.0f);
		if(isShaking && HP > 50)
		{
			isShaking = false;
			mat.mainTexture = NoShake;
			anim.SetTrigger("NoShake");
		}
	}
	
	public void Skill_eff()
	{
		StartCoroutine( skilleff());
	}
	
	/// <summary>
	/// Flashes black, then tweens back to the health tint over 0.2 seconds. Afterwards it sets the
	/// tint directly, so the tint is correct even if HP changed during the flash.
	/// </summary>
	IEnumerator skilleff()
	{
		eff = true;
		
		mat.color = Color.black;
		iTween.ColorTo(transform.FindChild("default002").gameObject
			,iTween.Hash("color", new Color(1f, HP/100.0f, HP/100.0f)
						, "time", 0.2f
						, "oncomplete", "Noeff"
						, "oncompletetarget", gameObject));
		
		yield return new WaitForSeconds(0.2f);
		eff = false;
		mat.color = new Color(1f, HP/100.0f, HP/100.0f);
	}
	
	public void Bomb()
	{
		mat.mainTexture = Boom_Texture;
		anim.SetTrigger("Boom");
		
	}
	
	
	public void pause(){GetComponent<Animator>().enabled = false;}
	public void resume(){GetComponent<Animator>().enabled = true;}
}
