// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIButtonScale, UIButtonOffset,
// UIButtonMessage, UIPlaySound, UIPlayTween, UIToggle, UIProgressBar, UISlider, UIInput,
// UIPopupList, UITextList): each keeps its value and calls its onChange delegates when the value
// changes (UIInput keeps its onSubmit delegates); clicks come as the OnClick message. Nothing is
// drawn or played.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
}

public class UIButton : UIButtonColor
{
    /// <summary>The project's own tag on a button, read back by its click handler.</summary>
    public int UiIndex;

    /// <summary>A button takes clicks while it and its collider are enabled.</summary>
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c == null || c.enabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
        }
    }
}

public class UIButtonScale : MonoBehaviour { }

public class UIButtonOffset : MonoBehaviour { }

public class UIPlaySound : MonoBehaviour { }

/// <summary>Sends functionName (with the clicked object) to target when clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Plays the tweens of tweenTarget (its own object by default).</summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public bool includeChildren;

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        foreach (UITweener tw in tweens) tw.Play(forward);
    }
}

public class UIToggle : MonoBehaviour
{
    public delegate bool Validate(bool choice);

    static readonly List<UIToggle> s_list = new List<UIToggle>();

    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles of one non-zero group are exclusive: turning one on turns the others off.</summary>
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public Validate validator;

    bool mIsActive;
    bool mStarted;

    /// <summary>Before Start this sets startsActive; after, it changes the state (if the validator agrees).</summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else Set(value);
        }
    }

    void OnEnable() { s_list.Add(this); }
    void OnDisable() { s_list.Remove(this); }

    void Start()
    {
        mIsActive = startsActive;
        mStarted = true;
    }

    void OnClick()
    {
        if (enabled) value = group != 0 || !value;
    }

    void Set(bool state)
    {
        if (validator != null && !validator(state)) return;
        if (state && group != 0)
            foreach (UIToggle other in s_list.ToArray())
                if (other != this && other.group == group && other.mStarted) other.Set(false);
        if (mIsActive == state) return;
        mIsActive = state;
        UIToggle before = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = before;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    /// <summary>Between 0 and 1; a change calls onChange.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    /// <summary>Shown by the label while the value is empty.</summary>
    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? ""; UpdateLabel(); }
    }

    /// <summary>The text typed; a change shows on the label and calls onChange.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (mValue == v) return;
            mValue = v;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    void UpdateLabel()
    {
        if (label != null) label.text = mValue.Length == 0 ? mDefaultText : mValue;
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mSelected;
    object mData;

    /// <summary>The item chosen; data is the itemData entry at the same place.</summary>
    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            int index = value == null ? -1 : items.IndexOf(value);
            mData = index >= 0 && index < itemData.Count ? itemData[index] : null;
            EventDelegate.Execute(onChange);
        }
    }

    public object data { get { return mData; } }
}

/// <summary>Keeps the lines added, oldest first, and shows them on its label.</summary>
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    const int ParagraphHistory = 100;

    readonly List<string> mParagraphs = new List<string>();

    public void Add(string text)
    {
        mParagraphs.Add(text);
        if (mParagraphs.Count > ParagraphHistory) mParagraphs.RemoveAt(0);
        UpdateLabel();
    }

    public void Clear()
    {
        mParagraphs.Clear();
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}
