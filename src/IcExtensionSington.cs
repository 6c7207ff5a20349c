/*
 * Shows one entry of the invite list: name, description, progress as current/target, a reward icon
 * and a claim button. Valuation sets all of these from an extension record and decides whether the
 * button is shown. A click goes to GetState, which sends a claim request on the login connection
 * unless the entry is marked claimed.
 */
using UnityEngine;

public class IcExtensionSington : MonoBehaviour {
	
	[SerializeField]
	private GameObject m_button;
	
	[SerializeField] 
	private Transform Icon;
	
	private IcSlot			m_slot;
	
	[SerializeField]
	private UILabel m_buttonLabe;
	
	[SerializeField]
	private UILabel[] m_label=new UILabel[2];
	
	[SerializeField]
	private UILabel	m_schedule;
	
	
	private extension m_Extension;
	
	/// <summary>
	/// Set by Valuation from isLingQu; GetState reads it to block a repeated claim.
	/// </summary>
	private bool m_isliangqu = false;
	//加载时
	void Awake()
	{
		UIEventListener.Get(m_button, 0).onClickIndex += onClickButton;
	}
	
	public void Valuation(extension data,bool isLingQu,bool isBangDing=false)
	{
		m_Extension = data;

		// The button shows for a claimed entry, with the claimed text, or for an entry that is
		// reached (m_isDaCheng) when isBangDing is true. Otherwise it is hidden.
		if(isLingQu ==true)
		{
			m_button.SetActive(true);
			m_buttonLabe.text = "已领取";
			m_isliangqu = true;
		}
		else
		{
			m_buttonLabe.text = "领取";
			m_isliangqu = false;
			if(!data.m_isDaCheng)
			{
				m_button.SetActive(false);
			}
			else
			{
				if(isBangDing==true)
				{
				m_button.SetActive(true);
				}
				else
				{
					m_button.SetActive(false);
				}
			}
		}
			
		m_label[0].text = data.m_name;
		m_label[1].text = data.m_miaoshu;
		int level=0;
		// The target is m_level when m_num is 0, else m_num. For example, m_current 3 with m_num 5
		// shows "3/5" in red, and 5/5 shows green.
		if(data.m_num==0)
		{
		level = data.m_level;
		}
		else
		{
			level = data.m_num;
		}
		if(data.m_current>=level)
		{
			m_schedule.color = Color.green;
		}
		else
		{
			m_schedule.color = Color.red;
		}
		m_schedule.text = string.Format("{0}/{1}",data.m_current,level);
		
		int typeId = data.m_typeId;
		int awardnumber = 1;
		if(m_slot == null)
		{
			GameObject pr = AddIcon(Icon, IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab"));
			m_slot=pr.GetComponent<IcSlot>();
		}
		m_slot.gameObject.SetActive(true);
	      // Type ids 1 to 9 are shown as EAwardType rewards and the method returns. Any other id
	      // is looked up as an item, and the slot is hidden if none is found. The amount is always
	      // 1.
	      if(typeId>0 && typeId<10)
		{
			m_slot.SetAwardSlot((EAwardType)typeId,awardnumber,false);
			return;
		}
		CIsItem m_pItem = CGameWorld.GetItemManager().Search(typeId);
		if(m_pItem==null)
		{
			m_slot.gameObject.SetActive(false);
			return;
		}
		CIsObject m_pObj = new CIsObject();
		if(m_pObj.BCreateCIsObject(m_pItem, 1))
		{
			m_slot.ServedObj = m_pObj;
		}
		m_slot.Num = awardnumber;
	}
	
	
	private void onClickButton(GameObject go, int iIndex){
		GetState();
	}
	
	//添加item
	private GameObject AddIcon(Transform paren, GameObject obj)
	{
		GameObject icon = Instantiate(obj);
		icon.transform.parent = paren.transform;
		icon.transform.localScale = Vector3.one;
		icon.transform.localPosition = Vector3.zero;
		return icon;
	}

	
	public void GetState()
	{
		if(m_isliangqu == true)
		{
			IcMessageQueue.PushMessage("不能重复领取");
			return;
		}
		CNet pNet	=	CGameWorld.GetApp().LoginNet;
		if(pNet != null)
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			if(pPacket != null)
			{
				
				pPacket.WriteShort(CmdDefine.c2l_even);
				
					
				// The sub-code byte and the value byte both follow the same m_num test as the
				// target in Valuation. When m_num is 0 the packet sends m_level; otherwise it
				// sends m_Number. Each is cast to a byte, so only its low 8 bits are sent.
				if(m_Extension.m_num==0)
				{
					pPacket.WriteByte(-24);
				}
				else
				{
					pPacket.WriteByte(-2);
				}
				if(m_Extension.m_num==0)
				{
					pPacket.WriteByte((byte)m_Extension.m_level);
				}
				else
				{
					pPacket.WriteByte((byte)m_Extension.m_Number);
				}
				if(pNet.Send(pPacket))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
				}
			}
		}
	}
	
}
