/*
 * Tags a shop item object with its shop kind, set in the inspector.
 */
using UnityEngine;

public class Buy_Info : MonoBehaviour {

	public MyConst.Constants.shop_Kind Kind;

}
