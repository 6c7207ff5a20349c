/*
 * Fills a servant detail panel for one IcRole and sends that servant's commands to the server.
 * GetFuShuXingInfo is the entry point: it stores the role in m_role, then fills camp, level and
 * experience, description, star-up progress, the star-up item slot and the stat rows, ending with
 * the fight/rest button. The click handlers registered in Start read m_role, so they act on
 * whichever role was shown last. The static NowType is shared by every instance: ShoWFightBtn sets
 * it, while FigthClick and ShowFightBtnLabel read it. Clicking the quality sprite opens a plane of
 * quality ranges that is built once.
 */
using UnityEngine;
/// <summary>
/// 宠物信息
/// </summary>
public class IcFujiangInfo : MonoBehaviour {

    /// <summary>
    /// Length of m_AllshuxingLab: row 0 is HP, row 1 property points, row 2 attack, and rows 3 to 7
    /// come from a lookup table.
    /// </summary>
    public const int MAX_SHUXING = 8;
    /// <summary>
    /// 职位Lab
    /// </summary>
    [SerializeField]
    UILabel m_zhiweiLab;
    /// <summary>
    /// 等级Lab
    /// </summary>
    [SerializeField]
    UILabel m_lvlLab;
    /// <summary>
    /// 经验Lab
    /// </summary>
    [SerializeField]
    UILabel m_expLab;
    /// <summary>
    /// 星星升级Lab
    /// </summary>
    [SerializeField]
    UILabel m_SliexpLab;
    /// <summary>
    /// 星星进度条
    /// </summary>
    [SerializeField]
    UISlider m_Sliexp;

    /// <summary>
    /// 升星Btn
    /// </summary>
    [SerializeField]
    GameObject m_StarUpbtn;
    /// <summary>
    /// 升星显示Btn
    /// </summary>
    [SerializeField]
    GameObject m_StarShowbtn;
    /// <summary>
    /// 战斗Btn
    /// </summary>
    [SerializeField]
    GameObject m_Fightbtn;
    /// <summary>
    /// 战斗Zhu
    /// </summary>
    [SerializeField]
    GameObject m_FightZhubtn;
    /// <summary>
    /// 战斗Bei
    /// </summary>
    [SerializeField]
    GameObject m_FightBeibtn;
    /// <summary>
    /// 战斗Gen
    /// </summary>
    [SerializeField]
    GameObject m_FightGenbtn;
    /// <summary>
    /// 简介Lab
    /// </summary>
    [SerializeField]
    UILabel m_jianjieLab;

    /// <summary>
    /// 宠物属性显示Grid
    /// </summary>
    public GameObject m_gird;


    /// <summary>
    /// 宠物数据
    /// </summary>
    public IcRole m_role;
    /// <summary>
    /// 品质Spr
    /// </summary>
    [SerializeField]
    UISprite m_JieduanSpr;

    /// <summary>
    ///  属性Lab
    /// </summary>
    public UILabel[] m_AllshuxingLab = new UILabel[MAX_SHUXING];

    /// <summary>
    /// 升星道具Slot
    /// </summary>
    IcSlot m_slot;
    /// <summary>
    /// 职资Plane
    /// </summary>
    [SerializeField]
    GameObject m_ZhiziPlane;
    /// <summary>
    /// 职资关闭Btn
    /// </summary>
    [SerializeField]
    GameObject m_CloseZhiziBtn;
    /// <summary>
    /// 职资品质职资格
    /// </summary>
    [SerializeField]
    GameObject m_ZhiziParentModel;
    /// <summary>
    /// 职资grid
    /// </summary>
    [SerializeField]
    UIGrid m_grid;
    /// <summary>
    /// 职资数据
    /// </summary>
    int[] m_ZhiziInts=new int[]{ 0,100,200,300,400,500};
    /// <summary>
    /// 是否第一次打开职资界面
    /// </summary>
    bool m_isFirstOpen=false;
    /// <summary>
    /// 阵型当前状态
    /// </summary>
    public static FightBtn_Type NowType = FightBtn_Type.FIGHT;
	


    // Use this for initialization
    void Start() 
    {
        // Handlers added here are removed in OnDestroy; the quality sprite doubles as the button
        // that opens the quality plane.
        UIEventListener.Get(m_StarUpbtn, -1).onClick += new UIEventListener.VoidDelegate(StarUpClick);  
        UIEventListener.Get(m_Fightbtn, -1).onClick += new UIEventListener.VoidDelegate(FigthClick);
        UIEventListener.Get(m_FightZhubtn, -1).onClick += new UIEventListener.VoidDelegate(FigthZhuClick);
        UIEventListener.Get(m_FightBeibtn, -1).onClick += new UIEventListener.VoidDelegate(FigthBeiClick);
        UIEventListener.Get(m_FightGenbtn, -1).onClick += new UIEventListener.VoidDelegate(FigthGenClick);
        UIEventListener.Get(m_JieduanSpr.gameObject, -1).onClick += new UIEventListener.VoidDelegate(ZhiziBtnClick);
        UIEventListener.Get(m_CloseZhiziBtn, -1).onClick += new UIEventListener.VoidDelegate(CloseZhiziClick);
        // The attack, stop and follow buttons start hidden.
        m_FightZhubtn.SetActive(false);
        m_FightBeibtn.SetActive(false);
        m_FightGenbtn.SetActive(false);

        InitLabs();
    }
    void OnDestroy()
    {
        // Removing fresh delegate objects works because delegates compare equal when target and
        // method match, so these undo the additions made in Start.
        UIEventListener.Get(m_StarUpbtn, -1).onClick -= new UIEventListener.VoidDelegate(StarUpClick);
        UIEventListener.Get(m_Fightbtn, -1).onClick -= new UIEventListener.VoidDelegate(FigthClick);
        UIEventListener.Get(m_FightZhubtn, -1).onClick -= new UIEventListener.VoidDelegate(FigthZhuClick);
        UIEventListener.Get(m_FightBeibtn, -1).onClick -= new UIEventListener.VoidDelegate(FigthBeiClick);
        UIEventListener.Get(m_FightGenbtn, -1).onClick -= new UIEventListener.VoidDelegate(FigthGenClick);
        UIEventListener.Get(m_JieduanSpr.gameObject, -1).onClick -= new UIEventListener.VoidDelegate(ZhiziBtnClick);
        UIEventListener.Get(m_CloseZhiziBtn, -1).onClick -= new UIEventListener.VoidDelegate(CloseZhiziClick);
    }

    /// <summary>
    /// 初始化label文字
    /// </summary>
    void InitLabs()
    {
         
		// These buttons carry their UILabel on the same object. The FindChild paths below must
		// match the prefab hierarchy, since a missing child leaves GetComponent called on null.
		m_FightZhubtn.GetComponent<UILabel>().text = Language.Get("TextBtnInitiative");
		m_FightBeibtn.GetComponent<UILabel>().text = Language.Get("TextBtnStop");
		m_FightGenbtn.GetComponent<UILabel>().text = Language.Get("TextBtnFollow");
		
		 m_StarUpbtn.GetComponent<UILabel>().text = Language.Get("TextBtnStarUp");
         (this.transform.FindChild("infos/ZhiziPlane/bg_01/Gird/Name")).GetComponent<UILabel>().text = Language.Get("TextCredentials");
         (this.transform.FindChild("infos/ZhiziPlane/bg_01/Gird/Name 1")).GetComponent<UILabel>().text = Language.Get("TextServantLevel");
         (this.transform.FindChild("infos/lab_jianjie")).GetComponent<UILabel>().text = Language.Get("TextIntroduction");
    }

    /// <summary>
    /// 升星按钮
    /// </summary>
    /// <param name="go"></param>
    void StarUpClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Sends a star-up request for the role last passed to GetFuShuXingInfo; the panel itself
        // is not refreshed here.
        CGameWorld.GetRoleManager().SendHeroLvlStar(m_role);
    }
    /// <summary>
    /// 职资按钮
    /// </summary>
    /// <param name="go"></param>
    void ZhiziBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // ShowZhiziPlane builds its rows only on the first open.
        ShowZhiziPlane();
    }
    /// <summary>
    /// 关闭职资按钮
    /// </summary>
    /// <param name="go"></param>
    void CloseZhiziClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        m_ZhiziPlane.SetActive(false);
    }
    /// <summary>
    /// 获取宠物信息
    /// </summary>
    /// <param name="prole">当前宠物</param>
    public void GetFuShuXingInfo(IcRole prole)
    {
        if (prole == null)
        {
            return;
        }
        m_role = prole;
        // A negative camp value is treated as camp 0 before it is turned into text.
        int iphyle = prole.GetAttr((int)ERoleAttr.ERA_CAMP);
        if (iphyle < 0)
        {
            iphyle = 0;
        }
        m_zhiweiLab.text = string.Format("{0}: {1}", GetColStr(Language.Get("TextBtnLocation")), CGameWorld.GetUIDataManager().GetRolePhyle(iphyle, false));

        // m_role is assigned before these calls because SetExp and the stat methods read the
        // field, not the argument.
        SetExp();
        m_jianjieLab.text = string.Format("{0}", prole.GetDesc());
        SetUpStar(prole);
        SetItem();
        ShowJutiShuxing();
        ShowNextShuxing();
    }

    /// <summary>
    /// 升级星
    /// </summary>
    /// <param name="prole">宠物</param>
    public void SetUpStar(IcRole prole)
    {
        if (prole == null)
        {
            return;
        }
        // At 7 or more valid stars the bar is full and reads MAX. Otherwise it compares the owned
        // count of item 20014 with the count needed for the next star: 3 owned of 10 needed gives
        // 0.3 and the text 3/10. Negative counts show as 0.
        int iMaxStar = prole.GetValidAttr((int)ERoleAttr.ERA_STAR);
        if (iMaxStar >= 7)
        {
            m_SliexpLab.text = string.Format("MAX");
            m_Sliexp.value = 1;
        }
        else
        {
            int itemNum = CGameWorld.GetRoleManager().HaveNumByStar(20014);
            int pfubenNum = CGameWorld.GetRoleManager().GetNeedDebrisNumByStar(prole);

            if (itemNum < 0)
            {
                itemNum = 0;
            }
            if (pfubenNum < 0)
            {
                pfubenNum = 0;
            }
            m_Sliexp.value = itemNum / (float)pfubenNum;
            m_SliexpLab.text = string.Format("{0}/{1}", itemNum, pfubenNum);
        }
    }

    /// <summary>
    /// 升级星条件
    /// </summary>
    void SetItem()
    {
        // The slot is created once and reused, so later calls do nothing. If the item lookup fails
        // after the slot exists, m_slot is already set and later calls do not attach the item
        // either.
        if (m_slot == null)
        {
            GameObject itemModel = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject iemSlot = CUtil.AddChild(m_StarShowbtn, itemModel, false);
            if (iemSlot != null)
            {
                m_slot = iemSlot.GetComponent<IcSlot>();
                if (m_slot != null)
                {
                    CIsItem pItem = CGameWorld.GetItemManager().Search(20014);
                    
                    if (pItem == null)
                    {
                        return;
                    }
                    // A one-count object of item 20014 is attached for display, and each direct
                    // child of the slot is then hidden.
                    CIsObject temobj = new CIsObject();
                    if (temobj.BCreateCIsObject(pItem,1))
                    {
                        m_slot.ServedObj = temobj;
                        m_slot.SetTrace(999999);

                        int iback = m_slot.transform.childCount;
                        for (int i = 0; i < iback; ++i )
                        {
                            m_slot.transform.GetChild(i).gameObject.SetActive(false);
                        }                      
                    }
                }
            }
        }
    }

    /// <summary>
    /// 当前生命值
    /// </summary>
    public void SetHp()
    {
        if (m_role == null)
        {
            return;
        }
        // Prefers the fighting servant with the same data id, whose HP is live, and falls back to
        // m_role when that servant is not out.
        IcRole prole = CGameWorld.MainRole().GetFightServantById(m_role.m_iDataId);
        if (prole == null)
        {
            prole = m_role;
        }
        int iNextCurhp = prole.GetValidAttr((int)ERoleAttr.ERA_HP);
        int iNextMaxHp = prole.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
        // Type 1 puts max HP first, so max 500 and current 320 read as 500/320.
        m_AllshuxingLab[0].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString((int)ERoleAttr.ERA_HP)), iNextMaxHp, iNextCurhp, 1);
    }
    /// <summary>
    /// 设置等级和经验
    /// </summary>
    public void SetExp()
    {
        if (m_role == null)
        {
            return;
        }
        int ilvl = m_role.GetValidAttr((int)ERoleAttr.ERA_LEVEL);
        m_lvlLab.text = string.Format("{0}: {1}", GetColStr(CRoleDefine.GetRoleAttrString((int)ERoleAttr.ERA_LEVEL)), ilvl);
        int iExp = m_role.GetValidAttr((int)ERoleAttr.ERA_Experience);
        // Experience is shown against the amount GetPetLevelExe gives for the current level, e.g.
        // 40/100.
        int iMaxExp = CGameWorld.GetRoleManager().GetPetLevelExe(ilvl);
        m_expLab.text = string.Format("{0}: {1}/{2}", GetColStr(CRoleDefine.GetRoleAttrString((int)ERoleAttr.ERA_Experience)), iExp, iMaxExp);
    }

    /// <summary>
    /// 显示具体属性
    /// </summary>
    void ShowJutiShuxing()
    {
        // Reached only from GetFuShuXingInfo after m_role was checked, so it is not null-checked
        // here.
        SetHp();

        int iQuality = m_role.GetAttr((int)ERoleAttr.ERA_QUALITY);
        int iPropery = m_role.GetAttr((int)ERoleAttr.ERA_PROPERTY_POINT);

        // Property points are stored times 100 and shown with two decimals, so 256 becomes 2.56.
        // The quality value picks the Zhizi_ sprite, the same sprite family used by the quality
        // plane rows.
        float value = (float)iPropery / 100;
        string valueStr = string.Format("{0:F}", value);
        m_AllshuxingLab[1].text = string.Format("{0}：{1}", GetColStr(CRoleDefine.GetRoleAttrString((int)ERoleAttr.ERA_PROPERTY_POINT)), valueStr);
        m_JieduanSpr.spriteName = string.Format("Zhizi_{0}", iQuality);

        //攻击
        int iAtkLessen = m_role.GetValidAttr((int)ERoleAttr.ERA_Min_Atk);
        int iAtkMore = m_role.GetValidAttr((int)ERoleAttr.ERA_Max_Atk);
        int iAttrPos = 0;
        int iphyle = m_role.GetAttr((int)ERoleAttr.ERA_CAMP);
        // Phyle 1 and 2 label the attack row with the magic-attack name; others use the attack
        // name. The values are always min/max attack.
        if (iphyle == 1 || iphyle == 2)
        {
            iAttrPos = (int)ERoleAttr.ERA_Min_Magic_Atk;
        }
        else
        {
            iAttrPos = (int)ERoleAttr.ERA_Min_Atk;
        }
        // Type 2 puts max before min, so max 80 and min 60 read as 80-60.
        m_AllshuxingLab[2].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString(iAttrPos)), iAtkMore, iAtkLessen, 2);
    }

    /// <summary>
    /// 显示后几个随机属性
    /// </summary>
    void ShowNextShuxing()
    {

        // Rows 3 to 7 show the attributes listed in CRoleDefine.g_iFujiangInfoIndex, each as a
        // single value; row i uses table entry i-3.
        for (int i = 3; i < 8; i++)
        {
            if (i > (CRoleDefine.g_iFujiangInfoIndex.Length + 3))
            {
                continue;
            }
            int iuse = CRoleDefine.g_iFujiangInfoIndex[i - 3];
            int val = m_role.GetValidAttr(iuse);
            int type = 3;         
            m_AllshuxingLab[i].text = ShuxingStr(GetColStr(CRoleDefine.GetRoleAttrString(iuse)), val, 0, type);
           
        }
        // The fight button is refreshed last, after all stat rows.
        ShoWFightBtn();
    }
    /// <summary>
    /// 属性Lab分类
    /// </summary>
    /// <param name="str"></param>
    /// <param name="First"></param>
    /// <param name="Second"></param>
    /// <param name="Index"></param>
    /// <returns></returns>
    string ShuxingStr(string str, int First,int Second, int Index)
    {
        // Any negative number yields null instead of text, so that label shows nothing; an Index
        // other than 1, 2 or 3 also returns null.
        if (First < 0 || Second < 0 || Index < 0)
        {
            return null;
        }
        string strBack = null;
        switch (Index)
        {
            case 1:
                //第一种最大
                strBack = string.Format("{0}: {1}/{2}", str, First, Second);
                break;
            case 2:
                //第二种最小
                strBack = string.Format("{0}: {1}-{2}", str, First, Second);
                break;
            case 3:
                //第三种固定
                strBack = string.Format("{0}: {1}", str, First);
                break;
        }
        return strBack;
    }
    /// <summary>
    /// 文字改颜色
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    string GetColStr(string str)
    {
        // Wraps the name in a fixed colour given as 0-255 RGB components scaled to Unity's 0-1
        // range.
        return IcColorDB.GetColorFormatStr(new Color(206 / 255f, 176 / 255f, 137 / 255f), str);
    }
    /// <summary>
    /// 战斗Btn
    /// </summary>
    void ShoWFightBtn()
    {
        CBaseCreature pServant = null;
        IcPlayer pMainRole = CGameWorld.MainRole();

        if (pMainRole == null)
        {
            return;
        }

        // Servants are matched by type id. If the main role owns none of this type, the fight
        // button is hidden and NowType keeps its previous value.
        pServant = pMainRole.FindServantByTypeId(m_role.GetTypeId());

        if (pServant == null)
        {
            m_Fightbtn.gameObject.SetActive(false);
        }
        else
        {
            // NowType records the action the button will perform next: REST when the servant is
            // already fighting, FIGHT otherwise.
            if (pMainRole.IsFightServant(pServant))
            {
                IcFujiangInfo.NowType = FightBtn_Type.REST;//休息
            }
            else
            {
                IcFujiangInfo.NowType = FightBtn_Type.FIGHT;//战斗
            }
            m_Fightbtn.gameObject.SetActive(true);
            ShowFightBtnLabel();
        }
    }
    /// <summary>
    /// 战斗点击主方法
    /// </summary>
    /// <param name="go"></param>
    void FigthClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        // Both branches write the pet command short and then a subcommand byte. Resting identifies
        // the servant by its int data id, while calling it out sends its type id as a short.
        switch (IcFujiangInfo.NowType)
        {
            case FightBtn_Type.REST:
                {
                    pPacket.WriteShort(CmdDefine.c2r_pet_command);
                    pPacket.WriteByte(CmdDefine.PET_DELETE);
                    pPacket.WriteInt(m_role.m_iDataId);
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);
                    pNet.SendNew(pPacket, EWaitType.EWaitTypeNone);
                }break;
            case FightBtn_Type.FIGHT:
                {
                    // A call-out is refused while the gap since the saved rest time is between 1
                    // and 29; a gap of 12 reports 18 left. A gap of 0, or 30 and above, passes.
                    // Maps with the InfiniteLevel_Limit state also refuse.
                    int xiuxisi = CGameWorld.GetApp().serverTime - CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_ServantRestTime);
                    if (xiuxisi > 0 && xiuxisi < 30)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("PetNoTime"), CUtil.GetFormatTimeZhon(30 - xiuxisi)));
                        return;
                    }

                    CBaseMap map = CGameWorld.GetMap();


                    if (map != null && map.IsStateAttr((long)EMapState.InfiniteLevel_Limit))
                    { 
                        IcMessageQueue.PushMessage(Language.Get("Tips_CantUseServantInMap"));
                        return;
                    }

                    pPacket.WriteShort(CmdDefine.c2r_pet_command);
                    pPacket.WriteByte(CmdDefine.PET_CALL);
                    pPacket.WriteShort((short)m_role.GetTypeId());
                    pNet.SendNew(pPacket, EWaitType.EWaitTypeNone);
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);
                }
                
                break;
        }
    }
    /// <summary>
    /// 战斗主动
    /// </summary>
    /// <param name="go"></param>
    void FigthZhuClick(GameObject go)
    {
        // Same packet shape as the rest branch of FigthClick, with the PET_ATTACK subcommand and
        // the data id; the stop and follow handlers below differ only in the subcommand.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort(CmdDefine.c2r_pet_command);
        pPacket.WriteByte(CmdDefine.PET_ATTACK);
        pPacket.WriteInt(m_role.m_iDataId);
        pNet.SendNew(pPacket, EWaitType.EWaitTypeNone);
    }
    /// <summary>
    /// 战斗防卫
    /// </summary>
    /// <param name="go"></param>
    void FigthBeiClick(GameObject go)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort(CmdDefine.c2r_pet_command);
        pPacket.WriteByte(CmdDefine.PET_STOP);
        pPacket.WriteInt(m_role.m_iDataId);
        pNet.SendNew(pPacket, EWaitType.EWaitTypeNone);
    }
    /// <summary>
    /// 战斗跟随
    /// </summary>
    /// <param name="go"></param>
    void FigthGenClick(GameObject go)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort(CmdDefine.c2r_pet_command);
        pPacket.WriteByte(CmdDefine.PET_FOLLOW);
        pPacket.WriteInt(m_role.m_iDataId);
        pNet.SendNew(pPacket, EWaitType.EWaitTypeNone);
    }

    /// <summary>
    /// 刷新FigthBtnLabel
    /// </summary>
    public void ShowFightBtnLabel()
    {
        // Shows the label for the action stored in NowType; a button without a UILabel is left
        // unchanged.
        UILabel pLabel = m_Fightbtn.GetComponent<UILabel>();
        if (pLabel == null)
        {
            return;
        }
        switch (IcFujiangInfo.NowType)
        {
            case FightBtn_Type.REST:
                {
                    pLabel.text = Language.Get("TextBtnRest");//休息
                }break;
            case FightBtn_Type.FIGHT:
                {
                    pLabel.text = Language.Get("TextBtnFight");//战斗
                }
                break;
        }
    }


    /// <summary>
    /// 显示职资品质Plane
    /// </summary>
    void ShowZhiziPlane()
    {
        m_ZhiziPlane.SetActive(true);
        // m_isFirstOpen turns true once the rows exist, so later opens only show the plane.
        if (m_isFirstOpen)
        {
            return;
        }
        // Builds one row per consecutive pair in m_ZhiziInts, so six values give five rows. Row 0
        // reuses the template itself and the others are clones under the grid. Values are divided
        // by 100 for display, so row 1 reads 1.00-2.00 and uses the Zhizi_1 sprite.
        for (int i = 0; i < m_ZhiziInts.Length-1; i++)
        {
            GameObject newModel = null;
            if (i == 0)
            {
                newModel = m_ZhiziParentModel;
            }
            else
            {
                newModel = CUtil.AddChild(m_grid.gameObject, m_ZhiziParentModel, false);
            }
            if (m_ZhiziInts.Length >= i)
            {
                float fimore = m_ZhiziInts[i] / 100f;
                float filess = m_ZhiziInts[i + 1] / 100f;

                UILabel alongLabel = newModel.GetComponentInChildren<UILabel>();
                if (alongLabel != null)
                {
                    alongLabel.text = string.Format("{0:F}-{1:F}", fimore, filess);
                }
                UISprite picSprite = newModel.GetComponentInChildren<UISprite>();
                if (picSprite != null)
                {
                    picSprite.spriteName = string.Format("Zhizi_{0}", i);
                }
            }
        }
        m_grid.enabled = true;
        m_isFirstOpen = true;
    }

    void Update()
    {

    }
}
