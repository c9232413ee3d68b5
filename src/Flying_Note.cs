/*
 * Moves a pooled note from its spawn point toward Target so that it arrives when the song's audio
 * time reaches arrive_time, while its child spins. If the tween ends without the note being
 * caught, Note_Fail shows a Bad effect and Init_Note parks the note off screen for reuse.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class Flying_Note : MonoBehaviour {

	public int MyLine = 0;
	public GameObject Target;
	Vector3 Target_pos;
	AudioSource audio_;
	public bool isAlive;
	SphereCollider my_col;
	
	// Use this for initialization
	void Awake()
	{
		Target_pos = Target.transform.position;
		audio_ = GameObject.Find("Sound_Manager").GetComponent<AudioSource>();
		my_col = transform.GetComponent<SphereCollider>();
	}
	
	public IEnumerator Note_Active(Vector3 start_Pos,float arrive_time,int line)
	{
		MyLine = line;
		transform.position = start_Pos;
		isAlive = true;
		// Time and distance are both scaled by 1.2, so speed stays constant and the note still
		// passes Target on time: arrive 10 and audio 8 give 2.4 s for 1.2 times the distance,
		// reaching Target after 2 s.
		float lead_time = (arrive_time-audio_.time)*1.2f;
		HOTween.To(transform, lead_time, new TweenParms().Prop("position",(Target_pos-start_Pos)*1.2f,true).OnStepComplete(Note_Fail).Ease(EaseType.Linear));
		HOTween.To(transform.GetChild(0), lead_time, "rotation", new Vector3(Random.Range(1f, 3f) * 360f, Random.Range(1f, 3f) * 360f, Random.Range(1f, 3f) * 360f), true);
		my_col.enabled=true;
        yield return null;
	}



	public void Note_Fail()
	{
		if (gameObject.activeInHierarchy&&gameObject.activeSelf)
		{
			StartCoroutine(GameObject.Find("Note_Manager").GetComponent<Note_Manager>().Show_Eff(MyConst.Constants.Effect.Bad));
			StartCoroutine(Init_Note(0));
		}
	}

	public IEnumerator Init_Note(float t)
	{
		if (t > 0)
			yield return new WaitForSeconds(t);

		isAlive = false;
		rigidbody.useGravity = false;
		HOTween.Kill(transform);
		HOTween.Kill(transform.GetChild(0));
		rigidbody.velocity = Vector3.zero;
		transform.position = new Vector3(-999, 0, 0);
		transform.GetChild(0).tag = "None";
		my_col.enabled = false;
		
	}

}
