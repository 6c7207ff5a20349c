/*
 * Shows one growth-plan row. SetReward draws the level from iAwardId[0] and the cost from
 * iNeedConsumeVipMoney as one sprite per digit. SetState records a state from 0 to 3 that picks
 * the button text. A click blocks states 1, 2 and 3 with a message and otherwise sends a claim
 * request carrying the data's number field.
 */
using UnityEngine;

public class IcGrowthReward : MonoBehaviour
{
    [SerializeField]
    private UILabel m_lingQu;       //领取文本
    [SerializeField]
    private UISprite m_lingQusp;    //领取按钮
    [SerializeField]
    private UISprite[] m_lvlnum = new UISprite[3];      //等级数字
    [SerializeField]
    private UISprite[] m_fmbnum = new UISprite[4];      //需要翡翠币
    [SerializeField]
    private UIGrid[] m_grid = new UIGrid[2];            //格子
    /// <summary>
    /// Stored by SetReward; SendGetAward reads its number.
    /// </summary>
    private stConsumeAwardData m_data;   //数据
    /// <summary>
    /// Last state given to SetState; 0 allows a claim, and any value other than 1, 2 or 3 also lets
    /// a click send.
    /// </summary>
    private int m_num;

    void Awake()
    {
        UIEventListener.Get(m_lingQusp.gameObject, -1).onClickIndex += onClickButton;
    }
    /// <summary>
    /// 设置
    /// </summary>
    public void SetReward(stConsumeAwardData data)
    {
        m_data = data;
        // Rows with no positive cost hide themselves; the data is still stored but no digits are
        // drawn.
        if (data.iNeedConsumeVipMoney <= 0)
        {
            gameObject.SetActive(false);
            return;
        }
        string id = data.iAwardId[0].ToString();
        //关闭等级
        for (int i = 0; i < m_lvlnum.Length; i++)
        {
            m_lvlnum[i].gameObject.SetActive(false);
        }
        // Example: level 45 turns on the first two sprites named "4" and "5"; with three sprites,
        // the level must have at most three digits.
        char[] temp = id.ToCharArray();
        for (int i = 0; i < temp.Length; i++)
        {
            m_lvlnum[i].gameObject.SetActive(true);
            m_lvlnum[i].spriteName = temp[i].ToString();
        }
        //关闭翡翠币
        id = data.iNeedConsumeVipMoney.ToString();
        for (int i = 0; i < m_fmbnum.Length; i++)
        {
            m_fmbnum[i].gameObject.SetActive(false);
        }
        temp = id.ToCharArray();
        for (int i = 0; i < temp.Length; i++)
        {
            m_fmbnum[i].gameObject.SetActive(true);
            // Cost digit sprites are named like "8-8"; a cost such as 1280 fills all four, so the
            // cost must fit in four digits.
            m_fmbnum[i].spriteName = string.Format("{0}-{1}", temp[i], temp[i]);
        }
        for (int i = 0; i < m_grid.Length; i++)
        {
            m_grid[i].enabled = true;
        }
        m_lingQu.text = Language.Get("IcWelfare_7");
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    public void SetState(int num)
    {
        m_num = num;
        // States 1 and 3 show the same text but give different messages on click.
        if (num == 0)
        {
            m_lingQu.text = Language.Get("IcWelfare_7");
        }
        //玩家等级不够
        else if (num == 1)
        {
            m_lingQu.text = Language.Get("IcWelfare_12");
        }
        //已领取
        else if (num == 2)
        {
            m_lingQu.text = Language.Get("IcWelfare_8");
        }
        //没有购买
        else if (num == 3)
        {
            m_lingQu.text = Language.Get("IcWelfare_12");
        }
    }

    void onClickButton(GameObject go, int iIndex)
    {
        if (m_num==1)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_lvNotENough"));
            return;
        }
        else if (m_num==2)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_23"));
            return;
        }
        else if(m_num == 3)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_NeedBuyFirst"));
            return;
        }
        SendGetAward();
    }
    void SendGetAward()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pkt = pNet.BeginWrite();
            if (pkt != null)
            {
                pkt.WriteShort((short)CMD_MODULE.CMD_MDL_GROWTH_PLANNING);
                pkt.WriteByte((sbyte)GROWTH_PLANNING_PROTOCAL.GROWTH_AWARD);
                // The claim id goes out as a single byte.
                pkt.WriteByte((byte)m_data.number);//领取的ID
            }
            if (pNet.Send(pkt) == true)
            {
                // The wait state starts only when Send reports success.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGrowthPlanAward, null);
            }
        }
    }
}
