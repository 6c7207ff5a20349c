/*
 * Runs the guild management panel: the auto-accept toggles for recruits, the guild declaration
 * editor, disbanding and the list of join requests. InitStartInfo fills the declaration label, the
 * checkbox visibility and the toggle states from the guild data manager. Button handlers send
 * requests to that manager, and outside code calls UpdateRequestList,
 * UpdateRequestFormAllowOrRefuse and UpdateXuanYan to show the results. Buttons and toggles are
 * identified by their array index.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcGuildGuanLiUI : MonoBehaviour
{
    private enum Button_Type
    {
        BT_Modify = 0,
        BT_JieSan,     
        BT_Close,
        BT_ModifyXySure,
        BT_ModifyXyCancle,
        BT_ColliderClose,//碰撞区域外
        BT_Max
    };
    const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max;

	/// <summary>
	/// Two toggles: slot 0 is on when auto-add is off, and slot 1 is on when it is on.
	/// </summary>
	const int MAX_TOGGLE_NUM = 2;
    //会长
	[SerializeField]
	private GameObject joinCheckBox;		//自动审核复选框
    //公会宣言
    [SerializeField]
    private GameObject m_xuanYanPanel;
    [SerializeField]
    private UIInput m_input;
    [SerializeField]
    private UILabel m_guildXuanYan;         //公会宣言
    /// <summary>
    /// Rows built by UpdateRequestList, in the same order as m_requestList. A slot becomes null
    /// once its request has been handled.
    /// </summary>
    private IcGuildGuanLiItemUI[] m_guanliItemUIs;
	//申请栏
	[SerializeField]
	private GameObject m_requestListParent;
	[SerializeField]
	private GameObject m_requestPrefab;
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
	[SerializeField]
	private UIToggle[] m_alltoggles = new UIToggle[MAX_TOGGLE_NUM];
    private List<stGuildRequestData> m_requestList = new List<stGuildRequestData>();

    public IcGuildGuanLiUI()
    {

    }

    private void Start()
    {
        InitButtons();

    }
    //外部初始化 数据
    public void InitStartInfo()
    {
        SetXuanYan();
        memberShuxing();
		UpdateAutoAdd ();
    }


    //成员属性
    private void memberShuxing()
    {
        int iP = CGameWorld.MainRole().m_iGuildZhiWei;
        // The checkbox is shown only when the player's guild position has the Guild_Zhaoshou
        // power.
        bool bZhaoshou = CGameWorld.GetGuildDataManage().BcanUsePower(iP,EGuildPower.Guild_Zhaoshou);
        if (bZhaoshou == true)//成员不能看
        {
			joinCheckBox.SetActive(true);
        }
        else
        {
			joinCheckBox.SetActive(false);
        }

    }

    private void OnInitXuanYanDefalut()
    {
        m_input.value = string.Empty;
        m_input.defaultText = Language.Get("Text_XuanYanNoOver64Size");
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
		for (int i = 0; i < MAX_TOGGLE_NUM;i ++ )
		{
			// Each toggle's array index is passed to ToggleButton. Unlike the buttons, the toggles
			// are not null-checked here, so both slots must be set.
			UIEventListener.Get(m_alltoggles[i].gameObject,i).onClickIndex += ToggleButton;
		}
		
    }

    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
    }
	public void UpdateAutoAdd()
	{
		// Reads the auto-add bit from the config attribute of the cached guild data.
		if (CGameWorld.GetGuildDataManage().GetMyGuildData().IsGuildAttr(IcGuildDataManage.GUILD_ATTR_CONFIG, stMyGuildData.GUILD_VALUE_CONFIG_AUTOADD) )
		{
			m_alltoggles[0].value = false;
			m_alltoggles[1].value = true;
		}
		else
		{
			m_alltoggles[0].value = true;
			m_alltoggles[1].value = false;
		}
	
	}
	private void ToggleButton(GameObject pGo, int index)
	{
		if ((null == pGo) || (index < 0))
		{
			return;
		}
		
		UIToggle pToggle = pGo.GetComponent<UIToggle>();
		if (null == pToggle)
		{
			return;
		}
		int iIndex = index;
		// The toggle index goes to the guild data manager unchanged, with the same 0/1 meaning
		// that UpdateAutoAdd uses.
		CGameWorld.GetGuildDataManage().JoinGuildInfo(iIndex);
		
	}
    private void TriggerButton(GameObject go, int index)
    {
        Button_Type eType = (Button_Type)index;
        switch (eType)
        {
            //修改公告
            case Button_Type.BT_Modify:
                if (m_xuanYanPanel != null)
                {
                    m_xuanYanPanel.SetActive(true);
                    if (m_input != null)
                    {
                        // Opening the editor always resets the input to empty and shows the length
                        // hint.
                        OnInitXuanYanDefalut();
                    }
                }
                break;
            //解散公会
            case Button_Type.BT_JieSan:
                CGameWorld.GetGuildDataManage().TuiChuGuild();
                break;
            case Button_Type.BT_ModifyXySure:
                // Sure only sends the new text. Updating the label and the cached data and closing
                // the editor happen later, in UpdateXuanYan.
                if (m_input != null && CheckInputEffective(m_input.value))
                {
                    CGameWorld.GetGuildDataManage().LookModifyXuanYan(m_input.value);
                }
                break;
            case Button_Type.BT_ModifyXyCancle:
            // Cancel and a click outside the collider both just close the editor without sending
            // anything.
            case Button_Type.BT_ColliderClose:
                if (m_xuanYanPanel != null)
                {
                    m_xuanYanPanel.SetActive(false);
                }
                break;
            // BT_Close and any unknown index hide the whole panel and clear the hall mask.
            case Button_Type.BT_Close:

            default:
                gameObject.SetActive(false);
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.SetDatingZeZhao(false);
                }
                break;
        }
    }

    //公告
    private string GuildXuanYan
    {
        set
        {
            if (m_guildXuanYan != null)
            {
                m_guildXuanYan.text = value;
            }
        }
    }

    //setInfo    设置宣言
    private void SetXuanYan()
    {
        stMyGuildData pData = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (pData != null)
        {
            GuildXuanYan = pData.m_iDesc;
        }
        // An empty or missing declaration is replaced by a prompt text.
        if (pData == null || string.IsNullOrEmpty(pData.m_iDesc))
        {
            GuildXuanYan = Language.Get("PleaseEnterTheContent");
        }
    }

    //输入框  有效性判定
    private bool CheckInputEffective(string str)
    {
        // The checks run in order: power, empty text, length, sensitive words, illegal characters.
        // The first one that fails pushes its message and returns false.
        if (!CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei, EGuildPower.Guild_Gonggao))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildGongGaoModifyOnlyHuiZhang"));
            return false;
        }
        if (string.IsNullOrEmpty(str))
        {
            IcMessageQueue.PushMessage(Language.Get("Text_InputNewXuanYan"));
            return false;
        }
        // Length is counted in UTF-16 characters, so 64 passes and 65 is rejected.
        if (str.Length > 64)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Text_NoMoreThanNum"), 64));
            return false;
        }
        //敏感词
        if (!CForbidName.CheckNameOk(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildNameOrXuanyanContainChat"));
            return false;
        }
        //非法字符
        if (!CForbidName.CheckForbidName(str))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildXuanyanContailIllegalChar"));
            return false;
        }
        return true;
    }
	public void UpdateRequestList()
	{
		if (m_requestListParent == null || m_requestPrefab == null)
		{
			return;
		}
		m_requestList = CGameWorld.GetGuildDataManage().GetGuildRequestList();
        // The row array is rebuilt from the current request list; rows from an earlier call are
        // destroyed first.
        if (m_guanliItemUIs != null)
        {
            for (int i = 0; i < m_guanliItemUIs.Length; i++)
            {
                if (m_guanliItemUIs[i] != null)
                {
                    CUtil.Destroy(m_guanliItemUIs[i].gameObject);
                }
            }
        }
        // Rows whose prefab lacks the component leave null slots, which
        // UpdateRequestFormAllowOrRefuse counts as already gone.
        m_guanliItemUIs = new IcGuildGuanLiItemUI[m_requestList.Count];
        for (int i = 0; i < m_requestList.Count; i++)
        {
            GameObject go = CUtil.AddChild(m_requestListParent, m_requestPrefab);
            IcGuildGuanLiItemUI item = go.GetComponent<IcGuildGuanLiItemUI>();
            if (item != null)
            {
                m_guanliItemUIs[i] = item;
                item.SetInfo(m_requestList[i]);
            }
        }
        if (m_grid != null)
        {
            m_grid.enabled = true;
        }
	}
    /// <summary>
    /// Reads m_guanliItemUIs without a null check, so UpdateRequestList must have run first.
    /// </summary>
    public void UpdateRequestFormAllowOrRefuse(int iDataId)
    {
        // Counts rows still present: null slots and the matched row are subtracted. Reaching 0
        // clears the pending-request flag. The matched row's slot is cleared so it counts as null
        // at once.
        int iTempCount = m_guanliItemUIs.Length;
        // Example: with three slots, one already null and one matching iDataId, the count ends at
        // 1, so the pending-request flag stays set.
        for (int i = 0; i < m_guanliItemUIs.Length; i++)
        {
            if (m_guanliItemUIs[i] == null)
            {
                iTempCount--;
            }
            else if (m_guanliItemUIs[i].DataId == iDataId)
            {
                iTempCount--;
                CUtil.Destroy(m_guanliItemUIs[i].gameObject);
                m_guanliItemUIs[i] = null;
                continue;
            }

        }
        if (iTempCount == 0)
        {
            CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = false;
        }
        if (m_grid != null)
        {
            m_grid.enabled = true;
        }
    }
	//更新修改公会宣言
	public void UpdateXuanYan()
	{
        // The label takes the text from the input, which is the text sent earlier by the Sure
        // button.
        if (m_input != null)
        {
            GuildXuanYan = m_input.value;
        }
		stMyGuildData pData = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if (pData != null)
        {
            // Storing the text in the cached guild data makes SetXuanYan show it the next time the
            // panel is filled.
            pData.m_iDesc = m_input.value;
        }
        if (m_xuanYanPanel != null)
        {
            m_xuanYanPanel.SetActive(false);
        }
	    
	}
}
