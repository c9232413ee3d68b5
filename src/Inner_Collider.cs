/*
 * Marks a note Perfect while it overlaps this trigger and Good once it leaves. Long-note ends are
 * tagged directly, and other notes are tagged through their first child.
 */
using UnityEngine;

public class Inner_Collider : MonoBehaviour {

	void OnTriggerEnter(Collider col)
    {
		if (col.gameObject.name=="Note_Long_End" || col.gameObject.name=="Note_Long_Start")
			col.gameObject.tag="Perfect";
		else
        {
			col.transform.GetChild(0).gameObject.tag = "Perfect";
        }
    }
    void OnTriggerExit(Collider col)
    {
		if (col.gameObject.name == "Note_Long_End" || col.gameObject.name == "Note_Long_Start")
			col.gameObject.tag = "Good";
		else
		{
			col.transform.GetChild(0).gameObject.tag = "Good";
		}
    }
	
}
