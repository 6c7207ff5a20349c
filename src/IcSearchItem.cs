/*
 * Lists up to three places where an item can be obtained and sends the player there when one is
 * clicked. ShowItemDiaoluo stores the item and redraws the buttons, and DiaoluoBtnClick reads the
 * same m_pItem, so it must be called before any click. Each entry of m_oDiaoluoId picks a branch
 * by its range: 1–10 is a shop type, 200–220 is an event, exactly 10000 opens SkillUI, above 10000
 * is a label only, zero or below hides the button, and anything else is a creature template id.
 * ShowObjInfo and DiaoluoBtnClick use the same range tests, one for drawing and one for acting.
 */
using UnityEngine;

public class IcSearchItem : MonoBehaviour
{
    /// <summary>
    /// Ids from 1 up to this value are cast to SearchType in the click handler.
    /// </summary>
    public const int SHOP_ID_MAX = 10;

    /// <summary>
    /// Event ids run from this value to 220, and subtracting it gives the active id, so 203 looks
    /// up active 3.
    /// </summary>
    public const int HUODONG_ID = 200;

    /// <summary>
    /// Only this exact id opens SkillUI; larger ids get a label but clicking them does nothing.
    /// </summary>
    public const int HECHENG_DIAOLUO = 10000;

    // 道具
    private CIsItem m_pItem;
    public GameObject m_Grid;
    /// <summary>
    /// Button i shows and acts on m_oDiaoluoId[i]; Start and ShowObjInfo loop over exactly three
    /// entries.
    /// </summary>
    public GameObject[] m_oDiaoluoBtn = new GameObject[3];
    /// <summary>
    /// Shown only when the first entry is zero or below.
    /// </summary>
    public UILabel NoDropIntro;

    public string m_monstIconName = string.Empty;
    public string m_shopIconName = string.Empty;
    /// <summary>
    /// The icon names set in the inspector are overwritten here, and each button is registered with
    /// its own index so the click handler knows which entry to read.
    /// </summary>
    void Start()
    {
        m_monstIconName = "icon_076";
        m_shopIconName = "icon_077";
		for(int i=0;i<3;i++)
		{
			UIEventListener.Get(m_oDiaoluoBtn[i],i).onClickIndex += DiaoluoBtnClick;
		}

        // Guild data is asked for here because the guild branches of the click handler read
        // GetMyGuildData and stop quietly when it is null.
        CGameWorld.GetGuildDataManage().LookMyGuild();
        transform.FindChild("DiaoluoName").GetComponent<UILabel>().text = Language.Get("Tips_ItemDrop_1");
    }
#region 按钮回调
	void DiaoluoBtnClick(GameObject go, int index)
	{
        if (go == null || index < 0)
		{
			return;
		}

		// Negative ids are clamped to 0, which then falls through to the creature lookup in the
		// final branch.
		int m_id = m_pItem.m_oDiaoluoId[index];
		if(m_id<0)
		{
			m_id = 0;
		}

        if (m_id <= SHOP_ID_MAX && m_id > 0)
        {
            // A shop id that matches no case still reaches CloseItemInfo below.
            SearchType s_type = (SearchType)m_id;
            switch (s_type)
            {
                case SearchType.VIPSHOP:
                    if (IcCommonUIManager.Instance != null)
                    {
                        IcCommonUIManager.Instance.m_bNeedCloseShop = false;
                        IcCommonUIManager.Instance.OpenWindow("ShoppingMallUI", false, true);
                    }
                    break;
                case SearchType.GuildShop:
                    {
                        // A guild id of zero or below means the role has no guild, so a message is
                        // shown instead.
                        if (CGameWorld.MainRole().m_iGuildId <= 0)
                        {
                            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_71"));
                            return;
                        }

                        stMyGuildData stData = CGameWorld.GetGuildDataManage().GetMyGuildData();
                        if (stData == null) return;
                        // Index 4 of m_iJZInfo gates the guild shop, while the library case below
                        // reads index 2; a zero value blocks entry.
                        int lv = stData.m_iJZInfo[4];
                        if (lv == 0)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_ItemDrop_2"));
                            return;
                        }

                        // gotoTarget is set after the window opens and tells the charge panel
                        // which tab to show.
                        IcCommonUIManager.Instance.OpenWindow("chargepanel");
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildMystery;
                    }
                    break;
                case SearchType.Guild_Library:
                    {
                        if (CGameWorld.MainRole().m_iGuildId <= 0)
                        {
                            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_71"));
                            return;
                        }

                        stMyGuildData stData = CGameWorld.GetGuildDataManage().GetMyGuildData();
                        if (stData == null) return;
                        int lv = stData.m_iJZInfo[2];
                        if (lv == 0)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_ItemDrop_2"));
                            return;
                        }

                        IcCommonUIManager.Instance.OpenWindow("chargepanel");
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildLibrary;
                    }
                    break;
            }

            // Reached only by shop cases that did not return early.
            IcCommonUIManager.Instance.CloseItemInfo();
        }
        else if (m_id >= HUODONG_ID && m_id <= 220 )
        {
            // The id is passed through unchanged as the target, so 205 becomes
            // (EMaterialDefault)205.
            Close();
            IcCommonUIManager.Instance.OpenWindow("HuodongPanel", false, true);
            IcCommonUIManager.Instance.gotoTarget = (EMaterialDefault)m_id;
        }
        else if (m_id == HECHENG_DIAOLUO)
        {
            Close();
            IcCommonUIManager.Instance.OpenWindow("SkillUI", false, true);
            IcMessageQueue.PushMessage(Language.Get("Tips_ItemDrop_3"));
        }
        else if (m_id > HECHENG_DIAOLUO)
        {
        }
        else
        {
            int _iId = m_id;
            // Ids from 1001 to 4999 are shifted by 500 when attribute 24 of the main role equals
            // 2, so 1200 becomes 1700. Only the click uses the shifted id; ShowObjInfo looks up
            // and labels the unshifted one.
            if (_iId > 1000 && _iId < 5000)
            {
                int _rolecampid = CGameWorld.MainRole().GetAttr(24);
                if (_rolecampid == 2)
                {
                    _iId += 500;
                }
            }
            IcRoleInfo _oMonster = CGameWorld.GetRoleManager().FindCreatureTP(_iId);

            if (_oMonster == null)
            {/// 关联的怪物已经找不到了
                return;
            }

            int m_Needlevel = _oMonster.GetAttr(22);  //怪物等级
            // The level compared is the fight role's, not the main role's.
            int m_Myself = CGameWorld.FightRole().GetAttr(22);

            if (m_Myself < m_Needlevel)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_LvNotEnoughToGo"));
            }
            else
            {
                // Navigation starts first, and the windows are closed only when the level check
                // passes.
                CGameWorld.FightRole().StartNavigation(_iId);
            Close();
            }

        }
	}

    /// <summary>
    /// Closes the item info and then every window except the main one.
    /// </summary>
    void Close()
    {
        IcCommonUIManager.Instance.CloseItemInfo();
        IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
    }
#endregion

    /// <summary>
    /// Entry point for a new item. When QueryItem returns null, m_pItem is overwritten with null
    /// and the buttons are not redrawn.
    /// </summary>
    public void ShowItemDiaoluo(CIsObject m_pObj)
    {
        if (m_pObj == null)
        {
            return;
        }
		
        m_pItem = m_pObj.QueryItem();
        if (m_pItem == null)
        {
            return;
        }

        ShowObjInfo();
    }

    void ShowObjInfo()
    {
        // Every pass first hides the intro and reactivates each button, so buttons hidden for an
        // earlier item come back before the branches decide again.
        NoDropIntro.gameObject.SetActive(false);
		for(int index=0;index<3;index++)
		{
			Transform oChild = m_oDiaoluoBtn[index].transform.GetChild(0);
			UILabel nameAttr = oChild.GetComponent<UILabel>();

            m_oDiaoluoBtn[index].SetActive(true);
            UILabel NameNeedLv = m_oDiaoluoBtn[index].GetComponent<UILabel>();

			if (nameAttr == null || NameNeedLv == null)
			{
                continue;
			}
			
			// Default hint text; the shop and synthesis branches clear it again.
			NameNeedLv.text = Language.Get("Text_ClickToGo");
            if (m_pItem.m_oDiaoluoId[index] <= SHOP_ID_MAX && m_pItem.m_oDiaoluoId[index] > 0)
            {
                string tmpstr = Language.Get("DIAOLUO_NAME_" + m_pItem.m_oDiaoluoId[index]);
                nameAttr.text = string.Format(Language.Get("Tips_ItemDrop_4"), tmpstr);
                NameNeedLv.text = string.Empty;
            }
            else if (m_pItem.m_oDiaoluoId[index] >= HUODONG_ID && m_pItem.m_oDiaoluoId[index] <= 220)
            {
                IcActiiveDateManage.CActiveInfodata m_opActiveData = new IcActiiveDateManage.CActiveInfodata();
                // The new instance is replaced at once by the lookup result.
                m_opActiveData = CGameWorld.GetActiveDataManage().FindActiveInfoByActiveId(m_pItem.m_oDiaoluoId[index] - HUODONG_ID);
                // A missing or closed event hides its button.
                if (m_opActiveData == null || m_opActiveData.m_iOpen == 0)
                {
                    m_oDiaoluoBtn[index].SetActive(false);
                    continue;
                }

                string tmpstr = m_opActiveData.m_activeName;
                nameAttr.text = string.Format(Language.Get("Tips_ItemDrop_5"), tmpstr);
            }
            else if (m_pItem.m_oDiaoluoId[index] == HECHENG_DIAOLUO)
            {
                string tmpstr = Language.Get("DIAOLUO_NAME_" + m_pItem.m_oDiaoluoId[index]);

                nameAttr.text = string.Format("{0} ", tmpstr);
                NameNeedLv.text = string.Empty;
            }
            else if (m_pItem.m_oDiaoluoId[index] > HECHENG_DIAOLUO)
            {
                string tmpstr = Language.Get("DIAOLUO_NAME_" + m_pItem.m_oDiaoluoId[index]);

                nameAttr.text = string.Format("{0} ", tmpstr);
                NameNeedLv.text = string.Empty;
            }
            else if (m_pItem.m_oDiaoluoId[index] <= 0)
            {
                // Only an empty first entry shows the intro text; empty later entries just hide
                // their buttons.
                m_oDiaoluoBtn[index].SetActive(false);
                if (index == 0 && NoDropIntro != null)
                {
                    NoDropIntro.text = Language.Get("TextPleaseWaitOpen");
                    NoDropIntro.gameObject.SetActive(true);
                }
            }
            else
            {
                // Non-NPC creatures show name and level. The text turns red when the fight role's
                // level is below the creature's level and green otherwise.
                IcRoleInfo _oMonster = CGameWorld.GetRoleManager().FindCreatureTP(m_pItem.m_oDiaoluoId[index]);

                if (_oMonster == null)
                {/// 关联的怪物已经找不到了
                    m_oDiaoluoBtn[index].SetActive(false);
                    continue;
                }
                
                string tmpstr = _oMonster.GetName();
                int m_Needlevel = _oMonster.GetAttr(22);
                ERoleType _type = _oMonster.GetPlayerType();
                if (_type == ERoleType.EROLE_NPC)
                {
                    nameAttr.text = string.Format("{0} ", tmpstr);
                }
                else
                {
                    nameAttr.text = string.Format(Language.Get("Tips_ItemDrop_6"), tmpstr, m_Needlevel); 
                }

                int m_Myself = CGameWorld.FightRole().GetAttr(22);

                if (m_Myself < m_Needlevel)
                {
                    m_oDiaoluoBtn[index].GetComponent<UILabel>().color = Color.red; 
                }
                else
                {
                    m_oDiaoluoBtn[index].GetComponent<UILabel>().color = Color.green; 
                }

            }

		}

        // The grid is enabled after all buttons have been shown or hidden.
        UIGrid grid = m_Grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
        }
    }

    void Update()
    {

    }
}
