/*
 * Reports where a guide target for one EGuideStep sits, relative to the common UI manager's
 * transform, through that manager's OnGuide callback. It sends once when the component is enabled
 * with m_reGuide set, and once after login completes unless SetNewGuide has already sent it. After
 * that it re-sends, marked as a position change, each time the object moves while the active guide
 * begins at this step.
 */
using UnityEngine;

public class IcGuideSpriteUI : MonoBehaviour 
{
	const int SPACING_NUM = 5;
	private Transform m_centerTransform;
    [SerializeField]
	private EGuideStep m_guideStep = EGuideStep.EGS_NONE;
	private Transform m_transform;
	private UISprite m_sprite;
	private Vector3  m_initPos = Vector3.zero;
    public bool isPosChange = true;
    public bool m_reGuide = false;
    private bool m_sendGuide = false;

	/// <summary>
	/// OnEnable runs before Start, so the centre transform is set here as well, in case the first
	/// report on enable needs GetWorldPos.
	/// </summary>
	void OnEnable()
	{
        m_centerTransform = IcCommonUIManager.Instance.transform;
        if (m_reGuide)
        {
            // A re-guide resets any pending position change to the default before it reports.
            CGameWorld.GetUIDataManager().stGuideChange = StNewGuideChange.Default;
            SetGuild();
        }
	}

	void Start () 
	{
        m_centerTransform = IcCommonUIManager.Instance.transform;
		m_sprite = GetComponent<UISprite>();
		// The position is recorded as the baseline for move detection. Until Start runs it stays
		// at Vector3.zero.
		m_initPos = CacheTransform.position;
	}

    void Update()
    {
        // m_sendGuide makes this first report happen only once. SetNewGuide sets the same flag, so
        // an earlier manual send stops this one.
        if (CGameWorld.GetApp().LoginAllOk && !m_sendGuide)
        {
            CGameWorld.GetUIDataManager().stGuideChange = StNewGuideChange.Default;
            SetGuild();
            m_sendGuide = true;
        }
        if (isPosChange && CGameWorld.GetApp().LoginAllOk && m_initPos != CacheTransform.position)
        {
            stGuide newGuide = CGameWorld.GetGuideManager().StGuide;
            if (newGuide == null)
                return;
            // Only the guide whose begin step matches this target's step is told about the move.
            // Other steps are left alone.
            if (newGuide.m_iBeginStep != (int)m_guideStep)
                return;
            StNewGuideChange st;
            st = new StNewGuideChange();
            st.bChangePos = true;
            st.egs = m_guideStep;
            CGameWorld.GetUIDataManager().stGuideChange = st;
            SetGuild();
            // Storing the new position makes a move report once, not on every frame.
            m_initPos = CacheTransform.position;
        }
    }

    public void SetNewGuide()
    {
        CGameWorld.GetUIDataManager().stGuideChange = StNewGuideChange.Default;
        SetGuild();
        m_sendGuide = true;
    }
    
    /// <summary>
    /// Nothing is sent when no OnGuide handler is attached.
    /// </summary>
    private void SetGuild()
    {
        if (IcCommonUIManager.Instance.OnGuide != null)
        {
            IcCommonUIManager.Instance.OnGuide(m_guideStep, GetWorldPos());
        }
    }

	private Transform CacheTransform
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = transform;
            }
            return m_transform;
        }
    }

	/// <summary>
	/// The result is in the manager transform's local space, not world space.
	/// </summary>
	public Vector3 GetWorldPos()
    {
        return m_centerTransform.InverseTransformPoint(CacheTransform.position);
    }

	public int GetGuideSetp
	{
		get
		{
			return (int)m_guideStep;
		}
	}

	public Vector3 GetSpriteScale
	{
		get
		{
			// With no UISprite found in Start, the scale reads as zero.
			if (m_sprite != null)
				return m_sprite.cachedTransform.localScale;
			return Vector3.zero;
		}
	}
}
