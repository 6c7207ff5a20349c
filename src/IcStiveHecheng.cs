/*
 * Turns ZHUANGBEI_FENMO items in the backpack into SHOUSHI_FENMO, five inputs for each output.
 * Start sets the count to 1, wires the buttons, fills the two slots from the object in
 * IcCommonUIManager's m_czRecordCobj, and calls GetNum, which clamps the count to the backpack.
 * The plus and minus buttons change m_iHechengNum and then redraw through GetNum. HechengClick
 * sends the request, and GetBack takes the server result, closing the window on success.
 */
using UnityEngine;

public class IcStiveHecheng : MonoBehaviour
{
	public const int MAX_HECHENGICON_NUM = 2;
	public const int ZHUANGBEI_FENMO = 25091;
	public const int SHOUSHI_FENMO = 25092;
	/// <summary>
	/// Inputs used per output: three outputs need 15 ZHUANGBEI_FENMO.
	/// </summary>
	public const int HECHENG_XISHU = 5;
    /// <summary>
    /// Number of zero int fields written into the synthesis packet.
    /// </summary>
    public const int MAX_HECHENGDAOJU = 4;

	[SerializeField] GameObject m_HechengBtn;
	[SerializeField] GameObject m_CloseBtn;
	[SerializeField] UILabel m_nullLab;

	[SerializeField] GameObject[] m_oParents = new GameObject[MAX_HECHENGICON_NUM];
	[SerializeField] UILabel[] m_oHaveLabs = new UILabel[MAX_HECHENGICON_NUM];
	[SerializeField] GameObject[] m_oPlusBtn = new GameObject[MAX_HECHENGICON_NUM];
	[SerializeField] GameObject[] m_oMinusBtn = new GameObject[MAX_HECHENGICON_NUM];

	/// <summary>
	/// Number of outputs requested, shown on both labels.
	/// </summary>
	private int m_iHechengNum = 0;
	/// <summary>
	/// Backpack count of ZHUANGBEI_FENMO, refreshed by GetNum.
	/// </summary>
	private int m_iHaveMax = 0;

	private CIsObject m_cobj;

	IcSlot[] m_oSlot = new IcSlot[MAX_HECHENGICON_NUM];

	void Awake()
	{
		// Registers this window with the UI manager as soon as it loads.
		IcCommonUIManager.Instance.IcStiveHeChengManage = this;
	}

	void Start()
	{
		// Set before GetNum, which drops it to 0 if fewer than five inputs are owned.
		m_iHechengNum = 1;
		InitButtons();
		InitStartInfo();
		GetNum();
	}

	#region 功能

	void InitButtons()
	{
		UIEventListener.Get(m_HechengBtn).onClick += HechengClick;
		UIEventListener.Get(m_CloseBtn).onClick += CloseClick;
		for(int index=0;index<MAX_HECHENGICON_NUM;index++)
		{
			// Index 0 of each pair steps by one, and index 1 jumps to the maximum or minimum.
			UIEventListener.Get(m_oPlusBtn[index],index).onClickIndex += PlusClick;
			UIEventListener.Get(m_oMinusBtn[index],index).onClickIndex += MinusClick;
		}

		m_HechengBtn.transform.FindChild("null 1").GetComponent<UILabel>().text = Language.Get("Hero_Compound");
	}

	void HechengClick(GameObject go)
	{
		if(go==null)
		{
			return;
		}

		if(m_iHechengNum<=0)
		{
			IcMessageQueue.PushMessage(Language.Get("EToClientMsg_202"));
			return;
		}

        CNet pNetwork = CGameWorld.GetApp().MapNet;
        if (pNetwork != null)
        {
            // Packet layout: short command, byte subcommand, int 0, short output item id, four int
            // zeros, then the count as a short.
            CG_CmdPacket packet = pNetwork.BeginWrite();

            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2r_do_item);
                packet.WriteByte(CmdDefine.CMD_ITEM_HECHENG);
                packet.WriteInt(0);

                packet.WriteShort(SHOUSHI_FENMO);
                for (int i = 0; i < MAX_HECHENGDAOJU; i++)
                {
                    packet.WriteInt(0);
                }
                packet.WriteShort((short)m_iHechengNum);


                pNetwork.Send(packet);
            }
        }
	}

	void PlusClick(GameObject go, int index)
	{
		if(go==null||index<0||index>MAX_HECHENGICON_NUM)
		{
			return;
		}

		if(index==0)
		{
			// With 12 owned and a count of 2, the next step needs 15, so it is refused.
			if((m_iHechengNum+1)*HECHENG_XISHU>m_iHaveMax)
			{
				IcMessageQueue.PushMessage(Language.Get("EToClientMsg_202"));
				return;
			}
			m_iHechengNum++;
		}
		else
		{
			// Integer division gives the largest affordable count, so 12 owned gives 2.
			m_iHechengNum = m_iHaveMax/HECHENG_XISHU;
		}

		GetNum();
	}

	void MinusClick(GameObject go, int index)
	{
		if(go==null||index<0||index>MAX_HECHENGICON_NUM)
		{
			return;
		}

		if(index==0)
		{
			// Stepping down never goes below 1.
			if(m_iHechengNum-1<=0)
			{
				return;
			}
			if((m_iHechengNum-1)*HECHENG_XISHU>m_iHaveMax)
			{
				IcMessageQueue.PushMessage(Language.Get("EToClientMsg_202"));
				return;
			}
			m_iHechengNum--;
		}
		else
		{
			// The minimum is 1 when at least five are owned, otherwise 0.
			if(HECHENG_XISHU<=m_iHaveMax)
			{
				m_iHechengNum = 1;
			}
			else
			{
				m_iHechengNum = 0;
			}
		}

		GetNum();
	}
#endregion

	#region close back

	void CloseClick(GameObject go)
	{
		if(go==null)
		{
			return;
		}
		HeChengBack();
	}

	/// <summary>
	/// Clears the recorded object and role on the UI manager before removing the window.
	/// </summary>
	public void HeChengBack() 
	{
		IcCommonUIManager.Instance.m_czRecordCobj = null;
		IcCommonUIManager.Instance.m_czRecordRole = null;
		IcCommonUIManager.Instance.DeleteWindow("StiveHecheng");
	}

	#endregion

	#region init show
	void InitStartInfo()
	{
		if(IcCommonUIManager.Instance.m_czRecordCobj!=null)
		{
			m_cobj = IcCommonUIManager.Instance.m_czRecordCobj;
		}

		// The slots are filled only when the recorded object is ZHUANGBEI_FENMO.
		if(m_cobj.m_pItem.m_iItemID!=ZHUANGBEI_FENMO)
		{
			return;
		}

		ShowHechengInfo(m_cobj.m_pItem.m_iItemID,0);
		ShowHechengInfo(SHOUSHI_FENMO,1);
	}

	/// <summary>
	/// Creates the slot from the prefab under its parent on first use and reuses it later. It then
	/// shows a one-count object built from the item template.
	/// </summary>
	void ShowHechengInfo(int iItemID, int index)
	{
		if(index<0||index>MAX_HECHENGICON_NUM)
		{
			return;
		}

		if(m_oSlot[index]==null)
		{
			GameObject node = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
			if(node!=null)
			{
				GameObject go = CUtil.AddChild(m_oParents[index],node);
				if(go!=null)
				{
					m_oSlot[index] = go.GetComponent<IcSlot>();
					if(m_oSlot[index]==null)
					{
						return;
					}
				}
			}
		}

		if(m_oSlot[index]==null)
		{
			return;
		}

		CIsItem m_citem = CGameWorld.GetItemManager().Search(iItemID);
		if (m_citem == null)
		{
			return;
		}
		
		CIsObject cobj = new CIsObject();
		if (cobj.BCreateCIsObject(m_citem, 1))
		{
			m_oSlot[index].ServedObj = cobj;
			m_oSlot[index].Name = cobj.QualityName;
			m_oSlot[index].SetNameLabelLockWidth(180,1);
		}
	}

	void GetNum()
	{
		CIsContainer pBag = CGameWorld.MainRole().GetBackPack();
		if (pBag == null)
		{
			return;
		}

		int modenum = pBag.Count(ZHUANGBEI_FENMO);

		m_iHaveMax = modenum;
		if(modenum<HECHENG_XISHU)
		{
			m_iHechengNum = 0;
		}
		
		// With a count of 2 and 12 owned, the first label reads "10/12".
		int m_oTopnum = m_iHechengNum*HECHENG_XISHU;

		m_oHaveLabs[0].text = string.Format("{0}/{1}",m_oTopnum,m_iHaveMax);
		m_oHaveLabs[1].text = m_iHechengNum.ToString();

		m_nullLab.text = m_iHechengNum.ToString();
	}
	#endregion

	public void GetBack(int iresult, int iroleid)
	{
		// A result of 1 resets the count and closes the window; any other value only shows a
		// message.
		if(iresult==1)
		{
			m_iHechengNum = 1;
			HeChengBack();
		}
		else
		{
			IcMessageQueue.PushMessage(Language.Get("TreasureHop_5"));
		}
	}

	void Update()
	{
	}
}
