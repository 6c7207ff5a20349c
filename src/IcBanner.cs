/*
 * Shows one short text banner at a time through a static instance. ShowMessage sets the rich text
 * and calls Show, which places the object at appearPos and activates it. Update then runs a timed
 * state machine from FadeIn to Delay to FadeOut to Hide. It moves the object in viewport
 * coordinates from appearPos to the midpoint and on to disappearPos, fading the cached child
 * widgets in and then out. Hide ends the cycle by deactivating the object.
 */
using UnityEngine;

/// <summary>
/// IcBanner.cs
/// 系統訊息顯示
/// </summary>

public class IcBanner:MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; ShowMessage does nothing while it is null.
    /// </summary>
    static IcBanner mInstance;

    public UISprite background;
    public IcRichText richtext;

    //圖片出現位置
    public Vector2 appearPos = new Vector2(0.5f, 0.5f);
    //圖片消失位置
    public Vector2 disappearPos = new Vector2(0.5f, 0.6f);
    //文字大小
    public int fontSize = 20;

    //消失和出現所需時間
    public float riseTime = 0.2f;
    //顯示延遲
    public float delayTime = 2.0f;

    //消失 出現時是否使用淡隱效果
    public bool fading = true;

    enum Status
    {
        FadeIn,
        Delay,
        FadeOut,
        Hide,
    }

    /// <summary>
    /// Hide is the idle state: Update does no work in it, and only Show leaves it.
    /// </summary>
    Status mStatus = Status.Hide;
    /// <summary>
    /// Seconds spent in the current phase. It is reset to zero on every phase change, so any
    /// overshoot past riseTime or delayTime is dropped.
    /// </summary>
    float mAccumateTime = 0.0f;
    Camera uiCamera;

    /// <summary>
    /// Gathered once in Start; SetAlpha rewrites only these widgets, so widgets added later are not
    /// faded.
    /// </summary>
    UIWidget[] mWidgets;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    void Start()
    {
        // Both widgets are centred on the banner's origin, so moving the root transform in
        // SetPosition moves them together.
        if (background != null)
        {
            background.pivot = UIWidget.Pivot.Center;
            Transform t = background.gameObject.transform;
            Vector3 pos = t.localPosition;
            pos.x = 0.0f;
            pos.y = 0.0f;
            t.localPosition = pos;
        }
        if (richtext == null)
        {
            IcLog.LogError("richtext of IcBanner must be asigned.");
        }
        else
        {
            richtext.pivot = UIWidget.Pivot.Center;
            Transform t = richtext.gameObject.transform;
            Vector3 pos = t.localPosition;
            pos.x = 0.0f;
            pos.y = 0.0f;
            t.localPosition = pos;

            UILabel uiLabel = richtext.label;
            if (uiLabel != null)
            {
                uiLabel.transform.localScale = new Vector3(fontSize, fontSize, 1);
            }
        }


        mWidgets = GetComponentsInChildren<UIWidget>();
        if(uiCamera==null)
        {
            // If this is also null, SetPosition pins the banner to the screen centre.
            uiCamera = CGameWorld.GetCameraManager().uiCamera;
        }
    }

    void Update()
    {
        if (!gameObject.activeSelf)
            return;

        if (mStatus == Status.Hide)
            return;

        Vector2 dir = disappearPos - appearPos;
        dir.Normalize();

        mAccumateTime += Time.deltaTime;
        switch (mStatus)
        {
            case Status.FadeIn:
                {
                    // With the defaults (0.5,0.5) and (0.5,0.6), the midpoint is (0.5,0.55). With
                    // riseTime 0.2, the banner is at y 0.525 after 0.1 s. Mathf.Lerp clamps its
                    // factor to 1, so a late frame lands exactly on the midpoint, where Delay
                    // leaves it.
                    Vector2 mid = (appearPos+disappearPos)/2;
                    //移動
                    float x = Mathf.Lerp(appearPos.x, mid.x, mAccumateTime / riseTime);
                    float y = Mathf.Lerp(appearPos.y, mid.y, mAccumateTime / riseTime);
                    SetPosition(x, y);
                    if (fading)
                    {
                        //淡隱
                        float alpha = Mathf.Lerp(0.0f, 1.0f, mAccumateTime / riseTime);
                        SetAlpha(alpha);
                    }

                    if (mAccumateTime >= riseTime)
                    {
                        mAccumateTime = 0.0f;
                        mStatus = Status.Delay;
                    }
                }
                break;
            case Status.Delay:
                {
                    if (mAccumateTime >= delayTime)
                    {
                        mAccumateTime = 0.0f;
                        mStatus = Status.FadeOut;
                    }
                }
                break;
            case Status.FadeOut:
                {
                    // Moves from the midpoint on to disappearPos. With the defaults, a full show
                    // lasts about 0.2 + 2.0 + 0.2 = 2.4 seconds.
                    Vector2 mid = (appearPos+disappearPos)/2;
                    //移動
                    float x = Mathf.Lerp(mid.x, disappearPos.x, mAccumateTime / riseTime);
                    float y = Mathf.Lerp(mid.y, disappearPos.y, mAccumateTime / riseTime);
                    SetPosition(x, y);
                    if (fading)
                    {
                        //淡隱
                        float alpha = Mathf.Lerp(1.0f, 0.0f, mAccumateTime / riseTime);
                        SetAlpha(alpha);
                    }

                    if (mAccumateTime >= riseTime)
                    {
                        mAccumateTime = 0.0f;
                        Hide();
                    }
                }
                break;
            default:
                break;
        }
    }

    void SetPosition(float x,float y)
    {
        Transform t = gameObject.transform;
        Vector3 pos = t.position;
        if (uiCamera != null)
        {
            // Viewport x and y run from 0 to 1 across the camera; the current z is kept so depth
            // does not change.
            pos = uiCamera.ViewportToWorldPoint(new Vector3(x,y,pos.z));
        }
        else
        {
            // Without a camera, x and y are ignored and the pixel centre of the screen is used as
            // a world position.
            pos.x = Screen.width * 0.5f;
            pos.y = Screen.height * 0.5f;
        }
        t.position = pos;
    }

    void SetAlpha(float val)
    {
        int count = mWidgets.Length;
        for (int i = 0; i < count; ++i )
        {
            UIWidget w = mWidgets[i];
            Color color = w.color;
            color.a = val;
            w.color = color;
        }
    }

    void Show()
    {
        // Restarts from FadeIn even while a banner is showing, so a new message cuts the old one
        // short.
        mStatus = Status.FadeIn;
        mAccumateTime = 0.0f;
        SetPosition(appearPos.x, appearPos.y);
        gameObject.SetActive(true);
    }

    void Hide()
    {
        mStatus = Status.Hide;
        gameObject.SetActive(false);
    }

    //顯示內容單一文字
    public static void ShowMessage(string text)
    {
        // Null or empty text leaves any current banner untouched.
        if (string.IsNullOrEmpty(text))
            return;

        if (mInstance != null && mInstance.richtext != null)
        {
            mInstance.richtext.text = text;
            mInstance.Show();
            mInstance.mStatus = Status.FadeIn;
        }
    }
}
