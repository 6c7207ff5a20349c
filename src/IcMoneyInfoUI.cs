/*
 * Shows the player's currency counts in labels and turns clicks on the add-currency buttons into
 * opening the charge window. Start binds each button to one shared handler, passing an index from
 * 0 to 4 that matches the ESys order, and then fills the labels. UpdateMoney can be called again
 * later and rewrites a label only when its value changed since the last call. OnDestroy removes
 * the same handler from each button. The gem button is gated by an activity UI flag, and, while
 * the map window is showing, by a 30-second timer and the SDK type.
 */
using UnityEngine;

public class IcMoneyInfoUI : MonoBehaviour
{
    [SerializeField]
    GameObject m_buttonAddGold;
    [SerializeField]
    GameObject m_buttonAddGem;
    [SerializeField]
    GameObject m_buttonAddTiLi;
    [SerializeField]
    GameObject m_buttonAddRongYu;
    [SerializeField]
    GameObject m_buttonAddZhanZun;

    float m_placementTime; // 每点击充值按钮,开始计时,在充值提示框停留时间只允许30秒

    [SerializeField]
    UILabel m_goldNum;
    [SerializeField]
    UILabel m_gemNum;
    [SerializeField]
    UILabel m_tiliNum;
    [SerializeField]
    UILabel m_rongyu;
    [SerializeField]
    UILabel m_ZhanXunNum;


    /// <summary>
    /// Cached last-shown values start at -1, so the first UpdateMoney call writes each label unless
    /// the value it reads is itself -1.
    /// </summary>
    int goldNum = -1;
    int gemNum = -1;
    int tiliNum = -1;
    int rongyu = -1;
    int zhanxun = -1;

    private const int MAX_BUTTON_NUM = 5;

    /// <summary>
    /// The values 0 to 4 equal the indexes given to UIEventListener.Get in InitButtons, and
    /// TriggerMainButton casts the index back to this enum, so reordering either side changes which
    /// button does what.
    /// </summary>
    private enum ESys
    {
        ESys_AddGold,
        ESys_AddGem,
        ESys_AddTiLi,
        ESys_AddRongYu,
        ESys_AddZhanXun,

        ESys_Max,
    }

    void Start()
    {
        InitButtons();
        UpdateMoney();
    }

    public void InitButtons()
    {
        if (null != m_buttonAddGold)
        {
            // The second argument is the index that onClickIndex hands back to TriggerMainButton
            // as iIndex.
            UIEventListener.Get(m_buttonAddGold, 0).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonAddGem)
        {
            UIEventListener.Get(m_buttonAddGem, 1).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonAddTiLi)
        {
            UIEventListener.Get(m_buttonAddTiLi, 2).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonAddRongYu)
        {
            UIEventListener.Get(m_buttonAddRongYu, 3).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonAddZhanZun)
        {
            UIEventListener.Get(m_buttonAddZhanZun, 4).onClickIndex += TriggerMainButton;
        }
    }

    public void OnDestroy()
    {
        if (null != m_buttonAddGold)
        {
            UIEventListener.Get(m_buttonAddGold).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddGem)
        {
            UIEventListener.Get(m_buttonAddGem).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddTiLi)
        {
            UIEventListener.Get(m_buttonAddTiLi).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddRongYu)
        {
            UIEventListener.Get(m_buttonAddRongYu).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddZhanZun)
        {
            UIEventListener.Get(m_buttonAddZhanZun).onClickIndex -= TriggerMainButton;
        }
    }

    /// <summary>
    /// 处理点击
    /// </summary>
    private void TriggerMainButton(GameObject go, int iIndex)
    {
        // Negative indexes are ignored, and indexes 2 to 4 reach the default case and do nothing.
        if (iIndex < 0)
        {
            return;
        }

        switch ((ESys)iIndex)
        {
            //金币
            case ESys.ESys_AddGold:
                IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_AddJinBi;
                break;

            //钻石
            case ESys.ESys_AddGem:
                #region 控件卡关
                // The recharge UI flag is read from IcOpActivityManager's static table; a missing
                // or zero entry shows a wait message and opens nothing.
                if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
                {
					IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                    return ;    // 控件卡关
                }
                #endregion
                if (CGameWorld.GetUIManager().IsWindowShow(IcCommonUIManager.Instance.GetMapType()))
                {
                    // m_placementTime starts at 0. A click at Time.time 10 gives a span of 10 and
                    // opens the panel directly. A click at 45 takes the else branch and stamps 45,
                    // so a second click at 60 (span 15) opens directly again.
                    float timeSpan = Time.time - m_placementTime;
                    // 缓冲充值提示框的时间
                    if (30f > timeSpan)
                    {
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                        IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
                    }
                    else
                    {
                        m_placementTime = Time.time;
                        // With the default SDK type the map window is hidden and the charge panel
                        // opens. Any other type only clears BClickShop, and this click opens
                        // nothing here.
                        if (CGameWorld.GetSDKManager().m_eSDKType == ESDKType.ESDK_def)
                        {
                            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                            IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
                        }
                        else
                        {
                            CGameWorld.GetUIDataManager().BClickShop = false;
                        }
                    }

                }
                else
                {
                    //累计充值入口
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
                }
                break;

            default:
                break;

        }
    }
    
    public void UpdateMoney()
    {
        IcPlayer user = CGameWorld.MainRole();

        if (null != m_goldNum)
        {
            int tempGoldNum = user.GetSaveAttr(0);
            if( tempGoldNum !=  goldNum )
            {
                // The label is written only when the value differs from the cache, so repeated
                // calls with unchanged values leave the text untouched.
                m_goldNum.text = CRoleDefine.GetNumBySeparator(tempGoldNum);
                goldNum = tempGoldNum;
            }
        }
        if (null != m_gemNum)
        {
            int tempGemNum = user.GetVipMoney();
            if (tempGemNum != gemNum)
            {
                m_gemNum.text = CRoleDefine.GetNumBySeparator(tempGemNum);
                gemNum = tempGemNum;
            }
        }
        if (null != m_tiliNum)
        {
            int tempTiLiNum = 0;
            if (tempTiLiNum != tiliNum)
            {
                m_tiliNum.text = CRoleDefine.GetNumBySeparator(tempTiLiNum);
                tiliNum = tempTiLiNum;
            }
        }
        if (null != m_rongyu)
        {
            // Both this and gold are read by attribute index from the main role's saved
            // attributes, and gems come from GetVipMoney instead.
            int tempRongyu = user.GetSaveAttr(15);
            if(tempRongyu != rongyu)
            {
                m_rongyu.text = CRoleDefine.GetNumBySeparator(tempRongyu);
                rongyu = tempRongyu;
            }
        }


    }
}
