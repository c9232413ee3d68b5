// Stand-in for iTween (Pixelplacement), the tween library: Hash, RotateBy (amounts in full turns, with "looptype"
// "loop"), ColorTo (the target's renderer material colour), ScaleTo (localScale), Stop and EaseType. As in the real
// one, each tween is an iTween component added to its target and advanced in its Update by game time: it starts the
// frame after it is made, ends exactly at start + "time", pauses while its object is inactive, and ends with Stop or
// the object's destruction; a new tween of the same kind on an object replaces the old. At the end it sends
// "oncomplete" (with "oncompleteparams") to "oncompletetarget" or its own object, if something there receives it.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo, easeInBounce, easeOutBounce }

	string method;
	float time;
	EaseType ease;
	bool loop;
	int frames;
	float born;
	float applied;            // RotateBy: the eased part of the turn already applied
	Vector3 from, to;         // RotateBy: degrees; ScaleTo: scales
	Color fromColor, toColor;
	Renderer rend;
	string onComplete;
	GameObject onCompleteTarget;
	object onCompleteParams;

	/// <summary>Key-value pairs; keys are read regardless of case, as iTween does.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		var t = Launch(target, "rotate", args);
		t.to = new Vector3(Float(args, "x", 0f), Float(args, "y", 0f), Float(args, "z", 0f)) * 360f;
	}

	public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
	public static void ColorTo(GameObject target, Hashtable args)
	{
		var t = Launch(target, "color", args);
		t.rend = target.GetComponent<Renderer>();
		t.fromColor = t.rend != null ? t.rend.material.color : Color.white;
		t.toColor = (Color)args["color"];
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		var t = Launch(target, "scale", args);
		t.from = target.transform.localScale;
		t.to = (Vector3)args["scale"];
	}

	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.End();
	}

	static iTween Launch(GameObject target, string method, Hashtable args)
	{
		foreach (var old in target.GetComponents<iTween>()) if (old.method == method) old.End();
		var t = target.AddComponent<iTween>();
		t.method = method;
		t.born = Time.time;
		t.time = Float(args, "time", 1f);
		object e = args["easetype"];
		t.ease = e == null ? EaseType.easeOutExpo : e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
		t.loop = string.Equals("" + args["looptype"], "loop", StringComparison.OrdinalIgnoreCase);
		t.onComplete = args["oncomplete"] as string;
		t.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
		t.onCompleteParams = args["oncompleteparams"];
		return t;
	}

	static float Float(Hashtable args, string key, float otherwise)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	void End() { enabled = false; Destroy(this); }

	void Update()
	{
		if (Time.time == born) return;
		frames++;
		float elapsed = frames * Time.deltaTime;
		bool done = elapsed >= time - 1e-4f;
		float e = done ? 1f : Ease(elapsed / time);
		if (method == "rotate") { transform.Rotate(to * (e - applied)); applied = e; }
		else if (method == "scale") transform.localScale = from + (to - from) * e;
		else if (rend != null) rend.material.color = Color.Lerp(fromColor, toColor, e);
		if (!done) return;
		if (loop) { frames = 0; applied = 0f; return; }
		End();
		if (onComplete != null && Receives(onCompleteTarget, onComplete)) onCompleteTarget.SendMessage(onComplete, onCompleteParams);
	}

	float Ease(float x)
	{
		switch (ease)
		{
			case EaseType.linear: return x;
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * x);
			case EaseType.easeInBounce: return 1f - OutBounce(1f - x);
			default: return OutBounce(x);
		}
	}

	static float OutBounce(float x)
	{
		const float k = 7.5625f, d = 2.75f;
		if (x < 1f / d) return k * x * x;
		if (x < 2f / d) { x -= 1.5f / d; return k * x * x + 0.75f; }
		if (x < 2.5f / d) { x -= 2.25f / d; return k * x * x + 0.9375f; }
		x -= 2.625f / d;
		return k * x * x + 0.984375f;
	}

	// iTween sends with DontRequireReceiver: nothing is said when no component has the method
	static bool Receives(GameObject go, string name)
	{
		const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (var c in go.GetComponents<MonoBehaviour>())
			for (Type k = c.GetType(); k != typeof(MonoBehaviour); k = k.BaseType)
				if (k.GetMethods(declared).Any(m => m.Name == name)) return true;
		return false;
	}
}
