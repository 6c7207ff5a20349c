/*
 * Runs the mercenary hire panel. Awake registers it with IcCommonUIManager, and Start builds one
 * IcFuheroItem per servant in the role manager's list. GetAllMoney stores the player's money and
 * recolors every item's price and the player's own hire cost (level × 20) as affordable or not. A
 * hire from an item (through CallbackFujiang) or from the player's own icon goes through
 * SetInfoToServer, which checks the stored money and sends a hire-servant dungeon packet. Death
 * timers, countdown ticks and level-ups from other callers are routed to items by type id.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcFuHeroWar : MonoBehaviour 
{
    /// <summary>
    /// Own-hire cost per character level: a level 30 role needs 600.
    /// </summary>
    private const int NEED_MONEY_XISHU = 20;
    [SerializeField]
    private UIGrid m_grid = null;
    [SerializeField]
    private UILabel m_lab = null;

    [SerializeField]
    private GameObject m_myicon = null;  // 雇佣兵按钮
    [SerializeField]
    private UISprite m_Icon = null;
    [SerializeField]
    private UILabel m_myNeedMoneyLab = null;  // 我自己雇佣需要的钱
    [SerializeField]
    private GameObject m_tishiSpr = null;

    /// <summary>
    /// Items in creation order. Every money, timer and level update loops over them.
    /// </summary>
    List<IcFuheroItem> m_HaveHeroItem = new List<IcFuheroItem>();

    /// <summary>
    /// Last value passed to GetAllMoney. All affordability checks and the send guard compare
    /// against it.
    /// </summary>
    public int m_iHaveMoney = 0;
	// Use this for initialization
	void Awake () 
	{
        // Registered in Awake, before Start builds the items, so the manager can reach this panel
        // from then on.
        IcCommonUIManager.Instance.IcFuHeroWarManage = this;
	}
    void Start()
    {
        InitFuHeroInfo();
        ShowParent();
        InitButtons();
    }

    void InitButtons()
    {
        UIEventListener.Get(m_myicon).onClick += MyIconClick;
    }
    void ShowParent()
    {
        if (IcCommonUIManager.Instance.MainCityManage != null)
        {
            IcCommonUIManager.Instance.MainCityManage.GetChild(transform.parent.gameObject);
        }
    }
    // 初始化符合雇佣兵条件的显示
    public void InitFuHeroInfo()
    {
        GameObject go = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/mercenarypanel/FuHeroInfo.prefab");
        if (go == null)
            return;

        IcFuheroItem fuheroItem = go.GetComponent<IcFuheroItem>();
        if (fuheroItem == null)
            return;

        List<stServantFubenInfo> servantList = CGameWorld.GetRoleManager().m_ServantFubenList;
        if (servantList == null)
            return;

        for (int i = 0; i < servantList.Count; ++i)
        {
            IcFuheroItem iitem = null;
            // Instantiates the prefab under the grid. If that fails, a role is still created but
            // no item is kept for it.
            GameObject goo = CUtil.AddChild(m_grid.gameObject, fuheroItem.gameObject, false);
            if (goo != null)
            {
                iitem = goo.GetComponent<IcFuheroItem>();
            }
            long lid = CGameWorld.GetApp().CreateId();
            IcRole role = CGameWorld.GetRoleManager().CreateRole(servantList[i].m_itypeid, lid);
            // A failed role creation returns at once. The servant list is then not cleared, the
            // grid is not enabled and no money is shown.
            if (role == null)
                return;
            // 初始化一个fuheroItem
            if (iitem != null)
            {
                iitem.ShowFujiangFubenInfo(role, servantList[i].m_ilvl, servantList[i].m_iMoney);
                iitem.AddIcFuheroItemCallBack(CallbackFujiang);
                m_HaveHeroItem.Add(iitem);
            }
        }
        CGameWorld.GetRoleManager().ClearServentFubenList();
        // Enabled only after all children have been added.
        m_grid.enabled = true;

        m_Icon.spriteName = CGameWorld.MainRole().IconSprite;
        GetAllMoney(CGameWorld.GetRoleManager().m_iHaveServantFubenMoney);
    }
    // 从服务器拿到钱数
    public void GetAllMoney(int imoney)
    {
        m_iHaveMoney = imoney;
        m_lab.text = string.Format(Language.Get("Tips_HeroWar_1"),imoney);
        ShowAllMoneyEnough();

        int ilevel = CGameWorld.MainRole().GetLevel();
        int iNeedMoney = ilevel * NEED_MONEY_XISHU;
        m_myNeedMoneyLab.color = (iNeedMoney > m_iHaveMoney) ? Color.red : Color.green;

        // True when money is at least the cost. The tip sprite shows only when the player can
        // afford their own hire.
        bool bEnough = (iNeedMoney > m_iHaveMoney) ? false : true;
        m_tishiSpr.SetActive(bEnough);
        m_myNeedMoneyLab.text = iNeedMoney.ToString();
    }

    // 死亡时间
    public void ShowPetDead(int iPetId,int iNeedTime)
    {
        for (int i = 0; i < m_HaveHeroItem.Count; ++i )
        {
            if (m_HaveHeroItem[i].m_fujiangInfo.GetTypeId() == iPetId)
            {
                // Only the first item with the matching type id gets the death time.
                m_HaveHeroItem[i].DeadPet(iNeedTime);
                break;
            }
        }
    }
    // 显示金钱是否足够
    public void ShowAllMoneyEnough()
    {
        for (int i = 0; i < m_HaveHeroItem.Count; ++i )
        {
            int iNeedMoney = m_HaveHeroItem[i].iNeedMoney();
            if (iNeedMoney > m_iHaveMoney)
            {
                m_HaveHeroItem[i].RefreshMoney(false);
            }
            else
            {
                // 金钱足够
                m_HaveHeroItem[i].RefreshMoney(true);
            }
        }
        
    }
    // 刷新等级
    public void RefreshServantlvl(int itypeid)
    {
        for (int i = 0; i < m_HaveHeroItem.Count;++i )
        {
            // Unlike ShowPetDead there is no break, so every matching item gains a level and posts
            // its own message.
            if (m_HaveHeroItem[i].m_fujiangInfo.GetTypeId() == itypeid)
            {
                m_HaveHeroItem[i].m__iStrenthLvl ++;
                string sname = m_HaveHeroItem[i].m_fujiangInfo.GetName();
                sname = string.Format(Language.Get("Tips_HeroWar_2"), sname);
                IcMessageQueue.PushMessage(sname);
            }
        }
    }
    // 死亡时间少1s
    public void DaoJiShi()
    {
        for (int i = 0; i < m_HaveHeroItem.Count; ++i)
        {
            m_HaveHeroItem[i].TimeDaoJishi();
        }
    }
    // 点击自己雇佣按钮
	private void MyIconClick(GameObject go)
	{
        if (go == null)
            return;
        int icurVip = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_VIP_LEVEL);
        int ltestvip = CGameWorld.MainRole().GetValidAttr((int)ERoleAttr.ERA_VIP_LEVEL);
        // Own hiring is refused with a message whenever the current VIP attribute is at or above
        // the value from GetValidAttr.
        if (icurVip >= ltestvip)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_HeroWar_3"));
            return;
        }
        // 雇佣
        int ilevel = CGameWorld.MainRole().GetLevel();
        int iNeedMoney = ilevel * NEED_MONEY_XISHU;   
        // Type id 0 is what is sent for the player's own hire.
        SetInfoToServer(iNeedMoney,0);
	}
    private void CallbackFujiang(IcFuheroItem fujiangInfo)
    {
        int iNeedMoney = fujiangInfo.iNeedMoney();
        SetInfoToServer(iNeedMoney,fujiangInfo.m_fujiangInfo.GetTypeId());
    }

    private void SetInfoToServer(int ineedMoney, int itypeid)
    {
        // Checked against the cached m_iHaveMoney, so the result is only as fresh as the last
        // GetAllMoney call.
        if (ineedMoney > m_iHaveMoney)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_HeroWar_4"));
            return;
        }
        CGameWorld.GetItemManager().ClearDorp();
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
            return;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(CmdDefine.c2r_dungeon);
        packet.WriteByte((sbyte)eOpreatorType.ET_HireServant);
        // The type id is cast to short, so ids outside the short range wrap.
        packet.WriteShort((short)itypeid);
        net.Send(packet);
    }
    void Update()
    {

    }
}
