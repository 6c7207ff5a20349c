/*
 * Fans a row of child buttons out sideways and folds them back with staggered position tweens,
 * while a background sprite's width grows or shrinks to match. Awake caches the buttons and
 * spreads the screen width, minus 192, evenly over them as the per-icon step. SetEffect plays the
 * extend or collapse, and SetNormalEffect snaps everything back to the origin without animation.
 * Both background tween callbacks clear the main-city switch flag in the UI data manager once the
 * width tween finishes.
 */
using UnityEngine;

public class IcStretchingEffectUI : MonoBehaviour {

	enum EStretchType
	{
		EST_Left		= 0,
		EST_Right		= 1,
	}

	[SerializeField]
	EStretchType m_estType;

	UIButton[] m_allChild;

	[SerializeField]
	UISprite m_effectBg;
	
	TweenPosition m_tween;
	TweenWidth m_tweenWidth;
	TweenWidth m_tweenExtend;
	
	float m_iIconSpacing = 96;
	[SerializeField]
	float BG_SPACING = 4;
	[SerializeField]
	float m_spacingTime = 0.2f;

	void Awake()
	{
		m_allChild = gameObject.GetComponentsInChildren<UIButton>();
		int childCount = m_allChild.Length;

		float screenWidth = GetScreenWidth();
		float totalWidth = screenWidth - 192;
		// With no child buttons childCount is 0 and this divides by zero, giving infinity rather than an
		// exception.
		m_iIconSpacing = totalWidth / childCount;
	}

	/// <summary>
	/// Converts the UI camera's pixel width to UI units. When NGUI rescales, the width is scaled by
	/// activeHeight over the pixel height, and the result is then multiplied by the camera's
	/// orthographic size.
	/// </summary>
	float GetScreenWidth()
    {
        Rect pixelRect = CGameWorld.GetCameraManager().uiCamera.pixelRect;
        float pixelSizeAdjustment = CGameWorld.GetUIManager().GetComponent<UIRoot>().pixelSizeAdjustment;

        float screenWidth = pixelRect.width;
        float screenHeight = pixelRect.height;
        if (pixelSizeAdjustment != 1f && screenHeight > 1f)
        {
            float pixelSizeAdjustmentScale = CGameWorld.GetUIManager().GetComponent<UIRoot>().activeHeight / screenHeight;
            screenWidth = screenWidth * pixelSizeAdjustmentScale;
            screenHeight = screenHeight * pixelSizeAdjustmentScale;
        }
        screenWidth = screenWidth * CGameWorld.GetCameraManager().uiCamera.orthographicSize;
        return screenWidth;
    }
	
	public void SetEffect(bool bExtend)
	{
		if (m_allChild == null)
			m_allChild = gameObject.GetComponentsInChildren<UIButton>();
		if (m_allChild.Length == 0)
			return;
		int childCount = m_allChild.Length;
		for (int i = 0; i < childCount; ++i)
		{
			if (!m_allChild[i].gameObject.activeSelf)
				m_allChild[i].gameObject.SetActive(true);
		}
		
		// Left moves the buttons toward negative x when extending and Right toward positive x;
		// collapsing uses the opposite sign.
		int estChangeIndex = m_estType == EStretchType.EST_Left ? -1 : 1;
		
		if (bExtend)
		{
			for (int i = 0; i < childCount; ++i)
			{
				Vector3 toPos = m_allChild[i].transform.localPosition;
				// Button i moves i+1 steps over (i+1)·m_spacingTime seconds, and every button
				// starts at once. With a step of 96 and 0.2 s, the third button travels 288 units
				// in 0.6 s.
				m_tween =  TweenPosition.Begin(m_allChild[i].gameObject, m_spacingTime * (i + 1), new Vector3(toPos.x + estChangeIndex * (i + 1) * m_iIconSpacing, toPos.y, toPos.z));
				m_tween.delay = 0f;
			}
			if (m_effectBg != null)
			{
				m_effectBg.enabled = true;
				// The target width is the step plus BG_SPACING, truncated to int, times the button
				// count: 96 and 4 give 100 per button.
				m_tweenExtend = TweenWidth.Begin(m_effectBg, m_spacingTime * childCount, (int)(m_iIconSpacing + BG_SPACING) * childCount);
				m_tweenExtend.SetOnFinished(OnExtendBgCallBack);
			}
		}
		else
		{
			for (int i = 0; i < childCount; ++i)
			{
				Vector3 toPos = m_allChild[i].transform.localPosition;
				m_tween =  TweenPosition.Begin(m_allChild[i].gameObject, m_spacingTime * (i + 1), new Vector3(toPos.x - estChangeIndex * (i + 1) * m_iIconSpacing, toPos.y, toPos.z));
				// Buttons that moved less wait longer. With three buttons, button 0 waits 0.4 s
				// and button 2 not at all, so all three end together at 0.6 s.
				m_tween.delay = (childCount - 1 - i) * m_spacingTime;
			}
			if (m_effectBg != null)
			{
				m_tweenWidth = TweenWidth.Begin(m_effectBg, m_spacingTime * childCount, 0);
				m_tweenWidth.SetOnFinished(OnShrinkBgCallBack);
			}
		}
	}

	void OnShrinkBgCallBack()
	{
		if (m_effectBg != null)
		{
            m_effectBg.enabled = false;
		}
		
		CGameWorld.GetUIDataManager().BIsMainCitySwitchClicked = false;
		EventDelegate eventDlegate = new EventDelegate(OnShrinkBgCallBack);
		m_tweenWidth.RemoveOnFinished(eventDlegate);
	}

	void OnExtendBgCallBack()
	{
		CGameWorld.GetUIDataManager().BIsMainCitySwitchClicked = false;
		EventDelegate eventDlegate = new EventDelegate(OnExtendBgCallBack);
		m_tweenExtend.RemoveOnFinished(eventDlegate);
	}

	public void SetNormalEffect()
	{
		if (m_allChild == null)
			m_allChild = gameObject.GetComponentsInChildren<UIButton>();
		if (m_allChild.Length == 0)
			return;
		int childCount = m_allChild.Length;
		
		for (int i = 0; i < childCount; ++i)
		{
			if (!m_allChild[i].gameObject.activeSelf)
				m_allChild[i].gameObject.SetActive(true);
		}
		
		for (int i = 0; i < childCount; ++i)
		{
			m_allChild[i].transform.localPosition = Vector3.zero;
		}
		
		if (m_effectBg != null)
		{
			m_effectBg.width = 0;
            m_effectBg.enabled = false;
		}
	}

	void Update () {
	
	}
}
