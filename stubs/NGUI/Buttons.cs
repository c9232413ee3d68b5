// Stand-in for NGUI (the Tasharen UI kit): the touch-driven components. UIToggle keeps an on/off value (turning one
// option of a group on turns the other toggles of that group in the scene off; a click flips it), UIButton colours
// its target widget by UpdateColor, UIImageButton shows its normal or disabled sprite, and UIButtonMessage sends
// its function name, with its own GameObject as argument, to its target on a click. The host delivers touches as
// OnPress(true), OnPress(false) and OnClick messages to the object touched, as NGUI's UICamera does.
using System;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>Toggles sharing a non-zero group are options: at most one of them is on.</summary>
	public int group = 0;
	bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			// an option of a group is turned off only by turning another one on
			if (!value && group != 0) return;
			mIsActive = value;
			if (value && group != 0 && gameObject.InScene)
				foreach (GameObject go in Runtime.objects.ToArray())
				{
					if (!go.InScene) continue;
					foreach (UIToggle t in go.GetComponents<UIToggle>())
						if (t != this && t.group == group) t.mIsActive = false;
				}
		}
	}

	void OnClick() { if (enabled) value = !value; }
}

public class UIButton : MonoBehaviour
{
	/// <summary>The object whose widget is coloured (its own object when null).</summary>
	public GameObject tweenTarget;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	[NonSerialized] bool mInit;
	[NonSerialized] Color mDefaultColor;

	UIWidget Widget
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go.GetComponent<UIWidget>();
		}
	}

	/// <summary>The enabled colour: the target widget's colour when first asked, unless set.</summary>
	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; }
	}

	void Init()
	{
		if (mInit) return;
		mInit = true;
		UIWidget w = Widget;
		mDefaultColor = w != null ? w.color : Color.white;
	}

	/// <summary>Colours the target widget with the default colour (enabled) or the disabled colour, at once.</summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		UIWidget w = Widget;
		if (w != null) w.color = shouldBeEnabled ? mDefaultColor : disabledColor;
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string disabledSprite = "";

	/// <summary>A button is enabled while its collider is.</summary>
	public bool isEnabled
	{
		get { Collider c = collider; return c != null && c.enabled; }
		set { Collider c = collider; if (c != null) c.enabled = value; UpdateImage(); }
	}

	void OnEnable() { UpdateImage(); }

	void UpdateImage()
	{
		string sprite = isEnabled ? normalSprite : disabledSprite;
		if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }
	/// <summary>Receives the message; the button's own object when null.</summary>
	public GameObject target;
	public string functionName = "";
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject);
	}
}
