/*
 * Shows a pet result panel of type get, starup or zhuanzhi for an IcRole, filling its name, seven
 * attribute labels, a ZhanLi number, a model view and a row of stars. Awake takes the type and
 * role from IcCommonUIManager, runs Init, and then hides the first active window from a fixed
 * list. OnOkClick shows that window again for zhuanzhi. Init also arms frame-driven animations
 * that Update steps once half a second has passed: the info and number blocks slide in while their
 * labels fade in, and for starup an extra star shrinks and spins while the ZhanLi counts up.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcPetUpShow : MonoBehaviour {

	public Transform m_pInfoShow;
	public Transform m_pNumShow;
	public UISprite m_pUpShow;
	public UILabel m_pPetTitle;
	/// <summary>
	/// Both label arrays must hold g_iAttrNumMax (7) entries, assigned in the inspector, because
	/// Start and Init index every slot.
	/// </summary>
	public UILabel[] m_oAttrTitleList = new UILabel[g_iAttrNumMax];
	public UILabel[] m_oAttrShowList = new UILabel[g_iAttrNumMax];

	public static int g_iAttrNumMax = 7;
	public enum EAttrShow
	{
		shengming,
		gongji,
		minzhong,
		baoji,
		fangyu,
		mofang,
		shanbi,
		max
	}

	public UILabel m_pZhanLiShow;
	public Transform m_pPetStar;
	public Transform m_pPetStarPos;
	public Transform m_pModePos;
	public Transform m_UpShow;

	private IcRole m_pRole;
	private IcRoleShow m_roleShow;
	private bool m_bLoadOk = false;

	public enum EUpType
	{
		starup,
		get,
		zhuanzhi
	}
	private EUpType m_eType = EUpType.get;

	private int m_iNowZhanLi;

	void Start () {
		for (int i  = 0; i < g_iAttrNumMax; i++)
		{
			// The title keys run from TextServantLvUp_1 to TextServantLvUp_7, one per attribute
			// slot.
			m_oAttrTitleList[i].text = Language.Get("TextServantLvUp_"+(i+1).ToString());
		}
		
		UILabel pOkTitle = transform.FindChild("ok/Label").GetComponent<UILabel>();
		pOkTitle.text = Language.Get("OK");
	}

	private Vector3 m_pInfoPos;
	private Vector3 m_pNumPos;
	private bool m_bUpdatePos = false;
	void Update () {
		if (!m_bLoadOk && m_roleShow != null && m_roleShow.GetShowTrans() != null)
		{
			m_bLoadOk = true;
		}

		// The timer is never reset, so after the first half-second every frame steps the
		// animations.
		m_fUpdateStarTime += Time.deltaTime;
		if (m_fUpdateStarTime > 0.5f)
		{
			if (m_bUpdateStar && m_pAddUpdateStar != null)
			{
				m_pAddUpdateStar.gameObject.SetActive(true);
				// The star turns 20 degrees and shrinks by 0.1 each frame. It starts at scale 4,
				// so it reaches 1 after about 30 frames, and then its rotation is cleared.
				m_pAddUpdateStar.localEulerAngles += new Vector3 (0, 0, 20.0f);
				m_pAddUpdateStar.localScale -= new Vector3(0.1f, 0.1f, 0.1f);
				if (m_pAddUpdateStar.localScale.x <= 1)
				{
					m_bUpdateStar = false;
					m_pAddUpdateStar.localEulerAngles = Vector3.zero;
				}

				if (m_iOldZhanLi != m_iNowZhanLi)
				{
					// The shown ZhanLi moves toward the real value by m_iAddZhanLi per frame, and
					// after 30 steps it jumps to the exact value. This only happens while the star
					// animation runs.
					if (m_iAddZhanLiNum >= 30)
					{
						m_iOldZhanLi = m_iNowZhanLi;
					}
					else
					{
						if (m_iOldZhanLi > m_iNowZhanLi)
						{
							m_iOldZhanLi -= m_iAddZhanLi;
						}
						else
						{
							m_iOldZhanLi += m_iAddZhanLi;
						}
					}

					m_pZhanLiShow.text = m_iOldZhanLi.ToString();

					m_iAddZhanLiNum++;
				}
			}

			if (m_bUpdatePos)
			{
				// The blocks start 40 units left of their home position and move 2 per frame,
				// while label alpha rises by 0.05 from 0. The slide stops after 20 frames, when
				// alpha has reached 1.
				m_pInfoShow.localPosition += new Vector3(2, 0, 0);
				m_pNumShow.localPosition += new Vector3(2, 0, 0);
				for (int i = 0; i < m_oLabelList.Count; i++)
				{
					UILabel pTemp = m_oLabelList[i];
					if (pTemp != null)
					{
						pTemp.color = new Color(pTemp.color.r, pTemp.color.g,pTemp.color.b, pTemp.color.a + 0.05f);
					}
				}

				if (m_pInfoShow.localPosition.x >= m_pInfoPos.x)
				{
					m_bUpdatePos = false;
				}
			}
		}
	}

	public void Init(EUpType eType, IcRole role)
	{
		// A null role leaves the panel unfilled.
		if (role == null)
		{
			return;
		}
		m_pRole = role;
		m_eType = eType;

		// Sprite names follow the enum order: starup gives pet_1, get gives pet_2, zhuanzhi gives
		// pet_3.
		m_pUpShow.spriteName = "pet_" + ((int)eType +1).ToString();

		// The upgrade marker is hidden only for get, and the star row is hidden only for zhuanzhi.
		if (m_eType != EUpType.get)
		{
			m_UpShow.gameObject.SetActive(true);
		}
		else
		{
			m_UpShow.gameObject.SetActive(false);
		}

		if (m_eType == EUpType.zhuanzhi)
		{
			m_pPetStarPos.gameObject.SetActive(false);
		}
		else
		{
			m_pPetStarPos.gameObject.SetActive(true);
		}

		m_pPetTitle.text = role.GetName();

		// Each slot shows one role attribute by id. The first repeats the same value around a
		// slash, and the second joins two ids with a dash.
		m_oAttrShowList[(int)EAttrShow.shengming].text                   = role.GetAttr(1)+"/"+role.GetAttr(1);
		m_oAttrShowList[(int)EAttrShow.gongji].text                      = role.GetAttr(20)+"-"+role.GetAttr(21);
		m_oAttrShowList[(int)EAttrShow.minzhong].text                    = role.GetAttr(2)+"";
		m_oAttrShowList[(int)EAttrShow.baoji].text                       = role.GetAttr(30)+"";
		m_oAttrShowList[(int)EAttrShow.fangyu].text                      = role.GetAttr(4)+"";
		m_oAttrShowList[(int)EAttrShow.mofang].text                      = role.GetAttr(5)+"";
		m_oAttrShowList[(int)EAttrShow.shanbi].text                      = role.GetAttr(3)+"";

		m_iNowZhanLi = role.GetZhanLi();
		m_pZhanLiShow.text = m_iNowZhanLi +"";

		m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
		m_modeView.RefreshView(m_roleShow);
		if (m_roleShow !=  null)
		{
			m_roleShow.CreateRole();
		}

		m_bUpdatePos = true;

		m_oLabelList.Clear();
		// Home positions are stored before the blocks are offset, so Update knows where the slide
		// ends.
		m_pInfoPos = m_pInfoShow.localPosition;
		m_pNumPos = m_pNumShow.localPosition;
		m_pInfoShow.localPosition -= new Vector3(40, 0, 0);
		m_pNumShow.localPosition -= new Vector3(40, 0, 0);
		//将这两个表里面所有的label弄到集合里面去
		UILabel[] pTemp = m_pInfoShow.GetComponentsInChildren<UILabel>();
		foreach (UILabel temp in pTemp)
		{
			if (temp != null)
			{
				m_oLabelList.Add(temp);
				// Every label in both blocks starts fully transparent and is faded in by Update.
				temp.color = new Color(temp.color.r,temp.color.g,temp.color.b,0);
			}
		}
		
		pTemp = m_pNumShow.GetComponentsInChildren<UILabel>();
		foreach (UILabel temp in pTemp)
		{
			if (temp != null)
			{
				m_oLabelList.Add(temp);
				temp.color = new Color(temp.color.r,temp.color.g,temp.color.b,0);
			}
		}

		// Attribute 43 is passed in as the star count.
		ShowStar(role.GetAttr(43));
	}

	[SerializeField]
	private IcModelView m_modeView = null;
	/// <summary>
	/// Only zhuanzhi closes this window and restores the window hidden in Awake. The other two
	/// types clear the relieve state and open mercenarypanel.
	/// </summary>
	public void OnOkClick()
	{
		if (m_eType == EUpType.zhuanzhi)
		{
			CGameWorld.GetUIManager().RemoveWindow("UiPetUp", false);
			if (m_pNowShowWin != null)
			{
				m_pNowShowWin.gameObject.SetActive(true);
			}
		}
		else if (m_eType == EUpType.get)
		{
			IcCommonUIManager.Instance.DeleteRelieve();
			IcCommonUIManager.Instance.OpenWindow("mercenarypanel", false, true);
		}
		else
		{
			IcCommonUIManager.Instance.DeleteRelieve();
			IcCommonUIManager.Instance.OpenWindow("mercenarypanel", false, true);
		}
	}

	private List<UILabel> m_oLabelList = new List<UILabel>();

	private void ShowStar(int iStar)
	{
		if (m_pPetStar == null || m_pPetStarPos == null)
			return;

		// Star clones are placed at 36-unit steps starting at x 36. For starup one fewer is made,
		// because StartShowAddStar adds the last one. For example, a count of 3 with starup gives
		// one clone at 36 and the animated star at 72.
		iStar -= 1;
		if (m_eType == EUpType.starup)
		{
			iStar -= 1;
		}

		for (int i = 0; i < iStar; i++)
		{
			Transform pTemp = Instantiate(m_pPetStar);
			if (pTemp != null)
			{
				pTemp.parent = m_pPetStarPos.transform;
				pTemp.localScale = Vector3.one;
				pTemp.localPosition = new Vector3((i + 1)* 36, 0, 0);
			}
		}

		iStar += 1;
		if (m_eType == EUpType.starup)
		{
			iStar += 1;
		}
		if (iStar > 1)
		{
			// With more than one star, the row moves left by one 36-unit step.
			m_pPetStarPos.transform.localPosition -= new Vector3((iStar * 36 / iStar), 0, 0);
		}

		if (m_eType == EUpType.starup)
		{
			StartShowAddStar(iStar);
		}
	}


	private bool m_bUpdateStar = false;
	private float m_fUpdateStarTime = 0.0f;
	private Transform m_pAddUpdateStar;

	private int m_iOldZhanLi = 0;
	private int m_iAddZhanLi = 0;
	private int m_iAddZhanLiNum = 0;
	private void StartShowAddStar(int iStar)
	{
		m_bUpdateStar = true;

		m_pAddUpdateStar =  Instantiate(m_pPetStar);
		if (m_pAddUpdateStar != null)
		{
			m_pAddUpdateStar.parent = m_pPetStarPos.transform;
			m_pAddUpdateStar.localScale = new Vector3(4, 4, 4);
			m_pAddUpdateStar.localPosition = new Vector3((iStar -1)* 36, 0, 0);
			m_pAddUpdateStar.gameObject.SetActive(false);
		}

		// The count-up starts from 90% of the final value. For example, 1000 starts at 900 and
		// rises by 100/30 = 3 per frame. Values under 10 do not change, and differences under 30
		// give a step of 0.
		m_iOldZhanLi = m_iNowZhanLi - (m_iNowZhanLi/10);
		m_pZhanLiShow.text = m_iOldZhanLi +"";

		int iZhanLiAdd = m_iNowZhanLi - m_iOldZhanLi;
		iZhanLiAdd = Mathf.Abs(iZhanLiAdd);
		m_iAddZhanLi = iZhanLiAdd/30;
		m_iAddZhanLiNum = 0;
	}

	private IcWindow m_pNowShowWin;
	private void Awake()
	{
		// Awake runs before Start, so the panel is already filled when Start sets the attribute
		// titles.
		Init (IcCommonUIManager.Instance.m_ePetUpType, IcCommonUIManager.Instance.m_pPetUpRole);
		IcWindow win = CGameWorld.GetUIManager().GetWindow("backpackpanel");
		// Windows are checked in a fixed order, and only the first active one is remembered and
		// hidden.
		if (win != null &&win.gameObject.activeSelf)
		{
			m_pNowShowWin = win;
		}
		else
		{
			win = CGameWorld.GetUIManager().GetWindow("mercenarypanel");
			if (win != null &&win.gameObject.activeSelf)
			{
				m_pNowShowWin = win;
			}
			else
			{
				win = CGameWorld.GetUIManager().GetWindow("GoldExchangeUI");
				if (win != null &&win.gameObject.activeSelf)
				{
					m_pNowShowWin = win;
				}
				else
				{
					win = CGameWorld.GetUIManager().GetWindow("rolepanel 1");
					if (win != null &&win.gameObject.activeSelf)
					{
						m_pNowShowWin = win;
					}
				}
			}
		}

		if (m_pNowShowWin != null)
		{
			m_pNowShowWin.gameObject.SetActive(false);
		}
	}
}
