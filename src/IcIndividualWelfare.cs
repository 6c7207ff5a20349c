/*
 * Shows one welfare row in one of two modes. Valuation lists up to six reward slots, picks button
 * sprite and text from the can-receive and drawn flags, and shows or builds a button effect when
 * the reward can be claimed. ValuationHuoYue instead shows an activity picture with three labels
 * and hides the row once the activity value reaches its maximum. A click counts the backpack slots
 * needed, refuses on the gray sprite or too little space, and sends one of three claim packets
 * chosen by the Welfare type.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 个人福利
/// </summary>
public class IcIndividualWelfare : MonoBehaviour
{
    public UILabel m_name;          //内容
    public UIGrid m_grid;           //物品
    public GameObject m_button;     //领取
    public UILabel m_buttonLabel;   //领取文本
    public UISprite m_buttonSprite; //领取  图片
    public BoxCollider m_boxColl;  //碰撞体

	public UITexture m_texture;     //活动图片
    public UILabel[] m_label = new UILabel[3];      //文本
    public GameObject m_obj;        //结束图片

    /// <summary>
    /// 附件按钮特效
    /// </summary>
    [SerializeField]
    private GameObject m_qiangHuaBtnEffectParent;//变强按钮特效挂点
    /// <summary>
    /// Built once by the coroutine; later claimable rows just reactivate its parent.
    /// </summary>
    private IcEffectFixPosition m_pQianghuaBtnEffect;//变强按钮特效

    private Welfare m_Welfare;      //福利对象
    /// <summary>
    /// Used as the claim index: sent as is or offset by one, depending on the Welfare type.
    /// </summary>
    private int m_iNum;             //次数
    /// <summary>
    /// Result of GetTmpPic; OnDestroy unloads the texture only when it is false.
    /// </summary>
    private bool m_isToLoad;		//是否已加载
    private string strLoadingFile;  //字符串
    /// <summary>
    /// Null until Valuation runs, and clicks return at once while it is null; with m_iDataNum it
    /// feeds the backpack-space check.
    /// </summary>
    private int[] m_iDataType;      //物品类型
    private int[] m_iDataNum;       //物品数量

    /// <summary>
    /// Created on first use and reused; iType may hold at most six entries, and iNum must be at
    /// least as long as iType.
    /// </summary>
    private IcSlot[] m_slot = new IcSlot[6];

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_button.gameObject, 0).onClickIndex += onClickButtons;
    }

	/// <summary>
	/// 估值
	/// </summary>
	/// <param name="num">单抄</param>
	/// <param name="welfare">枚举类型</param>
	/// <param name="strName">文本</param>
	/// <param name="iType">物品object</param>
	/// <param name="iNum">物品数量</param>
	/// <param name="isCanReceive">是否可以领取</param>
	/// <param name="isDraw">是否已领取</param>
	public void Valuation(int num, Welfare welfare, string strName, int[] iType, int[] iNum, bool isCanReceive, bool isDraw, bool bActive = false)
    {
        bool bIsCanReceive = false;
        m_iDataType = iType;
        m_iDataNum = iNum;
        // Optional in this mode, while ValuationHuoYue uses m_texture without a check and needs it
        // set.
        if (null != m_texture)
        {
            m_texture.gameObject.SetActive(false);
        }
        m_iNum = num;
        m_Welfare = welfare;
        for (int i = 0; i < m_label.Length; i++)
        {
            m_label[i].gameObject.SetActive(false);
        }
        m_grid.gameObject.SetActive(true);
        m_name.text = strName;
        // Slots beyond iType.Length keep their previous active state.
        for (int i = 0; i < iType.Length; i++)
        {
            //添加物品
            if (m_slot[i] == null)
            {
                GameObject obj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                GameObject icon = AddIcon(this.m_grid.transform, obj);
                m_slot[i] = icon.GetComponent<IcSlot>();
            }
            m_slot[i].gameObject.SetActive(true);
            // Ids 1 to 9 are drawn as award types by SetAwardSlot; other ids are looked up as
            // items, and an unknown id hides its slot.
            if (iType[i] > 0 && iType[i] < 10)
            {
                m_slot[i].SetAwardSlot((EAwardType)iType[i],iNum[i],false);
                continue;
            }
            CIsItem item = CGameWorld.GetItemManager().Search(iType[i]);
            if (item == null)
            {
                m_slot[i].gameObject.SetActive(false);
                continue;
            }
            CIsObject temp = new CIsObject();
            if (temp.BCreateCIsObject(item, 1) == true)
            {
                m_slot[i].ServedObj = temp;
            }
            // The count is set even when BCreateCIsObject fails.
            m_slot[i].Num = iNum[i];
        }
        m_grid.enabled = true;

        //是否可以领取
        if (isCanReceive)
        {
            m_buttonSprite.spriteName = "icon_006";
            bIsCanReceive = true;
        }
        else
        {
            m_buttonSprite.spriteName = "button_hui";
            bIsCanReceive = false;
        }
        //是否领取
        if (isDraw)
        {
            m_buttonSprite.spriteName = "button_hui";
            m_buttonLabel.text = Language.Get("IcWelfare_8");
            // For drawn rows m_obj is hidden unless bActive is true, in which case it keeps its
            // previous state.
            if (!bActive)
            {
                m_obj.SetActive(false);
            }
            bIsCanReceive = false;
        }
        else
        {
            m_buttonLabel.text = Language.Get("IcWelfare_7");
            m_obj.SetActive(true);
        }
        m_button.SetActive(true);
        if (bIsCanReceive)
        {
            if (m_pQianghuaBtnEffect == null)
            {
                StartCoroutine(CreateQiangHuaBtnEffect());
            }
            else
            {
                m_qiangHuaBtnEffectParent.SetActive(true);
            }            
        }
        else
        {
            m_qiangHuaBtnEffectParent.SetActive(false);
        }
    }

    /// <summary>
    /// 附件按钮特效
    /// </summary>
    IEnumerator CreateQiangHuaBtnEffect()
    {
        // Without a parent nothing is created and m_pQianghuaBtnEffect stays null, so each later
        // claimable call starts the coroutine again.
        if (m_qiangHuaBtnEffectParent != null)
        {
            yield return new WaitForSeconds(0.5f);
            // After the half-second wait, the effect is placed at the parent's position, then
            // parented, scaled to 1 and played.
            m_pQianghuaBtnEffect = CGameWorld.GetEffectManager().AddEffectPosition(5015, m_qiangHuaBtnEffectParent.transform.position, 0, Quaternion.identity);
            m_pQianghuaBtnEffect.CreateEffect();
            m_pQianghuaBtnEffect.SetParant(m_qiangHuaBtnEffectParent.transform, true, true);
            m_pQianghuaBtnEffect.SetScale(1.0f);
            m_qiangHuaBtnEffectParent.SetActive(true);
            m_pQianghuaBtnEffect.PlayEffect();
        }
    }

    /// <summary>
    /// 活泼估值
    /// </summary>
    /// <param name="num">单抄</param>
    /// <param name="welfare">枚举类型</param>
    /// <param name="m_oHuoYueInfo">静态表</param>
    public void ValuationHuoYue(int num, Welfare welfare, stHuoYueInfo m_oHuoYueInfo)
    {
        m_texture.gameObject.SetActive(true);
        m_iNum = num;
        m_Welfare = welfare;
        // The picture path is built from the activity type's string form.
        strLoadingFile = string.Format("uipic/fuli/fl{0}",m_oHuoYueInfo.m_eType);
        m_isToLoad = MyTxtResources.GetTmpPic(strLoadingFile, m_texture);
        for (int i = 0; i < m_label.Length; i++)
        {
            m_label[i].gameObject.SetActive(true);
        }
        m_grid.gameObject.SetActive(false);
        m_name.text = m_oHuoYueInfo.m_strName;
        m_label[0].text = m_oHuoYueInfo.m_strInfo;
        m_label[1].text = string.Format(Language.Get("IcWelfare_9"), 0);
        m_label[2].text = string.Format(Language.Get("IcWelfare_10"), CGameWorld.GetHuoYueData().FindMyHuoYue(m_oHuoYueInfo.m_eType), m_oHuoYueInfo.m_iMax);
        // Example: with m_iMax 5, a FindMyHuoYue value of 5 hides the row and 4 shows it.
        if (m_oHuoYueInfo.m_iMax <= CGameWorld.GetHuoYueData().FindMyHuoYue(m_oHuoYueInfo.m_eType))
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
        m_buttonLabel.text = Language.Get("IcWelfare_11");
        // The claim button is hidden in this mode.
        m_button.SetActive(false);
    }

    /// <summary>
    /// 按钮
    /// </summary>
    void onClickButtons(GameObject go, int iIndex)
    {
        if (m_iDataType == null)
        {
            return;
        }
        // Needed slots are summed per reward from GetNeedNum; two rewards needing 1 and 2 slots
        // require 3 empty backpack slots.
        int iNum = 0;
        for (int i = 0; i < m_iDataType.Length; i++)
        {
            int needSlots=CGameWorld.GetItemManager().GetNeedNum(m_iDataType[i], m_iDataNum[i]);
            iNum += needSlots;
        }
        // The gray sprite is the disabled flag set by Valuation for rows that are not receivable
        // or already drawn.
        if (m_buttonSprite.spriteName == "button_hui")
        {
            IcMessageQueue.PushMessage(Language.Get("IcWelfare_12"));
            return;
        }
        //背包不够的格子数
        else if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < iNum)
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
            return;
        }
        // Day rows send m_iNum + 1, so row 0 claims day 1; level and holiday rows send m_iNum as a
        // short; other types send nothing.
        switch (m_Welfare)
        {
            case Welfare.Welfare_DAY:   //礼包领取界面1-10
                {
                    SendGetDayAward((sbyte)(m_iNum + 1));
                    break;
                }
            case Welfare.Welfare_LEVEL:   //等级领取界面1-10
                {
                    SendGetLvlAward((short)m_iNum);
                    break;
                }
            case Welfare.Welfare_JIERIAWARD:
                {
                    SendJieRiLoadAward(m_iNum);
                    break;
                }
            default:
                break;
        }
    }

    //添加物品
    private GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject go = Object.Instantiate(obj);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>
    /// 发送请求
    /// </summary>
    public void SendGetDayAward(sbyte iDay)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pkt = pNet.BeginWrite();
            if (pkt != null)
            {
                pkt.WriteShort((short)CMD_MODULE.CMD_MDL_WELFARE);
                pkt.WriteByte((sbyte)WELFARE_PROTOCOL.SIGN_AWARD);
                pkt.WriteByte(iDay);	//领取的天数
            }
            // The wait state starts only when Send reports success.
            if (pNet.Send(pkt) == true)
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare, null);
            }
        }
    }
    /// <summary>
    /// 请求礼包
    /// </summary>
    public void SendGetLvlAward(short iIndex)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pkt = pNet.BeginWrite();
            if (pkt != null)
            {
                pkt.WriteShort((short)CMD_MODULE.CMD_MDL_WELFARE);
                pkt.WriteByte((sbyte)WELFARE_PROTOCOL.LVAWARD);
                // The level reward id is written as a short.
                pkt.WriteShort(iIndex);//领取的id
            }
            if (pNet.Send(pkt) == true)
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare, null);
            }
        }
    }

    //发送节日礼包
    public void SendJieRiLoadAward(int iIndex)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pkt = pNet.BeginWrite();
            if (pkt != null)
            {
                pkt.WriteShort((short)CMD_MODULE.CMD_MDL_TOPUPGIFT); //消息模块
                pkt.WriteByte((sbyte)TOPUPGIFT_PROTOCAL.TOPUPGIFT_GET_AWARD);			//获取节日奖励
                // The holiday gift index is written as a short.
                pkt.WriteShort((short)iIndex);															//领取索引(gift表ID)
            }
            if (pNet.Send(pkt) == true)
            {
                 CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare, null);
            }
        }
    }

    void OnDestroy()
    {
        if (m_texture != null)
        {
            // Unloads only when GetTmpPic returned false; the widget reference is cleared either
            // way.
            if (!m_isToLoad)
            {
                Resources.UnloadAsset(m_texture.mainTexture);
            }
            m_texture.mainTexture = null;
            m_texture = null;
        }
        // Every cached reference is cleared, so any call into this component after destruction
        // would meet null fields.
        m_name = null;
        m_grid = null;
        m_button = null;
        m_buttonLabel = null;
        m_buttonSprite = null;
        m_boxColl = null;
        m_obj = null;
        m_label = null;
        m_slot = null;
        strLoadingFile = null;
        m_iDataType = null;
        m_iDataNum = null;		
    }
}
