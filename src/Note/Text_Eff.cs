/*
 * Shows a sprite with a scale tween on Play. Clear rewinds the tween and hides the sprite, while
 * End only hides it and leaves the tween where it stopped.
 */
using UnityEngine;

public class Text_Eff : MonoBehaviour {
    private TweenScale tween;
    private UISprite sprite;
    void Awake()
    {
        tween = transform.GetComponent<TweenScale>();
        sprite = transform.GetComponent<UISprite>();
    }
    public void Play()
    {
        sprite.enabled = true;
        tween.PlayForward();
    }
    public void Clear()
    {
        tween.ResetToBeginning();
        sprite.enabled = false;
    }
    public void End()
    {
        sprite.enabled = false;
    }
}
