/*
 * Uses a scroll bar as a seek control for the "Main_Sound" audio. When not pressed, the bar tracks
 * playback, running from 1 at the start to 0 at the end. Pressing it pauses playback and shows the
 * chosen time; releasing it seeks there and resumes play if it was playing.
 */
using UnityEngine;
using System.Collections;
public class Pointer : MonoBehaviour {
	AudioSource Audio;
	UISprite gauge;
	UILabel label;
	UIScrollBar scroll;
	GameObject thumb;
	float now_pos;
	bool isplayed =false;
	bool isPress = false;
	float t;
	float time;
	float during;

	void Awake () {

		scroll = transform.parent.GetComponent<UIScrollBar>();
		Audio = GameObject.Find("Main_Sound").GetComponent<AudioSource>();
		during = Audio.clip.length;
        label = transform.FindChild("Label").GetComponent<UILabel>();
        label.enabled = false;
	}

    void Update() {
        if (isPress) {
            time = Mathf.Abs(1 - scroll.value) * during;
                         // Puts minutes in the hundreds so the format reads mm:ss.hh, e.g. 75.5 s
                         // gives 100 + 15.5 = 115.5, shown as "01:15.50".
                         label.text = ((int)(time / 60) * 100 + time % 60).ToString("00:00.00");
        }
        else {
            t = Audio.time / during;
            scroll.value = 1.0f - t;
            
        }
        
    }

	void OnPress(bool IsPress) {
        if (IsPress)
        {
            if (Audio.isPlaying)
            {
                Audio.Pause();
                isplayed = true;
            }
            isPress = true;
            label.enabled = true;
        }
        else
        {
            StartCoroutine(SetAudio());
            label.enabled = false;
        }
	}

	private IEnumerator SetAudio() {
        if (isplayed)
        {
            Audio.Play();
            isplayed = false;
        }
        // Bar value 0.25 on a 200 s clip seeks to 150 s.
        Audio.time = Mathf.Abs(1 - scroll.value) * during;
        isPress = false;
        yield return null;
	}
}
