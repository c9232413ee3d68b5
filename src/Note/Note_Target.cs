/*
 * Tracks which notes are inside the hit zone. On entry, a note is tagged "Good" unless it is
 * already "Perfect" and is added to a list. On exit, a note still in its list is removed and,
 * unless it was hit, failed. Long-note ends are tracked by their own object, other notes by their
 * first child.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using MyConst;

public class Note_Target : MonoBehaviour {

	public List<GameObject> Oncols;
    public List<GameObject> Long_Oncols;
	public Note_Manager manager;


    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Note_Long_End" || col.gameObject.name == "Note_Long_Start")
        {
            if (col.gameObject.tag != "Perfect")
            {
                col.gameObject.tag = "Good";
            }
            Long_Oncols.Add(col.gameObject);
        }
        else
        {
            Oncols.Add(col.transform.GetChild(0).gameObject);
            if (col.transform.GetChild(0).gameObject.tag != "Perfect")
            {
                col.transform.GetChild(0).gameObject.tag = "Good";
            }
        }
	}
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "Note_Long_End" || col.gameObject.name == "Note_Long_Start")
        {
            // A long-note end that leaves tagged "Hited" only has its tweens killed. Any other tag
            // counts as a miss on the Long_Note two levels up and stops the manager's waiting.
            if (Long_Oncols.Exists(delegate(GameObject obj)
            {
                return obj == col.gameObject;
            }))
            {
                Long_Oncols.Remove(col.gameObject);

                if (col.gameObject.tag == "Hited")
                {
                    HOTween.Kill(col.transform);
                }
                else
                {
                    col.transform.parent.parent.GetComponent<Long_Note>().Note_Fail(col.gameObject);
                    manager.Stop_Waiting();
                }
            }
        }
        else
        {
            // Only notes still listed are failed, so a note already removed from Oncols leaves
            // without a second failure.
            if (Oncols.Exists(delegate(GameObject obj)
            {
                return obj == col.transform.GetChild(0).gameObject;
            }))
            {
                Oncols.Remove(col.transform.GetChild(0).gameObject);
                col.GetComponent<Flying_Note>().Note_Fail();
            }
        }
    }
}
