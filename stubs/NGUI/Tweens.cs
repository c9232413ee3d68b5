// Stand-in for NGUI (the Tasharen UI kit): the tweeners and SpringPanel. An enabled tweener on an active object
// animates in its Update over game time, linearly from `from` to `to` (after `delay`), on the transform's localScale,
// localPosition or local Euler angles or on a widget's or panel's alpha; played once it disables itself at the end
// and sends `callWhenFinished` to `eventReceiver`. SpringPanel moves its object's localPosition to `target`.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	/// <summary>When a played-once tween ends, callWhenFinished is sent (with the tweener) to eventReceiver.</summary>
	public GameObject eventReceiver;
	public string callWhenFinished = "";

	[NonSerialized] bool mStarted;
	[NonSerialized] float mStartTime;
	[NonSerialized] float mFactor;
	[NonSerialized] float mDirection = 1f;

	float AmountPerDelta { get { return (duration > 0f ? 1f / duration : 1000f) * mDirection; } }

	void Update()
	{
		if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
		if (Time.time < mStartTime) return;
		mFactor += AmountPerDelta * Time.deltaTime;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - (float)Math.Floor(mFactor)); mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= (float)Math.Floor(mFactor); mDirection = -mDirection; }
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this);
		}
		else OnUpdate(mFactor, false);
	}

	void OnDisable() { mStarted = false; }

	/// <summary>Plays from where it is towards `to` (forward) or `from` (reverse).</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
		Update();
	}
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Back to the start of the current direction, applied at once.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a * (1f - f) + b * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Lerp(from, to, factor); }
}

/// <summary>Turns through the Euler angles between from and to (so a turn of 360 degrees spins once).</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Euler(Lerp(from, to, factor)); }
}

/// <summary>Fades the widget or panel on its object (else the first widget below it).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	protected override void OnUpdate(float factor, bool isFinished)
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
