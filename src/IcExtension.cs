/*
 * Runs the promotion and invite window. Awake sets the static Instance, wires every button by its
 * array index, fills the promotion ID and descriptions, shows tab 0 and sets the red-dot
 * reminders. Tab 0 and tab 1 each list extension entries from the item manager. Rows are
 * IcExtensionSington clones kept in a pooled list and reused across tab switches. Refresh updates
 * one row and the reminders, Bound updates the binding input, and InputNumber sends the inviter ID
 * on the login connection. The share buttons pass the role's promotion ID to the SDK manager.
 */
using UnityEngine;

public class IcExtension : MonoBehaviour {

	/// <summary>
	/// A role above this level can no longer be invited; exactly level 10 is still allowed.
	/// </summary>
	private const int BEINVITELEVEL =10;
	
	// 按钮种类
    public enum Button
    {
        Button_TuiGuang,
        Button_SouYao,
        Button_Yijian,
        Button_Queding,
        Button_CloseButton,
        Button_Quan,
        Button_QunLiao,
        Button_MAX
    }
	// 窗口中GameObject控件列表
	[SerializeField]
	private GameObject m_tuiGuang;
	[SerializeField]
	private GameObject m_souYao;
	[SerializeField]
	private GameObject m_FenXiangButton;
	[SerializeField]
	private IcExtensionSington m_IcExtensionSington;
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private SpringPanel m_springPanel;
	
	[SerializeField]
	private UILabel	 m_number;
	[SerializeField]
	private UIInput	m_input;
	[SerializeField]
	private UILabel		m_inputLabel;
	
	
	/*窗口中按钮列表*/
	[SerializeField]
	private GameObject[] m_Button = new GameObject[(int)Button.Button_MAX];
	[SerializeField]
	private GameObject[] m_Remind = new GameObject[2];
	[SerializeField]
	private UILabel[] m_ExtensioMiaoshu =new UILabel[2];
	
	/// <summary>
	/// Row pool shared by both tabs; it only grows, and rows past the current tab's count are
	/// hidden.
	/// </summary>
	private System.Collections.Generic.List<IcExtensionSington> m_IcExtensionSingtonList	= new System.Collections.Generic.List<IcExtensionSington>();
	
    private static IcExtension instance = null;

    public static IcExtension Instance
    {
        get
        {
            return instance;
        }
    }
	
	void Awake()
	{
		// Instance is set before anything else, so other code can reach this window once Awake has
		// run.
		instance = this;
		// 设置按钮监听
		for(int i = 0; i < m_Button.Length; ++i)
		{
			UIEventListener.Get(m_Button[i], i).onClickIndex += onClickButton;
		}
		Open();
		Valuatiom(0);
		SetHongdianInfo();
		SetLanguage();
	}
	
	
	//设置语言包
	private void SetLanguage()
	{
		// Index 4, the close button, gets no text here. Indices 5 and 6 use child labels named
		// differently from the others.
		m_Button[0].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("IcWelfare_Spread");
		m_Button[1].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("BtnTextInvitedItem");
		m_Button[2].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("BtnTextOneBtnInvite");
		m_Button[3].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("OK");
		m_Button[5].transform.FindChild("label 1").GetComponent<UILabel>().text = Language.Get("BtnTextPYQ");
		m_Button[6].transform.FindChild("label 2").GetComponent<UILabel>().text = Language.Get("BtnTextWX");
		transform.FindChild("generalize/name 1").GetComponent<UILabel>().text =  Language.Get("TextInviteID");
	}
	
	// 点击按钮
	private void onClickButton(GameObject go, int iIndex)
	{
		// The two tab cases swap sprites on buttons 0 and 1, toggle the tab roots and rebuild the
		// list for tab 0 or 1.
		switch((Button)iIndex)
		{
		// 推广按钮
		case Button.Button_TuiGuang:
			// 高亮:
			m_Button[1].GetComponent<UISprite>().spriteName = "icon_005";
			// 未高亮
			m_Button[0].GetComponent<UISprite>().spriteName = "icon_004";
			m_tuiGuang.SetActive(true);
			m_souYao.SetActive(false);
			Valuatiom(0);
			break;
		// 搜妖按钮
		case Button.Button_SouYao:
			// 高亮:
			m_Button[0].GetComponent<UISprite>().spriteName = "icon_005";
			// 未高亮
			m_Button[1].GetComponent<UISprite>().spriteName = "icon_004";
			m_souYao.SetActive(true);
			m_tuiGuang.SetActive(false);
			Valuatiom(1);
			break;
		// 一键分享按钮
		case Button.Button_Yijian:
			m_FenXiangButton.gameObject.SetActive(true);
			break;
		// 受邀按钮
		case Button.Button_Queding:
			// Empty input is ignored; any other text goes to InputNumber.
			if(m_input.value !=string.Empty)
				InputNumber(m_input.value);
			break;
		// 分享界面关闭按钮
		case Button.Button_CloseButton:
			m_FenXiangButton.gameObject.SetActive(false);
			break;
		// 分享到朋友圈
		case Button.Button_Quan:
			CGameWorld.GetSDKManager().Generalize(0,CGameWorld.MainRole().m_strPromotionId);
			break;
		// 分享到微信群
		case Button.Button_QunLiao:
			CGameWorld.GetSDKManager().Generalize(1,CGameWorld.MainRole().m_strPromotionId);
			break;
		default:
			break;
		}
	}
	
	#region 打开窗口
	private void Open()
	{
		
		m_number.text= CGameWorld.MainRole().m_strPromotionId;
		Bound();
		m_ExtensioMiaoshu[0].text = Language.Get("EVEN_GETINVITEAWARDA").Replace("\\n","\n");
		m_ExtensioMiaoshu[1].text = Language.Get("EVEN_GETINVITEAWARDB").Replace("\\n","\n");
	}
	
	#endregion
	public void Bound()
	{
		// Once the role is bound, the input's BoxCollider is disabled so the field takes no
		// clicks; the label then shows fixed text.
		if(CGameWorld.MainRole().m_bInvitedByPromotion == true)
		{
			m_inputLabel.text = "你已经绑定";
			m_input.transform.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			m_inputLabel.text = "请输入推广人ID";
			m_input.transform.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	private void Valuatiom(int num)
	{
		// All pooled rows are hidden first, so rows left over from a longer tab do not stay
		// visible.
		for(int i=0;i<m_IcExtensionSingtonList.Count;i++)
		{
			m_IcExtensionSingtonList[i].gameObject.SetActive(false);
		}
		int count = CGameWorld.GetItemManager().GetExtensionCount(num);
		for(int i=0;i<count;i++)
		{
			bool isBangDing;
			// When the role is bound, claiming is allowed on both tabs. Unbound roles may claim
			// only on tab 0, so tab 1 claim buttons stay hidden until binding.
			if(CGameWorld.MainRole().m_bInvitedByPromotion ==true)
			{
				isBangDing = true;
			}
			else
			{
				if(num==0)
				{
					isBangDing = true;
				}
				else
				{
					isBangDing = false;
				}
			}
			bool isLingQu;
			if(num==0)
			{
				isLingQu =CGameWorld.MainRole().IsInviteAwardaA(i);
			}
			else
			{
				isLingQu =CGameWorld.MainRole().IsInviteAwardaB(i);
			}
			
			// Rows are added only when index i passes the pool size; earlier rows are reused.
			if(i>=m_IcExtensionSingtonList.Count)
			{
			m_IcExtensionSingtonList.Add( AddIcon(m_grid.transform, m_IcExtensionSington.gameObject).GetComponent<IcExtensionSington>());
			}
			m_IcExtensionSingtonList[i].gameObject.SetActive(true);
			m_IcExtensionSingtonList[i].Valuation(CGameWorld.GetItemManager().GetExtensionList(num,i),isLingQu,isBangDing);
			
		}
			m_grid.enabled = true;
			// Resetting the SpringPanel target to zero moves the scroll panel back to its origin
			// after the list is rebuilt.
			m_springPanel.target = Vector3.zero;
			m_springPanel.enabled = true;
	}
	private GameObject AddIcon(Transform paren, GameObject obj)
	{
		GameObject icon = Instantiate(obj);
		icon.transform.parent = paren.transform;
		icon.transform.localScale = Vector3.one;
		icon.transform.localPosition = Vector3.zero;
		return icon;
	}
	/// <summary>
	/// number must already index a created row, meaning the list has been built once with at least
	/// that many entries; otherwise the list access throws. The flags follow the same rules as
	/// Valuatiom.
	/// </summary>
	public void Refresh(int num,int number)
	{
		bool isBangDing;
		if(CGameWorld.MainRole().m_bInvitedByPromotion ==true)
		{
			isBangDing = true;
		}
		else
		{
			if(num==0)
			{
				isBangDing = true;
			}
			else
			{
				isBangDing = false;
			}
		}
		bool isLingQu;
		if(num==0)
		{
			isLingQu =CGameWorld.MainRole().IsInviteAwardaA(number);
		}
		else
		{
			isLingQu =CGameWorld.MainRole().IsInviteAwardaB(number);
		}
		m_IcExtensionSingtonList[number].Valuation(CGameWorld.GetItemManager().GetExtensionList(num,number),isLingQu,isBangDing);
		
		SetHongdianInfo();
	}
	
	
	private void SetHongdianInfo()
	{
		// Nothing is updated until the welfare window exists.
		if (IcWelfare.Instance == null)
			return;
		// The welfare red dot is cleared first and set again if either tab finds a claimable
		// entry.
		IcWelfare.Instance.ShowTuiguangHongdian(false);
		for (int j = 0; j < 2; ++j)
		{
			int count = CGameWorld.GetItemManager().GetExtensionCount(j);
			m_Remind[j].SetActive(false);
			// The scan stops at the first claimable entry of each tab. Tab 0 counts an entry that
			// is reached and not claimed. Tab 1 needs the role to be bound, the entry unclaimed
			// and the role level at least e_Ex.m_level. Null entries are skipped.
			for (int i = 0; i < count; ++i)
			{
				extension e_Ex = CGameWorld.GetItemManager().GetExtensionList(j, i);
				if (e_Ex == null)
					continue;

				if (j == 0)
				{
					if (e_Ex.m_isDaCheng)
					{
						bool isLingQu = CGameWorld.MainRole().IsInviteAwardaA(i);
						if (!isLingQu)
						{
							m_Remind[j].SetActive(!isLingQu);
							IcWelfare.Instance.ShowTuiguangHongdian(true);
							break;
						}
					}
				}
				else
				{
					if (CGameWorld.MainRole().m_bInvitedByPromotion)
					{
						bool isLingQu = CGameWorld.MainRole().IsInviteAwardaB(i);
						if (!isLingQu && CGameWorld.MainRole().GetLevel() >= e_Ex.m_level)
						{
							m_Remind[j].SetActive(!isLingQu);
							IcWelfare.Instance.ShowTuiguangHongdian(true);
							break;
						}
					}
				}
			}
		}
	}
	
	
	public void InputNumber(string number)
	{
		
		// Level and binding are checked on the client before anything is sent; each failure queues
		// a message and returns.
		if(CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL)>BEINVITELEVEL)
		{
			IcMessageQueue.PushMessage("等级超过10级无法受邀");
			return;	
		}
		

		if(CGameWorld.MainRole().m_bInvitedByPromotion ==true)
		{
			IcMessageQueue.PushMessage("你已经绑定了");
			return;		
		}
		CNet pNet	=	CGameWorld.GetApp().LoginNet;
		if(pNet != null)
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			if(pPacket != null)
			{
				
				// The packet is the event command, a signed sub-code byte and the typed ID string.
				// It is sent only if LoginNet and BeginWrite both give a value, and the wait state
				// starts only when Send succeeds.
				pPacket.WriteShort(CmdDefine.c2l_even);
				pPacket.WriteByte(-1);
				pPacket.WriteString(number);
				
				if(pNet.Send(pPacket))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
				}
			}
		}
	}
}
