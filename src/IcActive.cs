/*
 * Shows a claim panel for the main city's current activity reward, with one slot for the award
 * item and one for the money amount. Awake stores the component as the static instance, sends both
 * the claim and close buttons to OnLinQu with indices 0 and 1, and fills the slots through
 * SetAward. A claim checks backpack space and completion, then writes a packet of the command, the
 * byte 6 and the entry index. A wait starts only if the send succeeds, and both buttons end by
 * deleting the "BoxAward" window.
 */
using UnityEngine;

public class IcActive : MonoBehaviour
{
  /// <summary>
  /// SetAward indexes both slots directly: slot 0 holds the award item and slot 1 the money.
  /// </summary>
  public const int MAX_ITEM_NUM = 2;
  public const int CONST_SPRING_BOX_MAX_NUM = 3;

  [SerializeField]
  private UILabel m_huoyueDaoda;

  [SerializeField]
  private UILabel m_LinQuButtonLabel;
  [SerializeField]
  private Transform m_boxGrid;
  [SerializeField]
  private GameObject m_LinQuButton;

  [SerializeField]
  private GameObject m_Close;
  /// <summary>
  /// Set by SetAward; OnLinQu does nothing while it is still null.
  /// </summary>
  private stHuoYueInfo m_data;

  /// <summary>
  /// Created on the first SetAward and reused after that, so later calls add no more icons to the
  /// grid.
  /// </summary>
  private IcSlot[] m_slot = new IcSlot[MAX_ITEM_NUM];

  private static IcActive instance = null;

  public static IcActive Instance
  {
    get { return instance; }
  }
  // Use this for initialization
  void Awake()
  {
    instance = this;
    // Index 0 marks the claim button and 1 the close button; OnLinQu branches on it.
    UIEventListener.Get(m_LinQuButton, 0).onClickIndex += OnLinQu;
    UIEventListener.Get(m_Close, 1).onClickIndex += OnLinQu;
    SetAward();
  }




  public void SetAward()
  {
        stHuoYueInfo huoyueinfo = IcCommonUIManager.Instance.MainCityManage.m_pNowHuoYue;
        // With no current info, the labels, the slots and m_data all keep their previous state.
        if (huoyueinfo == null)
        {
            return;
        }
    m_data = huoyueinfo;

    GameObject obj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");

    m_huoyueDaoda.text = Language.Get("IcWelfare_6");



            CIsItem pItem = huoyueinfo.GetAwardItem();

    for (int i = 0; i < MAX_ITEM_NUM; i++)
    {
      if (m_slot[i] == null)
      {
        GameObject newSlot = AddIcon(m_boxGrid, obj);
        m_slot[i] = newSlot.GetComponent<IcSlot>();

      }
      m_slot[i].gameObject.SetActive(true);
    }
    // With no award item only the item slot is hidden; the money slot still shows.
    if (pItem == null)
    {
      m_slot[0].gameObject.SetActive(false);
    }
    else
    {
      CIsObject pobj = new CIsObject();
      // If creation fails, slot 0 stays visible and keeps the object it held before.
      if (pobj.BCreateCIsObject(pItem, 1))
      {
        m_slot[0].ServedObj = pobj;
      }

    }
    m_slot[1].SetAwardSlot(EAwardType.eAward_Money, huoyueinfo.m_iMoney, false);

    m_LinQuButtonLabel.text = Language.Get("IcWelfare_7");

  }

  void OnLinQu(GameObject go, int iIndex)
  {
    if (iIndex == 1)
    {
      IcCommonUIManager.Instance.DeleteWindow("BoxAward", true);
      return;
    }

    if (m_data == null)
    {
      return;
    }

    // Example: if two free cells are needed and the backpack has one, the message is pushed and
    // nothing is sent.
    int needCount = CGameWorld.GetItemManager().GetNeedNum(m_data.m_iItemId, 1);
    if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < needCount)
    {
      IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
      return;
    }
    if (!CGameWorld.GetHuoYueData().IsComplete(m_data.m_iIndex))
    {
      IcMessageQueue.PushMessage("没有完成任务！");
      return;
    }

    CNet pNet = CGameWorld.GetApp().MapNet;
    if (pNet != null)
    {
      CG_CmdPacket pPacket = pNet.BeginWrite();

      if (pPacket != null)
      {
        pPacket.WriteShort(CmdDefine.c2r_chengjiu);
        pPacket.WriteByte(6);
        pPacket.WriteShort((short)m_data.m_iIndex);
      }


      // The wait starts only when Send reports success; the window below is deleted either way.
      if (pNet.Send(pPacket))
      {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare, null);
      }
    }

    IcCommonUIManager.Instance.DeleteWindow("BoxAward", true);


  }

  /// <summary>
  /// The parent is set before scale and position are reset, so the icon ends up at its parent's
  /// origin at unit scale.
  /// </summary>
  GameObject AddIcon(Transform paren, GameObject obj)
  {
    GameObject go = Instantiate(obj);
    go.transform.parent = paren;
    go.transform.localScale = Vector3.one;
    go.transform.localPosition = Vector3.zero;
    return go;
  }

}
