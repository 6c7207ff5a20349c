/*
 * Drives an on-screen tutorial overlay: it highlights a rectangle, points a bobbing finger sprite
 * at it, covers the space around it with four click-blocking sprites, and shows either a goddess
 * portrait with dialog or a floating text bubble. Guide records (stGuide) come from
 * CGameWorld.GetGuideManager(). Screen positions for each guide step arrive through the OnGuide
 * callback hooked in Start and are cached in m_guideStepPos. A guide is only shown once its begin
 * step's position has arrived. HandleGuild moves to the next guide, and SetNewFunctionGuide
 * re-parents the overlay under a target UI object instead. m_pGuide is shared by every layout
 * method and must be set before they run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IcNewGuideManagerUI : MonoBehaviour
{
	#region 属性字段
	private const int MAX_GUIDE_LVL = 5;
	private const int MAX_GUIDE_ID = 7;
	private const int MAP01_GUIDE_DONE_ID = 5;
	private const int MAP02_GUIDE_DONe_ID = 10;
	private const int FINGER_WIDTH_HALF = 20;
	private const int FINGER_HEIGHT_HALF = 40;
	private const int BG_WIDTH = 600;
	private const int BG_HEIGHT = 400;
	private const int DIR_UP = 0;
	private const int DIR_DOWN = 1;
	private const int DIR_LEFT = 2;
	private const int DIR_RIGHT = 3;
	private const float SCREEN_NORMAL_WIDTH = 960f;
	private const float SCREEN_NORMAL_HEIGHT = 640f;

	/// <summary>
	/// Copied into IsInNewGuild once, in Awake.
	/// </summary>
	[SerializeField]
	private bool m_isInNewGuild = false;
	[SerializeField]
	private GameObject m_skipButton;
	[SerializeField]
	private GameObject m_parent;		// 总父节点对象
	[SerializeField]
	private GameObject m_guideInfo;		// 总引导界面
	[SerializeField]
	private BoxCollider m_pathfingingCollider;
	/// <summary>
	/// Centre of the highlighted area in overlay space; the finger, blockers and effect frames are
	/// all laid out from its x and y, with z forced to 0.
	/// </summary>
	private Vector3 m_areaPos;
	/// <summary>
	/// Time.time of the first counted skip press; Update clears it and m_guideNum once more than
	/// 1.2 seconds have passed since it.
	/// </summary>
	private float m_oldTime;
	/// <summary>
	/// Number of skip presses counted by ShowSkipGuide inside the current 1.2 second window.
	/// </summary>
	private int m_guideNum;

	//判断进入游戏是否是新手引导,因为新手引导音乐声音是要放的
	private bool m_isOriMusic;



	/// <summary>
	/// Last position reported for each step, keyed by (int)EGuideStep; a later report for the same
	/// step overwrites the earlier one.
	/// </summary>
	Dictionary<int, Vector3> m_guideStepPos = new Dictionary<int, Vector3>();
    public int  m_guildId;

	List<int> m_addButtonGuideIds = new List<int>();

	[SerializeField]
	private GameObject m_guideTip;

	[SerializeField]
	private UILabel m_qiangzhiTip;

	/// <summary>
	/// Guide currently laid out; finger, area, goddess, text and music methods all read it.
	/// </summary>
	private stGuide m_pGuide;

	/// <summary>
	/// 指头
	/// </summary>
	[SerializeField]
	private UISprite m_finger;
	/// <summary>
	/// Duration in seconds and distance in units of the ping-pong bob; the text bubble reuses both
	/// so it moves in step with the finger.
	/// </summary>
	private float m_fingerTime = 0.5f;
	private float m_fingerPos = 5f;

	/// <summary>
	/// 功能区域的效果
	/// </summary>
	[SerializeField]
	private UISprite m_areaEffect;
	[SerializeField]
	private UISprite m_areaOutEffect;

	/// <summary>
	/// 四周的空白区域
	/// </summary>
	[SerializeField]
	private UISprite m_upBg;
	[SerializeField]
	private UISprite m_downBg;
	[SerializeField]
	private UISprite m_leftBg;
	[SerializeField]
	private UISprite m_rightBg;

	/// <summary>
	/// 教程使用的女神
	/// </summary>
	private Vector3 m_goddessv1 = Vector3.zero;
	/// <summary>
	/// Icon offsets and scales for the two facing directions; the negative x in m_goddessScale1
	/// mirrors the sprite horizontally.
	/// </summary>
	private Vector3 m_goddessv2 = new Vector3(-44f, 0f, 0f);
	private Vector3 m_goddessScale1 = new Vector3(-172f, 252f, 1f);
	private Vector3 m_goddessScale2 = new Vector3(172f, 252f, 1f);
	[SerializeField]
	private Transform m_goddess;

	[SerializeField]
	private UISprite m_goddessIcon;
	[SerializeField]
	private UILabel m_goddessText;

	/// <summary>
	/// >>功能指引的相关显示
	/// </summary>
	private Transform m_guildInfoTransform;

	[SerializeField]
	private Transform m_guideText;
	[SerializeField]
	private UILabel m_guideTextLab;
	[SerializeField]
	private UISprite m_guideTextBg;
	[SerializeField]
	private UISprite m_guideTextFrame;
    #endregion

	#region 单例模式
	private static IcNewGuideManagerUI instance = null;
	public static IcNewGuideManagerUI Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// 实例化完成
	/// </summary>
	void Awake()
	{
		// A second copy destroys its own GameObject, so the first registered instance stays the
		// singleton.
		if (instance != null && instance != this)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		instance = this;

        IsInNewGuild = m_isInNewGuild;
	}

    public void SetGuildId()
    {
        // Above level 5, or with the saved guide attribute at 7 or more, the guide is switched off
        // and KeyId cleared; the guide id is then reset to 0 in every case.
        int lv = CGameWorld.MainRole().GetLevel();
        if (lv > 5 || CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_YIN_DAO) >= 7)
        {
            IsInNewGuild = false;
            CGameWorld.GetGuideManager().KeyId = 0;
        }

        if (CGameWorld.GetGuideManager() != null)
            CGameWorld.GetGuideManager().SetId(0);
    }

	#endregion

	#region 常规回调
	void Start()
	{
		// Registers the position callback, so IcCommonUIManager.Instance must already exist when
		// Start runs.
		IcCommonUIManager.Instance.OnGuide = OnGuideUpdate;

		if (m_skipButton != null)
		{
			UIEventListener.Get(m_skipButton).onClick = OnTriggerSkipButton;
		}
	}
	#endregion

	/// <summary>
	/// Full skip: hides the overlay, disables the pathfinding collider, passes ENBG_Skip to the
	/// main role and clears KeyId. The GameObject argument is never read, so SkipOk can pass null.
	/// </summary>
	public void OnTriggerSkipButton(GameObject go)
	{
		if (m_guideInfo != null)
		{
			m_guideInfo.SetActive(false);
		}
		
		if (m_pathfingingCollider != null)
		{
			m_pathfingingCollider.enabled = false;
		}

		IsInNewGuild = false;

		CGameWorld.MainRole().SendYinDaoData((int)ENewBieGuideStatus.ENBG_Skip);
		//跳过新手引导，就直接关闭新手
		CGameWorld.GetGuideManager().KeyId = 0;
	}

	/// <summary>
	/// Same local hiding as the skip button, but nothing is reported and KeyId is left unchanged.
	/// </summary>
	public void SkipNewGuide()
	{
		if (m_guideInfo != null)
		{
			m_guideInfo.SetActive(false);
		}

		if (m_pathfingingCollider != null)
		{
			m_pathfingingCollider.enabled = false;
		}

		IsInNewGuild = false;
	}

	private bool IsExistGuideUI()
	{
		bool isExist = false;

		if (CGameWorld.GetUIManager().IsHasWindow("maincityPanel") || CGameWorld.GetUIManager().IsHasWindow("worldmappanel"))
		{
			isExist = true;
		}

        return isExist;
	}

	/// <summary>
	/// 可点碰撞框查询 Write Only
	/// </summary>
	public bool PathfingingColliderEnable
	{
		set
		{
			if (m_pathfingingCollider != null)
			{
				m_pathfingingCollider.enabled = value;
			}
		}
	}

	#region 核心部分
	/// <summary>
	/// The position is cached before the null check, so steps reported while no guide is active are
	/// still available later.
	/// </summary>
	private void OnGuideUpdate(EGuideStep step, Vector3 pos)
	{
		if (!IsInNewGuild)
		{
			return;
		}
		m_guideStepPos[(int)step] = pos;
        stGuide guide = CGameWorld.GetGuideManager().StGuide;
        if (guide == null)
        {
            return;
        }
        // Reaching the current guide's begin step shows it with the begin-step music rule. The
        // pathfinding step below shows the guide again without touching the flag, so a guide whose
        // begin step is the pathfinding step is laid out twice.
        if (guide.m_iBeginStep == (int)step)
        {
            m_isOriMusic = true;
            SetNewGuide();
        }

		if (step == EGuideStep.EGS_Click_Task_Pathfinding)
		{
			SetNewGuide();
		}
	}

	/// <summary>
	/// Forces the current guide to show with the begin-step music rule.
	/// </summary>
	public void SetAideInfo()
	{
        m_isOriMusic = true;
        SetNewGuide();
	}


    /// <summary>
    /// >>> 1. 设置对应的功能指引
    /// </summary>
    public void SetNewGuide()
    {
        // Shows whatever guide the guide manager currently holds.
        m_pGuide = CGameWorld.GetGuideManager().StGuide;
        if (m_pGuide == null)
        {
            return;
        }

        if (!IsHandleDisConnectEvent(m_pGuide.m_iId))
        {
            SetNewGuide(m_pGuide);
        }
    }

    /// <summary>
    /// Same as the parameterless overload, but looks the guide up by id.
    /// </summary>
    private void SetNewGuide(int id)
    {
        m_pGuide = CGameWorld.GetGuideManager().GetGuideById(id);
        if (m_pGuide == null)
        {
            return;
        }

        if (!IsHandleDisConnectEvent(m_pGuide.m_iId))
        {
            SetNewGuide(m_pGuide);
        }
    }

	/// <summary>
	/// Returns silently until OnGuideUpdate has cached a position for the begin step. The finger
	/// must be placed before the text bubble, because SetGuideTextPos reads the finger's position.
	/// </summary>
	private void SetNewGuide(stGuide guide)
	{
		if (guide == null || !m_guideStepPos.ContainsKey(guide.m_iBeginStep))
		{
			return;
		}
		if (m_guideInfo != null)
		{
			m_guideInfo.SetActive(true);
		}

		m_areaPos = m_guideStepPos[guide.m_iBeginStep];

		if (m_pathfingingCollider != null)
		{
			m_pathfingingCollider.enabled = false;
		}
		
		SetFingerPosDir();
		SetSpacingArea();
		// On the begin-step path music plays unless stGuideChange.bChangePos is set; otherwise it
		// plays only for the module and step pairs accepted by IsSetMusic.
		if (m_isOriMusic)
		{
			if (!CGameWorld.GetUIDataManager().stGuideChange.bChangePos)
			{
				PlayMusic();
			}
		}
        else
        {
            if (IsSetMusic(guide))
            {
                PlayMusic();
            }
        }
        // A side position equal to MAP02_GUIDE_DONe_ID (10) uses the text bubble and hides the
        // goddess; any other value shows the goddess and hides the bubble.
        if (guide.m_iSidePos != MAP02_GUIDE_DONe_ID)
        {
            GuideTextEnable = false;
            SetGoddessPos();
        }
        else
        {
            GoddessEnable = false;
            SetGuideTextPos();
        }
    }

    private bool IsSetMusic(stGuide guide)
    {
        // True only for three pairs: EGM_Task2Finish with step 101, EGM_Task3Take with step 103,
        // and EGM_MainButton with step 101. Any other module id falls through as false.
        bool bLife = false;
        switch ((NewGuideModule)guide.m_iId)
        {
            case NewGuideModule.EGM_Task2Finish:
                if (guide.m_iBeginStep == 101)
                {
                    bLife = true;
                }
                break;
            case NewGuideModule.EGM_Task3Take:
                if (guide.m_iBeginStep == 103)
                {
                    bLife = true;
                }
                break;
            case NewGuideModule.EGM_MainButton:
                if (guide.m_iBeginStep == 101)
                {
                    bLife = true;
                }
                break;
        }

        return bLife;    
    }

	/// <summary>
	/// 添加调质的数组
	/// </summary>
	/// <param name="id"></param>
	private void AddGuideButtonId(int id)
	{
		// The Contains check keeps each id in the list at most once.
		if (!m_addButtonGuideIds.Contains(id))
		{
			m_addButtonGuideIds.Add(id);
		}
	}

	private bool IsHandleDisConnectEvent(int id)
	{
        return false;
	}

	/// <summary>
	/// 判断是不是新手
	/// </summary>
	public bool IsInNewGuild
	{
		get
		{
            return false;
		}
		set
		{
		}
	}

	private string QiangZhiTip
	{
		set
		{
			// Write-only; ignored when no tip label is assigned.
			if (m_qiangzhiTip != null)
			{
				m_qiangzhiTip.text = value;
			}
		}
	}

    /// <summary>
    /// >> 2. 引导点击后的动作
    /// </summary>
	public void HandleGuild()
	{
		if (!IsInNewGuild)
		{
			return;
		}

		// The collider is required because the cases for 101 and 134 switch it on.
		if (m_pGuide == null || m_pathfingingCollider == null)
		{
			return;
		}
		// Order matters: SetNextGuide runs before the switch, so SetNewGuide() inside it shows the
		// next guide, while the switch still tests the begin step of the guide just finished, held
		// in m_pGuide. For example, finishing a step-134 guide re-enables the pathfinding collider
		// and immediately lays out its successor.
		m_isOriMusic = false;
		if (m_guideInfo != null)
		{
			m_guideInfo.SetActive(false);
		}

        CGameWorld.GetUIDataManager().stGuideChange = StNewGuideChange.Default;
		CGameWorld.GetGuideManager().SetNextGuide();

		switch (m_pGuide.m_iBeginStep)
		{
			case 101:
				m_pathfingingCollider.enabled = true;
				break;
			case 102:
			case 103:
			case 112:
			case 114:
			case 126:
			case 133:
			case 138:
				SetNewGuide();
				break;
			case 134:
                m_pathfingingCollider.enabled = true;
				SetNewGuide();
				break;
			case 107:
			case 127:
			case 132:
			case 136:
			case 137:
				// For these steps the tip object is shown with the finished guide's
				// m_qiangZhiDialog instead of a new guide.
				if (m_guideTip != null)
				{
					m_guideTip.SetActive(true);
				}

				QiangZhiTip = m_pGuide.m_qiangZhiDialog;
				break;
			case 124:
			case 140:
				IsInNewGuild = false;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 进入到脚本对应的地图了，那就强制设置新手引导对应的教程
	/// </summary>
	public void SetGuideSpecialHandle()
	{
		// Only hides the overlay.
		if (m_guideInfo != null)
		{
			m_guideInfo.SetActive(false);
		}
        
	}
	#endregion


	#region 手指相关
	private void SetFingerPosDir()
	{
		// Places the finger outside the area on the side opposite its pointing direction, half the
		// area size plus FINGER_HEIGHT_HALF away, then starts a ping-pong bob 5 units further out.
		// Example for DIR_UP: an area at (100,50) with height 60 puts the finger at (100,-20),
		// bobbing between y -20 and -25. Integer division drops half a unit on odd sizes. Unknown
		// directions leave the finger untouched.
		Vector3 areaPos = new Vector3(m_areaPos.x, m_areaPos.y, 0f);	
		if (m_pGuide != null && m_finger!=null)
		{
			switch (m_pGuide.m_iHandDir)
			{
				case DIR_UP:
					{
						// 向上
                        m_finger.cachedTransform.rotation = Quaternion.identity;
						m_finger.cachedTransform.localPosition = new Vector3(areaPos.x, areaPos.y - m_pGuide.m_iHeight/2 - FINGER_HEIGHT_HALF,areaPos.z);

						Vector3 temp = m_finger.cachedTransform.localPosition;
						TweenPosition pos = TweenPosition.Begin( m_finger.gameObject, m_fingerTime, new Vector3(temp.x, temp.y - m_fingerPos, temp.z));
						pos.style = UITweener.Style.PingPong;
					}
					break;
				case DIR_DOWN:
					{
						// 向下
                        m_finger.cachedTransform.rotation = Quaternion.Euler(0f, 0f, 180f);
						m_finger.cachedTransform.localPosition = new Vector3(areaPos.x, areaPos.y + m_pGuide.m_iHeight/2 + FINGER_HEIGHT_HALF,areaPos.z);

						Vector3 temp = m_finger.cachedTransform.localPosition;
						TweenPosition pos = TweenPosition.Begin(m_finger.gameObject, m_fingerTime, new Vector3(temp.x, temp.y + m_fingerPos, temp.z));
						pos.style = UITweener.Style.PingPong;
					}
					break;
				// DIR_LEFT puts the finger to the right of the area. With the finger rotated 90
				// degrees, FINGER_HEIGHT_HALF is used along x.
				case DIR_LEFT:
					{
						// 向左
                        m_finger.cachedTransform.rotation = Quaternion.Euler(0f, 0f, 90f);
						m_finger.cachedTransform.localPosition = new Vector3(areaPos.x + m_pGuide.m_iWidth/2 + FINGER_HEIGHT_HALF, areaPos.y,areaPos.z);

						Vector3 temp = m_finger.cachedTransform.localPosition;
						TweenPosition pos = TweenPosition.Begin(m_finger.gameObject, m_fingerTime, new Vector3(temp.x + m_fingerPos, temp.y, temp.z));
						pos.style = UITweener.Style.PingPong;
					}
					break;
				case DIR_RIGHT:
					{
						// 向右
                        m_finger.cachedTransform.rotation = Quaternion.Euler(0f, 0f, -90f);
						m_finger.cachedTransform.localPosition = new Vector3(areaPos.x - m_pGuide.m_iWidth/2 - FINGER_HEIGHT_HALF, areaPos.y,areaPos.z);

						Vector3 temp = m_finger.cachedTransform.localPosition;
						TweenPosition pos = TweenPosition.Begin(m_finger.gameObject, m_fingerTime, new Vector3(temp.x - m_fingerPos, temp.y, temp.z));
						pos.style = UITweener.Style.PingPong;
					}
					break;
				default:
					break;
			}
		}
	}
	#endregion

	#region 功能效果框
	Vector3 AreaEffectPos
	{
		set
		{
			if (m_areaEffect != null)
			{
				m_areaEffect.cachedTransform.localPosition = value;
			}
		}
	}

	Vector3 AreaEffectSize
	{
		set
		{
			if (m_areaEffect != null)
			{
				m_areaEffect.cachedTransform.localScale = value;
			}
		}
	}

	Vector3 AreaOutEffectPos
	{
		set
		{
			if (m_areaOutEffect != null)
			{
				m_areaOutEffect.cachedTransform.localPosition = value;
			}
		}
	}

	Vector3 AreaOutEffectSize
	{
		set
		{
			if (m_areaOutEffect != null)
			{
				m_areaOutEffect.cachedTransform.localScale = value;

				// Also hands the size to IcTwinkleScaleEffectUI so its scale animation works from
				// the new size.
				IcTwinkleScaleEffectUI effect = m_areaOutEffect.GetComponent<IcTwinkleScaleEffectUI>();
				if (effect != null)
				{
					effect.TwinkleScale = value;
				}
			}
		}
	}
	#endregion

	#region 保证功能区之外不被点击
	Vector3 UpBgPos
	{
		set
		{
			if (m_upBg != null)
			{
				m_upBg.cachedTransform.localPosition = value;
			}
		}
	}

	bool BUpBg
	{
		set
		{
			if (m_upBg != null)
			{
				// Sprite and BoxCollider are switched together, so a hidden blocker also lets
				// clicks through.
				m_upBg.enabled = value;

				m_upBg.GetComponent<BoxCollider>().enabled = value;
			}
		}
	}

	Vector3 DownBgPos
	{
		set
		{
			if (m_downBg != null)
			{
				m_downBg.cachedTransform.localPosition = value;
			}
		}
	}

	bool BDownBg
	{
		set
		{
			if (m_downBg != null)
			{
				m_downBg.enabled = value;

				m_downBg.GetComponent<BoxCollider>().enabled = value;
			}
		}
	}

	Vector3 LeftBgPos
	{
		set
		{
			if (m_leftBg != null)
			{
				m_leftBg.cachedTransform.localPosition = value;
			}
		}
	}

	Vector3 LeftBgScale
	{
		set
		{
			if (m_leftBg != null)
			{
				m_leftBg.cachedTransform.localScale = value;
			}
		}
	}

	bool BLeftBg
	{
		set
		{
			if (m_leftBg != null)
			{
				m_leftBg.enabled = value;

				m_leftBg.GetComponent<BoxCollider>().enabled = value;
			}
		}
	}

	Vector3 RightBgPos
	{
		set
		{
			if (m_rightBg != null)
			{
				m_rightBg.cachedTransform.localPosition = value;
			}
		}
	}

	Vector3 RightBgScale
	{
		set
		{
			if (m_rightBg != null)
			{
				m_rightBg.cachedTransform.localScale = value;
			}
		}
	}

	bool BRightBg
	{
		set
		{
			if (m_rightBg != null)
			{
				m_rightBg.enabled = value;

				m_rightBg.GetComponent<BoxCollider>().enabled = value;
			}
		}
	}

	/// <summary>
	/// 无阻碍区域，在设置的时候，它们的图片尺寸会变化。
	/// </summary>
	private void SetSpacingArea()
	{
		if (m_pGuide != null)
		{
			// Each blocker is centred BG_HEIGHT or BG_WIDTH beyond its area edge. Left and right
			// are stretched to 2*BG_WIDTH wide and the area's height. Example: an area at (0,0) of
			// 100x60 puts the up blocker at y 430 and the left blocker at x -650 with scale
			// (1200,60), so its right edge meets the area at x -50.
			Vector3 areaPos = new Vector3(m_areaPos.x, m_areaPos.y, 0f);
			int halfWidth = m_pGuide.m_iWidth / 2;
			int halfHeight = m_pGuide.m_iHeight / 2;

			// 上面的效果
			UpBgPos = new Vector3(areaPos.x, areaPos.y + halfHeight + BG_HEIGHT, areaPos.z);

			// down
			DownBgPos = new Vector3(areaPos.x, areaPos.y - halfHeight - BG_HEIGHT, areaPos.z);

			// left
			LeftBgPos = new Vector3(areaPos.x - halfWidth - BG_WIDTH, areaPos.y, areaPos.z);
			LeftBgScale = new Vector3(2f * BG_WIDTH, 1f * m_pGuide.m_iHeight, 1f);

			// right
			RightBgPos = new Vector3(areaPos.x + halfWidth + BG_WIDTH, areaPos.y, areaPos.z);
			RightBgScale = new Vector3(2f * BG_WIDTH, 1f * m_pGuide.m_iHeight, 1f);
			
			// area effect
			AreaEffectSize = new Vector3(1f * m_pGuide.m_iWidth, 1f * m_pGuide.m_iHeight, 1f);
			AreaEffectPos = areaPos;
			// area out effect

			AreaOutEffectSize = new Vector3(1f * m_pGuide.m_iWidth, 1f * m_pGuide.m_iHeight, 1f);
			AreaOutEffectPos = areaPos;
		}
	}

	/// <summary>
	/// 只是改变功能区的特效，和功能块
	/// </summary>
	private void SetEffectArea()
	{
		if (m_pGuide != null)
		{
			// Function guides switch all four blockers off so the rest of the screen stays
			// clickable; DeleteFunctionGuide and HideFunctionGuide switch them back on.
			BUpBg = false;
			BDownBg = false;
			BLeftBg = false;
			BRightBg = false;

			Vector3 areaPos = new Vector3(m_areaPos.x, m_areaPos.y, 0f);

			// area effect
			AreaEffectSize = new Vector3(1f * m_pGuide.m_iWidth, 1f * m_pGuide.m_iHeight, 1f);
			AreaEffectPos = areaPos;
			// area out effect

			AreaOutEffectSize = new Vector3(1f * m_pGuide.m_iWidth, 1f * m_pGuide.m_iHeight, 1f);
			AreaOutEffectPos = areaPos;
		}
	}
	#endregion

	#region 女神
	/// <summary>
	/// 女神的位置
	/// </summary>
	Vector3 GoddessPos
	{
		set
		{
			if (m_goddess != null)
			{
				m_goddess.localPosition = value;
			}
		}
	}

	bool GoddessEnable
	{
		set
		{
			if (m_goddess != null)
			{
				m_goddess.gameObject.SetActive(value);
			}
		}
	}

	string GoddessIcon
	{
		set
		{
			if (m_goddessIcon != null)
			{
				m_goddessIcon.spriteName = value;
			}
		}
	}

	string GoddessText
	{
		set
		{
			if (m_goddessText != null)
			{
				m_goddessText.text = value;
			}
		}
	}

	private void SetGoddessPos()
	{
		// SetGuideIndex runs before the range check, so the index is saved even when the goddess
		// stays hidden.
		if (m_pGuide == null)
		{
			return;
		}
        //将进入新手引导的索引保存起来
        SetGuideIndex();

		// Only side positions 0 to 8 are passed to GetGoddessPos; anything else hides the goddess.
		if (m_pGuide.m_iSidePos < 0 || m_pGuide.m_iSidePos > 8)
		{
			GoddessEnable = false;
		}
		else
		{
			GoddessEnable = true;
			GoddessPos = CGameWorld.GetGuideManager().GetGoddessPos(m_pGuide.m_iSidePos);
			GoddessText = m_pGuide.m_strDialog;

			if (m_goddessIcon == null)
			{
				return;
			}

			// Directions 0 and 2 use the mirrored scale with no offset; every other value uses the
			// normal scale and the -44 x offset.
			if (m_pGuide.m_iSiderDir == 0 || m_pGuide.m_iSiderDir == 2)
            {
                m_goddessIcon.cachedTransform.localScale = m_goddessScale1;
                m_goddessIcon.cachedTransform.localPosition = m_goddessv1; 
            }
			else
			{
			    m_goddessIcon.cachedTransform.localScale = m_goddessScale2;
			   	m_goddessIcon.cachedTransform.localPosition = m_goddessv2;
				
			}

			// Directions 0 and 1 pick the first sprite name, every other value the second.
			if (m_pGuide.m_iSiderDir == 0 || m_pGuide.m_iSiderDir == 1)
			{
				GoddessIcon = "icon_046";
			}
			else
			{
				GoddessIcon = "icon_046_2";
			}

			m_goddessIcon.MakePixelPerfect();
		}
	}

    /// <summary>
    /// 设置新手引导的索引
    /// </summary>
    private void SetGuideIndex()
    {
        // Saves the button-guide index only while IsSaveButtonGuide is on; an index of 0 counts as
        // none and is skipped.
        if (CGameWorld.GetUIDataManager().IsSaveButtonGuide)
        {
            if (m_pGuide.m_isButtonGuideIndex == 0)
            {
                return;
            }
            CGameWorld.GetUIDataManager().SaveButtonGUide = m_pGuide.m_isButtonGuideIndex;
        }
    }
	#endregion

	#region >>>>> 功能指引相关显示
    /// <summary>
    /// 功能指引
    /// </summary>
    public void SetFunctionGuideKeyId(int iKeyId)
    {
    }
    /// <summary>
    /// 设置锻造系统功能指引
    /// </summary>
    public void SetNewFunctionGuide()
    {
        // When a guide matches the pending function id and key, its begin step is cast to
        // EFunctionGuideType and used both to find the target UI object and to record the active
        // type. Otherwise any function guide is removed unconditionally.
        int iFunctionId = CGameWorld.GetUIDataManager().INewFunctionId;
        int iFunctionKeyId = CGameWorld.GetUIDataManager().INewFunctionKeyId;
        stGuide guide = null;
        if (CGameWorld.GetGuideManager().IsExistFunctionGuide(iFunctionId, iFunctionKeyId, out guide))
        {
            m_pGuide = guide;
            GameObject go = CGameWorld.GetUIDataManager().GetFunctionGuide((EFunctionGuideType)guide.m_iBeginStep);
            SetNewFunctionGuide(guide, go);
            CGameWorld.GetUIDataManager().FunctionGuideType = (EFunctionGuideType)guide.m_iBeginStep;
        }
        else
        {
            DeleteFunctionGuide(true,EFunctionGuideType.EFT_None);
        }

    }

    public void DeleteFunctionGuide(bool bDelete, EFunctionGuideType eType)
    {
        // With bDelete false, only a guide of the currently recorded type is removed. Afterwards
        // the overlay is parented back under this transform at unit scale and the origin, its
        // panel is re-enabled, the blockers return, and the pending id and key reset to -1 and 0.
        if (!bDelete && eType != CGameWorld.GetUIDataManager().FunctionGuideType)
        {
            return;
        }
        CGameWorld.GetUIDataManager().FunctionGuideType = EFunctionGuideType.EFT_None;
        if (CacheGuildInfo != null)
        {
            CacheGuildInfo.parent = this.transform;
            CacheGuildInfo.localScale = Vector3.one;
            CacheGuildInfo.localPosition = Vector3.zero;
        }

        UIPanel pPanel = m_guideInfo.GetComponent<UIPanel>();
        if (m_guideInfo != null)
        {
            m_guideInfo.SetActive(false);
            if (pPanel != null)
            {
                pPanel.enabled = true;
            }
        }
        BUpBg = true;
        BDownBg = true;
        BLeftBg = true;
        BRightBg = true;
        CGameWorld.GetUIDataManager().INewFunctionId = -1;
        CGameWorld.GetUIDataManager().INewFunctionKeyId = 0;
    }

    public void HideFunctionGuide()
    {
        // Same teardown as DeleteFunctionGuide, but the pending function id and key are kept.
        CGameWorld.GetUIDataManager().FunctionGuideType = EFunctionGuideType.EFT_None;
        if (CacheGuildInfo != null)
        {
            CacheGuildInfo.parent = this.transform;
            CacheGuildInfo.localScale = Vector3.one;
            CacheGuildInfo.localPosition = Vector3.zero;
        }

        UIPanel pPanel = m_guideInfo.GetComponent<UIPanel>();
        if (m_guideInfo != null)
        {
            m_guideInfo.SetActive(false);
            if (pPanel != null)
            {
                pPanel.enabled = true;
            }
        }
        BUpBg = true;
        BDownBg = true;
        BLeftBg = true;
        BRightBg = true;
    }
    public void SetFunctionGuideShow(bool bShow)
    {
    }

    /// <summary>
    /// 功能引导的设置
    /// </summary>
    /// <param name="guide"></param>
    /// <param name="go"></param>
	private void SetNewFunctionGuide(stGuide guide, GameObject go)
	{
		// The overlay is first parented back here so that layout starts from a known parent. The
		// area centre is the target's world position converted into IcCommonUIManager's local
		// space.
		if (go == null)
		{
			return;
		}

		if (m_guideInfo != null)
		{
			m_guideInfo.SetActive(true);
		}

		if (CacheGuildInfo != null)
		{
			CacheGuildInfo.parent = this.transform;
			CacheGuildInfo.localScale = Vector3.one;
			CacheGuildInfo.localPosition = Vector3.zero;
		}

	    if(go != null && !go.activeSelf)
	    {
	        guide.m_iPosX = 390;
	        guide.m_iposY = -250;
	    }

	    if (go != null && go.transform != null)
	    {
	        Vector2 pos = IcCommonUIManager.Instance.transform.InverseTransformPoint(go.transform.position);
	        m_areaPos = new Vector3(pos.x, pos.y, 0f);
	    }

	    if (m_pathfingingCollider != null)
		{
			m_pathfingingCollider.enabled = false;
		}

		// No blockers and no goddess are used here; the finger is placed before the text bubble,
		// which is positioned from it. The overlay moves under the target last, after layout.
		SetFingerPosDir();
		SetEffectArea();
        //功能指引暂不显示 女神
        GoddessEnable = false;

        SetGuideTextPos();
		PlayMusic();

        SetFunctionGuideParent(go);
	}


    /// <summary>
    /// 要覆盖的目标UI
    /// </summary>
    private Transform CacheGuildInfo
    {
        get
        {
            // Cached on first use; m_guideInfo must be assigned before the first access.
            if (m_guildInfoTransform == null)
            {
                m_guildInfoTransform = m_guideInfo.transform;
            }
            return m_guildInfoTransform;
        }
    }

    /// <summary>
    /// >> 功能指引-指引父节点的设置
    /// </summary>
    /// <param name="parent"></param>
    private void SetFunctionGuideParent(GameObject parent)
    {
        if (CacheGuildInfo != null && parent != null)
        {
            // move parent
            CacheGuildInfo.parent = parent.transform;

            Vector3 pos = CacheGuildInfo.localPosition;
            CacheGuildInfo.localPosition = new Vector3(pos.x, pos.y, -100f);
            CacheGuildInfo.localScale = Vector3.one;
        }
    }

    Vector3 GuideTextPos
    {
        set
        {
            if (m_guideText != null)
            {
                m_guideText.localPosition = value;
            }
        }
    }

    bool GuideTextEnable
    {
        set
        {
            if (m_guideText != null)
            {
                m_guideText.gameObject.SetActive(value);
            }
        }
    }

    private void SetGuideTextPos()
    {
        if (m_pGuide == null || m_guideTextLab == null || m_guideTextBg == null || m_guideTextFrame == null)
        {
            return;
        }

        // Negative side positions hide the bubble; there is no upper bound here, unlike the
        // goddess check.
        if (m_pGuide.m_iSidePos < 0)
        {
            GuideTextEnable = false;
        }
        else 
        {
            GuideTextEnable = true;
            //设置文本
            m_guideTextLab.text = m_pGuide.m_strDialog;
            //获取文本的相对大小
            float width = m_guideTextLab.relativeSize.x;
            // Bubble width is the label's relative width times its x scale plus 40 padding, with a
            // fixed height of 50. Example: relative width 5 with label scale 20 gives 140.
            m_guideTextBg.cachedTransform.localScale = new Vector3(width * m_guideTextLab.cachedTransform.localScale.x + 40, 50.0f, 1.0f);
            m_guideTextFrame.cachedTransform.localScale = new Vector3(width * m_guideTextLab.cachedTransform.localScale.x + 40, 50.0f, 1.0f);

            //文本和手的关系
            if (m_finger != null)
            {
                Vector3 fingerPos = m_finger.cachedTransform.localPosition;
                Vector3 textBackground = m_guideTextBg.cachedTransform.localScale;

                // The bubble sits beyond the finger, away from the area. Up and down move it 80
                // units vertically. Left and right move it 40 + half the bubble width + 20
                // sideways, so a finger at x 100 with a 140-wide bubble puts the bubble at x 230.
                // Any direction other than 0, 1 or 2 takes the last branch.
                if (m_pGuide.m_iHandDir == DIR_UP)
                {
                    Vector3 temp = new Vector3(fingerPos.x, fingerPos.y - FINGER_HEIGHT_HALF - 40, fingerPos.z);
                    GuideTextPos = temp;
                    TweenPosition pos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime, new Vector3(temp.x, temp.y - m_fingerPos, temp.z));
                    pos.style = UITweener.Style.PingPong;
                }
                else if (m_pGuide.m_iHandDir == DIR_DOWN)
                {
                    Vector3 temp = new Vector3(fingerPos.x, fingerPos.y + FINGER_HEIGHT_HALF + 40, fingerPos.z);
                    GuideTextPos = temp;
                    TweenPosition pos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime, new Vector3(temp.x, temp.y + m_fingerPos, temp.z));
                    pos.style = UITweener.Style.PingPong;
                }
                else if (m_pGuide.m_iHandDir == DIR_LEFT)
                {
                    Vector3 temp = new Vector3(fingerPos.x + FINGER_HEIGHT_HALF + textBackground.x / 2 + 20, fingerPos.y, fingerPos.z);
                    GuideTextPos = temp;
                    TweenPosition pos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime, new Vector3(temp.x + m_fingerPos, temp.y, temp.z));
                    pos.style = UITweener.Style.PingPong;
                }
                else
                {
                    Vector3 temp = new Vector3(fingerPos.x - FINGER_HEIGHT_HALF - textBackground.x / 2 - 20, fingerPos.y, fingerPos.z);
                    GuideTextPos = temp;
                    TweenPosition pos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime, new Vector3(temp.x - m_fingerPos, temp.y, temp.z));
                    pos.style = UITweener.Style.PingPong;
                }
            }
        }
    }

	#endregion

	#region 实用函数
    //某处设置对应的音乐
	private void PlayMusic()
	{
		if (m_pGuide == null)
		{
			return;
		}

		// While a loading screen shows during the guide, music is held back for every guide except
		// id 1.
		if (instance.IsInNewGuild && CGameWorld.GetUIManager().IsShowLoading() && m_pGuide.m_iId != 1)
		{
			return;
		}

		string guide = m_pGuide.m_strMusic;
		// A music name of "0" is treated like an empty one, and nothing plays.
		if (!string.IsNullOrEmpty(guide) && guide != "0")
		{
			IcAudioSystem.Instance.PlaySound(guide, 1f);
		}
	}
		 
	private void ShowSkipGuide()
	{
		// The first press starts the 1.2 second window that Update watches.
		if (m_guideNum == 0)
		{
			m_oldTime = Time.time;
		}

		m_guideNum++;
				
		if (m_guideNum >= 3)
		{
		}
	}

	private void SkipOk(object[] parms)
	{
		// Clears the press counter, then performs the full skip path.
		m_oldTime = 0f;
		m_guideNum = 0;
		OnTriggerSkipButton(null);
	}

	private void SkipCancle(object[] args)
	{
		m_oldTime = 0f;
		m_guideNum = 0;
	}
	#endregion

	// Update is called once per frame
	void Update()
	{
	    // Example: a first press at t=10 keeps the count alive until Time.time passes 11.2.
	    float now = Time.time;
	    if (now > m_oldTime + 1.2f)
	    {
	        m_oldTime = 0f;
	        m_guideNum = 0;
	    }
	}
}
