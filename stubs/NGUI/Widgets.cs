// Stand-in for NGUI (the Tasharen UI kit): the widgets and layout the game's scripts use. Nothing is drawn; each
// widget keeps what the game sets and reads (label text, sprite name and fill, colour and alpha, size, texture),
// the progress bar, slider and scroll bar keep a value in 0..1 (a held scroll bar thumb moves it), UIGrid lays its
// active children out in cells, and NGUITools.AddChild instantiates a prefab under a parent (keeping Unity's
// "(Clone)" name, as NGUI does).
using UnityEngine;

/// <summary>What has an alpha: a widget or a panel (TweenAlpha fades it).</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	Color mColor = Color.white;
	int mWidth = 100;
	int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	string mSpriteName = "";
	float mFillAmount = 1f;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	Texture mTexture;
	Material mMat;
	Rect mRect = new Rect(0f, 0f, 1f, 1f);
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Material material { get { return mMat; } set { mMat = value; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

/// <summary>A bar whose value runs from 0 to 1.</summary>
public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

/// <summary>A vertical scroll bar, value 0 at its top and 1 at its bottom: while its thumb is held, the value follows
/// the mouse along the bar's height (in the bar's units).</summary>
public class UIScrollBar : UISlider
{
	public Transform thumb;
	public float height;
	bool held;

	void Start() { thumb.gameObject.AddComponent<Thumb>().bar = this; }

	void Update()
	{
		if (held) value = 0.5f - transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)).y / height;
	}

	/// <summary>NGUI's event listener on the thumb: tells the bar when the thumb is pressed and released.</summary>
	class Thumb : MonoBehaviour
	{
		public UIScrollBar bar;
		void OnPress(bool isDown) { bar.held = isDown; }
	}
}

/// <summary>Lays out its active children one under another, a cell apart.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	void Start() { Reposition(); }

	public void Reposition()
	{
		int row = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -cellHeight * row++, t.localPosition.z);
		}
	}
}

public static class NGUITools
{
	/// <summary>Instantiates the prefab as a child of parent (at zero, unrotated, unit scale, the parent's layer).
	/// The copy keeps Unity's name "name(Clone)": NGUI does not rename it.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
