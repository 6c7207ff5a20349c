/*
 * Fills one guild-dungeon row from the guild data manager's entry at a given index. The row shows
 * labels for guild level, name, boss level and recommended level, lock hints for the guild and the
 * player, a boss icon with a completion bar, and a kill image. SetInfo is the entry point: it
 * stores the index, which the fight button's handler later passes to the guild panel manager, and
 * it calls ShowBossBlood, which reads the data SetInfo just fetched. OnDestroy frees the kill
 * image texture depending on a flag set when that image was loaded.
 */
using UnityEngine;

public class IcGuildFuBenItemUI : MonoBehaviour
{
	[SerializeField]
	private UIAtlas m_mapUI;
	[SerializeField]
	private UIAtlas m_koShareUI;
	[SerializeField]
	private UIAtlas m_shareUI;
	[SerializeField]
	private UIAtlas m_itemAtlas;
    [SerializeField]
    private UITexture m_fuBenIcon;                      //副本icon
	[SerializeField]
    private UILabel m_GuildLvl;                         //家族等级
    [SerializeField]
    private UILabel m_fuBenName;                        //副本名字
    [SerializeField]
    private UILabel m_fubenLvlkaifang;                  //副本开放等级
	[SerializeField]
    private UILabel m_BossLvl;                          //BOSS等级
	[SerializeField]
	private UITexture m_jishaSpr;						//击杀Spr
	[SerializeField]
    private UILabel m_tuijianLvl;                       //推荐等级
	[SerializeField]
	private UILabel m_fuBenLimitTime;					//副本时间限制
    [SerializeField]
    private UISlider m_fuBenjindu;                      //副本进度
    [SerializeField]
    private UILabel m_fuBenjinduLAb;                    //副本进度
	[SerializeField]
    private GameObject m_btnFight;
    [SerializeField]
    private GameObject m_awardParent;
    [SerializeField]
    private GameObject m_awardPrefab;
    /// <summary>
    /// Index last given to SetInfo. fightClick sends it on, so it stays 0 until SetInfo receives a
    /// non-negative index.
    /// </summary>
    private int m_fubenId = 0;                          //副本Id
    private stGuildFuBenData m_GuildFuBenData;          //副本信息
	/// <summary>
	/// Holds the return value of MyTxtResources.GetTmpPic for the kill image. OnDestroy unloads the
	/// texture only when this is false, and it stays false if the kill image was never loaded.
	/// </summary>
	private	bool	m_bloadingBgUpdate	=	false;
    private stMyGuildData m_myGuildData = null;
	private IcMapSetting m_mapSetting;

    public IcGuildFuBenItemUI()
    {

    }
	
	void CacheAtlas()
	{
		// Each atlas that is assigned is registered with the UI data manager; unassigned ones are
		// skipped.
		if (m_mapUI != null)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_mapUI);
		}
		
		if (m_koShareUI != null)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_koShareUI);
		}
		
		if (m_shareUI != null)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_shareUI);
		}
		
		if (m_itemAtlas != null)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_itemAtlas);
		}
		
	}
	//家族等级
	private string GuildLvl
    {
        // Like the other setters below, this writes to its widget only when the widget is
        // assigned, so a missing reference is skipped quietly.
        set
        {
            if (m_GuildLvl != null)
            {
                m_GuildLvl.text = value;
            }
        }
    }

    //副本名字
    private string FuBenName
    {
        set
        {
            if (m_fuBenName != null)
            {
                m_fuBenName.text = value;
            }
        }
    }

    //副本开放等级
    private string FuBenLvlkaifang
    {
        set
        {
            if (m_fubenLvlkaifang != null)
            {
                m_fubenLvlkaifang.text = value;
            }
        }
    }
	//BOSS等级
    private string BossLvl
    {
        set
        {
            if (m_BossLvl != null)
            {
                m_BossLvl.text = value;
            }
        }
    }
    //推荐等级
    private string TuiJianLvl
    {
        set
        {
            if (m_tuijianLvl != null)
            {
                m_tuijianLvl.text = value;
            }
        }
    }

	
	//副本时间限制
    private string FuBenLimitTime
    {
        set
        {
            if (m_fuBenLimitTime != null)
            {
                m_fuBenLimitTime.text = value;
            }
        }
    }
    //副本进度
    private float fuBenjindu
    {
        set
        {
            if (m_fuBenjindu != null)
            {
                m_fuBenjindu.value = value;
            }
        }
    }
    private string fuBenjinduLAb
    {
        set
        {
            if (m_fuBenjinduLAb != null)
            {
                m_fuBenjinduLAb.text = value;
            }
        }
    }
	//挑战按钮
    private void Start()
    {
        // Assigns rather than adds, so any click handler already on the button is replaced.
        UIEventListener.Get(m_btnFight).onClick = fightClick;
    }
    public void SetInfo(int iId)
    {
        // A negative index leaves the row exactly as it was.
        if (iId < 0)
        {
            return;
        }
		m_fubenId = iId;
        m_GuildFuBenData = CGameWorld.GetGuildDataManage().getNowGuildFuBen(iId);
        // When the manager has no entry for this index, the labels keep their earlier values,
        // although m_fubenId has already been updated.
        if (m_GuildFuBenData == null)
        {
            return;
        }
        GuildLvl = m_GuildFuBenData.m_iGulldlevel.ToString(); 
        FuBenName = m_GuildFuBenData.m_iName;
        BossLvl = m_GuildFuBenData.m_ibosslevel.ToString();
        TuiJianLvl = m_GuildFuBenData.m_iplayerlevel.ToString();
        // Element 3 of the guild's info array is used as the guild level. A negative value returns
        // here, after the text labels are filled but before the lock hints, fight button, progress
        // bar and kill image are updated.
        int iGuildLv	=	CGameWorld.GetGuildDataManage().GetMyGuildData().m_iJZInfo[3];
        if (iGuildLv < 0)
		{
			return;
		}
        // Example: the dungeon needs guild level 5 and the guild is at 3, so the hint is shown
        // with 5 formatted in. At guild level 5 or more the hint is hidden.
        if (m_GuildFuBenData.m_iGulldlevel > iGuildLv)
        {
            m_fubenLvlkaifang.gameObject.SetActive(true);
            FuBenLvlkaifang = string.Format(Language.Get("FortBeastsToOpen"), m_GuildFuBenData.m_iGulldlevel.ToString());
        }
        else 
        {
            m_fubenLvlkaifang.gameObject.SetActive(false);
        }
 
		//如果玩家等级低于活动要求等级 显示限制等级活动时间
		int iRoleLv	=  CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
		
		// A negative role level is counted as 0, so it stays below any positive requirement.
		if (iRoleLv < 0)
		{
			iRoleLv = 0;
		}
		
        if (iRoleLv >= m_GuildFuBenData.m_iplayerlevel)
        {
            m_fuBenLimitTime.gameObject.SetActive(false);
        }
        else
        {
            m_fuBenLimitTime.gameObject.SetActive(true);
			FuBenLimitTime  =  string.Format (Language.Get("FormatLvlOpen"),m_GuildFuBenData.m_iplayerlevel);
		}
		// The fight button needs both thresholds. For example, guild 5 against a requirement of 5
		// passes, but role 40 against 45 fails, so the button is hidden.
		if(iGuildLv >= m_GuildFuBenData.m_iGulldlevel && iRoleLv >= m_GuildFuBenData.m_iplayerlevel)
		{
            m_btnFight.SetActive(true);
		}
		else
		{
			m_btnFight.SetActive(false);
		}
        //副本boss血量
		ShowBossBlood(iId);
		// The event count is queried with index + 1. ShowBossBlood makes the same query, so both
		// treat a count of 0 the same way.
		int nowId = iId + 1;
		int iNowHp = IcCommonUIManager.Instance.GetDoEventNum(3, nowId);

		if (iNowHp == 0)
        {   
            // A count of 0 shows the kill image loaded from the Others picture folder; any other
            // count hides it.
            m_jishaSpr.gameObject.SetActive(true);
            string strBgName = string.Format("uipic/Others/{0}", "bg_011");
			m_bloadingBgUpdate = MyTxtResources.GetTmpPic(strBgName, m_jishaSpr);
        }
        else 
        {
            m_jishaSpr.gameObject.SetActive(false);
        }

    }
	void OnDestroy()
	{
	    if (m_jishaSpr != null)
		{
			// Unloading depends on the load flag, but the texture and the reference are cleared in
			// either case.
			if (!m_bloadingBgUpdate)
			{
				Resources.UnloadAsset	(m_jishaSpr.mainTexture);
			}
			m_jishaSpr.mainTexture  =   null;
			m_jishaSpr  =   null;		
		}		
	}
    /// <summary>
    /// Shows the saved boss value for this dungeon as a fraction of the boss template's attribute
    /// 1. It relies on m_GuildFuBenData having been set by SetInfo.
    /// </summary>
    private void ShowBossBlood(int iId)
    {
        if (iId < 0)
        {
            return;
        }
		
		// The saved-attribute key is the dungeon index offset from EPSA_GuildBossHp, so each dungeon has
		// its own slot.
		int iFuBenId = iId + (int)EPlayerSaveAttr.EPSA_GuildBossHp;
		int iSavehp = CGameWorld.MainRole().GetSaveAttr(iFuBenId);
        // The boss template is found from the dungeon's boss type. If it is not found, the icon
        // and the bar keep their earlier state.
        IcRoleInfo icru = CGameWorld.GetRoleManager().FindCreatureTP(m_GuildFuBenData.m_ibosstype);
        if (icru == null)
        {
            return;
        }
        string spriteName = icru.IconSprite;
        string strPic       =   string.Format("uipic/Servant/{0}", spriteName);
		MyTxtResources.GetTmpPicCopy(strPic, m_fuBenIcon);
        //获取对应副本boss 总血量
        int hpAll = icru.GetAttr(1);
		int hp    = hpAll - iSavehp;
        if (hp <= 0)
        {
            hp = 0;
        }

		int iNowHp = IcCommonUIManager.Instance.GetDoEventNum(3, iId + 1);
		// With an event count of 0 the saved value is set to the full total, so the bar reads 1
		// and the label shows 100.00%.
		if (iNowHp == 0)
		{
			iSavehp = hpAll;
		}
        // Example: a total of 5000 and a saved value of 1250 give 0.25, and the label becomes
        // "25.00%" because N2 keeps two decimals.
        m_fuBenjindu.value = iSavehp / (float)hpAll;
        string iSPlayerHp = (m_fuBenjindu.value * 100).ToString("N2") + "%";
        fuBenjinduLAb = string.Format("{0}：{1}", Language.Get("DegreeOfCompletion"), iSPlayerHp);
    }
  
    //挑战按钮 
    private void fightClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Opens the boss info for the stored index on the guild panel. Nothing happens if that
        // manager is absent.
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.InterFubenBossInfo(true, m_fubenId);
        }	
    }
    private void ShowBtnOrLab()
    { 
      
    }
    //奖励物品格子
    private void ShowAward(stItemInfo NowAwardInfo)
    {
        if (NowAwardInfo == null)
        {
            return;
        }
        // The slot object is created before the component check and the item lookup, so it remains
        // under the award parent even when either of them fails.
        GameObject slotGo = CUtil.AddChild(m_awardParent, m_awardPrefab);
        IcSlot cslot = slotGo.GetComponent<IcSlot>();
        if (cslot == null)
        {
            return;
        }
        CIsItem isItem = CGameWorld.GetItemManager().Search(NowAwardInfo.m_iItemId);
        if (isItem != null)
        {
            //设置使用对象
            cslot.ServedObj = isItem;

            //设置数量
            cslot.Num = NowAwardInfo.m_iItemNum;
            //设置名称
            cslot.name = isItem.QualityName;
        }    
    }
    private string GetAwardString(int iItemId,int iItemNum)
    {
        string str = null;
        // The item id is cast to an award type. Only Exp and GongXian produce text; any other id
        // returns null.
        EAwardType eAwardType = (EAwardType)iItemId;
        switch(eAwardType)
        {
            case EAwardType.eAward_Exp:
                str = string.Format(Language.Get("Text_GongHuiExp"), iItemNum);
                break;
            case EAwardType.eAward_GongXian:
                str = string.Format(Language.Get("Text_GongXian"), iItemNum);
                break;
        }
        return str;
    }
    private void SetInfoEffect()
    { 
            
    }

    private void ChangeToMap(IcMapSetting pMap)
    {
        if (pMap == null)
        {
            return;
        }

        // Asks the scene manager for a server-side change to the map with this id.
        if (CGameWorld.GetSceneManager().ChangeToMapServer( pMap.id )) 
        {

        }
    }
	
	
}
