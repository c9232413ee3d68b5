/*
 * Groups the scene's hit, text, combo, fever and skill effect references into one serializable
 * object. A component with an All_Effects field can then show and assign them together in the
 * inspector. The class has no logic of its own.
 */
using UnityEngine;

[System.Serializable]
public class All_Effects {
	public Text_Eff Eff_Perfect_text;
	public Text_Eff Eff_Good_text;
	public Text_Eff Eff_Bad_text; 
	public Combo_Eff Eff_Combo;
	public ArraySpriteAnimation Eff_hit_Perfect;
	public ArraySpriteAnimation Eff_hit_Good;
	public ArraySpriteAnimation End_Sprite;
	public Text_Eff Eff_X2;
	public ParticleSystem Eff_Hit_Long;
	public ParticleSystem Eff_hit_Stone;
	public Text_Eff Eff_Ready;
	public Text_Eff Eff_Go;
	public ArraySpriteAnimation Eff_Fever_text;
	public ParticleSystem Skill_Use;
	public ParticleSystem Eff_Decision;
	public ParticleSystem Eff_Heal;
	public GameObject Fever_During_Render;
	public MeshRenderer Eff_Double_score;
	public GameObject Skill_Boom;
	public GameObject Light_Eff;
	public Transform Ground_Eff;
}
