// Stand-in for NGUI's UISpriteAnimation and TypewriterEffect: the animation steps the sprite on its
// object through the atlas sprites named with its prefix, framesPerSecond times a second; the
// typewriter reveals its label's text a few characters a frame and calls onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    readonly List<string> mNames = new List<string>();
    float mDelta;
    int mIndex;
    bool mActive = true;

    public void Play() { mActive = true; }

    void Update()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (!mActive || sprite == null || sprite.atlas == null || framesPerSecond <= 0) return;
        if (mNames.Count == 0)
        {
            foreach (UISpriteData s in sprite.atlas.spriteList)
                if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix)) mNames.Add(s.name);
            mNames.Sort(System.StringComparer.Ordinal);
            if (mNames.Count == 0) return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= mNames.Count)
            {
                mIndex = 0;
                mActive = loop;
            }
            if (mActive) sprite.spriteName = mNames[mIndex];
        }
    }
}

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    string mFullText;
    float mShown;

    /// <summary>Starts over with the label's current text.</summary>
    public void ResetToBeginning()
    {
        mFullText = null;
        enabled = true;
    }

    void Update()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (mFullText == null)
        {
            mFullText = label.text;
            mShown = 0f;
        }
        mShown += charsPerSecond * Time.deltaTime;
        int count = Mathf.Min(mFullText.Length, Mathf.FloorToInt(mShown));
        label.text = mFullText.Substring(0, count);
        if (count < mFullText.Length) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }
}
