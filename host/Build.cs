// Small helpers for the scene builders: the objects a scene file would hold, made in code (art is blank).
using UnityEngine;

static class Build
{
	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	/// <summary>The object at a path under root, made where missing.</summary>
	public static GameObject Path(GameObject root, string path)
	{
		GameObject go = root;
		foreach (string part in path.Split('/'))
		{
			var t = go.transform.Find(part);
			go = t != null ? t.gameObject : Go(part, go);
		}
		return go;
	}

	public static T With<T>(this GameObject go) where T : Component { return go.GetComponent<T>() ?? go.AddComponent<T>(); }

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		var l = Path(parent, name).With<UILabel>();
		l.text = text;
		return l;
	}

	public static UISprite Sprite(GameObject parent, string name, string sprite = "")
	{
		var s = Path(parent, name).With<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	public static UIPanel Panel(GameObject parent, string name, bool active = true)
	{
		var p = Path(parent, name).With<UIPanel>();
		p.gameObject.SetActive(active);
		return p;
	}

	/// <summary>A touchable button that sends function (with itself) to target when clicked.</summary>
	public static GameObject Button(GameObject parent, string name, GameObject target, string function)
	{
		var go = Path(parent, name);
		go.With<BoxCollider>();
		var m = go.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = function;
		return go;
	}

	public static GameObject Prefab(GameObject go) { return Runtime.MakePrefab(go); }

	public static AudioClip Clip(string name, float seconds) { return new AudioClip(name, seconds); }
}

/// <summary>Scene wiring (Unity's animation events and tween callbacks): once enabled, waits for a tween to end
/// (if any) and some seconds more, then sends a message to a target.</summary>
public class Cue : MonoBehaviour
{
	public UITweener tween;
	public float seconds;
	public GameObject target;
	public string message;
	bool tweenStarted;
	float waited;

	void Update()
	{
		if (tween != null && !tweenStarted) { tweenStarted = tween.enabled; return; }
		if (tween != null && tween.enabled) return;
		waited += Time.deltaTime;
		if (waited + 1e-4f < seconds) return;
		enabled = false;
		target.SendMessage(message);
	}
}
