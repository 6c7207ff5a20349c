/*
 * The mailbox panel. On Start it wires its buttons, registers itself with IcCommonUIManager and
 * asks the mail manager to query mail, with a wait whose end callback closes the window.
 * CloseWait, called from outside, ends the wait and builds the list from the gift-mail dictionary,
 * newest first. The list reuses pooled rows, and selecting a row stores its mail in m_pdate, moves
 * the highlight effect and fills the award slots. The button handlers then act on m_pdate, using
 * the bag-space count that ShowAward computed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;



public class IcMailPanelManage : MonoBehaviour
{
    /// <summary>
    /// Sizes the button array, the lazily filled slot array and the three award id/count pairs read
    /// in ShowAward.
    /// </summary>
    public const int MAX_BTN_NUM = 3;

	#region  wigets
    [SerializeField]
    IcMailItem m_modeItem;
    [SerializeField]
    UIGrid m_grid;
    [SerializeField]
    GameObject m_info;
    [SerializeField]
    GameObject m_NoMail;
    [SerializeField]
    UILabel m_NoMaillab;
    [SerializeField]
    GameObject m_effect;
    [SerializeField]
    UILabel m_MailNameLab;
    [SerializeField]
    UILabel m_MailInfoLab;
	[SerializeField]
    UIGrid m_AwardGrid;
    [SerializeField]
    GameObject m_closeButton;
    public stMailInfo m_pdate;
    

    /// <summary>
    /// Empty bag slots that the selected mail's awards need. ShowAward sets it and BtnClick checks
    /// it before claiming.
    /// </summary>
    int m_iNoLinNum = 0;
    IcRegulator m_unloadUnusedBossHP = null;
    [SerializeField]
    UILabel m_mailNum;

    /// <summary>
    /// Rows are pooled across refreshes. Extra rows are hidden rather than destroyed, and new ones
    /// are cloned only when the mail count grows.
    /// </summary>
    List<IcMailItem> m_oMailItemlist = new List<IcMailItem>();
    [SerializeField]
    GameObject[] m_oBtn = new GameObject[MAX_BTN_NUM];	//按键
	IcSlot[] m_oSlot = new IcSlot[MAX_BTN_NUM];
    #endregion

    // Use this for initialization
    void Start()
    {
        InitButtons();
        m_unloadUnusedBossHP = new IcRegulator(0.6f);
        BeginWait();
        IcCommonUIManager.Instance.MailPanelManage = this;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.MailPanelManage = null;
    }

    void BeginWait()
    {
        // The wait is started only when the query was sent. EndWait is the wait's callback and
        // closes the whole window.
        if (CGameWorld.GetMailDataManage().SendChaXunMail())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMail, EndWait   );
        }
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMail);
        ShowMailInfo();
    }

    public void EndWait()
    {
        TriggerCloseButton(null);
    }
    public void  ShowMailInfo()
    {
        IcMailDataManage pManage = CGameWorld.GetMailDataManage();
        //填充数据
        m_mailNum.text = string.Format(Language.Get("FormatMailNum"),pManage.GetLiPinCount());	//礼品邮件数量
        // Example: five pooled rows and three mails hide rows 3 and 4 and refill rows 0 to 2. With
        // no pooled rows and two mails, two clones are added.
        List<stMailInfo> DicList = GetListByDic(pManage.m_oLiPin);
        int shownum = DicList.Count;
        int ItemNum = m_oMailItemlist.Count;
        if (ItemNum > shownum)
        {
            for (int i = shownum; i < ItemNum; ++i)
            {
                m_oMailItemlist[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < shownum; i++)
        {
            int ManagerNum = m_oMailItemlist.Count;
            // Before any row is reused, a new clone is made whenever i has reached the current
            // pool size.
            if (i >= ManagerNum || ManagerNum == 0)
            {
                GameObject pGob = CUtil.AddChild(m_grid.gameObject, m_modeItem.gameObject);
                if (pGob != null)
                {
                    IcMailItem pMail = pGob.GetComponent<IcMailItem>();
                    if (pMail != null)
                    {
                        m_oMailItemlist.Add(pMail);
                        // Each clone is bound to its position i, so MailClick receives the row
                        // index along with the row object.
                        UIEventListener.Get(pGob, i).onClickIndex+= MailClick;
                    }

                }
            }
            // Skips an index whose clone could not be created, so DicList[i] never pairs with a
            // missing row.
            if (i >= m_oMailItemlist.Count)
            {
                continue;
            }
            if (m_oMailItemlist[i] != null)
            {
                m_oMailItemlist[i].UpdateInfo(DicList[i]);
            }
        }
        m_grid.enabled = true;
        // With no gift mail, the detail area and highlight are hidden and the city mail button is
        // switched off.
        if (DicList.Count <= 0)
        {
            m_info.SetActive(false);
            m_NoMail.gameObject.SetActive(true);
            m_NoMaillab.text = Language.Get("NoMailInfo");
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.MailBtnOff();
            }
            m_effect.SetActive(false);
        }
        else
        {
            m_info.SetActive(true);
            m_NoMail.gameObject.SetActive(false);
            m_effect.SetActive(true);
            //默认选择一个
            if (m_oMailItemlist.Count > 0)
            {
                // The list is sorted newest first, so the default selection is the newest mail.
                MailClick(m_oMailItemlist[0].gameObject,0);
            }
        }


    }
    void MailClick(GameObject go, int index)
    {
        if (go == null ||
            index < 0 ||
            index > m_oMailItemlist.Count)
        {
            return;
        }
        // Parents the highlight effect under the clicked row at its local origin, so the highlight
        // follows that row.
        m_effect.transform.parent = go.transform;
        m_effect.transform.localPosition = Vector3.zero;
        IcMailItem pTem = go.GetComponent<IcMailItem>();
        if (pTem == null)
        {
            return;
        }
  	    // Every later action (name, awards, claim) reads this mail.
  	    m_pdate = pTem.m_pInfo;
        
        ShowName();
        ShowAward();
     }
    /// <summary>
    /// 显示名字
    /// </summary>
    void ShowName()
    {
        m_MailNameLab.text = m_pdate.m_titel;
        m_MailInfoLab.text = m_pdate.m_szInfo;
    }
    void ShowAward()
    {
		// One slot prefab is cloned per award position, the first time that position is shown.
		GameObject pObj1 = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		int[] iItemId = new int[MAX_BTN_NUM];
		int[] iNum = new int[MAX_BTN_NUM];
		iItemId[0] = m_pdate.m_FirstiItemId;
		iItemId[1] = m_pdate.m_SeconditemId;
		iItemId[2] = m_pdate.m_ThriditemId;
		iNum[0] = m_pdate.m_FirstiItemNum;
		iNum[1] = m_pdate.m_SeconditemNum;
		iNum[2] = m_pdate.m_ThriditemNum;
        m_iNoLinNum = 0;
        bool bProp = false;
		for (int k = 0;k < MAX_BTN_NUM;k++)
		{
		    // Only award ids above 10000 add to the bag-space need. For example, ids {20001, 5, 0}
		    // add GetNeedNum for 20001 only and set bProp.
		    if(iItemId[k] >10000)
		    {
		       int iNeedNum = CGameWorld.GetItemManager().GetNeedNum(iItemId[k], iNum[k]);			
		       m_iNoLinNum += iNeedNum;
               bProp = true;
		    }
			if( null == m_oSlot[k] &&
				null == m_oSlot[k])
			{
				GameObject go = CUtil.AddChild(m_AwardGrid.gameObject,pObj1);
				m_oSlot[k] = go.GetComponent<IcSlot>();
			}
			if(null != m_oSlot[k])
			{
				// SetMailSlot's result decides visibility, so an empty award position hides its
				// slot.
				bool bRet = m_oSlot[k].SetMailSlot(iItemId[k],iNum[k]);
				m_oSlot[k].gameObject.SetActive(bRet);
                m_oSlot[k].SetNameLabelLockWidth(115, 2);
			}
		}
		m_AwardGrid.enabled = true;
        // The third button reads as a get action when any award needs bag space, and as delete
        // otherwise.
        if (bProp)
        {
            m_oBtn[2].GetComponent<UILabel>().text = Language.Get("TextBtn_Get");
        }
        else
        {
            m_oBtn[2].GetComponent<UILabel>().text = Language.Get("TextDelete");
        }
    }
	//按钮初始化
    void InitButtons()
    {
		for(int i=0;i<MAX_BTN_NUM;++i)
		{
			// The array position becomes the index that BtnClick casts to ButtonBty, so the button
			// order must match the enum values.
			UIEventListener.Get(m_oBtn[i],i).onClickIndex += BtnClick;
		}
        if(null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }		
    }
	//按钮响应函数
    void BtnClick(GameObject go,int index)
    {
	    ButtonBty Btype = (ButtonBty)index;
	    switch(Btype)
	    {
		case ButtonBty.GetMail:
		   if (m_pdate != null)
           {
               IcLog.Log(m_iNoLinNum);
               // Example: the awards need 2 slots and only 1 is empty, so the full-bag message
               // shows and nothing is claimed.
               if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < m_iNoLinNum)
               {
                   Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                   return;  
                }
               CGameWorld.GetMailDataManage().ClickOneMail(m_pdate.m_iId);
	        }
		   break;
		 case ButtonBty.OneJianGet:
               // The claim-all request is sent only while some mail is selected.
               if (m_pdate == null)
               {
                   return;
               }
               CGameWorld.GetMailDataManage().GetAllMail();
               break;
		 case ButtonBty.DeleteMail:
			break;
	    }
		
    }
	
    // Update is called once per frame
    void Update()
    {
        if (m_unloadUnusedBossHP != null && m_unloadUnusedBossHP.IsReady())
        {

        }
    }

    void TriggerCloseButton(GameObject go)
    {
		IcCommonUIManager.Instance.DeleteWindow("mailpanel", true);
    }

    /// <summary>
    /// Switches the button's child sprite between two icon names by bShow.
    /// </summary>
    void SetButtonShow(GameObject go, bool bShow)
    {
        if (null != go)
        {
            UISprite pSprite = go.GetComponentInChildren<UISprite>();
            if (null != pSprite)
            {
                pSprite.spriteName = (bShow) ? "icon_003" : "icon_002";
            }
        }
    }
    /// <summary>
    /// Copies the dictionary values into a list, since dictionary order is not the display order,
    /// and sorts them newest first.
    /// </summary>
    List<stMailInfo> GetListByDic(Dictionary<int, stMailInfo> dic)
    {
        List<stMailInfo> allMailList = new List<stMailInfo>();
        foreach (stMailInfo iter in dic.Values)
        {
            allMailList.Add(iter);
        }
        if (allMailList.Count > 0)
        {
            allMailList.Sort(SortByTime);
        }
        return allMailList;
    }
    int SortByTime(stMailInfo a,stMailInfo b)
    {
        // b is compared to a, so larger times come first. Times 100 and 200 sort as 200, 100.
        return b.m_iTime.CompareTo(a.m_iTime);
    }
	
}
