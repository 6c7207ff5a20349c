/*
 * Drives one gem-hole row of the inlay panel. valuation reads a CIsAttrData and picks a numeric
 * state kept in m_zhuangtai, sets the label, sprite and button text, and calls the int AddIcon
 * overload to lay out the matching icons. Button 0 asks IcInlayUI to open gem selection for this
 * row, which answers through OnSelItemCallBack. Button 1 checks the state and the panel's selected
 * equipment, then SmtpServer writes a request packet with equipment id, hole id, state, position
 * and gem id. A gray button label doubles as the disabled flag tested in OnClick.
 */
using UnityEngine;
/// <summary>
/// 宝石附加属性
/// </summary>
public class IcFujiaShuxin : MonoBehaviour
{
    public UILabel m_shuxin;                            //属性
    public UISprite m_isXiangqian;                      //是否镶嵌
    public UISprite m_piaodai;
    public UIGrid m_iconpa;                             //宝石父级
    public GameObject m_baoshikeng;                     //宝石坑
    public UILabel m_buttonLabel;                       //镶嵌/打孔  Label
    public GameObject m_jiantou;                        //宝石条件箭头
    public GameObject m_baoshi;                         //宝石
    private IcSlot m_slot;                              //插糟
    private IcSlot m_baoshiIcSlot;                      //宝石插槽
    private int m_iEquidIn;                             //装备位置
    public CIsObject m_cObj;                            //CIsObject
    /// <summary>
    /// Operation state sent to the server: 0 or 1 from the non-blocked branches, 2 for a blocked
    /// attribute with a non-negative id, 3 for an attribute with a negative id; it keeps its
    /// previous value when no branch matches.
    /// </summary>
    private int m_zhuangtai;                            //状态
    private int m_number;                               //宝石坑id
    public GameObject[] m_button = new GameObject[2];   //打孔按钮
    /// <summary>
    /// Item ids passed to AddIcon: index 1 for the no-attribute case, index 0 when an attribute is
    /// present.
    /// </summary>
    private int[] m_Dataid = { 20028, 20029 };

    void Awake()
    {
        m_buttonLabel.text = Language.Get("Punching");
        for (int i = 0; i < m_button.Length; i++)
        {
            // Unassigned entries are skipped, so a row may have fewer live buttons.
            if (m_button[i])
            {
                UIEventListener.Get(m_button[i].gameObject, i).onClickIndex += OnClick;
            }
        }
    }

    /// <summary>
    /// 按钮
    /// </summary>
    void OnClick(GameObject obj, int index)
    {
        switch (index)
        {
            case 0:
                {
                    IcInlayUI.Instance.OpenBaoshi(this);
                    break;
                }
            case 1:
                {
                    // A gray label means AddIcon judged the action unavailable; the click is
                    // ignored without any message.
                    if (this.m_buttonLabel.color == Color.gray)
                    {
                        return;
                    }
                    OutgoingServer();
                    break;
                }
            default:
                break;
        }
    }
    /// <summary>
    /// 估值
    /// </summary>
    public void valuation(CIsAttrData m_endAttr, int number, int EquidIn)
    {
        m_iEquidIn = EquidIn;                       //装备位置索引修改
        m_number = number;
        // Button 1 is shown first and hidden again by the branches that disallow it, so each call
        // starts from a visible button.
        m_button[1].gameObject.SetActive(true);
        // Example: a non-blocked attribute with m_pAttr set and m_iId 5 ends in state 1; the same
        // with m_iId -1 first gets state 1, then the block below overrides it to 3 and hides
        // button 1.
        if (m_endAttr.m_eAttrInfo != EAttrInfo.EAI_Block)
        {
            if (m_baoshiIcSlot)
            {
                m_baoshiIcSlot.gameObject.SetActive(false);
            }
            m_isXiangqian.spriteName = "    ";
            if (m_endAttr.m_pAttr == null)
            {
                // A value of 0 hides the row's text, icon grid, button and arrow; 1 shows the icon
                // for m_Dataid[1] with state 0; any other value leaves text and state unchanged.
                if (CGameWorld.m_ZengjiaKong == 0)
                {
                    m_shuxin.text = string.Empty;
                    m_iconpa.gameObject.SetActive(false);
                    m_button[1].gameObject.SetActive(false);
                    m_jiantou.SetActive(false);
                }
                else if (CGameWorld.m_ZengjiaKong == 1)
                {
                    m_shuxin.text = Language.Get("BddBuff");
                    AddIcon(m_Dataid[1]);
                    m_zhuangtai = 0;
                }

            }
            else
            {
                // The description is a format string whose {0} receives m_iValid.
                m_shuxin.text = string.Format(m_endAttr.m_pAttr.m_szDescription, m_endAttr.m_iValid);
                AddIcon(m_Dataid[0]);
                m_zhuangtai = 1;
            }
            m_buttonLabel.text = Language.Get("Punching");
        }
        else if (m_endAttr.m_iId >= 0)
        {
            m_shuxin.text = Language.Get("NoGem");
            m_isXiangqian.spriteName = "baoshikong";
            m_buttonLabel.text = Language.Get("Inlay");
            m_zhuangtai = 2;
            AddIcon(-1);
        }
        // Runs after the branches above whichever of them ran, so an attribute with a negative id
        // always ends in state 3 with button 1 hidden.
        if (m_endAttr.m_pAttr != null && m_endAttr.m_iId < 0)
        {
            if (m_baoshiIcSlot)
            {
                m_baoshiIcSlot.gameObject.SetActive(false);
            }
            m_shuxin.text = string.Format(m_endAttr.m_pAttr.m_szDescription, m_endAttr.m_iValid);
            m_isXiangqian.spriteName = "baoshiyou";
            m_buttonLabel.text = Language.Get("Remove");
            m_zhuangtai = 3;
            AddIcon(-2);
            m_button[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 镶嵌宝石插槽
    /// </summary>
    void AddIcon(int length)
    {
        m_iconpa.gameObject.SetActive(true);
        m_jiantou.SetActive(false);
        if (length == -1)
        {
            if (m_slot != null)
            {
                m_slot.gameObject.SetActive(false);
            }
            this.m_baoshi.SetActive(false);
            m_baoshikeng.SetActive(true);
            //宝石不为空
            if (m_cObj != null)
            {
                // The chosen gem is looked up again in the backpack by id; if it is gone the gem
                // slot is hidden, yet it still receives the null result.
                CIsObject temp = CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_cObj.m_oId);
                //背包没有宝石
                if (temp == null)
                {
                    if (m_baoshiIcSlot)
                    {
                        m_baoshiIcSlot.gameObject.SetActive(false);
                    }
                }
                if (m_baoshiIcSlot)
                {
                    m_baoshiIcSlot.ServedObj = temp;
                }
            }
            else
            {
                // With no gem chosen the label turns gray, which OnClick treats as disabled until
                // OnSelItemCallBack turns it white.
                this.m_buttonLabel.color = Color.gray;
                if (m_baoshiIcSlot)
                {
                    m_baoshiIcSlot.gameObject.SetActive(false);
                }
            }
            return;
        }
        else if (length == -2)
        {
            if (m_slot != null)
            {
                m_slot.gameObject.SetActive(false);
            }
            this.m_baoshi.SetActive(true);
            m_baoshikeng.SetActive(false);
            return;
        }
        // The item slot is created once under the icon grid and reused on later calls.
        if (m_slot == null)
        {
            GameObject icon = AddIcon(this.m_iconpa.transform);
            m_slot = icon.GetComponent<IcSlot>();
        }
        this.m_baoshi.SetActive(false);
        m_baoshikeng.SetActive(false);
        m_slot.gameObject.SetActive(true);
        CIsItem item = CGameWorld.GetItemManager().Search(length);
        // An unknown id leaves the slot visible with its previous object, and the label colour and
        // arrow are left as they were.
        if (item == null)
        {
            return;
        }
        CIsObject temps = new CIsObject();
        if (temps.BCreateCIsObject(item, 1) == true)
        {
            m_slot.ServedObj = temps;
        }
        // SetTrace(1, true) decides both the arrow and the label colour: true gives white
        // (available), false gives gray (unavailable).
        m_jiantou.SetActive(m_slot.SetTrace(1, true));

        if (m_slot.SetTrace(1, true) == true)
        {
            m_buttonLabel.color = Color.white;
        }
        else
        {
            m_buttonLabel.color = Color.gray;
        }
    }

    /// <summary>
    /// 选择宝石回掉
    /// </summary>
    public void OnSelItemCallBack(CIsObject cObj)
    {
        // A null selection changes nothing, so any previous gem stays chosen.
        if (cObj == null)
        {
            return;
        }
        this.m_cObj = cObj;
        this.m_buttonLabel.color = Color.white;
        if (m_baoshiIcSlot == null)
        {
            // The gem slot is created once under the socket object and reused.
            GameObject icon = AddIcon(this.m_baoshikeng.transform);
            m_baoshiIcSlot = icon.GetComponent<IcSlot>();
        }
        m_baoshiIcSlot.gameObject.SetActive(true);
        m_baoshiIcSlot.ServedObj = cObj;
    }

    /// <summary>
    /// 添加物品
    /// </summary>
    private GameObject AddIcon(Transform paren)
    {
        GameObject obj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        GameObject go = Object.Instantiate(obj);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    void OutgoingServer()
    {
        //未打孔
        if (m_zhuangtai == 3)
        {
            IcMessageQueue.PushMessage(Language.Get("Unopened"));
            return;
        }
        //没选中装备
        if (IcInlayUI.Instance.m_cisObject == null)
        {
            IcMessageQueue.PushMessage(Language.Get("SelectDevice"));
            return;
        }
        SmtpServer();
    }

    /// <summary>
    /// 发送镶嵌/打孔请求
    /// </summary>
    void SmtpServer()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        // BeginWrite may return null, in which case nothing is sent and no wait starts.
        CG_CmdPacket pkt = pNet.BeginWrite();
        if (pkt != null)
        {
            Debug.Log(m_number);
            // Field order is module short, operation byte, equipment id int, hole id byte, state
            // byte, position int, gem id int.
            pkt.WriteShort((short)CMD_MODULE.CMD_MDL_PLAYERINTENSIFY);    // 消息模块
            pkt.WriteByte((sbyte)PLAYERINTENSHY_PROTOCAL.PLAYERINTENSIFY_REQUEST_DIAMONY_OPERATION);// 镶嵌系统功能类型
	        pkt.WriteInt((int)IcInlayUI.Instance.m_cisObject.m_oId);            //操作装备id
	        pkt.WriteByte((byte)m_number);      //宝石坑id
	        pkt.WriteByte((byte)m_zhuangtai);	//操作状态
	        pkt.WriteInt(m_iEquidIn);				//装备位置索引值
	        //镶嵌
	        if (m_cObj!=null)
	        {
                pkt.WriteInt((int)m_cObj.m_oId);
	        }
	        else
	        {
		        pkt.WriteInt(0);
	        }
            pNet.Send(pkt);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeXiangQian, null);
        }
    }

}
