/*
 * Maps a Constants.Sound_Eff value to one of the clips set in the inspector and plays it once on
 * the attached AudioSource. Callers only pass the kind and never touch clips directly, so adding a
 * sound means adding a field and a case here.
 */
using UnityEngine;
using MyConst;

public class Sound_Eff_manager : MonoBehaviour {

    public AudioClip Sausage;
    public AudioClip Rock;
    public AudioClip Success;
    public AudioClip Bomb;
    public AudioClip Damaged;
    public AudioClip Fever;
    public AudioClip Expansion;
    public AudioClip Double_Score;
    public AudioClip Heal;
    public AudioClip Note_Bomb;
    public AudioClip Levelup;


    private bool isPlayed;

	void Update () {
	
	}
    public void Set_Eff(Constants.Sound_Eff kind)
    {
        AudioClip temp;
        // Each listed kind selects its matching field. Any value without its own case falls to
        // default and plays Levelup.
        switch (kind)
        {
            case (Constants.Sound_Eff.Rock):
                temp = Rock;
                break;
            case (Constants.Sound_Eff.Sausage):
                temp = Sausage;
                break;
            case (Constants.Sound_Eff.Success):
                temp = Success;
                break;
            case (Constants.Sound_Eff.Bomb):
                temp = Bomb;
                break;
            case (Constants.Sound_Eff.Damaged):
                temp = Damaged;
                break;
            case (Constants.Sound_Eff.Double_Score):
                temp = Double_Score;
                break;
            case (Constants.Sound_Eff.Expansion):
                temp = Expansion;
                break;
            case (Constants.Sound_Eff.Fever):
                temp = Fever;
                break;
            case (Constants.Sound_Eff.Heal):
                temp = Heal;
                break;
            case (Constants.Sound_Eff.Note_Bomb):
                temp = Note_Bomb;
                break;
            default:
                temp = Levelup;
                break;
        }
        // PlayOneShot layers the clip over whatever the source is already playing instead of
        // replacing its clip, so rapid effects can overlap.
        audio.PlayOneShot(temp);
        isPlayed = true;
    }
}
