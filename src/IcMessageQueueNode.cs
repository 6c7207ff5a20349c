/*
 * Wraps one message line, made of a rich-text label and up to two background sprites whose alpha
 * follows a single alpha value. Coroutines slide the node by a relative offset or fade it out. The
 * queue sets content, visible and alpha directly and calls Move; lifeTime is stored here but
 * advanced by the owner. The backgrounds are scaled by the alpha the first background had at
 * Awake, so that value acts as their ceiling.
 */
using System.Collections;
using UnityEngine;

public class IcMessageQueueNode : MonoBehaviour
{
    public UISprite background;
    public UISprite m_rightBg;
    public IcRichText richtext;

    /// <summary>
    /// Starts at 1, so the setter's change check skips a first assignment of 1.
    /// </summary>
    float mAlpha = 1.0f;

    /// <summary>
    /// Background alpha captured in Awake; it stays 0 when background is null.
    /// </summary>
    float mBGAlpha = 0.0f;

    /// <summary>
    /// Handle of the latest move; each Move overwrites it, so CancelMove stops only the most recent
    /// one.
    /// </summary>
    Coroutine mMoveCoroutine;

    Coroutine mFadeCoroutine;

    public Transform cachedTrans
    {
        get;
        private set;
    }

    public float lifeTime
    {
        get;
        set;
    }

    [SerializeField]
    private EMessageType m_tipType;
    public float alpha
    {
        get
        {
            return mAlpha;
        }

        set
        {
            // Pushes the value to the widgets only when it changes.
            if (mAlpha != value)
            {
                if (richtext != null)
                    richtext.alpha = value;

                backgroundAlpha = value;

                mAlpha = value;
            }
        }
    }

    private float backgroundAlpha
    {
        set
        {
            if (background != null)
            {
                // For example, a background with alpha 0.6 at Awake and a node alpha of 0.5 give
                // 0.3; m_rightBg uses the same factor, which is taken from background and not from
                // its own alpha.
                background.alpha = value * mBGAlpha;
            }
            if(m_rightBg!=null)
            {
                m_rightBg.alpha = value*mBGAlpha;
            }
        }
    }

    public bool visible
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    public string content
    {
        get
        {
            return (richtext != null) ? richtext.text : null;
        }
        set
        {
            if (richtext != null)
                richtext.text = value;
        }
    }
    private void Awake()
    {
        cachedTrans = transform;
        mBGAlpha = (background != null) ? background.alpha : 0.0f;

    }

    /// <summary>
    /// 初始化为指定字体大小
    /// </summary>
    /// <param name="fontSize"></param>
    public void Initialize(float fontSize)
    {
        if (richtext != null)
        {
            // CheckLabel runs before richtext.label is used; LeftTip nodes pivot on their left
            // edge, and all other types on their bottom edge.
            richtext.CheckLabel();
            if (m_tipType == EMessageType.LeftTip)
                richtext.pivot = UIWidget.Pivot.Left;
            else
                richtext.pivot = UIWidget.Pivot.Bottom;

            richtext.label.MakePixelPerfect();
            richtext.label.cachedTransform.localScale = Vector3.one;
            // lifeTime is reset only when richtext exists.
            lifeTime = 0.0f;
        }
    }

    /// <summary>
    /// 取消该节点上的移动协程
    /// </summary>
    public void CancelMove()
    {
        // Stops the coroutine through the handle stored when Move started it.
        if (mMoveCoroutine != null)
            StopCoroutine(mMoveCoroutine);
    }

    /// <summary>
    /// 取消渐隐协程
    /// </summary>
    public void CancelFadeOut()
    {
        // Stops the fade through the handle stored by the latest FadeOut.
        if (mFadeCoroutine != null)
            StopCoroutine(mFadeCoroutine);
    }

    public delegate void OnFadeFinish(IcMessageQueueNode node);
    /// <summary>
    /// 相对位置移动协程(节点线性移动至相对位置)
    /// </summary>
    public void Move(Vector3 amount, float time)
    {
        mMoveCoroutine = StartCoroutine(MoveCoroutine(amount, time));
    }

    /// <summary>
    /// 渐隐动画
    /// </summary>
    /// <param name="time"></param>
    public void FadeOut(float time, OnFadeFinish callback)
    {
        mFadeCoroutine = StartCoroutine(FadeCoroutine(time, callback));
    }

    IEnumerator MoveCoroutine(Vector3 amount, float time)
    {
        // The target is the starting position plus amount, so the offset is relative.
        Vector3 originPosition = cachedTrans.localPosition;

        if (time > 0.0f)
        {
            float acTime = 0.0f;
            while (acTime < time)
            {
                yield return null;
                acTime += Time.deltaTime;
                // ratio can exceed 1 on the last frame, and the assignment after the loop puts the
                // node exactly on the target; when time is 0 or less, the node jumps there without
                // waiting a frame.
                float ratio = acTime / time;
                cachedTrans.localPosition = originPosition + (ratio * amount);
            }
        }
        cachedTrans.localPosition = originPosition + amount;
    }

    IEnumerator FadeCoroutine(float time, OnFadeFinish callback)
    {
        if (time > 0.0f)
        {
            float acTime = 0.0f;
            while (acTime < time)
            {
                yield return null;
                acTime += Time.deltaTime;
                float ratio = acTime/ time;

                // 使用Alpha属性批量处理
                alpha = 1.0f - ratio;
            }
        }

        alpha = 0.0f;
        if (callback != null)
        {
            // The callback runs once alpha is 0 and receives this node.
            callback(this);
        }
    }
}
