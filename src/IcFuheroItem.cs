/*
 * Drives one card in a servant list: it shows an IcRole's icon, stars and level, an ownership lock
 * and a red reminder dot, and passes clicks on to callers through a delegate chain. Three display
 * methods fill the card differently. ShowFujiangInfo adds the lock and the reminder,
 * ShowGuildPkFujiangInfo shows only the basics, and ShowFujiangFubenInfo switches to a cost view
 * whose price comes from m__iStrenthLvl and m_iFistNeedMoney. A revive countdown starts with
 * DeadPet and moves on only when a caller invokes TimeDaoJishi. While it runs, the icon is greyed
 * and the cooldown fill drains.
 */
using UnityEngine;

/// <summary>
/// 武将复活卡片
/// </summary>
public class IcFuheroItem : MonoBehaviour
{
    /// <summary>
    /// 物品使用后回调
    /// </summary>
    /// <param name="p"></param>
    public delegate void OnClickIcFuheroItemCallBack(IcFuheroItem p);
    /// <summary>
    /// 宠物数据
    /// </summary>
    public IcRole m_fujiangInfo;
    /// <summary>
    /// 宠物图标
    /// </summary>
    [SerializeField]
    UITexture m_icon;
    /// <summary>
    /// 锁
    /// </summary>
    [SerializeField]
    UISprite m_suo;
    /// <summary>
    /// 等级
    /// </summary>
    [SerializeField]
    UILabel m_lvl;
    /// <summary>
    /// 星
    /// </summary>
    public Cstars m_Stars;
    /// <summary>
    /// 默认监听
    /// </summary>
    UIEventListener mListener;
    /// <summary>
    /// 物品被点击后的回调
    /// </summary>
    public OnClickIcFuheroItemCallBack m_OnClickIcFuheroItemCallBack;
    /// <summary>
    /// 灰色shader
    /// </summary>
    [SerializeField]
    Shader m_graySharde;
    /// <summary>
    /// 白色shader
    /// </summary>
    [SerializeField]
    Shader m_WhiteSharde;
    /// <summary>
    /// 死亡后复活的剩余时间
    /// </summary>
    [SerializeField]
    UILabel m_TimeLab;
    /// <summary>
    /// 强化钱
    /// </summary>
    [SerializeField]
    UILabel m_lvlUpMoneyLab;
    /// <summary>
    /// 箭头
    /// </summary>
    [SerializeField]
    GameObject m_CanLvlUpJiantouObj;
    /// <summary>
    /// 冷却的进度条
    /// </summary>
    [SerializeField]
    UISprite m_coolDown;
    /// <summary>
    /// 使用物品A
    /// </summary>
    [SerializeField]
    GameObject m_UseItemObj;
    /// <summary>
    /// 红点
    /// </summary>
    [SerializeField]
    GameObject m_RemindObj;
	/// <summary>
	/// Strength level read by iNeedMoney and shown by RefreshMoney; it is public and nothing in
	/// this class changes it, so callers set it before refreshing the cost view.
	/// </summary>
	public int m__iStrenthLvl;
	/// <summary>
	/// Base price added to the squared strength level; stored by ShowFujiangFubenInfo.
	/// </summary>
	public int m_iFistNeedMoney;
	/// <summary>
	/// Remaining and starting countdown ticks. Both are set only by DeadPet, so whenever
	/// m_iFuhuoTime is above zero m_iMaxFuhuoTime is too, which keeps the division in TimeDaoJishi
	/// away from zero.
	/// </summary>
	int m_iFuhuoTime;
	int m_iMaxFuhuoTime;
    /// <summary>
    /// 冷却数值，0——1
    /// </summary>
    private float CoolDown
    {
        // Write-only: assigning sets the cooldown sprite's fill (0 empty, 1 full), and the value
        // is ignored if no sprite is assigned.
        set 
        {
            if (null != m_coolDown){ m_coolDown.fillAmount = value; }   
        }
    }

    private void Start()
    {
		
    }

	/// <summary>
	/// Puts the card back into a clickable state with no use-item marker and an empty cooldown. The
	/// two normal display paths call it first so a reused card drops leftovers from the cost view;
	/// it does not reset the shader or the countdown label.
	/// </summary>
	void Clear()
	{
		m_UseItemObj.gameObject.SetActive(false);
		CoolDown = 0f;
		GetComponent<BoxCollider>().enabled = true;
	}
	
    /// <summary>
    /// With the BoxCollider off the card receives no clicks, so OnClickBtn and the callbacks stop
    /// firing.
    /// </summary>
    public void EnableColl(bool bshow) {
        GetComponent<BoxCollider>().enabled = bshow;
    }
	
	public void AddIcFuheroItemCallBack(OnClickIcFuheroItemCallBack p)
    {
        // Each call fetches the card's listener and attaches OnClickBtn to it; a null p still
        // hooks the listener but adds no callback.
        mListener = UIEventListener.Get(gameObject,-1);
        mListener.onClick += new UIEventListener.VoidDelegate(OnClickBtn);
        if (p != null)
        {
            m_OnClickIcFuheroItemCallBack += p;
        }
    }
    /// <summary>
    /// Detaches only the given callback; the listener's OnClickBtn hook stays, so clicks still
    /// arrive and reach the remaining callbacks.
    /// </summary>
    public void RemoveNoteItemCallBack(OnClickIcFuheroItemCallBack p)
    {
        if (p != null)
        {
            m_OnClickIcFuheroItemCallBack -= p;
        }
    }
    //按钮传入方法
    void OnClickBtn(GameObject go)
    {
        // Passes this card so a shared handler can tell which item was clicked, for example
        // through m_fujiangInfo.
        if (m_OnClickIcFuheroItemCallBack != null)
        {
            m_OnClickIcFuheroItemCallBack(this);
        }
    }
	
	/// <summary>
    /// 展示武将信息（根据Type取得身上的宠物数据，赋值）
    /// </summary>
    public void ShowFujiangInfo(int iServantDataId)
    {
        // Id 0 selects the main role itself; any other id is looked up among its servants, and a
        // failed lookup leaves the card unchanged.
        IcRole pDate = (iServantDataId == 0) ? CGameWorld.MainRole() : CGameWorld.MainRole().GetServantByDataId(iServantDataId);
        if (pDate != null)
        {
            ShowFujiangInfo(pDate);
        }
    }

    /// <summary>
    /// 展示武将信息（直接传入武将数据）
    /// </summary>
    /// <param name="pdate"></param>
    public void ShowFujiangInfo(IcRole pdate,bool bshowHongdian=true)
    {
        if (pdate == null)
        {
            return;
        }
		Clear();
        m_fujiangInfo = pdate;

        // Negative star and level values are clamped to zero before display, so a level of -1
        // shows as Lv.0.
        int iStar = pdate.GetAttr((int)ERoleAttr.ERA_STAR);
        if (iStar < 0)
        {
            iStar = 0;
        }
        m_Stars.ShowStarsChangeGrid(iStar);
        string sIcon = pdate.IconSprite;
        string sRes = string.Format("uipic/Servant/{0}", sIcon);
        MyTxtResources.GetTmpPicCopy(sRes, m_icon);

        int iLvl = pdate.GetAttr((int)ERoleAttr.ERA_LEVEL);
        if (iLvl < 0)
        {
            iLvl = 0;
        }
        m_lvl.text = string.Format("Lv.{0}", iLvl);


        CBaseCreature pServant = null;
        IcPlayer pMainRole = CGameWorld.MainRole();
        // Without a main role the method stops here, after icon, stars and level are drawn but
        // before the lock and red dot are updated.
        if (pMainRole == null)
        {
            return;
        }
        // The lock shows when the main role owns no servant with this type id.
        pServant = pMainRole.FindServantByTypeId(pdate.GetTypeId());
        if (pServant == null)
        {
           
            m_suo.gameObject.SetActive(true);
        }
        else
        {
          
            m_suo.gameObject.SetActive(false);
        }

          // Passing false hides the red dot instead of evaluating reminders.
          if (bshowHongdian)
          {
			  ShowHongdian();
		  }
          else
          {
              m_RemindObj.SetActive(false);
          }
    }
	
	void ShowHongdian()
	{
		// Reminders are evaluated only while the city hand UI manager exists; otherwise the dot
		// keeps its previous state.
		if (IcCommonUIManager.Instance.CityHandUIManage != null)
		{
			int iMainPlayerLvl = CGameWorld.MainRole().GetLevel();
			
			bool bHaveRemindServantExp = false;
			bool bHaveRemindServantItem = false;
			bool bHaveRemindServantWeapon = false;
			bool bRemind = false;
			
			int iServantLvl = m_fujiangInfo.GetAttr((int)ERoleAttr.ERA_LEVEL);
			// The experience prompt counts only while the servant is below the main player's
			// level.
			if(iServantLvl < iMainPlayerLvl)
			{
				bHaveRemindServantExp = IcCommonUIManager.Instance.CityHandUIManage.GetPromptStatus(Prompt.promt_ServantExp);
			}
			else
			{
				bHaveRemindServantExp = false;
			}
			
			CIsContainer pBackPack = CGameWorld.MainRole().GetBackPack();
			// Without a backpack the method returns before ShowRemind, again leaving the dot as it
			// was.
			if (pBackPack == null)
			{
				return;
			}
			
			bHaveRemindServantItem = pBackPack.GetGoodObj(m_fujiangInfo);
			
			CIsEquipmentBox pBox = m_fujiangInfo.GetEquipBox();
			if (pBox != null) 
			{
				
				// The item in the weapon slot must be of the weapon class and have a level from 1
				// to 19, which then indexes g_iChengZhangExp. The reminder fires once the item's
				// growth value reaches that entry, e.g. level 4 with growth 150 against an entry
				// of 120.
				CIsObject zhuangbei = pBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
				if(zhuangbei != null)
				{
					int iDaoju = zhuangbei.m_oData.GetAttr ((int)EAttrType.EAI_ClsId);
					if(iDaoju == (int)EITEMEQUIPTYPE.C_IETWEAPON)
					{
						int suozhuangbeitype_index = zhuangbei.m_oData.GetAttr ((int)EAttrType.EAT_Lvl);
						
						if(suozhuangbeitype_index > 0 && suozhuangbeitype_index < 20)
						{
							int mydaoju_chengzhangExp = zhuangbei.m_oData.GetAttr((int)EAttrType.EAT_ChengZhangLvl);
							int bijiaoChengzhangExp = CGameWorld.GetItemManager().g_iChengZhangExp[suozhuangbeitype_index];
							if(mydaoju_chengzhangExp >= bijiaoChengzhangExp ) 
							{
								bHaveRemindServantWeapon = true;
							}
						}
					}
				}
			}
			// Any one of the three conditions is enough to show the dot.
			if(bHaveRemindServantExp == true || bHaveRemindServantItem == true || bHaveRemindServantWeapon == true){
				bRemind = true;
			}
			
			this.ShowRemind(bRemind);
		}
	}

    /// <summary>
    /// 展示武将信息（直接传入武将数据）
    /// </summary>
    /// <param name="pdate"></param>
    public void ShowFujiangFubenInfo(IcRole pdate,int ilvl,int iMoney)
    {
        if (pdate == null)
        {
            return;
        }
        // Unlike the other display methods this skips Clear. It shows the use-item marker, hides
        // the dot and lock, restores the normal shader, and shows zero stars and Lv.0 whatever the
        // role's own values are.
        this.CoolDown = 0;  
        this.m_UseItemObj.SetActive(true);
        this.m_RemindObj.SetActive(false);

        m_fujiangInfo = pdate;

        string sIcon = pdate.IconSprite;
        string sRes = string.Format("uipic/Servant/{0}", sIcon);
        MyTxtResources.GetTmpPicCopy(sRes,m_icon);

        m_suo.gameObject.SetActive(false);
        m_icon.shader = m_WhiteSharde;

        m_lvl.text = string.Format("Lv.{0}",0);
		
		// The base price is stored before iNeedMoney runs below, because the displayed cost is
		// built from it.
		m_iFistNeedMoney = iMoney;

        m_Stars.ShowStarsChangeGrid(0);

        int iMon = iNeedMoney();
        m_lvlUpMoneyLab.text = iMon.ToString();
    }

    /// <summary>
    /// 当前消耗的钱
    /// </summary>
    /// <returns></returns>
    public int iNeedMoney()
    {
		int iMon =0;
        // Cost grows with the square of the strength level: level 3 with a base of 50 gives 3*3+50
        // = 59, and level 0 costs just the base.
        iMon = m__iStrenthLvl * m__iStrenthLvl + m_iFistNeedMoney;
        return iMon;
    }
    /// <summary>
    /// 根据钱是否足够，改变颜色
    /// </summary>
    /// <param name="benough"></param>
    public void RefreshMoney(bool benough)
    {
        // Green text with the arrow means the caller judged the money enough; red hides the arrow.
        // The level label here shows m__iStrenthLvl, not the role's level.
        m_lvlUpMoneyLab.color = (benough == true ? Color.green:Color.red);
        m_CanLvlUpJiantouObj.SetActive(benough);
        int iMon = iNeedMoney();
        m_lvlUpMoneyLab.text = iMon.ToString();
        m_lvl.text = string.Format("Lv.{0}", m__iStrenthLvl);
    }


    /// <summary>
    /// 展示战斗武将信息（直接传入武将数据）
    /// </summary>
    /// <param name="pdate"></param>
    public void ShowGuildPkFujiangInfo(IcRole pdate)
    {
        if (pdate == null)
        {
            return;
        }
	    // Same basic drawing as ShowFujiangInfo; the lock and red dot are left as they were.
	    Clear();
        m_fujiangInfo = pdate;

        int iStar = pdate.GetAttr((int)ERoleAttr.ERA_STAR);
        if (iStar < 0)
        {
            iStar = 0;
        }
        m_Stars.ShowStarsChangeGrid(iStar);
        string sIcon = pdate.IconSprite;
        string sRes = string.Format("uipic/Servant/{0}", sIcon);
        MyTxtResources.GetTmpPicCopy(sRes, m_icon);

        int iLvl = pdate.GetAttr((int)ERoleAttr.ERA_LEVEL);
        if (iLvl < 0)
        {
            iLvl = 0;
        }
        m_lvl.text = string.Format("Lv.{0}", iLvl);
    }
    /// <summary>
    /// 宠物死亡
    /// </summary>
    public void DeadPet(int iTime)
    {
        // Both counters are set even for zero or negative iTime; then the visuals stay unchanged
        // and TimeDaoJishi does nothing.
        m_iFuhuoTime = iTime;
        m_iMaxFuhuoTime = iTime;
        if (iTime > 0)
        {
            m_icon.shader = m_graySharde;
            m_TimeLab.gameObject.SetActive(true);
            m_TimeLab.text = iTime.ToString();
            this.CoolDown = 1;
        }
    }

    /// <summary>
    /// 1秒调用
    /// </summary>
    public void TimeDaoJishi()
    {
        // Each call removes one tick and sets the fill to remaining/max: with a max of 10 the
        // first call leaves 9 and a fill of 0.9. At zero the icon returns to the normal shader and
        // the label and fill are cleared.
        if (m_iFuhuoTime > 0)
        {
            m_iFuhuoTime -= 1;
            this.CoolDown = m_iFuhuoTime / (float)m_iMaxFuhuoTime;
            m_TimeLab.text = m_iFuhuoTime.ToString();
            if (m_iFuhuoTime <= 0)
            {
                m_icon.shader = m_WhiteSharde;
                m_TimeLab.gameObject.SetActive(false);
                this.CoolDown = 0;
            }

        }
    }
	
	void OnDestroy()
	{
		
	}
	
    /// <summary>
    /// 红点显示
    /// </summary>
    /// <param name="bShow"></param>
    public void ShowRemind(bool bShow)
    {
        // ShowHongdian passes the combined reminder result here; callers may also set the dot
        // directly.
        m_RemindObj.SetActive(bShow);
    }

    // Update is called once per frame
    void Update()
    {
	
    }
}
