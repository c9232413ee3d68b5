// Stand-in for the Google in-app billing plug-in (prime31's GoogleIAB) and the project's GoogleIABEventListener, the
// component on the "Manager" object that keeps the answer in Purchase (0 waiting, 1 paid, -1 failed).
// Nothing is ever paid here: purchaseProduct answers unpaid at once, Purchase = -1.
using System;
using UnityEngine;

public static class GoogleIAB
{
	public static string MyID;

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Console.WriteLine("purchase " + sku + " (order " + developerPayload + ", member " + MyID + "): not paid");
		GameObject manager = GameObject.Find("Manager");
		GoogleIABEventListener listener = manager == null ? null : manager.GetComponent<GoogleIABEventListener>();
		if (listener != null) listener.Purchase = -1;
	}
}

public class GoogleIABEventListener : MonoBehaviour
{
	public int Purchase;
}
