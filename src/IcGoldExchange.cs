/*
 * Shows the gold-exchange window. Awake sets the static Instance and sends a money-list request.
 * Open, called separately, wires the close button and pushes the static id and price arrays into
 * the three IcMercenaryBuying entries. Nothing in this class writes those static arrays, so Open
 * shows whatever they hold when it runs.
 */
using UnityEngine;

/// <summary>
/// 黄金兑换界面
/// </summary>
public class IcGoldExchange : MonoBehaviour 
{
    /// <summary>
    /// Fixes the length of both static arrays and the serialized entry array; Open reads the
    /// statics by each entry's position.
    /// </summary>
    public const int MAX_MERCENARYID_NUM = 3;
    public static int[] m_iMercenaryId = new int[MAX_MERCENARYID_NUM];     //转换道具数组
    public static int[] m_iPrice = new int[MAX_MERCENARYID_NUM];           //物品

    [SerializeField]
    private GameObject m_buttom;  //返回按钮
    [SerializeField]
    private UILabel m_skillDescribe;                //技能描述
    [SerializeField]
    private IcMercenaryBuying[] m_MercenaryBuying = new IcMercenaryBuying[MAX_MERCENARYID_NUM];

    private static IcGoldExchange instance = null;
    public static IcGoldExchange Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
        RequestForTheData();
    }

    public void Open()
    {
        //关闭按钮
        UIEventListener.Get(this.m_buttom, 0).onClickIndex += onButton;

        for (int i = 0; i < m_MercenaryBuying.Length; i++)
        {
            // Each entry also receives its own index.
            m_MercenaryBuying[i].Valuation(m_iMercenaryId[i], i);
            m_MercenaryBuying[i].SetPrice(m_iPrice[i]);
        }
    }

    /// <summary>
    /// 显示描述
    /// </summary>
    /// <param name="describe">描述</param>
    /// <param name="isopen">是否显示</param>
    public void showTips(Vector3 place,string describe,bool isopen)
    {
        m_skillDescribe.gameObject.SetActive(isopen);
        m_skillDescribe.text = describe;
        m_skillDescribe.transform.position = place;
        // Placed in world space at the given point, then shifted by a fixed local offset of 180
        // left, 80 up and 100 along negative z.
        m_skillDescribe.transform.localPosition += new Vector3(-180, 80, -100);
    }

    /// <summary>
    /// 按钮回调
    /// </summary>
    void onButton(GameObject obj, int num)
    {
        IcCommonUIManager.Instance.DeleteWindow("GoldExchangeUI", true);
    }

	/// <summary>
	/// 请求货币兑换列表
	/// </summary>
	public void RequestForTheData()
	{
		CNet pNet = CGameWorld.GetApp().MapNet;
		CG_CmdPacket pkt = pNet.BeginWrite();
		if( pkt != null )
		{
            pkt.WriteShort((short)CMD_MODULE.CMD_MDL_NEWMALL);	//消息模块
            pkt.WriteInt(0);
            pkt.WriteByte((sbyte)NEWMALL_PROTOCAL.NEWMALL_REQUEST_MONEYLIST);
			// The wait state starts only when Send reports success.
			if (pNet.Send(pkt) == true)
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGoldEx, null);
            }
		}
	}
}
