/*
 * Runs a skill area. Dir_ON enables a sphere collider and grows an effect mesh, and notes entering
 * the sphere while the skill is active have their tweens killed. Once the half-second cast phase
 * is over, that happens after a short random delay. Dir_Off disables the collider, clears every
 * collected note through Note_Bomb, and shrinks the effect, hiding its renderer when the shrink
 * completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class Skill_Direction : MonoBehaviour {
    private bool isSkill;
    private Note_Manager manager;
    private MeshRenderer Eff_Renderer;
    private SphereCollider my_col;
    private List<Transform> lists = new List<Transform>();
    private bool isCasting;
	
    void Awake()
    {
        manager = GameObject.Find("Note_Manager").GetComponent<Note_Manager>();
        Eff_Renderer = transform.GetChild(0).GetComponent<MeshRenderer>();
        my_col = transform.GetComponent<SphereCollider>();
    }
    public void Dir_ON()
    {
        my_col.enabled = true;
        Eff_Renderer.enabled = true;
        iTween.ScaleTo(Eff_Renderer.gameObject, iTween.Hash("scale", new Vector3(4, 4, 4), "time", 0.5f, "easetype", "easeoutbounce"));
        isSkill = true;
        isCasting = true;
        StartCoroutine(Cast_Off());
    }
    IEnumerator Cast_Off()
    {
        yield return new WaitForSeconds(0.5f);
        isCasting = false;
    }
    public void Dir_Off()
    {
        my_col.enabled = false;
        StartCoroutine(Note_Bomb());
        iTween.ScaleTo(Eff_Renderer.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "oncomplete", "Eff_Off", "oncompletetarget", gameObject, "easetype", "easeinbounce"));
    }
    public void Eff_Off()
    {
        Eff_Renderer.enabled = false;
    }
	
	void OnTriggerEnter(Collider col){
        // Every entering transform is recorded even while the skill is inactive, and Note_Bomb
        // clears all of them.
        lists.Add(col.transform);
        if (!isSkill)
        {
            return;
        }
        StartCoroutine(Stop_Tween(col.transform));
	}
    IEnumerator Stop_Tween(Transform tr)
    {
        // During casting, notes stop at once. Afterwards, long-note starts wait 0.3 to 0.4 s and
        // other notes wait 0 to 0.3 s, so they do not all halt together.
        if (!isCasting)
        {
            if (tr.gameObject.name == "Note_Long_Start")
            {
                yield return new WaitForSeconds(Random.Range(0.3f, 0.4f));
            }
            else
            {
                yield return new WaitForSeconds(Random.Range(0, 0.3f));
            }
        }
        HOTween.Kill(tr);
        manager.Effects.Eff_X2.Clear();
    }
    IEnumerator Note_Bomb()
    {
        // isSkill is cleared first, so notes entering from now on are no longer stopped.
        isSkill = false;
        for (int i = 0; i < lists.Count; i++)
        {
            StartCoroutine(manager.Skill_Bomb_Eff(lists[i]));
            // A long note resets both ends and runs Skill_Note_Cal twice, while a plain note is
            // reinitialised and counted once. Each note also gets a bomb effect.
            if (lists[i].gameObject.name == "Note_Long_End" || lists[i].gameObject.name == "Note_Long_Start")
            {
                lists[i].parent.parent.GetComponent<Long_Note>().Both_init();
                StartCoroutine(manager.Skill_Note_Cal());
                StartCoroutine(manager.Skill_Note_Cal());
            }
            else
            {
                StartCoroutine(lists[i].GetComponent<Flying_Note>().Init_Note(0));
                StartCoroutine(manager.Skill_Note_Cal());
            }
        }
        lists.Clear();
        yield return null;
    }
}
