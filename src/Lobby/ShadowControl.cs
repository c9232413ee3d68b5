/*
 * Keeps a shadow object under a tracked transform on the horizontal plane and fades it, through
 * the material's "_Transparent" float, as that transform rises. When no target is set in the
 * inspector, it looks one up after a one-second delay, and Update stays idle until then.
 */
using UnityEngine;
using System.Collections;

public class ShadowControl : MonoBehaviour {
    public Transform mainchar;
    public bool isLobby;

    private bool isWorking;
    private float trans;
	
    void Awake()
    {
        trans = renderer.material.GetFloat("_Transparent");
        if (mainchar == null)
        {
            StartCoroutine(Set_Mainchar());
        }
        else
        {
            isWorking = true;
        }
    }

    IEnumerator Set_Mainchar()
    {
        yield return new WaitForSeconds(1);
        if(isLobby){
            print(GameObject.Find("Bip0"));
            mainchar = GameObject.Find("Bip0").transform;
        }
        else{
            mainchar = GameObject.Find("Note_Manager").GetComponent<Note_Manager>().My_Char;
        }
        isWorking = true;
    }
    void Update()
    {
        if (isWorking)
        {
            // Worked example: with the target at y = 0.5, the shadow is scaled to 1.5 outside the
            // lobby, and transparency becomes 1 - 0.25 = 0.75.
            float s = 1 + mainchar.position.y;
            gameObject.transform.position = new Vector3(mainchar.position.x, gameObject.transform.position.y, mainchar.position.z);
            if (!isLobby)
            {
                gameObject.transform.localScale = new Vector3(s, s, 1);
            }

            trans = 1 - (mainchar.position.y * 0.5f);
            renderer.material.SetFloat("_Transparent", trans);
        }
    }
}
