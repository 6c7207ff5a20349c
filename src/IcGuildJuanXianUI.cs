/*
 * Drives the guild donation panel, where four sliders choose how much to donate: one for money and
 * one for each of three backpack resources. Each slider change runs DragEnd, which reads what the
 * player holds, turns the slider fraction into an amount, shows that amount and the contribution
 * it earns, and stores it in m_iUseNum. A donate button click checks that stored amount and sends
 * it to the guild data manager. It also remembers the slot index, so Refresh can zero that slider
 * 0.2 seconds later and recompute its labels. Awake sets Instance so other code can reach the live
 * panel.
 */
using UnityEngine;
using System.Collections;
public class IcGuildJuanXianUI : MonoBehaviour {

    private const int MAX_BUTTON_NUM = 4;
    private const int MUTOU_RATE = 3;
    private const int SHITOU_RATE = 5;
    private const int SHUIJING_RATE = 10;

    /// <summary>
    /// Index of the last donated slot. TriggerButtons writes it and Refresh's delayed reset reads
    /// it.
    /// </summary>
    public int m_IchooseIndex = 0;
    public static IcGuildJuanXianUI Instance;

    /// <summary>
    /// The values index the slider, label and button arrays and m_iUseNum. Slot 0 is money; slots 1
    /// to 3 are resource types looked up in m_iGuildResTypeId.
    /// </summary>
    private enum ButtonType : int
    {
        BT_JuanXianMoney = 0,
        BT_JuanXianMuCai,
        BT_JuanXianShiCai,
        BT_JuanXianShuiJin,
        BT_Max
    }

    /// <summary>
    /// Last amount DragEnd chose for each slot. TriggerButtons sends this value, so a slot that was
    /// never dragged holds 0 and is rejected.
    /// </summary>
    int[] m_iUseNum = new int[(int)ButtonType.BT_Max];      //使用数物数量

    [SerializeField]
    private UILabel m_guildLvl;                         //等级

    [SerializeField]
    private UILabel m_guildRate;                        //进度

    [SerializeField]
    private UILabel m_gongxianValue;

    [SerializeField]
    private UISlider[] m_oSlis = new UISlider[(int)ButtonType.BT_Max];

    [SerializeField]
    private UILabel[] m_oUseLabs = new UILabel[(int)ButtonType.BT_Max];

    [SerializeField]
    private UILabel[] m_AddGongXianLabs = new UILabel[(int)ButtonType.BT_Max];

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)ButtonType.BT_Max];          //按钮们
    private int m_iIndex = -1;

    /// <summary>
    /// Each slider gets its own handler because the onChange delegate takes no arguments; each
    /// handler only forwards a fixed index to DragEnd.
    /// </summary>
    void Awake()
    {
        if (m_oSlis[0] != null)
        {
            EventDelegate.Add(m_oSlis[0].onChange, SliOneEnd);
        }

        if (m_oSlis[1] != null)
        {
            EventDelegate.Add(m_oSlis[1].onChange, SliTwoEnd);
        }

        if (m_oSlis[2] != null)
        {
            EventDelegate.Add(m_oSlis[2].onChange, SliThirdEnd);
        }

        if (m_oSlis[3] != null)
        {
            EventDelegate.Add(m_oSlis[3].onChange, SliForthEnd);
        }
        Instance = this;
    }

    void SliOneEnd()
    {
        DragEnd(0);
    }

    void SliTwoEnd()
    {
        DragEnd(1);
    }

    void SliThirdEnd()
    {
        DragEnd(2);
    }

    void SliForthEnd()
    {
        DragEnd(3);
    }

    //刷新数值
    public void Refresh()
    {
        StartCoroutine(DelaySomeTimes());        //延迟
    }

    private IEnumerator DelaySomeTimes()
    {
        // After 0.2 seconds, the chosen slider is set to 0 and DragEnd recomputes its labels and
        // m_iUseNum from current holdings.
        yield return new WaitForSeconds(0.2f);

        m_oSlis[m_IchooseIndex].value = 0.0f;
        DragEnd(m_IchooseIndex);
    }

    //进度条拖动
    void DragEnd(int index)
    {
        if (index < 0 || index > (int)ButtonType.BT_Max)
        {
            return;
        }

        CIsContainer bp = CGameWorld.MainRole().GetBackPack();
        if (bp == null)
        {
            return;
        }

        // Money comes from the role's saved money attribute. The other slots count the backpack
        // items of the type stored for that index.
        int totalNum = -1;

        if (index == (int)ButtonType.BT_JuanXianMoney)
        {
            totalNum = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
        }
        else
        {
            totalNum = bp.Count(CGameWorld.GetGuildDataManage().m_iGuildResTypeId[index]);
        }

        // The collider is re-enabled on every call, so a slot that was disabled earlier becomes
        // draggable again once the player holds something.
        m_oSlis[index].GetComponent<Collider>().enabled = true;
        // The cast truncates toward zero. Example: slider 0.5 with 250000 money gives 125000,
        // worth 125000 / 10000 = 12 contribution; slider 0.5 with 7 of slot 1's resource gives 3,
        // worth 3 * 3 = 9.
        int iUseNum = (int)(m_oSlis[index].value * totalNum);
        int AddGongXian = 0;

        ButtonType bt = (ButtonType)index;
        switch (bt )
        {
            case ButtonType.BT_JuanXianMoney:
                AddGongXian = iUseNum / 10000;
                break;
            case ButtonType.BT_JuanXianMuCai:
                AddGongXian = iUseNum * 3;
                break;
            case ButtonType.BT_JuanXianShiCai:
                AddGongXian = iUseNum * 5;
                break;
            case ButtonType.BT_JuanXianShuiJin:
                AddGongXian = iUseNum * 10;
                break;
        }

        m_oUseLabs[index].text = string.Format("{0}/{1}", iUseNum, totalNum);
        m_AddGongXianLabs[index].text = string.Format("{0}+{1}", Language.Get("GongXian"), AddGongXian);
        m_iUseNum[index] = iUseNum;

        // With nothing held, the slider is forced to 0 and made unclickable, after the labels and
        // m_iUseNum have already been written for this amount.
        if (totalNum <= 0)
        {
            m_oSlis[index].value = 0.0f;
            m_oSlis[index].GetComponent<Collider>().enabled = false;//不可点
            return;
        }
    }

    #region 脚本工具生成的代码
    // Use this for initialization
    void Start()
    {
        InitButtons();
    }

    #region 按钮初始化前置处理
    private void InitButtons()
    {
        for (int i = 0; i < (int)ButtonType.BT_Max; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The index i is registered with the listener so TriggerButtons knows which slot
                // was clicked. OnDestroy removes the handler using the same index.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }
    }



    private void OnDestroy()
    {
        for (int i = 0; i < (int)ButtonType.BT_Max; i++)                       //事件注销
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
            }
        }
    }

    #endregion

    private void TriggerButtons(GameObject go, int iIndex)
    {
        if (go == null || iIndex < 0 || iIndex > (int)ButtonType.BT_Max)
        {
            return;
        }

        // The checks run in order: first that there is any amount at all, then that money is above
        // 10000. An amount of exactly 10000 is still refused.
        if (m_iUseNum[iIndex] <= 0)
        {
            IcMessageQueue.PushMessage(Language.Get("DonationAmountCannotBeZero"));
            return;
        }

        if (iIndex == 0 && m_iUseNum[0] <= 10000)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("TheMoneyDonatedCannotBeLessThan"), "1W"));
            return;
        }
 
        m_IchooseIndex = iIndex; //记录下当前操作的index

        // The resource type sent is the slot index plus 3, so money goes as 3 and slot 3 goes as
        // 6.
        CGameWorld.GetGuildDataManage().AddGuildRes(iIndex + 3, m_iUseNum[iIndex]);

    }

    private void TriggerJuanXian()
    {
        int iMaxTouziTimes = 3;
        if (m_iIndex < 0 || m_iIndex >= iMaxTouziTimes)
        {
            return;
        }

        int m_DonateTimes = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_OPERATE, 4);
        if (m_DonateTimes < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_35"));
            return;
        }

        if (!CGameWorld.GetGuildDataManage().IsJuanXianMoneyEnough(m_iIndex))
        {
            return;
        }
    }

 
    #endregion
    #region 数据更新逻辑
    private string GuildLvl
    {
        set
        {
            if (m_guildLvl != null)
            {
                m_guildLvl.text = value;
            }
        }
    }

    private string GuildRate
    {
        set
        {
            if (m_guildRate != null)
            {
                m_guildRate.text = value;
            }
        }
    }

    private string GongXianValue
    {
        set
        {
            if (m_gongxianValue != null)
            {
                m_gongxianValue.text = value;
            }
        }
    }

    private void SetInfo()
    {
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data == null)
        {
            return;
        }
        // The level is the first entry of m_iJZInfo, and exp is read at the guild attribute index
        // constant.
        int iLvl = data.m_iJZInfo[0];
        GuildLvl = string.Format("Lv.{0}", iLvl);

        int iExp = data.m_iAttrs[IcGuildDataManage.GUILD_ATTR_EXP];
        int iTotalExp = 0;
        if (iTotalExp > 0)
        {
            GuildRate = string.Format("{0}/{1}", iExp, iTotalExp);
        }
        int iGongXian = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_GONGXIAN);
        // The "#,###" format groups thousands, so 1234567 becomes 1,234,567, while 0 formats as an
        // empty string.
        GongXianValue = iGongXian.ToString("#,###");

    }

    /// <summary>
    /// Makes the same label updates as SetInfo, but takes the level from the caller instead of
    /// reading it from the guild data.
    /// </summary>
    public void UpdateJuanXianInfo(int iLvl, int iExp)
    {
        GuildLvl = string.Format("Lv.{0}", iLvl);

        int iTotalExp = 0;
        if (iTotalExp > 0)
        {
            GuildRate = string.Format("{0}/{1}", iExp, iTotalExp);
        }
        int iGongXian = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_GONGXIAN);
        GongXianValue = iGongXian.ToString("#,###");

    }

    #endregion
}
