// Stand-in for NGUI (the Tasharen UI kit): the tweeners and SpringPanel. An enabled tweener on an active object
// animates in its Update over game time, linearly from `from` to `to`, on the transform's localScale, localPosition
// or local Euler angles or on a widget's or panel's alpha, and disables itself at the end.
// SpringPanel moves its object's localPosition to `target`.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	[NonSerialized] float mFactor;

	void Update()
	{
		mFactor += duration > 0f ? Time.deltaTime / duration : 1f;
		if (mFactor < 1f) { OnUpdate(mFactor); return; }
		mFactor = 1f;
		OnUpdate(1f);
		enabled = false;
	}

	public void PlayForward()
	{
		enabled = true;
		Update();
	}

	/// <summary>Back to the start, applied at once.</summary>
	public void ResetToBeginning()
	{
		mFactor = 0f;
		OnUpdate(0f);
	}

	protected abstract void OnUpdate(float factor);

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a * (1f - f) + b * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void OnUpdate(float factor) { transform.localScale = Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float factor) { transform.localPosition = Lerp(from, to, factor); }
}

/// <summary>Turns through the Euler angles between from and to (so a turn of 360 degrees spins once).</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Lerp(from, to, factor)); }
}

/// <summary>Fades the widget or panel on its object (else the first widget below it).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>();
		if (rect != null) rect.alpha = from * (1f - factor) + to * factor;
	}
}

/// <summary>Moves its object's localPosition to target, covering about half the rest each frame (at strength 10),
/// then disables itself.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		Vector3 after = Vector3.Lerp(transform.localPosition, target, strength * 3f * Time.deltaTime);
		if ((after - target).magnitude < 0.1f) { after = target; enabled = false; }
		transform.localPosition = after;
	}
}
