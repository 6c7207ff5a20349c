/*
 * Drives the auto-fight settings panel: a row of toggles indexed by EAutoItemButton, whose states
 * are read from and written to IcSystemConfig by index, except EGaoJi, which mirrors the main
 * role's m_bAutoFightGaoJi flag. Start restores the toggles, fills the texts and wires each
 * assigned toggle to TriggerAutoItemEvent with its own index, and OnDestroy removes those
 * handlers. A click applies a level gate and stores the choice. For EGaoJi it may instead start
 * auto fighting and request one-button decomposition with a quality bitmask built from the three
 * type toggles, then close the system panel and save preferences.
 */
using System;
using UnityEngine;

public class IcAiSetPotionUi : MonoBehaviour
{
    /// <summary>
    /// Each value is both the position in m_AutoItemBut and the key passed to
    /// IcSystemConfig.GiveItemGet/GiveItemSet, so reordering members changes which stored setting a
    /// toggle reads.
    /// </summary>
    public enum EAutoItemButton
    {
        EZiDong,			//自动
        EZhuangBei,
		EType0,
		EType1,	
		EType2,	
		EJingYing,		//精英
		EHongMin,		//红名
		EFuHuo,			//复活
        EFuJiang,
		EGaoJi,			//高级AI
		EDingDian,		//定点
		ENoWanJia,		//避免玩家
		max
	};
	/// <summary>
	/// Equals the number of EAutoItemButton members before max (twelve), so the toggle array covers
	/// every index the loops visit.
	/// </summary>
	public const int Auto_Item_Max = 12;
    public const int YijianFenjie_Type_Max = 3;
    /// <summary>
    /// Maps the three type toggles, by offset from EType0, to the quality whose bit each adds to
    /// the decomposition mask; its length must stay equal to YijianFenjie_Type_Max.
    /// </summary>
    EIsQuality[] quality = new EIsQuality[]
	{
        EIsQuality.EIS_Normal,		//	EIQ_White 白色
		EIsQuality.EIS_Magical,   //	EIQ_Blue 蓝色
        EIsQuality.EIS_Rare,		//	EIQ_Yellow		新黄色
	};

	[SerializeField]
	private UILabel m_InfoLabel;

	[SerializeField]
	private UILabel m_FuHuoLabel;

	[SerializeField]
	private UIToggle[] m_AutoItemBut = new UIToggle[Auto_Item_Max];

	void Start ()
	{
		InitPlayerPrefs();
		
		// The localized text stores line breaks as a backslash followed by n, so they are turned
		// into real newlines before display.
		m_InfoLabel.text = Language.Get("guaji_info").Replace("\\n", "\n");	
	
		// The revive count comes from the role's AI object when one exists; without it the label
		// shows 0.
		if (CGameWorld.MainRole().GetAiNew() != null)
		{
			m_FuHuoLabel.text = string.Format(Language.Get("guaiji_fuhuo").Replace("\\n", "\n"), CGameWorld.MainRole().GetAiNew().m_iRoleveCount);
		}
		else
		{
			m_FuHuoLabel.text = string.Format(Language.Get("guaiji_fuhuo").Replace("\\n", "\n"), 0);	
		}
				
		// The index given to UIEventListener.Get comes back as iIndex in the handler, so one
		// handler serves all toggles; unassigned slots are skipped.
		for (int i = 0; i < (int) EAutoItemButton.max; i++)
		{
			if (m_AutoItemBut[i] != null) 
			{
				UIEventListener.Get(m_AutoItemBut[i].gameObject, i).onClickIndex += TriggerAutoItemEvent;				
			}			
		}
		InitLanguage();
    }

    /// <summary>
    /// 初始化文字
    /// </summary>
    void InitLanguage()
    {
        // Toggles are indexed directly here, so each one listed must be assigned and have a child
        // named Label; EFuHuo gets no text here.
        m_AutoItemBut[(int) EAutoItemButton.EZiDong].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_3");
        m_AutoItemBut[(int)EAutoItemButton.EZhuangBei].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_4");
        m_AutoItemBut[(int)EAutoItemButton.EType0].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("SelectType_0");
        m_AutoItemBut[(int)EAutoItemButton.EType1].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("SelectType_1");
        m_AutoItemBut[(int)EAutoItemButton.EType2].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("SelectType_2");
        m_AutoItemBut[(int)EAutoItemButton.EJingYing].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_1");
        m_AutoItemBut[(int)EAutoItemButton.EHongMin].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_2");
        m_AutoItemBut[(int)EAutoItemButton.EFuJiang].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_5");
        m_AutoItemBut[(int)EAutoItemButton.EGaoJi].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_6");
        m_AutoItemBut[(int)EAutoItemButton.EDingDian].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_8");
        m_AutoItemBut[(int) EAutoItemButton.ENoWanJia].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_9");
        transform.FindChild("info/count/Label").GetComponent<UILabel>().text = Language.Get("Sys_Auto_7");
    }

	void OnDestroy()
	{
		for (int i = 0; i < (int) EAutoItemButton.max; i++)
		{
			if (m_AutoItemBut[i] != null) 
			{
				UIEventListener.Get(m_AutoItemBut[i].gameObject, i).onClickIndex -= TriggerAutoItemEvent;				
			}			
		}	
	}
	
	private void InitPlayerPrefs()
	{
		for (int i = 0; i < (int) EAutoItemButton.max; i++)
		{
            // EGaoJi is skipped because its state is not kept in IcSystemConfig; it is taken from
            // the main role below.
            if (m_AutoItemBut[i] != null && i != (int)EAutoItemButton.EGaoJi)
            {
				m_AutoItemBut[i].value = IcSystemConfig.GiveItemGet(i);
			}			
		}
		
		m_AutoItemBut[(int) EAutoItemButton.EGaoJi].value = CGameWorld.MainRole().m_bAutoFightGaoJi;
	}
	
	private void TriggerAutoItemEvent(GameObject go, int iIndex)
	{
		if (go == null)
		{
			return;
		}
		
		UIToggle uiToggle = go.GetComponent<UIToggle>();
		if (uiToggle != null)
		{
			// Indices 1 to 4 (EZhuangBei and the three type toggles) need level 25: below it a tip
			// is queued and the toggle is forced off before the value is stored, so the saved
			// setting is false.
			if (iIndex > 0 && iIndex < (int) EAutoItemButton.EJingYing && 
                CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 25)
			{	
				IcMessageQueue.PushMessage(string.Format(Language.Get("TipsLevelOpen"), 25));
				uiToggle.value = false;
			}
			
			if (iIndex != (int) EAutoItemButton.EGaoJi)
			{
				IcSystemConfig.GiveItemSet(iIndex, uiToggle.value);	
                // Turning equipment on also ticks and stores the first type toggle, which leaves
                // at least one quality selected.
                if (uiToggle.value && iIndex == (int)EAutoItemButton.EZhuangBei)
			    {
			        m_AutoItemBut[(int) EAutoItemButton.EType0].value = true;
			        IcSystemConfig.GiveItemSet((int) EAutoItemButton.EType0, true);	
			    }
			}
			else
			{
                // Enabling advanced mode starts auto fighting if the role is not already AI
                // controlled; switching it off does not stop auto fighting here.
                if (uiToggle.value && !CGameWorld.MainRole().IsControlledByAI())
                {
                    CGameWorld.MainRole().SetAutoFight(true);
                }
                
                CGameWorld.MainRole().m_bAutoFightGaoJi = uiToggle.value;
                //一件分解
                if (CGameWorld.MainRole().m_bAutoFightGaoJi && m_AutoItemBut[(int)EAutoItemButton.EZhuangBei].value)
                {
                    //装备需要分解
                    int isItemType = -1;
                    // Each checked type toggle sets bit (int)quality[i]; for example EType0 and
                    // EType2 checked give (1 << (int)EIS_Normal) | (1 << (int)EIS_Rare). The first
                    // hit assigns instead of OR-ing, because -1 has every bit set.
                    for (int i = 0; i < YijianFenjie_Type_Max; i++)
                    {
                        if (m_AutoItemBut[i + (int)EAutoItemButton.EType0].value)
                        {
                            if (isItemType == -1)
                            {
                                isItemType = 1 << (int)quality[i];
                            }
                            else
                            {
                                isItemType |= 1 << (int)quality[i];
                            }
                        }
                       
                    }

                    // With no quality checked the method returns here, so on this path the panel
                    // stays open and SavePlayerPref is not called.
                    if (isItemType == -1)
                    {
                        //装备不分解
                        return;
                    }

                   
                    CGameWorld.GetItemManager().OneBtnFenJieItem(isItemType);
                }
				
				// Reached when advanced mode is off, when equipment is off, or after decomposition
				// is requested.
				IcCommonUIManager.Instance.DeleteWindow("systempanel", true);
				IcSystemConfig.SavePlayerPref();
			}	
		}
		
	}
}
