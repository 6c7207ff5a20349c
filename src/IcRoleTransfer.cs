/*
 * Shows the role's transfer (star upgrade) panel. It displays progress toward the fragments of
 * item 20015 needed for the next star, a slot for that item, the title and wing sprites for the
 * current and next star, and attribute values before and after. UpdateInfo stores the role and
 * refreshes all four parts, while RefreshIcon refreshes only the progress bar and the slot. The
 * "after" values come from a copy of the role with its star raised by one and its attributes
 * recomputed. The transfer button passes the stored role to the role manager's SendHeroLvlStar.
 */
using UnityEngine;

/// <summary>
/// 角色转职界面
/// </summary>
public class IcRoleTransfer : MonoBehaviour
{
    /// <summary>
    /// Entry 0 is for the current star and entry 1 for the next star.
    /// </summary>
    public const int MAX_PHYNAME = 2;              //姓名和翅膀的个数
    public const int MAX_SHUXING_NUM = 4;          //属性类型个数

    [SerializeField]
    private GameObject m_IconParents;

    [SerializeField]
    private GameObject m_TransferBtn;

    //经验滑动条
    [SerializeField]
    private UILabel m_SliexpLab;
    [SerializeField]
    private UISlider m_Sliexp;

	private IcRole  m_role = null;
	[SerializeField]
	private UILabel m_nameLab = null;
	[SerializeField]
	private UISprite[] m_PhyNameIcon = new UISprite[MAX_PHYNAME];
	[SerializeField]
	private UISprite[] m_chibangIcon = new UISprite[MAX_PHYNAME];
    [SerializeField]
    private UISprite m_JiantouSpr = null;

    [SerializeField]
    private UILabel m_MaxLab = null;

    [SerializeField]
    private GameObject m_ShuxingObj;
    [SerializeField]
	private UILabel[] m_oOldShuxingInfo = new UILabel[MAX_SHUXING_NUM];
	[SerializeField]
	private UILabel[] m_oNewShuxingInfo = new UILabel[MAX_SHUXING_NUM];
	[SerializeField]
	private UILabel[] m_oAddShuxingInfo = new UILabel[MAX_SHUXING_NUM];
    /// <summary>
    /// Holds the values from the first GetShuxing pass so the second pass can write the gains.
    /// </summary>
    private int[] m_oOldInt = new int[MAX_SHUXING_NUM];

    [SerializeField]
    private UISprite m_line;

    private IcEffectFixPosition m_pBtnEffect;

    /// <summary>
    /// SetSli writes this value and SetItem reads it, so SetSli has to run first.
    /// </summary>
    private int m_iNeedSuipian; //合成需要所有的仙宠之星碎片数
    private IcSlot m_slot; //仙宠之星背包格子

    // Use this for initialization
	void Start()
	{
		//Label赋值
        InitButtons();
        InitButtonEffect();
        // These child paths must match the prefab hierarchy, or FindChild returns null.
        transform.FindChild("bg/constNum 1").GetComponent<UILabel>().text = Language.Get("TextRoleTransfer_1");
        transform.FindChild("bg/bg_kuangDown 1/constNum 2").GetComponent<UILabel>().text = Language.Get("TextRoleTransfer_2");
        m_TransferBtn.GetComponent<UILabel>().text = Language.Get("Hero_Eesignation");
    }

    private void InitButtonEffect()
    {
        // The current effect is passed in along with the button and 0.7, and the returned effect
        // replaces it.
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_TransferBtn, 0.7f);
    }
	
    private void InitButtons()
    {
        // Registered with index -1 and uses the plain onClick event, so no index is passed on.
        UIEventListener.Get(m_TransferBtn, -1).onClick += TransferBtnClick;
    }

    //点击按钮
    private void TransferBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        //请求后台
        CGameWorld.GetRoleManager().SendHeroLvlStar(m_role);
    }

    /// <summary>
    /// 刷新图标数据
    /// </summary>
    public void RefreshIcon()
    {
        SetSli();
        SetItem();
    }

	/// <summary>
	/// A null role leaves the previous role and display untouched.
	/// </summary>
	public void UpdateInfo(IcRole prole)
	{
		//数据为空就返回
		if (prole == null)
		{
			return;
		}

		m_role = prole;

        SetSli();
        SetItem();
        SetPhyIcon();
        SetShuXing();
	}

    private void SetSli()
    {
        int iStar = m_role.GetValidAttr((int)ERoleAttr.ERA_STAR);
        // At the maximum star, the bar is shown full with "MAX" and fragments are not queried, so
        // m_iNeedSuipian keeps its old value.
        if (iStar >= (int)EConst.ERS_StarMax)
        {
            m_SliexpLab.text = string.Format("MAX");
            m_Sliexp.value = 1f;
        }
        else
        {
            // Negative counts are clamped to 0. For example, 30 owned and 50 needed give a value
            // of 0.6 and the text "30/50".
            int iHaveSuipian = CGameWorld.GetRoleManager().HaveNumByStar(20015);
            int iNeedSuipian = CGameWorld.GetRoleManager().GetNeedDebrisNumByStar(m_role);
            if (iHaveSuipian < 0)
            {
                iHaveSuipian = 0;
            }
            if (iNeedSuipian < 0)
            {
                iNeedSuipian = 0;
            }
            m_iNeedSuipian = iNeedSuipian;
            m_Sliexp.value = (float)iHaveSuipian / iNeedSuipian;
            m_SliexpLab.text = string.Format("{0}/{1}", iHaveSuipian, iNeedSuipian);
        }
    }

    private void SetItem()
    {
        // The first call creates the slot from the prefab and fills it with a new count-1 object
        // of item 20015, traced against the needed number. If the item is not found, it returns
        // with the slot created but empty. Later calls only update the trace number.
        if (m_slot == null)
        {
            GameObject template = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject obj = CUtil.AddChild(m_IconParents, template, false);
            if (obj != null)
            {
                m_slot = obj.GetComponent<IcSlot>();
                if (m_slot != null)
                {
                    CIsItem csitem = CGameWorld.GetItemManager().Search(20015);
                    if (csitem == null)
                        return;
                    CIsObject pObj = new CIsObject();
                    if (pObj.BCreateCIsObject(csitem, 1))
                    {
                        m_slot.ServedObj = pObj;
                        m_slot.SetTrace(m_iNeedSuipian, false);
                    }
                }
            }
        }
        else
        {
            m_slot.SetTrace(m_iNeedSuipian, false);
        }
    }

	/// <summary>
	/// 职业显示
	/// </summary>
	/// <param name="prole"></param>
	private void SetPhyIcon()
	{
		if (m_role == null)
		{
			return;
		}
		
        int istar = m_role.GetAttr((int)ERoleAttr.ERA_STAR);
		int iphyle = m_role.GetAttr((int)ERoleAttr.ERA_CAMP);

		// At the minimum star, the profession name is shown as text in place of the current title
		// icon.
		if (istar == (int)EConst.ERS_StarMin)
		{
            m_nameLab.gameObject.SetActive(true);
            m_nameLab.text = string.Format("{0}", CGameWorld.GetUIDataManager().GetRolePhyle(m_role.GetAttr((int)ERoleAttr.ERA_CAMP), false));
            m_PhyNameIcon[0].gameObject.SetActive(false);
		}
		else
		{
            m_nameLab.gameObject.SetActive(false);
            m_PhyNameIcon[0].gameObject.SetActive(true);
            // Wing backgrounds show only above star 3, checked for the current star (entry 0) and
            // the next star (entry 1). For example, at star 3 the current wing is hidden and the
            // next one is shown.
            if (istar <= 3)
            {
                m_chibangIcon[0].gameObject.SetActive(false);
            }
            else
            {
                m_chibangIcon[0].gameObject.SetActive(true);
            }

            int istarnex = istar + 1;
            if (istarnex <= 3)
            {
                m_chibangIcon[1].gameObject.SetActive(false);
            }
            else
            {
                m_chibangIcon[1].gameObject.SetActive(true);
            }
		}

		// Entry i uses star plus i. Only icons that are active get a new sprite and a
		// pixel-perfect size.
		for (int i = 0; i < MAX_PHYNAME; i++)
		{
			string strphyle = m_role.GetChenHaoSpriteName(iphyle, istar + i);
            string strph = m_role.GetChengHaoSpriteDi(istar + i);
            if (m_PhyNameIcon[i].gameObject.activeSelf)
			{
				m_PhyNameIcon[i].spriteName = strphyle;
                m_PhyNameIcon[i].MakePixelPerfect();
			}

			if (m_chibangIcon[i].gameObject.activeSelf)
			{
				//设置称号背景
                m_chibangIcon[i].spriteName = strph;
                m_chibangIcon[i].MakePixelPerfect();
			}
        }

        int iRoleStar = m_role.GetValidAttr((int)ERoleAttr.ERA_STAR);
        // At the maximum star, the current title and wing groups move to the arrow's position and
        // the arrow is hidden.
        if (iRoleStar >= (int)EConst.ERS_StarMax)
        {
            m_chibangIcon[0].transform.parent.localPosition = m_JiantouSpr.transform.localPosition;
            m_PhyNameIcon[0].transform.parent.localPosition = m_JiantouSpr.transform.localPosition;
            m_JiantouSpr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示属性点
    /// </summary>
    private void GetShuxing(IcRole prole, UILabel[] ShowLabel, bool bisUp, bool UpBefore)
    {
        // Attribute indices come from g_iFujiangShengPinIndex. When bisUp is set, labels show
        // plain numbers; otherwise they show the coloured attribute name through ShuxingStr. With
        // UpBefore set, the values are stored in m_oOldInt; without it, the gains are written to
        // m_oAddShuxingInfo.
        for (int i = 0; i < MAX_SHUXING_NUM; i++)
        {
            int j = CRoleDefine.g_iFujiangShengPinIndex[i];
            int m_Max = prole.GetValidAttr(j);
            if (i == 0)
            {
                // Entry 0 pairs the HP value with its own attribute as a range, and its gain is
                // half the change in their sum. For example, 100 and 200 before and 110 and 230
                // after give (340 - 300) / 2 = 20.
                int m_Min = prole.GetValidAttr((int)ERoleAttr.ERA_HP);
                if (bisUp)
                {
                    ShowLabel[i].text = string.Format("{0}-{1}", m_Min, m_Max);
                }
                else
                {
                    ShowLabel[i].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString(j)), m_Min, m_Max, 2);
                }

                if (UpBefore)
                {
                    m_oOldInt[i] = m_Min + m_Max;
                }
                else
                {
                    m_oAddShuxingInfo[i].text = ((m_Min + m_Max - m_oOldInt[i]) / 2).ToString();
                }
            }
            else
            {
                // Format 3 shows only the name and the first value.
                int Index = 3;
                if (bisUp)
                {
                    ShowLabel[i].text = string.Format("{0}", m_Max);
                }
                else
                {
                    ShowLabel[i].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString(j)), m_Max, 0, Index);
                }

                if (UpBefore)
                {
                    m_oOldInt[i] = m_Max;
                }
                else
                {
                    m_oAddShuxingInfo[i].text = (m_Max - m_oOldInt[i]).ToString();
                }
            }
        }
    }

    /// <summary>
    /// 属性信息展示
    /// </summary>
    /// <param name="prole"></param>
    private void SetShuXing()
    {
        if (m_role == null)
		{
			return;
		}

        int istar = m_role.GetAttr((int)ERoleAttr.ERA_STAR);
        // At the maximum star, the max text replaces the attribute block and the line, but only
        // when m_MaxLab is assigned.
        if (istar >= (int)EConst.ERS_StarMax)
        {
            if (m_MaxLab != null)
            {
                m_MaxLab.gameObject.SetActive(true);
                m_ShuxingObj.gameObject.SetActive(false);
                m_line.enabled = false;
                m_MaxLab.text = Language.Get("TipsRoleTransferMax");
            }
            return;
        }
        else
        {
            if (m_MaxLab != null)
            {
                m_MaxLab.gameObject.SetActive(false);
            }
        }

        // The first pass records the old values. A copy of the role, with its VIP level set
        // explicitly and its star raised by one, is then recomputed, and the second pass shows the
        // new values and their gains.
        GetShuxing(m_role, m_oOldShuxingInfo, false, true);
		IcRole newrole = new IcRole();
		newrole.CopyRole(m_role);
        newrole.m_iVipLvl = m_role.GetVipLv();
        newrole.SetAttr((int)ERoleAttr.ERA_STAR, istar + 1);
		newrole.CountAttr();
		
		GetShuxing(newrole, m_oNewShuxingInfo, true, false);
	}

    /// <summary>
    /// 显示属性点
    /// </summary>
    private string ShuxingStr(string str, int First, int Second, int Index)
    {
        // Any negative argument makes the result null.
        if (First < 0 || Second < 0 || Index < 0)
        {
            return null;
        }

        string mStr = null;
        // Format 1 gives "name: a/b", format 2 gives "name: a-b" and format 3 gives "name: a"; any
        // other format gives null.
        switch (Index)
        {
            case 1:
                mStr = string.Format("{0}: {1}/{2}", str, First, Second);
                break;
            case 2:
                mStr = string.Format("{0}: {1}-{2}", str, First, Second);
                break;
            case 3:
                mStr = string.Format("{0}: {1}", str, First);
                break;
            default:
                break;
        }
        return mStr;
    }

    private string GetColStr(string str)
    {
        // Wraps the text in the colour with RGB 206, 176, 137.
        return IcColorDB.GetColorFormatStr(new Color(206f / 255f, 176f / 255f, 137f / 255f), str);
    }

	void Update()
	{
		
	}
}
