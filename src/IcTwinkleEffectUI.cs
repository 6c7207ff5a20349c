/*
 * Makes a sprite blink forever by ping-ponging its alpha between souAlpha and desAlpha with linear
 * iTween value tweens, each leg lasting time seconds. Each leg's completion callback starts the
 * opposite leg, so the loop runs until the tweens are stopped or the object is destroyed.
 */
using UnityEngine;

/// <summary>
/// 闪烁效果
/// </summary>
public class IcTwinkleEffectUI : MonoBehaviour {

    public UISprite twinkle;
    public float desAlpha = 0;
    public float souAlpha = 1;
    public float time = 0.2f;

	// Use this for initialization
	void Start () {
        // Falls back to a sprite on this object; with neither, nothing animates.
        if (twinkle == null)
        {
            twinkle = gameObject.GetComponent<UISprite>();
        }
        if (twinkle != null)
        {
            twinkle.alpha = souAlpha;
            AlphaToDes();
        }
	}

    void AlphaToDes()
    {
        // The tween runs on the sprite's object, which may be a different object from this one,
        // while its update and completion callbacks are sent to this object.
        iTween.ValueTo(twinkle.gameObject, iTween.Hash(
            "time", time,
            "from", souAlpha,
            "to", desAlpha,
            "onupdate", "OnToDesUpdate",
            "onupdatetarget", gameObject,
            "oncomplete", "OnToDesComplete",
            "oncompletetarget", gameObject,
            "easetype", iTween.EaseType.linear
        ));
    }

    void OnToDesUpdate(float val)
    {
        twinkle.alpha = val;
    }

    void OnToDesComplete()
    {
        AlphaToSou();
    }

    void AlphaToSou()
    {
        iTween.ValueTo(twinkle.gameObject, iTween.Hash(
            "time", time,
            "from", desAlpha,
            "to", souAlpha,
            "onupdate", "OnToSouUpdate",
            "onupdatetarget", gameObject,
            "oncomplete", "OnToSouComplete",
            "oncompletetarget", gameObject,
            "easetype", iTween.EaseType.linear
        ));
    }

    void OnToSouUpdate(float val)
    {
        twinkle.alpha = val;
    }

    void OnToSouComplete()
    {
        AlphaToDes();
    }

}
