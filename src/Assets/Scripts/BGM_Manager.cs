/*
 * Chooses one of eleven inspector-assigned clips for the AudioSource on the same GameObject, keyed
 * by the Music enum from MyConst. Set_Bgm only swaps the clip and turns looping off; it does not
 * start playback, so the caller must play the source afterwards. Play_ only raises the isPlayed
 * flag.
 */
using UnityEngine;

public class BGM_Manager : MonoBehaviour {
	public AudioClip Fighting_Larva;
	public AudioClip LaCampanela;
	public AudioClip turkishMarch;
	public AudioClip Bumblebee;
	public AudioClip Canon;
	public AudioClip Chopstick;
	public AudioClip Destiny;
	public AudioClip HabaneraTango;
	public AudioClip Hokeypokey;
	public AudioClip HungarianDance;
	public AudioClip SwanLake;
	bool isPlayed;
	public	void Set_Bgm(MyConst.Constants.Music kind)
	{
		
		// Each case assigns the matching field and sets loop to false, so every track plays once.
		// A value with no case leaves the previous clip and loop setting in place.
		switch(kind)
		{
			
		case MyConst.Constants.Music.Fighting_Larva:
			audio.clip = Fighting_Larva;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.LaCampanela:
			audio.clip = LaCampanela;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.TurkishMarch:
			audio.clip = turkishMarch;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.Bumblebee:
			audio.clip = Bumblebee;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.Canon:
			audio.clip = Canon;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.Chopstick:
			audio.clip = Chopstick;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.Destiny:
			audio.clip = Destiny;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.HabaneraTango:
			audio.clip = HabaneraTango;
			audio.loop = false;
			break;
		case MyConst.Constants.Music.Hokeypokey:
			audio.clip = Hokeypokey;
			audio.loop = false;
			break;
			
		case MyConst.Constants.Music.HungarianDance:
			audio.clip = HungarianDance;
			audio.loop = false;
			break;
			
		case MyConst.Constants.Music.SwanLake:
			audio.clip = SwanLake;
			audio.loop = false;
			break;
			
		}
	}	
	public void Play_(){ isPlayed = true;}
}
