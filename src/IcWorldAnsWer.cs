/*
 * Runs the world quiz window: it shows the current question and its answer options, counts down
 * the remaining time, sends the player's single chosen answer and later shows the result. The
 * question lives in the item manager's m_NowShijieTimu and is read again wherever it is needed;
 * when it is null, the window is removed instead of refreshed. Awake registers the component with
 * the UI manager so other code can reach it through WorldAnswerManage to call SetTimu,
 * TimeDaojishi and SetResult. A start panel holds the question and options, an end panel holds the
 * result, and ShowWhichpanel switches between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcWorldAnsWer : MonoBehaviour
{

	[SerializeField]
	private UILabel m_TimuLab;
	[SerializeField]
	private UILabel m_daojishi;

	[SerializeField]
    private GameObject m_Close;

    [SerializeField]
    private CworldAnswerItem m_Model;

    [SerializeField]
    private UIGrid m_grid;

    private int m_iAnswerTime = 0;

    [SerializeField]
    private GameObject m_Start;
    [SerializeField]
    private GameObject m_End;
    [SerializeField]
    private GameObject m_Pos;
    [SerializeField]
    private UILabel m_ResultLab;
    [SerializeField]
    private UILabel m_NextTimeLab;

    [SerializeField]
    private UITexture m_bg;
    private bool m_bloadingBgUpdate = false;



    /// <summary>
    /// Option colours: common for untouched options, HaveChoosed (cyan) for the selected one, which
    /// is also used on the result copy.
    /// </summary>
    public static Color common = new Color(0.80784315f, 0.6901961f, 0.5372549f);
    public static Color HaveChoosed = new Color(0f, 1f, 1f); 


    /// <summary>
    /// A separate item under m_Pos that shows the chosen answer on the result panel; it is created
    /// once, on the first SetResult.
    /// </summary>
    private CworldAnswerItem m_AnswerItem; 
    /// <summary>
    /// Pool of option items under m_grid, grown as needed and reused for every question; surplus
    /// items are hidden, not destroyed.
    /// </summary>
    private List<CworldAnswerItem> m_WorldAnswerList = new List<CworldAnswerItem>();
    private bool bCanClick = true;
    /// <summary>
    /// -1 means no answer has been chosen for the current question; SetAllAnswers resets it.
    /// </summary>
    private int m_iChooseIndex = -1;

    /// <summary>
    /// Maps an option index to the letter sent to the server and posted to chat: 0 is A, 3 is D.
    /// </summary>
    private string[] allDanAn = new string[] {"A", "B", "C", "D" };

	void Awake ()
	{
        IcCommonUIManager.Instance.WorldAnswerManage = this;
	}

    // Use this for initialization
    void Start () 
	{
        UIEventListener.Get(m_Close).onClick += CloseClick;
        SetPic();

        SetTimu();

        m_Start.transform.FindChild("infos/tips").GetComponent<UILabel>().text = Language.Get("Tips_WorldAnswer");
	}

    void SetPic()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(@"uipic/Others/bg_020", m_bg);

    }

    void OnDestroy()
    {
        if (m_bg != null)
        {

            // The texture is unloaded only when GetTmpPic returned false; in both cases the
            // reference is cleared.
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_bg.mainTexture);
            }

            m_bg.mainTexture = null;
            m_bg = null;
        }

        m_WorldAnswerList = null;
    }

	void CloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

       
       // With no active question, the window is deleted and the city button refreshed. While a
       // question is running, closing only hides the window so ShowGaObj(true) can bring it back.
       if(CGameWorld.GetItemManager().m_NowShijieTimu == null)
       {
            IcCommonUIManager.Instance.DeleteWindow("WorldAnswerPlane", false);
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.UpdateShijieAnsWerButton();
            }
                
       }
       else
       {
            ShowGaObj(false);
       }
    }

    public void ClearInfo()
    {
        if (CGameWorld.GetItemManager().m_NowShijieTimu == null)
        {
            IcCommonUIManager.Instance.DeleteWindow("WorldAnswerPlane", false);
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.UpdateShijieAnsWerButton();
            }
        }
    }

    public void ShowGaObj(bool bshow)
    {
        gameObject.SetActive(bshow);
    }

    public void TimeDaojishi()
    {
        // Each call counts down one step. Example: from 1 it shows 0, and the next call goes to
        // -1, runs ClearInfo (which closes the window only if the question is gone) and is set
        // back to 0.
        m_iAnswerTime--;
        if(m_iAnswerTime < 0)
        {
            ClearInfo();
            m_iAnswerTime = 0;
        }

        SetAnswerTime();
    }
    public void SetTimu()
    {
        ShowWhichpanel(true);
        stShijieTiMu tmpInfo = CGameWorld.GetItemManager().m_NowShijieTimu;
        if(tmpInfo == null)
        {
            return;
        }
        // m_iOverTime is divided by 1000 with integer division, so 15500 gives 15.
        m_iAnswerTime = tmpInfo.m_iOverTime / 1000;
        m_TimuLab.text = tmpInfo.m_iTimuStr;
        // bCanClick is set here and checked when an answer is tapped.
        bCanClick = true;
        SetAllAnswers();
    }

    private void SetAnswerTime()
    {
        m_daojishi.text = string.Format(Language.Get("WorldAnswer_Time"), m_iAnswerTime);
        m_NextTimeLab.text = string.Format(Language.Get("WorldAnswer_NextQues"), m_iAnswerTime);
    }

    private void SetAllAnswers()
    {
        stShijieTiMu tmpInfo = CGameWorld.GetItemManager().m_NowShijieTimu;
        if(tmpInfo == null)
        {
            return;
        }
        m_iChooseIndex = -1;
        for (int i = 0; i < tmpInfo.m_AnswerStr.Count; i++ )
        {
            // A new item is cloned from m_Model only when the pool is shorter than the option
            // list. Its callback is attached once, at creation, so reused items are not registered
            // again.
            if(i >= m_WorldAnswerList.Count || m_WorldAnswerList.Count == 0 )
            {
                GameObject AnswerGo = CUtil.AddChild(m_grid.gameObject, m_Model.gameObject);
                if(AnswerGo != null)
                {
                    CworldAnswerItem AnswerItem = AnswerGo.GetComponent<CworldAnswerItem>();

                    if(AnswerItem != null)
                    {
                        m_WorldAnswerList.Add(AnswerItem);
						m_WorldAnswerList[i].AddWorldGouCallBack(Worldcallback);
                    }
                }
            }

            // Every reused item is reset to the plain colour with no tick, clearing the previous
            // question's selection.
            m_WorldAnswerList[i].gameObject.SetActive(true);
            m_WorldAnswerList[i].SetItemInfo(tmpInfo.m_AnswerStr[i], i);
            m_WorldAnswerList[i].SetColor(common);
            m_WorldAnswerList[i].ShowGouOrNot(false);
        }

        /// 有些不可用，则隐藏之
        if(m_WorldAnswerList.Count > tmpInfo.m_AnswerStr.Count)
        {
            for(int i = tmpInfo.m_AnswerStr.Count; i < m_WorldAnswerList.Count; i ++)
            {
                m_WorldAnswerList[i].gameObject.SetActive(false);
            }
        }
        m_grid.enabled = true;
    }

    private void Worldcallback(CworldAnswerItem item)
    {
        if(item == null || !bCanClick)
        {
            return;
        }
        item.SetColor(HaveChoosed);
        item.ShowGouOrNot(true);
        m_iChooseIndex = item.m_iIndex;
        bCanClick = false;

        // Sends on the first tap; later taps during the same question are ignored.
        SentToServer();
    }
    
    private void SentToServer()
    {
        stShijieTiMu tmpInfo = CGameWorld.GetItemManager().m_NowShijieTimu;
        if (tmpInfo == null)
        {
            return;
        }

        CNet tmpNet = CGameWorld.GetApp().LoginNet;
        if (tmpNet != null)
        {
            CG_CmdPacket tmpPacket = tmpNet.BeginWrite();
            if (tmpPacket != null)
            {
                // Packet layout: command short, sub-command byte, question id, then the answer
                // letter, which is empty when no valid index was chosen.
                tmpPacket.WriteShort((short)ServMsg.SHIJIE_TIMU);
                tmpPacket.WriteByte((sbyte)ServMsg.SHIJIE_TIMU_USER_ANSWER);
                tmpPacket.WriteInt(tmpInfo.m_TimuId);
				tmpPacket.WriteString(GetDaAn());
                tmpNet.Send(tmpPacket);
            }
        }

        // The same letter is passed through the chat filter and posted to chat under the main
        // role's name.
        string strChat = CForbidChat.SetCheckForbidChat(GetDaAn());
		CGameWorld.GetGameHandler().CheckChat(0, strChat, CGameWorld.MainRole().GetName(), true);
    }
	
	private string GetDaAn()
	{
		// Index 2 returns "C"; -1, or 4 and above, return an empty string.
		if( m_iChooseIndex >= allDanAn.Length || m_iChooseIndex < 0)
		{
			return string.Empty;
		}
		
		return allDanAn[m_iChooseIndex];
	}

    private void ShowWhichpanel(bool bshow)
    {
        m_Start.SetActive(bshow);
        m_End.SetActive(!bshow);
    }
	
    public void SetResult(int iresult)
    {
        ShowWhichpanel(false);

        /// 添加正确答案
        if(m_AnswerItem == null)
        {
            GameObject AnswerItemGo = CUtil.AddChild(m_Pos, m_Model.gameObject);
            if(AnswerItemGo != null)
            {
                AnswerItemGo.SetActive(true);
                CworldAnswerItem AnswerItem = AnswerItemGo.GetComponent<CworldAnswerItem>();
                if(AnswerItem != null)
                {
                    m_AnswerItem = AnswerItem;
                }
            }
        }

        stShijieTiMu tmpInfo = CGameWorld.GetItemManager().m_NowShijieTimu;
        if(tmpInfo == null)
        {
            return;
        }
		
		// A stored index beyond the current option list returns here, before the answer copy and
		// the result text are updated.
		if(m_iChooseIndex >= tmpInfo.m_AnswerStr.Count)
		{
			return;
		}
		
		// With no answer chosen, the answer copy is hidden; otherwise it shows the chosen option
		// ticked in the selected colour.
		if(m_iChooseIndex < 0)
		{
			m_AnswerItem.gameObject.SetActive(false);
		}
		else
		{
			m_AnswerItem.gameObject.SetActive(true);
			m_AnswerItem.SetItemInfo(tmpInfo.m_AnswerStr[m_iChooseIndex], m_iChooseIndex);
			m_AnswerItem.ShowGouOrNot(true);
			m_AnswerItem.SetColor(HaveChoosed);
		}

        // Only a result of 0 is coloured green. The text key is built from the number, so a result
        // of 1 reads WorldAnswerResult_1.
        if(iresult == 0)
        {
            m_ResultLab.color = Color.green;
        }
        else
        {
            m_ResultLab.color = Color.red;
        }
        m_ResultLab.text = Language.Get("WorldAnswerResult_" + iresult);

    }
    // Update is called once per frame
    void Update ()
	{
	
	}
}
