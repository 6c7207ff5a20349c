/*
 * Holds the local player character's client-side state and behaviour on top of IcRole. A 48-slot
 * integer array, filled from server packets, holds packed counters, bit masks and decimal-digit
 * flags, and the award, activity, extension and month-card queries decode them. Owned servants are
 * kept in a dictionary keyed by role id. Deployed fighting servants sit in a separate list whose
 * m_bFightServant flags are set and cleared by the add/remove methods. Taps, target selection,
 * auto-fight, auto-tasks and AI skill choice go through an IcRoleAINew instance created on first
 * need. Outgoing actions are written as command packets on the map connection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Overrides IcRole's death, resurrection, per-frame update, auto-fight, selection and
/// skill-selection hooks; the other members are player-only additions.
/// </summary>
public class IcPlayer : IcRole
{
    public int m_iRoleCrateTime;
    /// <summary>
    /// Bit flags set by AddVipBao and tested by IsCheckVipbao; no method in this class clears them.
    /// </summary>
    private int m_iVipBao;
    /// <summary>
    /// Gold balance. SetVipMoney and AddVipMoney keep it at zero or above, and TryUseVipMoney only
    /// compares against it without subtracting.
    /// </summary>
    private int m_iVipMenoy;
    private IcRole prevTarget;
    public string m_strPromotionId;
    public bool m_bInvitedByPromotion;
    /// <summary>
    /// Bit mask read by IsFirstCharge, where bit n set means product n no longer counts as a first
    /// charge.
    /// </summary>
    private int m_iFirstState;
    /// <summary>
    /// Round-robin cursors into activeSkill for SelectActiveSkill and SelectCureSkill; each is
    /// reduced modulo 3 before use, so any stored value stays a valid slot.
    /// </summary>
    private int m_curActiveSkillIdx;
    private int m_curCureSkillIdx;
    /// <summary>
    /// Start slot for SelectOrdinarySkill, kept between calls so successive calls rotate through
    /// the three ordinary-skill slots.
    /// </summary>
    private int curSearchIndex;
    /// <summary>
    /// Created on demand by SetAutoFight(true), SetAutoTask and an attacking SelectedRole; the
    /// methods that forward to the AI do nothing while it is null.
    /// </summary>
    private IcRoleAINew m_pAiLogic;

    /// <summary>
    /// Saved attributes indexed by EPlayerSaveAttr. UpdateSaveAttr rejects indexes at or above
    /// EPSA_MAX, while Get/Set/AddSaveAttr index directly, so an index outside the array throws
    /// IndexOutOfRangeException. ClearInfo replaces it with a fresh zeroed array.
    /// </summary>
    private int[] m_saveAttr = new int[48];

    /// <summary>
    /// Every owned servant keyed by role id; AddServant removes an existing entry for the same id
    /// before inserting.
    /// </summary>
    private Dictionary<long, IcRole> m_servants = new Dictionary<long, IcRole>();
    /// <summary>
    /// Deployed servants in deployment order, which is the order GetFightServant(idx) indexes;
    /// readers null-check entries.
    /// </summary>
    public List<IcRole> m_fightServants = new List<IcRole>();
    /// <summary>
    /// Roles queued by PrepareTransferToNewMap, initialised on the new map and then cleared by
    /// TransferToNewMap.
    /// </summary>
    private List<IcRole> m_transferBetweenMap = new List<IcRole>();
    /// <summary>
    /// Current target; m_selectEffect is the ground ring that follows it, and DeselectRole deletes
    /// both together.
    /// </summary>
    private IcRole m_selectedRole;
    private IcEffectBase m_selectEffect;

    /// <summary>
    /// Ground marker of the last tap-to-move; MoveToOnGesture removes the old one before adding a
    /// new one, so at most one is tracked.
    /// </summary>
    private IcEffectBase m_tapEffect;
    public int m_clientCollectScriptId;

    /// <summary>
    /// True when any bit of iSte is already stored, not only when all of them are.
    /// </summary>
    private bool IsCheckVipbao(int iSte)
    {
        return (iSte & m_iVipBao) > 0;
    }

    /// <summary>
    /// Because the test is "any bit", a multi-bit value that shares one stored bit is not merged:
    /// with stored 1 and iSte 3 the overlap is 1, so bit value 2 stays unset.
    /// </summary>
    public void AddVipBao(int iSte)
    {
        if (IsCheckVipbao(iSte))
        {
            return;
        }
        m_iVipBao |= iSte;
    }

    //查看任务指定UI是否完成
    public bool CheckIsFinishedUI(IcTask pTask)
    {
        // Only the first entry of the task's m_iKillType is read, cast to EOpenUIType. A null task
        // or any UI type not listed yields false.
        if (pTask == null)
        {
            return false;
        }
        switch ((EOpenUIType)pTask.m_iKillType[0])
        {
            // The main role is looked up through CGameWorld.MainRole() rather than this instance,
            // then each servant; any one holding a strengthened item satisfies the task.
            case EOpenUIType.EOpenUIType_DuanZhao:
                {
                    if (CGameWorld.MainRole().IsStrengthItem())
                    {
                        return true;
                    }
                    foreach (IcRole icRole in m_servants.Values)
                    {
                        if (icRole != null && icRole.IsStrengthItem())
                        {
                            return true;
                        }
                    }
                    return false;
                }
            case EOpenUIType.EOpenUIType_XiShou:
                return true;
            // Unlike the case above, only servants are checked here, not the main role.
            case EOpenUIType.EOpenUIType_StrengtuItem:
                {
                    foreach (IcRole icRole in m_servants.Values)
                    {
                        if (icRole != null && icRole.IsStrengthItem())
                        {
                            return true;
                        }
                    }
                    return false;
                }
        }
        return false;
    }

    /// <summary>
    /// Searches each servant's equipment box for an item with this id and returns the servant that
    /// holds it, or null when none does; if several match, dictionary enumeration order decides.
    /// </summary>
    public CBaseCreature FindServantByItemId(int ioId)
    {
        foreach (KeyValuePair<long, IcRole> item in m_servants)
        {
            if (item.Value != null)
            {
                CIsObject pObj = item.Value.GetEquipBox().FindPetItemById(ioId);
                if (pObj != null)
                {
                    return item.Value;
                }
            }
        }
        return null;
    }

    // 设置金子
    public void SetVipMoney(int inum)
    {
        // A negative input is stored as 0.
        m_iVipMenoy = inum;
        if (m_iVipMenoy < 0)
        {
            m_iVipMenoy = 0;
        }
    }
    /// <summary>
    /// A negative amount larger than the balance leaves 0: a balance of 30 plus -50 gives 0, not
    /// -20.
    /// </summary>
    public void AddVipMoney(int inum)
    {
        m_iVipMenoy += inum;
        if (m_iVipMenoy < 0)
        {
            m_iVipMenoy = 0;
        }
    }
    public int GetVipMoney()
    {
        return m_iVipMenoy;
    }
    /// <summary>
    /// Checks affordability only; the balance is not reduced here. Zero or negative amounts return
    /// false, and a shortfall opens the recharge prompt through BuyMoney(1) unless ShowTips is
    /// false.
    /// </summary>
    public bool TryUseVipMoney(int inum, bool ShowTips = true)
    {
        if (inum <= 0)
        {
            return false;
        }

        if (m_iVipMenoy < inum)
        {
            if (ShowTips)
            {
                BuyMoney(1);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares the amount with save-attribute slot 0. Zero passes whenever that slot is
    /// non-negative and negative amounts fail. A shortfall calls BuyQuick with the requested amount
    /// when the common UI instance exists.
    /// </summary>
    public bool TryUseTongBan(int inum)
    {
        if (inum < 0)
        {
            return false;
        }
        if (m_saveAttr[0] < inum)
        {
            if (IcCommonUIManager.Instance != null)
            {
                IcCommonUIManager.Instance.BuyQuick(1, inum);
            }
            return false;
        }
        return true;
    }
    

    /// <summary>
    /// Index 0 offers VIP shop product 1 in a confirmation box whose OK handler is BuyGold. Index 1
    /// offers recharge through BuyVipMoney. Index 2 and any other value show nothing.
    /// </summary>
    public void BuyMoney(int index)
    {
        switch (index)
        {
            // 买金钱
            case 0:
                {
                    stVipShopData pProduct = CGameWorld.GetItemManager().GetiItemIdVipShopItem(1);
                    // With no such product in the shop table, no box is shown.
                    if (pProduct == null)
                    {
                        return;
                    }
                    IcMessageBox.ShowMessage(string.Format(Language.Get("Tips_MoneyNotEnoughToBuy"), pProduct.m_iNeedMoney, pProduct.m_iNum), Language.Get("OK"), Language.Get("Cancel"), BuyGold, null, pProduct);
                }
                break;
            case 1:
                IcMessageBox.ShowMessage(Language.Get("NoEnoughVipMoneyChongZhi"), Language.Get("OK"), Language.Get("Cancel"), BuyVipMoney, null);
                break;
            case 2:
                break;
        }
    }

    /// <summary>
    /// Every window except the main one is closed before the recharge window opens.
    /// </summary>
    private void BuyVipMoney(object[] arge)
    {
        IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
        IcCommonUIManager.Instance.OpenWindow("RechargeUI", false ,true);
    }

    /// <summary>
    /// Expects the product handed to ShowMessage in BuyMoney case 0 as arge[0]; the as-cast gives
    /// null for any other type.
    /// </summary>
    private void BuyGold(object[] arge)
    {
        stVipShopData pProduct = arge[0] as stVipShopData;
        pProduct.SendBuyVipShopItem(1);
    }

    // 更新玩家存储信息
    public bool UpdateSaveAttr(CG_CmdPacket cmd)
    {
        // Packet layout is a signed byte index followed by an int value. An index outside
        // 0..EPSA_MAX-1 returns false before the value is read.
        int index = cmd.ReadSByte();
        if (index < 0 || index >= (int)EPlayerSaveAttr.EPSA_MAX)
        {
            return false;
        }

        // The old value is kept before the overwrite so the change can be reported further down.
        int iOldValue = m_saveAttr[index];
        int iNewValue = cmd.ReadInt();
        m_saveAttr[index] = iNewValue;
        switch (index)
        {
            case (int)EPlayerSaveAttr.EPSA_Money:
                if (IcMoney.Instance != null)
                {
                    IcMoney.Instance.UpdatMoneyInfo();
                }
                {
                    // Only gains are counted. Going from 100 to 150 feeds 50 into the AI money
                    // counter and the money fly-in, while 150 to 100 feeds 0.
                    int deta = iNewValue - iOldValue;
                    if (deta < 0)
                    {
                        deta = 0;
                    }
                    CGameWorld.MainRole().AddAiCount(EAICountState.addmoney, deta);
                    CGameWorld.GetItemUiMoveManage().AddItemUiMove(EItemUiMove.EItem_Money, null, deta);
                }
                break;
            case (int)EPlayerSaveAttr.EPSA_Money_Donate:
                if (IcRecharge.Instance)
                {
                    IcRecharge.Instance.RefreshUI();
                }
                break;
            default:
                break;
        }


        // Gets the signed change for every index, so the 150 to 100 case passes -50 here.
        IcCommonUIManager.Instance.ShowSaveAttrAdd(index, iNewValue - iOldValue);
        return true;
    }

    public void LookDownTime(EPlayerTime iIndex)
    {
    }

    public int GetPlayerDownTime(EPlayerTime index)
    {
        return 0;
    }

    public void SetPlayerDownTime(int index, int iValue)
    {
    }

    public int GetCheckPlayerVarDec(int idx, int iDecIndex)
    {
        return -1;
    }

    /// <summary>
    /// No bounds check here or in the two setters below; the index must lie inside the 48-slot
    /// array.
    /// </summary>
    public int GetSaveAttr(int idx)
    {
        return m_saveAttr[idx];
    }

    public void SetSaveAttr(int idx, int value)
    {
        m_saveAttr[idx] = value;
    }

    public void AddSaveAttr(int idx, int add)
    {
        m_saveAttr[idx] += add;
    }

    /// <summary>
    /// 是否本日活动状态
    /// </summary>
    /// <param name="iType"></param>
    /// <returns></returns>
    public bool IsHuoDongState(EHuoDongStateType iType)
    {
        // Each EHuoDongStateType value above EHDS_NONE acts as a bit mask over
        // EPSA_DayHuoDongState. The result is true when any of its bits is set there.
        if (iType > EHuoDongStateType.EHDS_NONE) 
        { 
            return ((int)iType & m_saveAttr[(int)EPlayerSaveAttr.EPSA_DayHuoDongState]) != 0;
        }

        return false;
    }

    /// <summary>
    /// 设置活动状态
    /// </summary>
    public bool SetHuoDongState(EHuoDongStateType iType, bool bClear)
    {
        // Returns false without a change for EHDS_NONE or below. bClear removes the bits with AND
        // NOT, otherwise they are ORed in. For example, stored 6 (binary 110) cleared with 2
        // becomes 4, and set with 1 it becomes 7.
        if (iType <= EHuoDongStateType.EHDS_NONE)
        {
            return false;
        }

        int iMask = (int)iType;
        if (bClear) 
        { 
            iMask = ~iMask;
            m_saveAttr[(int)EPlayerSaveAttr.EPSA_DayHuoDongState] &= iMask;
        }
        else 
        { 
            m_saveAttr[(int)EPlayerSaveAttr.EPSA_DayHuoDongState] |= iMask;
        }

        return true;
    }

    public int GetServantCount()
    {
        return m_servants.Count;
    }

    #region CBaseCreature Interface
    /// <summary>
    /// Matches by reference against each deployed servant; the long overload below matches by GetId
    /// instead.
    /// </summary>
    public bool IsFightServant(CBaseCreature role )
    {
        if (role == null)
        {
            return false;
        }
        int iCount = m_fightServants.Count;
        for (int i=0;i<iCount;i++)
        {
            if (role == m_fightServants[i])
            {
                return true;
            }
        }
        return false;    
    }
    #endregion

    public bool IsFightServant(long id)
    {
        int iCount = m_fightServants.Count;
        for (int i = 0; i < iCount; i++)
        {
            if (m_fightServants[i] != null && m_fightServants[i].GetId() == id)
            {
                return true;
            }
        }
        return false;    
    }

    public int GetFightServantCount()
    {
        return m_fightServants.Count;
    }

    /// <summary>
    /// Null entries and dead servants are not counted.
    /// </summary>
    public int GetAliveFightServantCount()
    {
        int iCount = 0;
        for (int i = 0, iMax = m_fightServants.Count; i < iMax; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null && pServant.IsAlive())
            {
                iCount++;
            }
        }

        return iCount;
    }

    /// <summary>
    /// Null is ignored. An entry with the same id is removed first. When FindServantByTypeId finds
    /// a servant with the same type id, the first servant whose m_iBornTypeId equals the new role's
    /// is also removed. Then the role is inserted and the summon/death prompt is refreshed.
    /// </summary>
    public void AddServant(IcRole role)
    {
        if (role != null)
        {
            long id = role.m_iId;
            if (m_servants.ContainsKey(id))
            {
                RemoveServant(role);
            }
            if (FindServantByTypeId(role.GetTypeId())!=null)
            {
                RemoveServantByTypeId(role);
            }
            m_servants.Add(id, role);
			// When GetDoEventNum(22, 2) reports 0 and this is the only servant, the screen goes
			// back to the main window and auto-fight stops. On maps with id 1000 or lower, while
			// the main city UI exists, the servant guide is queued for later.
			int servantNum = IcCommonUIManager.Instance.GetDoEventNum(22, 2);
            if (servantNum == 0)
            {
                if (m_servants.Count == 1)
                {
                    IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                    CGameWorld.MainRole().SetAutoFight(false);
                    //判断是否回城
                    CBaseMap pMap = CGameWorld.GetMap();
                    if (pMap != null && (pMap.m_iId <= 1000) && IcCommonUIManager.Instance.MainCityManage != null)
                    {
                        CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_Servant);
                    }
                }
            }

            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();//显示召唤或死亡提示
            }
        }
    }

    /// <summary>
    /// Copies the values into a new list, so callers can sort or change it without touching
    /// m_servants. It is sorted with Compare unless bSort is false.
    /// </summary>
    public List<IcRole> GetServantList(bool bSort = true)
    {
        List<IcRole> list = new List<IcRole>();
        foreach (IcRole servant in m_servants.Values)
        {
            list.Add(servant);
        }
        if (bSort)
        {
            list.Sort(Compare);
        }
        return list;
    }

    /// <summary>
    /// Same copy as GetServantList, but unsorted unless asked.
    /// </summary>
    public List<IcRole> GetServantRoleList(bool bSort = false)
    {
        List<IcRole> list = new List<IcRole>();
        foreach (IcRole servant in m_servants.Values)
        {
            list.Add(servant);
        }
        if (bSort)
        {
            list.Sort(Compare);
        }
        return list;
    }

    /// <summary>
    /// Null entries sort first. Otherwise higher ERA_LEVEL comes first, with ties broken by higher
    /// EAR_GOATTACK. Levels 30 and 25 put the level-30 role first; two level-30 roles with values 5
    /// and 8 put the 8 first.
    /// </summary>
    private static int Compare(CBaseCreature x, CBaseCreature y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        int xVal = x.GetAttr((int)ERoleAttr.ERA_LEVEL);
        int yVal = y.GetAttr((int)ERoleAttr.ERA_LEVEL);
        if (xVal > yVal)
        {
            return -1;
        }
        else if (xVal < yVal)
        {
            return 1;
        }

        int xValLvl = x.GetAttr((int)ERoleAttr.EAR_GOATTACK);
        int yValLvl = y.GetAttr((int)ERoleAttr.EAR_GOATTACK);
        if (xValLvl > yValLvl)
        {
            return -1;
        }
        else if (xValLvl < yValLvl)
        {
            return 1;
        }
        return 0;
    }

    //判断本人是否强化
    public bool IsRoleEquipStrength()
    {
        // True when the main role, taken from CGameWorld.MainRole(), or any servant has a
        // strengthened item.
        if (CGameWorld.MainRole().IsStrengthItem())
        {
            return true;
        }
        foreach (IcRole icRole in m_servants.Values)
        {
            if (icRole.IsStrengthItem())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when the id is not present.
    /// </summary>
    public IcRole GetServant(long roleId)
    {
        IcRole servant;
        m_servants.TryGetValue(roleId, out servant);
        return servant;
    }

    /// <summary>
    /// Linear scan matching m_iDataId; the first match in dictionary enumeration order is returned.
    /// </summary>
    public IcRole GetServantByDataId(int dataId)
    {
        foreach (IcRole servant in m_servants.Values)
        {
            if (servant != null && servant.m_iDataId == dataId)
            {
                return servant;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches GetTypeId, the same test AddServant uses to decide whether to run
    /// RemoveServantByTypeId.
    /// </summary>
    public IcRole FindServantByTypeId(int iTypeId)
    {
        foreach (IcRole servant in m_servants.Values)
        {
            if (servant != null && servant.GetTypeId() == iTypeId)
            {
                return servant;
            }
        }
        return null;
    }

    public void RemoveServant(IcRole role)
    {
        if (role != null)
        {
            m_servants.Remove(role.GetId());
        }
    }

    /// <summary>
    /// Compares m_iBornTypeId and removes only the first match. The break is required because
    /// removing from a Dictionary while enumerating it makes the next MoveNext throw.
    /// </summary>
    public void RemoveServantByTypeId(IcRole role)
    {
        if (role != null)
        {
            foreach (IcRole servant in m_servants.Values)
            {
                if (servant!=null && servant.m_iBornTypeId == role.m_iBornTypeId)
                {
                    m_servants.Remove(servant.GetId());
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Looks the role up by id, then removes it through RemoveServant(IcRole), which uses the key
    /// returned by GetId(). Returns the role found, or null if the id is absent.
    /// </summary>
    public IcRole RemoveServant(int iRoleId)
    {
        IcRole pRole = null;
        if (m_servants.TryGetValue(iRoleId, out pRole))
        {            
            RemoveServant(pRole);
            return pRole;
        }
        return null;
    }

    public bool IsServant(IcRole role)
    {
        if (role != null)
        {
            return m_servants.ContainsKey(role.GetId());
        }
        return false;
    }

    /// <summary>
    /// Matches m_iDataId rather than the dictionary key.
    /// </summary>
    public bool IsServant(int iDataid)
    {
        foreach (IcRole servant in m_servants.Values)
        {
            if (servant != null && servant.m_iDataId == iDataid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Resets the player for reuse in this order: guild fields and save attributes, servant
    /// collections, skills, tap marker, selection, and finally PK mode back to peace.
    /// </summary>
    public void ClearAll()
    {
        ClearInfo();
        ClearAllServant();
        ClearAllSkill();
        RemoveTapEffect();
        DeselectRole();
        SetPkState((int)IcRole.EPkModel.EPM_PEACE);  //清空player pk状态
    }
    void ClearInfo()
    {
        m_iGuildId = 0;
        m_iEnemyGuildId = 0;
        guildName = string.Empty;
        m_iGuildZhiWei = 0;
        m_iGuildQiZhi = 0;
        m_iJunXianId = 0;
        m_saveAttr = null;
        m_saveAttr = new int[48];
    }
    /// <summary>
    /// Roles removed from the fight list keep their m_bFightServant flag; RemoveServantAll is the
    /// variant that resets it.
    /// </summary>
    public void ClearAllServant()
    {
        m_servants.Clear();
        m_fightServants.Clear();
    }


    /// <summary>
    /// 军衔技能等级读取
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int GetJunXianSkillLvl(int index)
    {
        if (index < 0 || index > 4)
        {
            return -1;
        }

        int ret = 0;
        return ret + 1;
    }


    /// <summary>
    /// 读取活动次数 每天一启
    /// </summary>
    /// <param name="iDayIndex">字段索引</param>
    /// <param name="index">具体活动的索引 ， 从0开始</param>
    /// <returns></returns>
    public int GetDoEven(int iDayIndex, int index)
    {
        if (iDayIndex < 8 && iDayIndex > 9) 
        { 
            return 0;
        }
        // Only digit positions 0..9 exist in an int, so any other index returns 0.
        if (index < 0 || index > 9) 
        {
            return 0;
        }

		// iMod becomes 10 to the power index, at most 10^9, which still fits in an int.
		int iMod = 1;
		for(int i = 0; i < index; i++)
		{
			iMod *= 10;
		}
		
		// Returns the decimal digit at position index, counted from the right. A stored 4521 with
		// index 2 gives 4521 / 100 % 10 = 5.
		int iStatus = GetSaveAttr(iDayIndex);
		return (iStatus / iMod) % 10;
    }

    #region fightServants
    //重设战宠技能冷却
    public void ResetAllFightServantSkillCoolDown()
    {
        // Null entries are skipped.
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] == null)
            {
                continue;
            }
            m_fightServants[i].ClearSkillCoolDown();
        }
    }
    /// <summary>
    /// 清空战斗宠物列表
    /// </summary>
    public void ClearFightServant()
    {
        // Unlike RemoveServantAll, this leaves each role's m_bFightServant flag as it was.
        m_fightServants.Clear();
    }

    /// <summary>
    /// 添加战宠
    /// </summary>
    public void AddServantToFightList(short iTypeId, long id)
    {
        // Finds the owned servant by type id and gives it the new id. It then pushes its attack
        // mode to the main city UI when that UI exists, and appends it to the fight list. An
        // unknown type id does nothing.
        IcRole pServant = FindServantByTypeId(iTypeId);
        if (pServant == null)
        {
            return;
        }

        pServant.m_iId = id;

        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.MainCityManage != null)
        {
            IcCommonUIManager.Instance.MainCityManage.SetPetAttackMode(pServant.GetRoleInfo().GetAttackMode());
        }
        AddServantToFightList(pServant);
    }

    /// <summary>
    /// List&lt;T&gt; allows duplicates, so adding the same servant twice gives two entries; the
    /// flag is set either way.
    /// </summary>
    public void AddServantToFightList(IcRole pServant)
    {
        if (pServant == null)
        {
            return;
        }

        m_fightServants.Add(pServant);
        pServant.m_bFightServant = true;
    }

    /// <summary>
    /// Matches m_iDataId, not m_iId, and removes only the first match through the overload below.
    /// </summary>
    public void RemoveServantToFightList(long id)
    {
        IcRole pServant = null;
        int iSize = m_fightServants.Count;
        for (int i = 0; i < iSize; i++)
        {
            if (m_fightServants[i].m_iDataId == id)
            {
                pServant = m_fightServants[i];
                break;
            }
        }

        if (pServant != null)
        {
            RemoveServantToFightList(pServant);
        }
    }

    /// <summary>
    /// List.Remove takes out only the first occurrence, and the flag is cleared regardless.
    /// </summary>
    public void RemoveServantToFightList(IcRole pServant)
    {
        if (pServant == null)
        {
            return;
        }

        m_fightServants.Remove(pServant);
        pServant.m_bFightServant = false;
    }

    /// <summary>
    /// Clears every non-null role's flag before emptying the list, so no role stays marked as
    /// fighting.
    /// </summary>
    public void RemoveServantAll()
    {
        for (int i = 0, iSize = m_fightServants.Count; i < iSize; i++)
        {
            if (m_fightServants[i] != null)
            {
                m_fightServants[i].m_bFightServant = false;
            }
        }

        m_fightServants.Clear();
    }

    /// <summary>
    /// index stays -1 and false is returned for a null role or one that is not deployed.
    /// </summary>
    public bool GetFightServantIndex(IcRole role, out int index)
    {
        index = -1;
        if (role == null)
        {
            return false;
        }
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null && role == m_fightServants[i])
            {
                index = i;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An out-of-range idx returns null instead of throwing.
    /// </summary>
    public IcRole GetFightServant(int idx)
    {
        if (idx < 0 || idx >= m_fightServants.Count)
        {
            return null;
        }
        return m_fightServants[idx];
    }
    /// <summary>
    /// Matches m_iDataId; GetFightServantByTypeId below matches GetTypeId.
    /// </summary>
    public IcRole GetFightServantById(int id)
    {
        for (int i = 0, iCount = m_fightServants.Count; i < iCount; i++)
        {
            if (m_fightServants[i] != null && m_fightServants[i].m_iDataId == id)
            {
                return m_fightServants[i];
            }
        }

        return null;
    }

    public IcRole GetFightServantByTypeId(int id)
    {
        for (int i = 0, iCount = m_fightServants.Count; i < iCount; i++)
        {
            if (m_fightServants[i] != null && m_fightServants[i].GetTypeId() == id)
            {
                return m_fightServants[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first alive deployed servant in list order, or null.
    /// </summary>
    public IcRole GetAliveFightServant()
    {
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null && m_fightServants[i].IsAlive())
            {
                return m_fightServants[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Dead servants keep their current auto-fight setting.
    /// </summary>
    public void SetAutoFightServant(bool bAuto)
    {
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null && m_fightServants[i].IsAlive())
            {
                m_fightServants[i].SetAutoFight(bAuto);
            }
        }
    }
    #endregion

    //奖励是否可以领取
    public bool TryDayAward(int dayIndex, bool message = false)
    {
        // dayIndex must be 1..30 and not above the login-day count kept in the last two decimal
        // digits of EPSA_LoginDay. A stored 1207 gives day 7, so days 1..7 qualify. Claimed days
        // and days with no award entry fail. Bag space is only checked when message is true, so
        // IsContainDailyTip, which passes false, ignores it.
        if (dayIndex < 1 || dayIndex > 30)
        {
            return false;
        }

        int curDay = GetSaveAttr((int)EPlayerSaveAttr.EPSA_LoginDay) % 100;
        if (dayIndex > curDay)
        {
            return false;
        }

        if (IsDayAward(dayIndex))
        {
            if (message)
            {
                IcMessageQueue.PushMessage(Language.Get("Day_Award_Already"));
            }
            return false;
        }
        stDayAward pairAward = CGameWorld.GetItemManager().GetDayAward(dayIndex);
        if (pairAward == null)
        {
            return false;
        }

        // The bag needs at least as many empty slots as GetAwardTypeCount returns for -1 and for
        // 3; falling short of either count sets bEmptyBag.
        bool bEmptyBag = (CGameWorld.MainRole().GetEmptyItemCount() < pairAward.GetAwardTypeCount(-1)) 
                        || (CGameWorld.MainRole().GetEmptyItemCount() < pairAward.GetAwardTypeCount(3)); ;
        if (message)
        {
            if (m_pBackPack == null || bEmptyBag)
            {
                // 背包空格不足，显示提示
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "libaopanel", EMaterialDefault.EMD_LIFESKILL);
                }
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 是否已领取指定天数的奖励
    /// </summary>
    /// <param name="dayIndex">参数应为1到9</param>
    /// <returns></returns>
    public bool IsDayAward(int dayIndex)
    {
        // Day n is bit n of EPSA_DayBitMask, so day 3 tests value 8. Bit 0 is not reached by the
        // days 1..30 that TryDayAward accepts.
        int shift = dayIndex % 32;
        long bit = 1;
        bit <<= shift;

        long iDayBitMask = GetSaveAttr((int)EPlayerSaveAttr.EPSA_DayBitMask);
        if ((iDayBitMask & bit) != 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否已领取指定天数的成长计划奖励
    /// </summary>
    /// <param name="dayIndex">参数应为0-31</param>
    /// <returns></returns>
    public bool IsGrowthPlanning(int dayIndex)
    {
        // Same layout over EPSA_GrowthPlan; index 0 tests bit 0 (value 1).
        int shift = dayIndex % 32;
        long bit = 1;
        bit <<= shift;

        long iDayBitMask = GetSaveAttr((int)EPlayerSaveAttr.EPSA_GrowthPlan);
        if ((iDayBitMask & bit) != 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// 是否已领取指定天数的节日奖励
    /// </summary>
    /// <returns></returns>
    public bool IsJieRiDayAward(int dayIndex)
    {
        int mon = GetSaveAttr((int)EPlayerSaveAttr.EPSA_FestivalDays) % 100;    //月
        // The stored value divided by 100 is the day mask. A stored 1203 gives mask 12 (binary
        // 1100), so days 2 and 3 read as claimed.
        long iDayBitMask = GetSaveAttr((int)EPlayerSaveAttr.EPSA_FestivalDays) / 100;
        if ((iDayBitMask & (1 << (dayIndex))) != 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests bit index % 32 of EPSA_VipLvlBitMask.
    /// </summary>
    public bool IsVipAward(int index)
    {
        int shift = index % 32;
        long bit = 1;
        bit <<= shift;

        int iVipMask = GetSaveAttr((int)EPlayerSaveAttr.EPSA_VipLvlBitMask);
        if ((iVipMask & bit) != 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 领取等级奖励
    /// </summary>
    /// <param name="index">0-16</param>
    /// <returns></returns>
    public bool TryLevelAward(int iIndex, bool message = false)
    {
        // Accepts index 0..16. It fails when the award is already claimed, missing from the table,
        // when there is no fight role, or when the main role's level is below m_iNeedLvl. As with
        // daily awards, bag space is only checked when message is true.
        if (iIndex < 0 || iIndex > 16)
        {
            return false;
        }

        if (IsLevelAward(iIndex))
        {
            if (message)
            {
                IcMessageQueue.PushMessage(Language.Get("Award_Already"));
            }
            return false;
        }
        stLevelAward pairAward = CGameWorld.GetItemManager().GetLvlAward(iIndex);
        if (pairAward == null)
        {
            return false;
        }

        if (CGameWorld.FightRole() == null || CGameWorld.MainRole().GetLevel() < pairAward.m_iNeedLvl)
        {
            if (message)
            {
                IcMessageQueue.PushMessage(Language.Get("Level_Unsatisfied"));
            }
            return false;
        }

        bool bEmptyBag = (CGameWorld.MainRole().GetEmptyItemCount() < pairAward.GetAwardTypeCount(-1))
                        || (CGameWorld.MainRole().GetEmptyItemCount() < pairAward.GetAwardTypeCount(3)); ;
        if (message)
        {
            if (m_pBackPack == null || bEmptyBag)
            {
                // 背包空格不足，显示提示
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "libaopanel", EMaterialDefault.EMD_LIFESKILL);
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Shifted by one: index 0 tests bit 1 (value 2), and index 16 tests bit 17.
    /// </summary>
    public bool IsLevelAward(int iIndex)
    {
        int shift = (iIndex + 1) % 32;
        long bit = 1;
        bit <<= shift;

        long iLevelMask = GetSaveAttr((int)EPlayerSaveAttr.EPSA_LvlBitMask);
        if ((iLevelMask & bit) != 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// 是否已领取  书卷
    /// </summary>
    /// <param name="index">0-8</param>
    /// <returns></returns>
    public bool IsInviteAwardaA(int iIndex)
    {
        // Tests bit iIndex % 32 of EPSA_InviteAwardA.
        int shift = iIndex % 32;
        long bit = 1;
        bit <<= shift;
        long iMask = GetSaveAttr((int)EPlayerSaveAttr.EPSA_InviteAwardA);
        if ((iMask & bit) != 0)
        {
            return true;
        }
        return false;
    }

    //是否已领取 银票
    public bool IsInviteAwardaB(int iIndex)
    {
        // Same bit test over EPSA_InviteAwardB.
        int shift = iIndex % 32;
        long bit = 1;
        bit <<= shift;

        long iMask = GetSaveAttr((int)EPlayerSaveAttr.EPSA_InviteAwardB);
        if ((iMask & bit) != 0)
        {
            return true;
        }

        return false;
    }

   

    /// <summary>
    /// True when any unclaimed level award can be taken now. Each check goes through
    /// CGameWorld.MainRole() with messages off, so bag space is not considered.
    /// </summary>
    public bool IsContainLevelTip()
    {
        CItemManager pItemManger = CGameWorld.GetItemManager();
        int max = pItemManger.GetLvlAwardCount();
        if (max < 1)
        {
            return false;
        }

        for (int i = 0; i < max; i++)
        {
            bool bAlreadyOwn = IsLevelAward(i);
            if (bAlreadyOwn)
            {
                continue;
            }

            if (CGameWorld.MainRole().TryLevelAward(i,false))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Daily awards are numbered from 1, hence i + 1 for both the claimed check and the claim
    /// check.
    /// </summary>
    public bool IsContainDailyTip()
    {
        CItemManager pItemManger = CGameWorld.GetItemManager();
        int max = pItemManger.GetDayAwardCount();
        if (max < 1)
        {
            return false;
        }

        for (int i = 0; i < max; i++)
        {
            bool bAlreadyOwn = IsDayAward(i + 1);
            if (bAlreadyOwn)
            {
                continue;
            }

            if (CGameWorld.MainRole().TryDayAward(i + 1, false))
            {
                return true;
            }
        }

        return false;
    }

    public int GetFreeFortuneWheelChance()
    {
        int iNum = 0;

        return iNum;
    }

    public int GetFortuneWheelVipLvlLimit()
    {
        int iLimit = 1;
        return iLimit;
    }

    public int GetLevel()
    {
        return GetAttr((int)ERoleAttr.ERA_LEVEL);
    }

    public void SetTargetEffect(IcRole pTarget)
    {
    }

    //是否已经激活相同喜好
    public bool IsHaveSameShowWing(CIsItem pItem)
    {
        // Null and non-wing items return false. The equipped wing is taken from
        // CGameWorld.FightRole()'s equipment box, and a matching show type there or in the
        // backpack counts as already owned.
        if (pItem == null || pItem.m_eType != EIsType.EIS_Wing)
        {
            return false;
        }

        CIsObject pObj = CGameWorld.FightRole().GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing);
        if (pObj != null && pObj.QueryItem().m_iShowType == pItem.m_iShowType)
        {
            return true;
        }

        return m_pBackPack.IsHaveSameShowWing(pItem);
    }

    /// <summary>
    /// Bag space is checked before the item itself, so a full bag shows the message even for a null
    /// item. Only debris items whose target item (m_iVNum0) exists are sent. A wing target that
    /// duplicates an owned appearance is refused with a message.
    /// </summary>
    public bool CompoundItem(CIsItem pItem)
    {
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        if (pItem == null)
        {
            return false;
        }

        if (pItem.m_eType != EIsType.EIS_ITEM_DEBRIS)
        {
            return false;
        }

        CIsItem pResult = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
        if (pResult == null)
        {
            return false;
        }
        if (pResult.m_eType == EIsType.EIS_Wing && IsHaveSameShowWing(pResult))
        {
            IcMessageQueue.PushMessage(Language.Get("TextHaveSameWing"));
            return false;
        }
        // Returns what Send returns, or false when there is no map connection or no packet could
        // be started.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPackage = pNet.BeginWrite();
            if (pPackage != null)
            {
                pPackage.WriteShort(CmdDefine.c2r_do_item);
                pPackage.WriteByte((sbyte)CItemCmd_CS.ChangePart);
                pPackage.WriteInt(pItem.m_iItemID);
                return pNet.Send(pPackage);
            }

        }
        return false;
    }

    /// <summary>
    /// Fields are written as item id, equipment slot, match id and material id; the reader on the
    /// other side depends on this order.
    /// </summary>
    public bool XishouAddItem(int iid, int iEquadIn, int iXiId , int iMatId)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPackage = pNet.BeginWrite();
            if (pPackage != null)
            {
                pPackage.WriteShort(CmdDefine.c2r_do_item);
                pPackage.WriteByte(CmdDefine.CMD_ITEM_XISHOU);
                pPackage.WriteInt(iid);            //道具ID
                pPackage.WriteInt(iEquadIn);        //装备处于第几格
                pPackage.WriteInt(iXiId);           //装备和技能匹配
                pPackage.WriteInt(iMatId);          //合成材料道具id
                return pNet.Send(pPackage);
            }

        }
        return false;
    }

    /// <summary>
    /// Reads HP and MP as ints, then the server x and z as shorts, in that packet order.
    /// </summary>
    public bool ReadSnapShotAsMainRole(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int iNum = pPacket.ReadInt();
        SetAttr((int)ERoleAttr.ERA_HP, iNum);
        iNum = pPacket.ReadInt();
        SetAttr((int)ERoleAttr.ERA_MP, iNum);

        m_serverPositionX = pPacket.ReadShort();
        m_serverPositionZ = pPacket.ReadShort();

        return true;
    }

    // 设置主角属性
    public bool ReadMainRoleInitInfo(CG_CmdPacket cmd, out int newMapId)
    {
        // Fields are read strictly in sequence, so the order of the reads below must stay as it
        // is. The role is taken out of the role manager and resurrected before re-initialisation.
        // It is added back after its name and attributes are set.
        newMapId = 0;
        CGameWorld.GetRoleManager().RemoveRole(this);

        Resurrect();

        m_iId = cmd.ReadInt();
        m_iTypeId = cmd.ReadShort();
        // InitRole gets the type id just read, before the remaining fields are applied.
        CGameWorld.GetRoleManager().InitRole(this, m_iTypeId);
        m_iDataId = cmd.ReadInt();
        int x = cmd.ReadShort();
        int z = cmd.ReadShort();
        m_serverPositionX = x;
        m_serverPositionZ = z;
        // Server coordinates become a world position through the scene manager. The rotation looks
        // along the negated camera forward, so the role faces the camera.
        m_initPosition = CGameWorld.GetSceneManager().GetPosition(x, z);
        m_initRotation = Quaternion.LookRotation(-CGameWorld.GetCameraManager().GetCameraForward());
        int iLevel = cmd.ReadShort();
        SetAttr((int)ERoleAttr.ERA_LEVEL, iLevel);
        m_name = cmd.ReadString();
        m_iVipLvl = cmd.ReadSByte();
        //获得玩家职业
        sbyte iPhyle = cmd.ReadSByte();
        SetAttr((int)ERoleAttr.ERA_CAMP, iPhyle);
        CGameWorld.GetTaskManager().iPhyle = iPhyle;
        newMapId = cmd.ReadShort();

        sbyte servereatat = cmd.ReadSByte();
        sbyte servergoat = cmd.ReadSByte();
        SetAttr((int)ERoleAttr.EAR_EATATTACK, servereatat);
        SetAttr((int)ERoleAttr.EAR_GOATTACK, servergoat);

        // Recalculated once level, camp and both attack settings are in place.
        CountAttr();

        // These two fields are written on CGameWorld.MainRole() rather than this. A byte of 1
        // means invited; any other value means not.
        CGameWorld.MainRole().m_strPromotionId = cmd.ReadString();
        int tmpInvite = cmd.ReadSByte();
        CGameWorld.MainRole().m_bInvitedByPromotion = tmpInvite == 1 ? true : false;

        int iGuildId = cmd.ReadInt();
        CGameWorld.GetGuildDataManage().XinYangCityInfo.m_iXinYangGuildId = iGuildId;
        ChangeRoleGoName();

        CGameWorld.GetRoleManager().AddRole(this);

        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
        }

        // Skills are loaded and the role object is created only after the role is back in the role
        // manager.
        CGameWorld.GetSkillManager().LoadMainRoleSkillList();
        CreateRole();

        // Both trailing ints are read in this order; only the second is kept, as the creation
        // time.
        int iNowTime = cmd.ReadInt();
        CGameWorld.MainRole().m_iRoleCrateTime = cmd.ReadInt();
        return true;
    }

    /// <summary>
    /// Builds the main role without server data. Type index 0 becomes type id 1001 and 2 becomes
    /// 1003. Registration, the city handle UI and CreateRole follow in the same order as the online
    /// path.
    /// </summary>
    public void InitOfflineMainRole(int typeIndex)
    {
        int iTypeId = 1001 + typeIndex;
        CGameWorld.GetRoleManager().InitRole(this, iTypeId);
        ChangeRoleGoName();
        CGameWorld.GetRoleManager().AddRole(this);

        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
        }

        CreateRole();
    }

    // 获得扩展背包栏位数量
    public int GetAddBagCount()
    {
        // EPSA_ExtendCount packs two counts. A stored 12034 gives 34 extra bag slots here and 12
        // store slots from GetAddStoreCount.
        int iExtend = GetSaveAttr((int)EPlayerSaveAttr.EPSA_ExtendCount);
        return iExtend % 1000;
    }

    public int GetAddStoreCount()
    {
        int iExtend = GetSaveAttr((int)EPlayerSaveAttr.EPSA_ExtendCount);
        return iExtend / 1000;
    }

    public bool HasGrowthPlanAward()
    {
        bool hasGrowthPlanAward = false;

        return hasGrowthPlanAward;
    }

    public void SetFirstState(int state)
    {
        m_iFirstState = state;
    }

    public int GetFirstState()
    {
        return m_iFirstState;
    }

    /// <summary>
    /// Returns false when bit productId is set. With state 5 (binary 101), product 2 is not a first
    /// charge and product 1 is.
    /// </summary>
    public bool IsFirstCharge(int productId)
    {
        if ((m_iFirstState & (1<<productId)) !=0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获得月卡剩余时间
    /// </summary>
    /// <returns></returns>
    public TimeSpan GetLeftMonthDays()
    {
        long endTime = 0;
        DateTime StartTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        TimeSpan ts = new TimeSpan(long.Parse(endTime + "0000000"));
        DateTime NowTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));//现在时间
        TimeSpan ts2 = new TimeSpan(long.Parse((CGameWorld.GetApp().serverTime) + "0000000"));

        StartTime = StartTime.Add(ts);
        NowTime = NowTime.Add(ts2);
        TimeSpan s = new TimeSpan(StartTime.Ticks);
        TimeSpan n = new TimeSpan(NowTime.Ticks);

        TimeSpan residueTime = n.Subtract(s).Duration();//时间差
        return residueTime;
    }

    public bool IsVIPMonth()
    {
        //判断是否为月卡状态
        long iEndLong = 0;
        if (iEndLong > CGameWorld.GetApp().serverTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the decimal digit of EPSA_MonthCardSign at position MonCardType_Vip, and any digit of
    /// 1 or more allows the award. If that position were 1, a stored 210 would give 210 / 10 % 10 =
    /// 1.
    /// </summary>
    public bool CanGetMonthCardAward()
    {
        int iTypeVip = 1;
        for (int i = 0; i < (int)EMonthCardType.MonCardType_Vip; ++i)
        {
            iTypeVip *= 10;
        }

        int iValue = GetSaveAttr((int)EPlayerSaveAttr.EPSA_MonthCardSign);
        int iTypeVipValue = iValue / iTypeVip % 10;
        if (iTypeVipValue < 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills the front of activeSkill with the usable skills from the three active slots. It skips
    /// empty ids, skills missing from the pack, level below 1 and skills with bit 128 set in
    /// m_nAcceptState. It counts cure skills along the way, then sorts with CompByCoolDown. Without
    /// a skill pack, all three slots are cleared and the cure count reset to 0.
    /// </summary>
    public override void SortActiveSkill()
    {
        if (m_pSkillpack == null)
        {
            Array.Clear(activeSkill, 0, 3);
            m_cureActiveSKill = 0;
            return;
        }

        int idx = 0;
        for (int i = 0; i < 3; ++i)
        {
            // Slot i is nulled before slot idx is filled. Since idx never exceeds i, this never
            // wipes a skill already placed.
            activeSkill[i] = null;
            if (GetActiveSkill(i) > 0)
            {

                CBaseSkill pSkill = m_pSkillpack.FindSkill(GetActiveSkill(i));
                if (pSkill != null)
                {
                    if (pSkill.m_iLevel < 1)
                    {
                        continue;
                    }
                    if (CUtil.IsBitSet(pSkill.GetSkillInfo().m_nAcceptState, 128L))
                    {
                        continue;
                    }

                    activeSkill[idx] = pSkill;
                    ++idx;
                    if (pSkill.IsCure())
                    {
                        m_cureActiveSKill++;
                    }
                }
            }
        }

        Array.Sort(activeSkill, new CompByCoolDown());
    }

    /// <summary>
    /// Checks one slot per call in round-robin order. When that slot is empty, pure cure or cooling
    /// down, it returns null rather than searching further. A cursor of 2 uses slot 2, and the next
    /// call starts over at slot 0.
    /// </summary>
    public override CBaseSkill SelectActiveSkill()
    {
        m_curActiveSkillIdx %= 3;
        CBaseSkill pSkill = activeSkill[m_curActiveSkillIdx++];
        if (pSkill != null && pSkill.IsPureCure() == false && pSkill.IsInCoolDown() == false)
        {
            return pSkill;
        }
        return null;
    }

    /// <summary>
    /// Returns null at once when no cure skill was counted. Otherwise it checks one slot per call,
    /// like SelectActiveSkill, with its own cursor.
    /// </summary>
    public override CBaseSkill SelectCureSkill()
    {
        if (m_cureActiveSKill == 0)
        {
            return null;
        }

        m_curCureSkillIdx %= 3;
        CBaseSkill pSkill = activeSkill[m_curCureSkillIdx++];
        if (pSkill != null && pSkill.IsCure() && pSkill.IsInCoolDown() == false)
        {
            return pSkill;
        }
        return null;


    }

    /// <summary>
    /// Tries up to three ordinary-skill slots from curSearchIndex, advancing the cursor on each try
    /// so the next call continues from there. It stops at the first skill found that is not pure
    /// cure. If none qualifies, the last lookup result is returned as is. The only caller,
    /// SelectSkillByAI, calls it after checking m_pSkillpack.
    /// </summary>
    private CBaseSkill SelectOrdinarySkill()
    {
        CBaseSkill pSkill = null;
        int i = 0;
        while (i < 3)
        {
            int iSkillId = GetOrdinarySkill(curSearchIndex);
            curSearchIndex = (curSearchIndex + 1) % 3;
            ++i;
            if (iSkillId < 1)
            {
                continue;
            }
            pSkill = m_pSkillpack.FindSkill(iSkillId);
            if (pSkill != null && !pSkill.IsPureCure())
            {
                break;
            }
        }

        return pSkill;
    }

    /// <summary>
    /// Active skills take priority, with ordinary skills as the fallback. Null is returned when
    /// there is no skill pack.
    /// </summary>
    public override CBaseSkill SelectSkillByAI()
    {
        CBaseSkill pSkill = null;
        if (m_pSkillpack != null)
        {
            pSkill = SelectActiveSkill();
            if (pSkill != null)
            {
                return pSkill;
            }

            pSkill = SelectOrdinarySkill();
        }

        return pSkill;
    }

    /// <summary>
    /// Runs the base handling first. When online with a map, it flags the reconnect-wait UI, names
    /// the killer in a message if one is known, and closes the window for the current map type.
    /// </summary>
    public override void OnPreDead()
    {
        base.OnPreDead();
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().m_bShowReconnectWaitingUI = true;
        }

        if (m_killedBy != null)
        {
            string killDescript = String.Format(Language.Get("KilledByTip"), GetName(), m_killedBy.GetName());
            IcMessageQueue.PushMessage(killDescript);
        }
        if (CGameWorld.GetMap() != null && CGameWorld.IsGameOnline())
        {
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false);
        }
    }


    /// <summary>
    /// Auto-fight survives death only when advanced auto-fight is on and the
    /// ESmartAuto.iTERMINATION_AI config entry is set; otherwise it is switched off.
    /// </summary>
    public override void OnDead()
    {
        base.OnDead();

        if (!(m_bAutoFightGaoJi && IcSystemConfig.GiveItemGet((int)ESmartAuto.iTERMINATION_AI)))
        {
            SetAutoFight(false);
        }
    }
    /// <summary>
    /// Acts only when online. Type 1 sends the in-place relive mode; any other type sends mode 0
    /// and first clears the task manager's m_oAllMapMon.
    /// </summary>
    public override void OnResurrect(int type)
    {
        base.OnResurrect(type);

        if (CGameWorld.IsGameOnline())
        {
            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                CG_CmdPacket pPackage = pNet.BeginWrite();
                if (pPackage != null)
                {
                    sbyte ReliveMode = 0;
                    if (type == 1)//1为原地复活
                    {
                        ReliveMode = CmdDefine.RELIVE_CMD_YUANDI;
                    }
                    else
                    {
                        CGameWorld.GetTaskManager().m_oAllMapMon.Clear();
                    }

                    pPackage.WriteShort(CmdDefine.c2r_relive);
                    pPackage.WriteByte(ReliveMode);
                    pNet.Send(pPackage);
                }
            }
        }
    }

    public override void Resurrect()
    {
        base.Resurrect();
    }

    protected override void CheckAfterEntityLoaded()
    {

    }

    /// <summary>
    /// PKModel
    /// </summary>
    /// <param name="state"></param>
    public void UpdatePkState(int state)
    {
        // Sends the PK model as a single byte; the local PK state is not changed here.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPackage = pNet.BeginWrite();
            if (pPackage != null)
            {
                pPackage.WriteShort(CmdDefine.c2r_attack_state);
                pPackage.WriteByte((sbyte)IcChatMessageCmd_CS.ChangePKModel);
                pPackage.WriteByte((sbyte)state);
                pNet.Send(pPackage);
            }
        }
    }


    #region AI
    /// <summary>
    /// Ignored entirely during the EGI_WoodObstacle guide step. Enabling creates the AI if needed,
    /// and disabling also clears advanced auto-fight. The AI state and the auto-select display are
    /// updated only when an AI exists.
    /// </summary>
    public override void SetAutoFight(bool enable)
    {
        // 新手引导中的第三段 锁住自动战斗
        if (CGameWorld.GetGuideManager().IsInNewGuide && CGameWorld.GetGuideManager().StGuide != null
            && CGameWorld.GetGuideManager().StGuide.m_iId == (int)EGuideIndex.EGI_WoodObstacle)
        {
            return;
        }

        base.SetAutoFight(enable);

        if (enable)
        {
            if (m_pAiLogic == null)
            {
                m_pAiLogic = new IcRoleAINew(this);
            }
        }
        else
        {
            m_bAutoFightGaoJi = false;
        }

        // With advanced auto-fight on and the ESmartAuto.Return config entry set, the UI's
        // IsBackFirst flag is cleared.
        if(m_bAutoFightGaoJi && IcSystemConfig.GiveItemGet((int)ESmartAuto.Return)) 
        {
            IcCommonUIManager.Instance.IsBackFirst = false; 
        }

        if (m_pAiLogic != null)
        {
            m_pAiLogic.SetAutoState(enable);
            IcCommonUIManager.Instance.MainCityManage.UpdateAutoSelectShow();
        }
    }

    public bool IsAiLogicAttackOne()
    {
        if (m_pAiLogic != null)
        {
            return m_pAiLogic.IsAutoFightOne();
        }

        return false;
    }

    public void SetAiLogicAttackOneSkill(CBaseSkill pSkill)
    {
        if (m_pAiLogic != null)
        {
            m_pAiLogic.SetFightOneSkill(pSkill);
        }
    }

    public void SetTaskOkId(int num = -1)
    {
        if (m_pAiLogic != null)
        {
            m_pAiLogic.m_iTaskOkId = num;
        }
    }

    /// <summary>
    /// Unlike SetTaskOkId, this also switches the AI into auto state.
    /// </summary>
    public void SetNpcOkId(int num = -1)
    {
        if (m_pAiLogic != null)
        {
            m_pAiLogic.m_iNpcOkId = num;
            m_pAiLogic.SetAutoState(true);
        }
    }

    /// <summary>
    /// Without an AI the count is dropped.
    /// </summary>
    public void AddAiCount(EAICountState countstate, int num)
    {
        if (m_pAiLogic != null)
        {
            m_pAiLogic.AddAiCount(countstate, num);
        }
    }

   

    /// <summary>
    /// Skipped during the EGI_Strength and EGI_Activity guide steps and for a null task. Otherwise
    /// the AI is created if needed, the player is marked as AI-controlled and the task is handed to
    /// the AI.
    /// </summary>
    public void SetAutoTask(IcTask task, bool bAuto = true)
    {
        // 在新手引导的时候制作打造灌注的任务，不需要自动任务接管
        if (CGameWorld.GetGuideManager().IsInNewGuide && CGameWorld.GetGuideManager().StGuide != null)
        {
            if (CGameWorld.GetGuideManager().StGuide.m_iId == (int)EGuideIndex.EGI_Strength
                || CGameWorld.GetGuideManager().StGuide.m_iId == (int)EGuideIndex.EGI_Activity)
            {
                return;
            }
        }

        if (task == null)
        {
            return;
        }

        if (m_pAiLogic == null)
        {
            m_pAiLogic = new IcRoleAINew(this);
        }
        if (m_pAiLogic != null)
        {
            m_bControlledByAI = true;
            m_pAiLogic.SetTask(task, bAuto);
            IcCommonUIManager.Instance.MainCityManage.UpdateAutoSelectShow();
        }
    }

    public void StartAutoTask()
    {
        if (m_pAiLogic != null)
        {
            m_pAiLogic.StartAutoTask();
        }
    }

    public IcTask GetAutoTask()
    {
        if (m_pAiLogic != null)
        {
            return m_pAiLogic.GetNowTask();
        }

        return null;
    }

    /// <summary>
    /// Each frame runs the base update, then the AI, then drops a selection that has died or become
    /// invisible.
    /// </summary>
    public override void Update()
    {
        base.Update();

        UpdateAuotFight();
        UpdateSelectedRole();
    }

    /// <summary>
    /// game update
    /// </summary>
    private void UpdateAuotFight()
    {
        if (m_pAiLogic != null)
        {
            m_pAiLogic.Update();
        }
    }

    /// <summary>
    /// Without an AI the player is never reported as AI-controlled.
    /// </summary>
    public override bool IsControlledByAI()
    {
        if (m_pAiLogic == null)
        {
            return false;
        }

        return m_pAiLogic.IsAutoFight();
    }

    public override IcRoleAINew GetAiNew()
	{
		return m_pAiLogic;
	}

    /// <summary>
    /// 准备转移到新的地图
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public bool PrepareTransferToNewMap(IcRole role)
    {
        // Only the player itself and its existing follow ride qualify. An accepted role is queued
        // and its main AI switched to the not-loaded state until TransferToNewMap initialises it
        // on the new map.
        if (!ShouldTransferToNewMap(role))
        {
            return false;
        }

        m_transferBetweenMap.Add(role);
        role.GetMainAI().ChangeState(IcRoleAIState_NotLoaded.Instance(), null);//转换状态为未加载状态

        return true;
    }

    /// <summary>
    /// 判断是否可以转移到新的地图
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    private bool ShouldTransferToNewMap(IcRole role)
    {
        if (role == null)
        {
            return false;
        }

        //玩家本身
        if (role == this)
        {
            return true;
        }
        if (!role.IsExist())
        {
            return false;
        }

        //是否为坐骑
        if (IsFollowRide(role))
        {
            return true;
        }


        return false;
    }

    /// <summary>
    /// Compares by reference with the ride from the equipment manager; false when there is no
    /// equipment manager.
    /// </summary>
    private bool IsFollowRide(IcRole role)
    {
        if (m_equipManager != null)
        {
            IcRole followRide = m_equipManager.GetFollowRide();
            if (role == followRide)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Each queued role other than the player gets a random position near the player before
    /// Init(map). The queue is cleared after the loop.
    /// </summary>
    public void TransferToNewMap(CBaseMap map)
    {
        for (int i = 0; i < m_transferBetweenMap.Count; ++i)
        {
            IcRole icRole = m_transferBetweenMap[i];
            if (icRole != null)
            {
                if (icRole != this)
                {
                    icRole.m_initPosition = CalcRandomPositionNearby(true);
                }

                icRole.Init(map);
            }
        }
        m_transferBetweenMap.Clear();
    }

    /// <summary>
    /// 在传送列表里
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public bool IsInTransferToNewMapList(IcRole role)
    {
        if (role == null)
        {
            return false;
        }

        return m_transferBetweenMap.Contains(role);
    }
    #endregion

    #region selectrole

    /// <summary>
    /// Deselecting here also deletes the ground ring.
    /// </summary>
    private void UpdateSelectedRole()
    {
        if (m_selectedRole != null)
        {
            if (!m_selectedRole.IsAlive() || !m_selectedRole.isVisible)
            {
                DeselectRole();
            }
        }
    }

    /// <summary>
    /// 点中的和自动攻击计算的
    /// 点中的攻击标志为true
    /// </summary>
    /// <param name="target"></param>

    public override void SelectedRole(IcRole target, bool bAttack = false)
    {
        // A null target is ignored. A new target replaces the old one and its ring. Effect 2511 is
        // used when the target has a positive camp different from the player's, otherwise 2510. No
        // ring is shown when GetNoSeetaskId is 1 or more. The attack part still runs when the
        // target is unchanged.
        if (target == null)
        {
            //点击地面就会走到这里
            return;
        }
        if (m_selectedRole != target)//如果目标和上次不同
        {
            //取消上次目标
            DeselectRole();
            //选择目标
            m_selectedRole = target;
            if (target != null)
            {
                SetAttackTarget(target);
            }
            //选择目标的effect
            int iType = 2510; //小怪物
            if (m_selectedRole.GetAttr((int)ERoleAttr.ERA_CAMP) > 0 && m_selectedRole.GetAttr((int)ERoleAttr.ERA_CAMP) != GetAttr((int)ERoleAttr.ERA_CAMP))
            {
                iType = 2511;//其他玩家
            }
            if (m_selectedRole.GetNoSeetaskId() < 1)
            {
                m_selectEffect = CGameWorld.GetEffectManager().AddEffectFollow(iType, m_selectedRole, 0, false);
                if (m_selectEffect != null)
                {
                    //怪物脚底光圈的大小设定问题
                    float fScale = m_selectedRole.GetBRadius() * 2;
                    // The ring is twice the bounding radius across, with a floor of 1: radius 0.3
                    // gives 1 and radius 1.5 gives 3. The height scale stays 1.
                    if (fScale < 1)
                    {
                        fScale = 1f;
                    }
                    m_selectEffect.SetScale(new Vector3(fScale, 1f, fScale));
                    m_selectEffect.CreateEffect();
                    m_selectEffect.SetCacheType(eEffectCacheType.always);
                    m_selectEffect.PlayEffect();
                }
            }

            if (IcCommonUIManager.Instance.MainCityManage != null)
            {
                IcCommonUIManager.Instance.MainCityManage.SelectRole();
            }
            
        }

        // Only when asked to attack and the target accepts attacks from this player does the AI
        // switch to single-target mode.
        if (bAttack && target.CanAttackBy(this, false))
        {
            if (m_pAiLogic == null)
            {
                m_pAiLogic = new IcRoleAINew(this);
            }
            m_pAiLogic.SetAutoFightOne(true);
        }
    }

    /// <summary>
    /// With nothing selected it only leaves both fields null.
    /// </summary>
    public void DeselectRole()
    {
        m_selectedRole = null;
        if (m_selectEffect != null)
        {
            m_selectEffect.Delete();
            m_selectEffect = null;
        }
    }

    public IcRole GetSelectedRole()
    {
        return m_selectedRole;
    }
    #endregion

    /// <summary>
    /// Hidden roles can be seen when the role is the player itself, a current team member found by
    /// data id, or one of its fighting servants.
    /// </summary>
    public bool CanSeeHideRole(IcRole role)
    {
        if (role == null)
        {
            return false;
        }
        if (role == this || (CGameWorld.GetTeamManager().GetTeam() != null && CGameWorld.GetTeamManager().GetTeam().GetAvatarRole(role.m_iDataId) != null) || IsFightServant(role.GetId()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// NowSelectNpc is cleared first and set again only by role taps. Double taps, swipes and long
    /// presses do nothing here.
    /// </summary>
    public void OnGesture(GestureParam param)
    {
        CGameWorld.GetTaskManager().NowSelectNpc = null;

        switch (param.m_type)
        {
            // When the main role is dead, a ground tap opens the resurrect panel instead of
            // moving, unless that panel is already shown.
            case GestureType.Tap_Ground:
                //主角死亡
                if (this == CGameWorld.MainRole() && !IsAlive() && CGameWorld.GetUIManager().IsWindowShow("resurrectpanel") == false)
                {
                    IcCommonUIManager.Instance.ShowResurrePanel();
                    return;
                }

                bool bDone = false;//判断是否这个点释放了技能
                // A scene skill waiting for a target point takes the tap; otherwise the player
                // walks there.
                bDone = CGameWorld.GetFightManager().UseSceneSkill(this, param.m_vector3);
                if (bDone == false)
                {
                    MoveToOnGesture(param.m_vector3, true, false);
                }
                break;
            case GestureType.Tap_Role:
                bool bDone2 = false;
                IcRole role = param.m_role;

                if (role != null)
                {
                    if (role == this)
                    {
                        return;
                    }
                    // A positive m_iZhuanShuId ties the role to one player. That owner gets a
                    // dialog with one of Task_Sel_Op_1..3 (Random.Range with int bounds excludes
                    // 4) and fight or wait buttons wired to Buttonatt. Anyone else runs the fight
                    // script for the role's type id. Both paths end the tap.
                    if (role.m_iZhuanShuId > 0)
                    {
                        CGameWorld.GetTaskManager().NowSelectNpc = role;
                        if (CGameWorld.MainRole().m_iDataId == role.m_iZhuanShuId)
                        {
                            CGameWorld.GetUIDataManager().m_strTaskDialog = Language.Get("Task_Sel_Op_" + UnityEngine.Random.Range(1, 4));
                            string strDlg = CGameWorld.GetUIDataManager().m_strTaskDialog;
                            if (IcNpcSpecialUI.Instance)
                            {
                                IcNpcSpecialUI.Instance.ShowMessage(role, strDlg, Language.Get("Btn_StartFight"), Language.Get("Btn_WaitFight"), Buttonatt);
                            }
                        }
                        else
                        {
                            IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/fight/{0}", role.GetTypeId()));
                        }
                        return;
                    }
                    else if (role.IsPlayerOrServant() && GetPkState() != (int)IcRole.EPkModel.EPM_EVIL)
                    {
                        // On maps without PKBalk, the role's info is shown, plus the function menu
                        // for a player of the same camp. The role-type checks below still run
                        // afterwards.
                        CBaseMap tmepMapId = CGameWorld.GetMap();
                        if (tmepMapId != null && !tmepMapId.IsStateAttr((long)EMapState.PKBalk))
                        {
                            bDone2 = true;
                            IcRole pr = CGameWorld.g_ScriptRole;
                            CGameWorld.g_ScriptRole = role;
                            CGameWorld.g_ScriptRole = pr;

                            // display player info
                            IcCommonUIManager.Instance.SetNPCRole(role);


                                int iMaster = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP);
                                int iCamp = role.GetAttr((int)ERoleAttr.ERA_CAMP);

                                IcRoleInfo pItem = role.GetRoleInfo();
                                if (pItem != null && pItem.IsPlayer() == true)
                                {
                                    if (iMaster == iCamp)
                                    {
                                        IcCommonUIManager.Instance.ShowRoleFunSelection();
                                    }
                                }
                         
                            
                        }
                    }

                    //npc
                    if (role.GetPlayerType() == ERoleType.EROLE_MINE)
                    {
                        // Mine roles become the target and start collection.
                        m_target = role;
                        bDone2 = true;
                        StartCollect(role);
                    }
                    else if (role.GetPlayerType() == ERoleType.EROLE_NPC)
                    {
                        bDone2 = true;
                        IcRole pr = CGameWorld.g_ScriptRole;
                        CGameWorld.g_ScriptRole = role;
                        int mainx = CGameWorld.MainRole().m_serverPositionX , mainz = CGameWorld.MainRole().m_serverPositionZ;
                        int nx = role.m_serverPositionX - mainx, nz = role.m_serverPositionZ - mainz;
                        int howf = nx * nx + nz * nz;
                        // Compares squared distance in server coordinates: dx 6 and dz 8 give
                        // exactly 100. So NPCs 10 or more units away are walked to through
                        // SetTarNpc with the negated id, and the tap ends there.
                        if (howf >= 100)
                        {
                            int tid = -(int)role.GetId();
                            CGameWorld.FightRole().SetTarNpc(tid, param.m_vector3);
                            return;
                        }
                        else
                        {
                            // check npc task 
                            if (CGameWorld.GetTaskManager().IsRoleTaskCanBeHandle(role))
                            {
                                // A nearby NPC with a task that can be handled opens the task
                                // dialog with its sound. Otherwise transfer NPCs start task
                                // reading, and other NPCs may run their talk script.
                                IcCommonUIManager.Instance.OpenWindow("taskdialogpanel", false);
                                IcAudioSystem.Instance.PlaySound("openwin.wav", 1, false);
                            }
                            else
                            {
                                // 处理传送NPC
                                if (role.IsNpcDoType((int)E_NpcDoType.TRANSFERNPC))
                                {
                                    if (CGameWorld.GetTaskManager().IsTaskkillTarReading()  && IcCommonUIManager.Instance.MainCityManage != null)
                                    {
                                        IcCommonUIManager.Instance.MainCityManage.StartTaskReading(role, false);
                                    }
                                }
                                else
                                {
                                    int iCurCampMask = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP) - 1;
						            int iTarCampMask = role.GetAttr((int)ERoleAttr.ERA_CAMP) - 1;	
						            // Both camps minus one are summed, and the talk script is
						            // skipped only when the sum is 1. Camps 1 and 2 give 0 + 1 and
						            // skip it; camps 2 and 2 give 2 and run it.
						            if(iTarCampMask + iCurCampMask != 1)
                                    {
                                        CGameWorld.GetTaskManager().NowSelectNpc = role;
                                        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/talk/{0}", role.GetTypeId()));
                                    }
                                }
                                
                            }
                        }
                        CGameWorld.g_ScriptRole = pr;
                        IcCommonUIManager.Instance.SetNPCRole(role);
                        IcCommonUIManager.Instance.SetNPCRoleId(role.GetTypeId());
                        // 点到npc播放音效
                        IcCommonUIManager.Instance.SetMusic(role);
                        CGameWorld.FightRole().StopMove();


                        // 点到NPC 说话
                        int nDialogId = role.GetDialogAudio();
                        if (nDialogId != 0)
                        {
                            // A negative dialog id picks the id or its negation at random, so -7
                            // plays dialog/-7.mp3 or dialog/7.mp3.
                            if (nDialogId < 0)
                            {
                                nDialogId = (UnityEngine.Random.Range(0, 2) == 0) ? nDialogId : -nDialogId;
                            }

                            string strFile = string.Format("dialog/{0}.mp3", nDialogId);
                            role.PlayAudio(strFile, eRoleAudio.Talk);
                        }



                    }
                    else
                    {
                        bDone2 = true;
                        m_target = role;
                    }
                    // Every role tap that gets this far stops auto-fight, records the role for NPC
                    // scripts, and selects it as an attack target.
                    SetAutoFight(false);
                    //保留npclua  传变量
                    CGameWorld.GetTaskManager().NowSelectNpc = role;


                    SetAttackTarget(role);


                    SelectedRole(role, true);


                }
                // Every branch for a non-null role either sets bDone2 or returns, so this walk
                // runs only when the tap carried no role.
                if (bDone2 == false)
                {
                    MoveToOnGesture(param.m_vector3, true, false);
                }
                break;
            case GestureType.DBTap_Ground:
                break;
            case GestureType.Swipe:
                break;

            case GestureType.LongPress_ShowHint:
                break;
            case GestureType.LongPress_ReleaseSkill:
                break;

            default:
                break;
        }

    }
    /// <summary>
    /// Sends an attack request for the role in NowSelectNpc, with its id cast to int; nothing is
    /// sent when that is null.
    /// </summary>
    public void Buttonatt(params object[] ps)
    {
        IcRole pRole = CGameWorld.GetTaskManager().NowSelectNpc;
        if (pRole != null)
        {
            CG_CmdPacket pPack = CGameWorld.GetApp().MapNet.BeginWrite();
            pPack.WriteShort(CmdDefine.c2r_attack);
            pPack.WriteByte((sbyte)NpcCmd_CS.ATTACK);
            pPack.WriteInt((int)pRole.m_iId);
            CGameWorld.GetApp().MapNet.Send(pPack);
        }
    }
    // 单点移动
    private void MoveToOnGesture(Vector3 worldPos, bool bSendToServer, bool straight)
    {
        // The previous marker is removed before moving, each tap-to-move also switches auto-fight
        // off, and a new marker is placed at the target.
        RemoveTapEffect();
        MoveTo(worldPos, bSendToServer, straight,null, false);        
        SetAutoFight(false);
        AddTapEffect(worldPos);
    }


    private void AddTapEffect(Vector3 groundPos)
    {
        // The marker is placed 0.1 units above the tapped point.
        m_tapEffect = CGameWorld.GetEffectManager().AddEffectPosition(3, groundPos + new Vector3(0, 0.1f, 0));
        if (m_tapEffect != null)
        {
            m_tapEffect.CreateEffect();
            m_tapEffect.SetCacheType(eEffectCacheType.always);
            m_tapEffect.PlayEffect();
        }
    }

    /// <summary>
    /// Deletes the marker and drops the reference, so a second call does nothing.
    /// </summary>
    private void RemoveTapEffect()
    {
        if (m_tapEffect != null)
        {
            m_tapEffect.Delete();
            m_tapEffect = null;
        }
    }

    public override int GetClientCollectScriptId()
    {
        return m_clientCollectScriptId;
    }

    /// <summary>
    /// The player turns toward the target only when the collect animation starts and a target is
    /// given; the direction is normalised first.
    /// </summary>
    public bool StartCollectAni(IcRole target)
    {
        bool bSuccess = m_mainAI.StartCollectAni();
        if(bSuccess && target != null)
        {
            Vector3 toDir = target.GetPosition() - GetPosition();
            toDir.Normalize();
            TurnToAttack(toDir);
        }

        return bSuccess;
    }

    public void StopCollectAni()
    {
        m_mainAI.StopCollectAni();
    }
    
}
