using UnityEngine;
using System.Collections;

public class DownloadTexture : MonoBehaviour {

	public string url;

	//url 의 그림을 받아서 UITexture 에 보여준다. 실패하면 지금 그림을 그대로 둔다
	public IEnumerator Init_Img()
	{
		if (string.IsNullOrEmpty(url))
			yield break;
		// Stopping the string-started run first means an earlier url's download cannot land after
		// this one.
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
			GetComponent<UITexture>().mainTexture = www.texture;
	}

	public void start_www()
	{
		stop_www();
		StartCoroutine("Init_Img");
	}

	public void stop_www()
	{
		StopCoroutine("Init_Img");
	}
}
