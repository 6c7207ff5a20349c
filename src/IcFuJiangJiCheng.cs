/*
 * Drives a panel where a target hero (m_SelectRole) takes the lvl and star values of a source hero
 * (m_ChuanChengRole). GetJiChengRole sets the target and clears any source. Clicking the source
 * icon opens a scrolling picker filled with the player's servants. Picking one runs CanChoose and
 * then SetMoneyAndSpr, which works out the coin cost and m_iDotype. JiChengClick checks the
 * fighting servant and the coins, and asks for confirmation on stronger targets, before
 * SendToServer writes the request. A target must be chosen before a source, because SetMoneyAndSpr
 * reads both roles.
 */
using UnityEngine;
public class IcFuJiangJiCheng : MonoBehaviour {

    /// <summary>
    /// Number of comparison rows: SetMoneyAndSpr uses index 0 for the star row and index 1 for the
    /// lvl row.
    /// </summary>
    private const int MAX_INFO_JICHENG = 2;
    [SerializeField] private UnityEngine.GameObject m_JichengJiangIcon;
    [SerializeField] private UnityEngine.GameObject m_ChuanChengJiangIcon;
    [SerializeField] private UnityEngine.GameObject m_ChuanChengBg;
    [SerializeField] private UITexture m_JiChengTex;
    [SerializeField] private UITexture m_ChuanChengTex;
    [SerializeField] private UITexture m_bg;
    [SerializeField] private UILabel m_JinbiNum;
    [SerializeField] private UnityEngine.GameObject m_JiChengBtn;
    [SerializeField] private UIGrid m_grid;
    [SerializeField] private SpringPanel m_SprPanel;
    [SerializeField] private UnityEngine.GameObject m_CloseSelectPan;
    [SerializeField] private Cstars m_JiChengStars;

    [SerializeField] private UISprite[] m_jichengBg = new UISprite[MAX_INFO_JICHENG];
    [SerializeField] private UnityEngine.GameObject[] m_jichengGou = new UnityEngine.GameObject[MAX_INFO_JICHENG];
    [SerializeField] private UILabel[] m_jichenglab = new UILabel[MAX_INFO_JICHENG]; 
    
    public IcRole m_SelectRole = null;
    public IcRole m_ChuanChengRole = null;

    /// <summary>
    /// Holds the result of GetTmpPic for m_bg; OnDestroy unloads that texture only while this is
    /// false.
    /// </summary>
    private bool m_bloadbg = false;
    /// <summary>
    /// This flag and m_bChuanchengLoad are not assigned in this class, so they stay false and
    /// OnDestroy unloads those textures whenever they are set.
    /// </summary>
    private bool m_bloadingBgUpdate = false;
    private IcFuheroItem m_SelectHeroItem;
    private IcFuheroItem m_ChuanChengHoerItem;

    private IcEffectFixPosition m_pBtnEffect = null;

    private bool m_bChuanchengLoad = false;
    /// <summary>
    /// 0 means nothing to take, 1 the lvl value only, 2 the star value only, 3 both; JiChengClick
    /// refuses 0, and SendToServer writes the value as a byte.
    /// </summary>
    private int m_iDotype=0;
    /// <summary>
    /// Coins required; SetMoneyAndSpr rebuilds it from zero and ClearChooseRole resets it.
    /// </summary>
    private int m_iNeedMoney = 0;
    /// <summary>
    /// This and m_iNowStar hold the higher of the two roles' values and fill the confirmation text
    /// in JiChengClick.
    /// </summary>
    private int m_iNowLvl = 0;
    private int m_iNowStar = 0;


    /// <summary>
    /// Created on the first ShowEffect call and reused after that.
    /// </summary>
    private IcEffectFixPosition JiChengEffect = null;

    [SerializeField]
    private UnityEngine.GameObject m_effectpanel;
    // Use this for initialization
    void Start () {
        InitButtons();
		SetPic();
		SetLan();
	}
	
	
	void SetPic()
	{
        m_bloadbg = MyTxtResources.GetTmpPic("uipic/Active/bg_008", m_bg);
    }
	void SetLan()
    {
        // Each FindChild path must exist in the prefab, because the result is used without a null
        // check.
        m_ChuanChengJiangIcon.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("TextInherit_1");
        m_JichengJiangIcon.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("TextInherit_2");
        transform.FindChild("bgs/lab").GetComponent<UILabel>().text = Language.Get("TextInherit_3");
        transform.FindChild("bgs/down_decor (1)/GameObject/Yulanlab").GetComponent<UILabel>().text = Language.Get("Xishou_0");
        m_JiChengBtn.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("Text_Inherit");
    }

    /// <summary>
    /// A null role returns with the current target and source left unchanged.
    /// </summary>
    public void GetJiChengRole(IcRole role)
    {
        if (role == null)
        {
            return;
        }
        m_SelectRole = role;
        string iconspr = role.IconSprite;
        // The target's hero card is instantiated once under m_JichengJiangIcon and only refreshed
        // on later calls.
        if (m_SelectHeroItem == null)
        {
            GameObject model = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/mercenarypanel/FuHeroInfo.prefab");
            GameObject temp = CUtil.AddChild(m_JichengJiangIcon, model, false);
            if (temp != null)
            {
                m_SelectHeroItem = temp.GetComponent<IcFuheroItem>();
            }
        }
        m_SelectHeroItem.ShowFujiangInfo(m_SelectRole, false);
        m_SelectHeroItem.EnableColl(false);

        // Changing the target drops the old source choice, its rows and its cost, so the player
        // has to pick a source again.
        ClearChooseRole();
        CloseOrOpenChoosePanel(false);

    }


    void ClearChooseRole()
    {
        m_JinbiNum.text = string.Empty;
        m_ChuanChengTex.mainTexture = null;

        for (int i = 0; i < MAX_INFO_JICHENG; i++)
        {
            m_jichengBg[i].transform.parent.gameObject.SetActive(false);
        }

        if (m_ChuanChengHoerItem != null)
        {
            m_ChuanChengHoerItem.gameObject.SetActive(false);
        }
        m_ChuanChengBg.SetActive(true);
        m_ChuanChengRole = null;
        m_iDotype = 0;
        m_iNeedMoney = 0;

    }
    void InitButtons()
    {
        UIEventListener.Get(m_ChuanChengJiangIcon).onClick += ChuangChengBtnClick;
        UIEventListener.Get(m_CloseSelectPan).onClick += CloseSelectPanClick;
        UIEventListener.Get(m_JiChengBtn).onClick += JiChengClick;
        // AddbuttonEffect receives the current m_pBtnEffect, and its result replaces it.
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_JiChengBtn);
    }

    /// <summary>
    /// The list is rebuilt each time the picker opens, so it follows the current servants and
    /// target.
    /// </summary>
    void ChuangChengBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        CloseOrOpenChoosePanel(true);
        InitAllGetServant();

    }

    void InitAllGetServant()
    {
        // The prefab's IcFuheroItem serves only as the template that is cloned for each grid
        // entry.
        GameObject model = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/mercenarypanel/FuHeroInfo.prefab");
        IcFuheroItem pFuheroItem = null;
        if (model != null)
        {
            pFuheroItem = model.GetComponent<IcFuheroItem>();
        }
        if (m_grid == null || pFuheroItem == null)
        {
            return;
        }
        // A null list returns before the grid is cleared, leaving the old entries in place.
        System.Collections.Generic.List<IcRole> list = CGameWorld.MainRole().GetServantList(true);

        if (list == null)
        {
            return;
        }

        // Clearing first stops repeated openings from stacking duplicate entries.
        CUtil.DeleteAllChildren(m_grid.gameObject);

        int iCount = list.Count;

        for (int i = 0; i < iCount; i++)
        {
            if (list[i] == null)
            {
                continue;
            }
            // The current target is left out so a hero cannot be chosen as its own source.
            if (list[i] == m_SelectRole)
            {
                continue;
            }
            GameObject temp = CUtil.AddChild(m_grid.gameObject, pFuheroItem.gameObject, false);
            if (temp != null)
            {
                IcFuheroItem cte = temp.GetComponent<IcFuheroItem>();
                if (cte != null)
                {
                    IcRole role = list[i];
                    if (role != null)
                    {
                        cte.ShowFujiangInfo(role, false);
                        cte.AddIcFuheroItemCallBack(CallbackFujiang);
                    }
                }
            }
        }

        if (m_grid != null) 
        {
            m_grid.enabled = true;
        }
    }

    void CallbackFujiang(IcFuheroItem fujiangInfo)
    {
        if (fujiangInfo == null)
        {
            return;
        }

        // The source is assigned only after validation, so a rejected pick keeps the previous one.
        if (!CanChoose(fujiangInfo.m_fujiangInfo))
        {
            return;
        }
        m_ChuanChengRole = fujiangInfo.m_fujiangInfo;

        CloseOrOpenChoosePanel(false);
        string iconspr = m_ChuanChengRole.IconSprite;

        m_ChuanChengBg.SetActive(false);

        // Same one-time build as the target card, placed under m_ChuanChengJiangIcon.
        if (m_ChuanChengHoerItem == null)
        {
            GameObject model = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/mercenarypanel/FuHeroInfo.prefab");
            GameObject temp = CUtil.AddChild(m_ChuanChengJiangIcon, model, false);
            if (temp != null)
            {
                m_ChuanChengHoerItem = temp.GetComponent<IcFuheroItem>();
            }
        }
        m_ChuanChengHoerItem.gameObject.SetActive(true);
        m_ChuanChengHoerItem.ShowFujiangInfo(m_ChuanChengRole, false);
        m_ChuanChengHoerItem.EnableColl(false);
        SetMoneyAndSpr();
    }

    /// <summary>
    /// Returns false with a message when the role has the same type id as the first fighting
    /// servant. With CompareEquip it also rejects a role whose equipment box holds any item. A null
    /// role fails without a message.
    /// </summary>
    private bool CanChoose(IcRole role,bool CompareEquip = true)
    {
        if (role == null)
        {
            return false;
        }
        if (CGameWorld.MainRole().m_fightServants.Count > 0)
        {
            if (role.GetTypeId() == CGameWorld.MainRole().m_fightServants[0].GetTypeId())
            {
                IcMessageQueue.PushMessage(Language.Get("TextInherit_4"));
                return false;
            }
        }

        // JiChengClick passes false, so only the fighting-servant check applies to the target.
        if (!CompareEquip)
            return true;

        CIsEquipmentBox equipbox = role.GetEquipBox();
        if (equipbox != null)
        {
            CIsObject[] allitem = equipbox.GetAllItem();
            for (int i = 0; i < allitem.Length;i++ )
            {
                if (allitem[i] != null)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextInherit_5"));
                    return false;
                }
            }
        }

        return true;
    }

    void SetMoneyAndSpr()
    {

        // The cost is summed from zero on each pick, so choosing again does not add to the old
        // total.
        m_iNeedMoney = 0;
        
        // The target's attribute 22 is read with GetValidAttr and the source's with GetAttr.
        int SelectRolelvl = m_SelectRole.GetValidAttr(22);
        int ChuanChengRolelvl = m_ChuanChengRole.GetAttr(22);

        m_jichengBg[1].transform.parent.gameObject.SetActive(true);
        // Row 1 lights only when the source value is higher, and then the cost grows by the square
        // of that value times 100. For example, source 30 against target 20 adds 30*30*100 =
        // 90000.
        if (SelectRolelvl >= ChuanChengRolelvl)
        {
            SetSpr(1, false);
            m_jichenglab[1].text = Language.Get("TextInherit_6");
            m_iNowLvl = SelectRolelvl;
        }
        else
        {
            SetSpr(1, true);
            m_jichenglab[1].text = string.Format(Language.Get("TextInherit_7"), ChuanChengRolelvl);
            m_iNowLvl = ChuanChengRolelvl;
            m_iNeedMoney += ChuanChengRolelvl * ChuanChengRolelvl * 100;
        }


        // Row 0 works the same way on attribute 43 and adds 100000 per source star. Source 3
        // against target 2 adds 300000, so together with the row 1 example the cost is 390000.
        int Selectrolestar = m_SelectRole.GetValidAttr(43);
        int Chuanchengrolestar = m_ChuanChengRole.GetValidAttr(43);

        m_jichengBg[0].transform.parent.gameObject.SetActive(true);
        if (Selectrolestar >= Chuanchengrolestar)
        {
            SetSpr(0, false);
            m_jichenglab[0].text = Language.Get("TextInherit_8");
            m_JiChengStars.ShowStars(0);
            m_iNowStar = Selectrolestar;
        }
        else
        {
            SetSpr(0, true);
            m_jichenglab[0].text = Language.Get("TextInherit_9");
            m_JiChengStars.ShowStars(Chuanchengrolestar);
            m_iNeedMoney += Chuanchengrolestar * 100000;
            m_iNowStar = Chuanchengrolestar;
        }
        m_iDotype = 0;
        // Both higher gives 3. Otherwise, the two inner checks can each match on their own, giving
        // 1 for the lvl value only and 2 for the star value only, and neither matching leaves 0.
        if (ChuanChengRolelvl > SelectRolelvl && Chuanchengrolestar > Selectrolestar)
        {
            m_iDotype = 3;//两个都
        }
        else
        {
            if (ChuanChengRolelvl > SelectRolelvl)//传承
            {
                m_iDotype = 1;
            }
            if (Chuanchengrolestar > Selectrolestar)
            {
                m_iDotype = 2;
            }
        }

        // Green when the player's coins cover the cost, red otherwise; JiChengClick checks the
        // coins again before sending.
        int Jinbi = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
        m_JinbiNum.color = (Jinbi >= m_iNeedMoney) ? Color.green : Color.red;
        m_JinbiNum.text = m_iNeedMoney.ToString();
    }

    /// <summary>
    /// The lit sprite and tick mark show that the row will be taken; the dim sprite hides the tick.
    /// </summary>
    void SetSpr(int index,bool bshow)
    {
        if (bshow)
        {
            m_jichengBg[index].spriteName = "liang";
            m_jichengGou[index].SetActive(true);
        }
        else
        {
            m_jichengBg[index].spriteName = "an";
            m_jichengGou[index].SetActive(false);
        }
    }

    void CloseOrOpenChoosePanel(bool bshow)
    {
        // Springs the scroll panel back to zero each time, so a reopened picker starts from the
        // same position.
        m_SprPanel.target = Vector3.zero;
        m_SprPanel.enabled = true;
        // m_CloseSelectPan serves as the picker's open state, and hiding it closes the picker.
        m_CloseSelectPan.gameObject.SetActive(bshow);
    }


    void CloseSelectPanClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        CloseOrOpenChoosePanel(false);

    }
    void JiChengClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // A null target makes CanChoose return false, so nothing is sent before a target is
        // chosen.
        if (!CanChoose(m_SelectRole,false))
        {
            return;
        }
        IcLog.Log(m_iDotype);
        if (m_iDotype == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TextInherit_10"));
            return;
        }

        int Jinbi = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);

        // Coins are read again at click time rather than relying on the label colour.
        if (Jinbi < m_iNeedMoney)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_201"));
            return;
        }
        int solelvl = m_SelectRole.GetValidAttr(22);

        int sostarlvl = m_SelectRole.GetValidAttr(43);

        string str = string.Empty;

        // Targets with attribute 22 at 10 or more, or attribute 43 at 2 or more, need confirmation
        // and SureJicheng sends on OK; weaker targets send at once.
        if (solelvl >= 10 || sostarlvl >= 2) 
        {
            str = string.Format(Language.Get("TextInherit_11"), m_iNowStar,m_iNowLvl);
            IcMessageBox.ShowMessage(str, Language.Get("OK"), Language.Get("Cancel"), SureJicheng);
        }
        else
        {
            SendToServer();
        }
        

    }

    /// <summary>
    /// Message-box callback; its arguments are ignored.
    /// </summary>
    void SureJicheng(object[] arges)
    {
        SendToServer();
    }

    void SendToServer()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            // Packet layout: command short, sub-command byte, an int 0, the target's data id, the
            // source's data id, then m_iDotype as a byte.
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2r_do_item);
                packet.WriteByte(CmdDefine.CMD_ITEM_XISHOU_JIANG);
                packet.WriteInt(0);
                packet.WriteInt(m_SelectRole.m_iDataId);
                packet.WriteInt(m_ChuanChengRole.m_iDataId);
                packet.WriteByte((byte)m_iDotype);
                net.Send(packet);
             
                // Starts an EWaitTypeUseItem wait once the packet has been sent.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem);
            }
        }

    }


    void OnDestroy()
    {
        // Each texture is unloaded only when its flag is false, then detached so the widget drops
        // its reference.
        if (m_JiChengTex != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_JiChengTex.mainTexture);
            }
            m_JiChengTex.mainTexture = null;
            m_JiChengTex = null;
        }

        if (m_ChuanChengTex != null)
        {
            if (!m_bChuanchengLoad)
            {
                Resources.UnloadAsset(m_ChuanChengTex.mainTexture);
            }
            m_ChuanChengTex.mainTexture = null;
            m_ChuanChengTex = null;
        }

        if (m_bg != null)
        {
            if (!m_bloadbg)
            {
                Resources.UnloadAsset(m_bg.mainTexture);
            }
            m_bg.mainTexture = null;
            m_bg = null;
        }
    }
	
    /// <summary>
    /// The first call creates effect 5018 at m_effectpanel, parents it there and plays it. Later
    /// calls run Delete and then PlayEffect on the same object.
    /// </summary>
    public void ShowEffect()
    {
        if (JiChengEffect == null)
        {
            JiChengEffect = CGameWorld.GetEffectManager().AddEffectPosition(5018, m_effectpanel.transform.position, 2.0f, Quaternion.identity);
            if (JiChengEffect != null)
            {
                JiChengEffect.CreateEffect();
                JiChengEffect.SetParant(m_effectpanel.transform, true,true);
                JiChengEffect.SetScale(1.0f);
                JiChengEffect.PlayEffect();
            }
        }
        else
        {
            JiChengEffect.Delete();
            JiChengEffect.PlayEffect();
        }


    }
	// Update is called once per frame
	void Update () {
	
	}
}
