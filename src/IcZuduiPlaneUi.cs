/*
 * Shows the entry panel for a team dungeon activity: its name, description, energy requirement,
 * ticket count and reward items. Its buttons search for teammates, send an enter request with one
 * of two run flags, or close the panel. Start wires the buttons, then SetInfo looks up the current
 * activity in the active data manager and stores it in m_pdate, which the display methods and both
 * enter buttons read. Entering checks the player's level against the activity and finds the
 * activity NPC among the loaded roles. It then sends a team-enter request over the map connection
 * carrying that NPC's id and a run flag taken from the activity data.
 */
using System;
using UnityEngine;

public class IcZuduiPlaneUi : MonoBehaviour
{
    #region enum

    public const int MAX_AWARD_NUM = 2;

    #endregion

    #region data
    [SerializeField]
    private UILabel m_fubenName;

    [SerializeField]
    private UILabel m_IconName;

    [SerializeField]
    private UILabel m_MiaosuName;

    [SerializeField]
    private UILabel m_MenpiaoNum;

    [SerializeField]
    private UILabel mNeedHuoli;

    [SerializeField]
    private UILabel mNeedHuoliNum;

    [SerializeField]
    private GameObject m_parent;

    [SerializeField]
    private GameObject m_FindteammateBtn;

    [SerializeField]
    private GameObject m_GoIntoBtn;

    [SerializeField]
    private GameObject m_CloseBtn;

    [SerializeField]
    private GameObject m_UseNumBtn;

    /// <summary>
    /// Activity data set by SetInfo; it stays null when no activity matches m_iNowActiveId. Award
    /// entries 3 and 4 double as the ticket item index and the run flag.
    /// </summary>
    private IcActiiveDateManage.CActiveInfodata m_pdate;

    /// <summary>
    /// Ticket slot, created once by UpdateMenpiao and kept afterwards.
    /// </summary>
    private IcSlot m_slot;
    #endregion

    #region function

    // Use this for initialization
    void Start()
    {
        InitButtons();
        SetInfo();
        InitLanguage();
    }


    private void InitButtons()
    {
        UIEventListener.Get(m_FindteammateBtn).onClick += FindBtnClick;
        UIEventListener.Get(m_GoIntoBtn).onClick += GoIntoBtnClick;
        UIEventListener.Get(m_CloseBtn).onClick += CloseBtnClick;
        UIEventListener.Get(m_UseNumBtn).onClick += UseNumBtnClick;
    }

    private void InitLanguage()
    {
        m_FindteammateBtn.GetComponent<UILabel>().text = Language.Get("TextBtnFindFriends");
        m_GoIntoBtn.GetComponent<UILabel>().text = Language.Get("TeamBattleEnter_1");
        m_UseNumBtn.GetComponent<UILabel>().text = Language.Get("TeamBattleEnter_2");
        transform.FindChild("bgs/Lab_Liebiao 1").GetComponent<UILabel>().text = Language.Get("SearchForHisTeammatesTeamQuickly");
    }

    private void FindBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
		
        // Removes this panel before opening the team panel in its place.
        IcCommonUIManager.Instance.DeleteWindow("ZuduiFuBenUi", false);
        IcCommonUIManager.Instance.OpenWindow("teamPanel", false, true);

    }

    private void UseNumBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // The use-count button sends the same run flag plus 10. For example, flag 3 is sent as 13
        // here, while the plain enter button sends 3.
        int iRunFlag = m_pdate.m_iAwards[4].m_iItemNum;
        GoinToSprite(iRunFlag + 10);
    }

    private void GoIntoBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        int iRunFlag = m_pdate.m_iAwards[4].m_iItemNum;
        GoinToSprite(iRunFlag); //直接进入
    }

    private void GoinToSprite(int iRunJiaoben)
    {
        int iLv = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        int iNeedActive = m_pdate.m_iOpenLvl;
        // Players below the activity's open level get a localized message, and no request is sent.
        if (iNeedActive > iLv)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return;
        }

        //NPCId
        int pnpcId = m_pdate.m_iGetnpcId;
        // The NPC is looked up by its type id; if it is not among the loaded roles, nothing is
        // sent.
        IcRole pRole = CGameWorld.GetRoleManager().GetTypeRole(pnpcId);
        if (pRole == null)
        {
            return;
        }
        long pnpcUId = pRole.m_iId;

        CNet tmpNet = CGameWorld.GetApp().MapNet;
        if (tmpNet != null)
        {
            CG_CmdPacket tmpPacket = tmpNet.BeginWrite();
            if (tmpPacket != null)
            {
                tmpPacket.WriteShort((short)ServMsg.SHARE_INFO);
                tmpPacket.WriteByte((sbyte)ServMsg.TEAM_INTO_FUBEN);
                // The role id is held as a long but written as a 32-bit int, and the run flag is
                // written as a short.
                tmpPacket.WriteInt((int)pnpcUId);
                tmpPacket.WriteShort((short)iRunJiaoben);
                tmpNet.Send(tmpPacket);
            }
        }
    }

    private void CloseBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        IcCommonUIManager.Instance.DeleteWindow("ZuduiFuBenUi", true);
    }

    private void SetInfo()
    {
        int iacitveId = CGameWorld.GetActiveDataManage().m_iNowActiveId;
        IcActiiveDateManage.CActiveInfodata pdata = CGameWorld.GetActiveDataManage().FindActiveInfoByActiveId(iacitveId);
        if (pdata == null)
        {
            return;
        }
        m_pdate = pdata;

        //需要活力
        mNeedHuoli.text = Language.Get("Text_NeedActivityNum") + ' ';
        int nMyhuoli = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_HuoLi);
        // The required energy is fixed at 250 here. The number turns green when the player has at
        // least that much and red otherwise, using NGUI colour markup.
        int nNeedhuoli = 250;
        if (nMyhuoli >= nNeedhuoli)
        {
            mNeedHuoliNum.text = string.Format("[00FF00]{0}[-]", nNeedhuoli);
        }
        else
        {
            mNeedHuoliNum.text = string.Format("[FF0000]{0}[-]", nNeedhuoli);
        }

        UpdateLab();
        UpdateMenpiao();
        UpdateAward();
    }

    private void UpdateLab()
    {
        //名字、介绍
        m_fubenName.text = m_pdate.m_activeName;
        // The data stores line breaks as the two characters backslash and n, which are turned into
        // real newlines here.
        m_MiaosuName.text = m_pdate.m_ActiveMubiaoName.Replace("\\n", "\n");
    }

    private void UpdateMenpiao()
    {
        //门票
        int index1 = m_pdate.m_iAwards[3].m_iItemNum;//门票索引
        // The slot is built only once, so later calls leave the slot and the ticket count
        // unchanged; the count shown is the one from creation.
        if (m_slot == null)
        {
            GameObject goSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject slotObj = CUtil.AddChild(m_IconName.gameObject, goSlot);
            if (slotObj != null)
            {
				slotObj.transform.localPosition = new Vector3(45, 0, 0);
                m_slot = slotObj.GetComponent<IcSlot>();
                if (m_slot != null)
                {
                    CIsItem pitem = CGameWorld.GetItemManager().Search(index1);
                    if (pitem == null)
                    {
                        return;
                    }
                    CIsObject pobject = new CIsObject();
                    if (pobject.BCreateCIsObject(pitem, 1))
                    {
                        m_slot.ServedObj = pobject;
                        m_slot.SetTrace(999999);
                        m_IconName.text = pobject.QualityName;
                        //门票数量
                        CIsContainer backPack = CGameWorld.MainRole().GetBackPack();
                        if (backPack == null)
                        {
                            return;
                        }
                        int ticketCount = backPack.Count(index1);
                        if (ticketCount < 0)
                        {
                            return;
                        }
                        // Shown as tickets owned over the one needed: 0 gives a red 0/1, 2 gives a
                        // green 2/1. A negative count leaves the label as it was.
                        if (ticketCount < 1)
                        {
                            m_MenpiaoNum.text = string.Format("[FF0000]{0}[-]/1", ticketCount);
                        }
                        else
                        {
                            m_MenpiaoNum.text = string.Format("[00FF00]{0}[-]/1", ticketCount);
                        }

                        // Every child of the slot object is deactivated once the ticket is set,
                        // while the ticket name stays on m_IconName.
                        int cCount = m_slot.transform.childCount;
                        for (int j = 0; j < cCount; j++)
                        {
                            m_slot.transform.GetChild(j).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    private void UpdateAward()
    {
        //奖品面板
        CUtil.DeleteAllChildren(m_parent);
        // Checks the first five award entries and skips those with item id 0. A missing item
        // definition returns at once, so the later entries are not shown.
        for (int i = 0; i < 5; ++i)
        {
            if (m_pdate.m_iAwards[i].m_iItemId == 0)
            {
                continue;
            }
            GameObject goSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject slotObj = CUtil.AddChild(m_parent, goSlot);
            if (slotObj != null)
            {
                IcSlot slot = slotObj.GetComponent<IcSlot>();
                int index = m_pdate.m_iAwards[i].m_iItemId;
                CIsItem pitem = CGameWorld.GetItemManager().Search(index);
                if (pitem == null)
                {
                    return;
                }
                CIsObject pobject = new CIsObject();
                if (pobject.BCreateCIsObject(pitem, 1))
                {
                    slot.ServedObj = pobject;
                }
            }
        }
    }

    void Update()
    {

    }

    #endregion

}
