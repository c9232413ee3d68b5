/*
 * Shows a countdown fetched from the server in its UILabel, refreshing every 60 seconds while the
 * object is enabled.
 */
using UnityEngine;
using System.Collections;

public class Rank_Timer : MonoBehaviour {
	
	private UILabel label;


	// Use this for initialization
	void Awake () {
		
		label=GetComponent<UILabel>();
	}

	
	
	IEnumerator Get_Rank_Time()
	{
		string URL=MyConst.Constants.Base_URL+"larva3d/week_value_m.php";
		WWW w=new WWW(URL);
		
		yield return w;

        // Field 0 is a total hour count and field 1 the minutes, shown as sent. For example, t 26
        // gives 1 day and 2 hours, t 24 omits the hours, and t 0 shows minutes only.
        int t = System.Convert.ToInt32(w.text.Split('#')[0]);

        int day = t / 24;
        int hour= t % 24;

        if (day > 0)
        {
            if (hour > 0)
            {
                label.text = day + "일 " + hour + "시간 " +w.text.Split('#')[1] + "분";
            }
            else
                label.text = day + "일 " + w.text.Split('#')[1] + "분";
        }
        else
        {
            if (hour < 1)
                label.text = w.text.Split('#')[1] + "분";
            else
                label.text = hour + "시간 " + w.text.Split('#')[1] + "분";
        }
		yield return new WaitForSeconds(60);
		// Restarting by name instead of looping keeps the running instance stoppable by the named
		// StopCoroutine in OnDisable.
		StartCoroutine("Get_Rank_Time");
	}
	
	void OnEnable()
	{
		StartCoroutine("Get_Rank_Time");
	}
	void OnDisable()
	{
		StopCoroutine("Get_Rank_Time");
	}
}
