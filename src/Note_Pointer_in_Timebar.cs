using UnityEngine;

/// <summary>
/// Has no behaviour of its own; Start and Update are empty.
/// </summary>
public class Note_Pointer_in_Timebar : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
