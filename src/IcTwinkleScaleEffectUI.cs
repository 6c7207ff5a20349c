using UnityEngine;
using System.Collections;

/// <summary>
/// 闪烁效果
/// </summary>
public class IcTwinkleScaleEffectUI : MonoBehaviour {

    public UISprite twinkle;
    public float desAlpha = 0;
    public float souAlpha = 1;
    /// <summary>
    /// Offsets added to the sprite's base scale; the default grows it to base + 2 at the source
    /// alpha.
    /// </summary>
    public Vector3 souScale = new Vector3(2, 2, 0);
    public Vector3 desScale = Vector3.zero;
    public float time = 1f;

    private Vector3 twinkleScale = Vector3.one;

    private Hashtable toDesValueHash;
    private Hashtable toDesScaleHash;
    private Hashtable toSouValueHash;
    private Hashtable toSouScaleHash;

    // Use this for initialization
	void Start ()
    {
        // twinkleScale is read from the sprite before the hashes are built, so the first run uses
        // the sprite's own scale as the base scale.
        if (twinkle != null)
        {
            twinkleScale = twinkle.cachedTransform.localScale;
        }
        this.RecalculateHash();
        if (twinkle != null)
        {
            twinkle.alpha = souAlpha;
            AlphaToDes();
        }
	}

    /// <summary>
    /// Setting this stops all tweens on the sprite's object and restarts them, which rebuilds the
    /// hashes from the new base scale.
    /// </summary>
    public Vector3 TwinkleScale
    {
        get
        {
            return twinkleScale;
        }
        set
        {
            this.twinkleScale = value;
            // The tweens run on the sprite's object, so they are stopped there.
            iTween.Stop(twinkle != null ? twinkle.gameObject : this.gameObject);
            this.RecalculateHash();
            if (twinkle != null)
            {
                twinkle.alpha = souAlpha;
                AlphaToDes();
            }
        }
    }
    void AlphaToDes()
    {
        iTween.ValueTo(twinkle.gameObject, toDesValueHash);
        iTween.ScaleTo(twinkle.gameObject, toDesScaleHash);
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
        iTween.ValueTo(twinkle.gameObject, toSouValueHash);
        iTween.ScaleTo(twinkle.gameObject, toSouScaleHash);
    }

    void OnToSouUpdate(float val)
    {
        twinkle.alpha = val;
    }

    void OnToSouComplete()
    {
        AlphaToDes();
    }

    /// <summary>
    /// Must be called again after changing time, alphas or scales, since the tweens use these
    /// cached hashes.
    /// </summary>
    public void RecalculateHash()
    {
        toDesValueHash = iTween.Hash(
            "time", time,
            "from", souAlpha,
            "to", desAlpha,
            "onupdate", "OnToDesUpdate",
            "onupdatetarget", gameObject,
            "oncomplete", "OnToDesComplete",
            "oncompletetarget", gameObject,
            "easetype", iTween.EaseType.linear
        );
        toDesScaleHash = iTween.Hash(
            "scale", this.TwinkleScale + desScale,
            "time", time,
            "easetype", iTween.EaseType.linear
        );
        toSouValueHash = iTween.Hash(
            "time", time,
            "from", desAlpha,
            "to", souAlpha,
            "onupdate", "OnToSouUpdate",
            "onupdatetarget", gameObject,
            "oncomplete", "OnToSouComplete",
            "oncompletetarget", gameObject,
            "easetype", iTween.EaseType.linear
        );
        toSouScaleHash = iTween.Hash(
            "scale", this.TwinkleScale + souScale,
            "time", time,
            "easetype", iTween.EaseType.linear
        );
    }
}
