/*
 * Rebuilds a viewed player's role from a server packet, either from live data (LoadData) or from
 * stored data (LoadFromDb), and hands it to the UI manager as the role being inspected. After a
 * 0.2 second coroutine delay the look-player wait is closed and the look panel opens. Fields are
 * read from the packet in a fixed order, so any change must match the sender.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 查看武神的数据.
/// </summary>
public class IcLookPlayerData
{
    private IcRole m_pPlayer = new IcRole();

    public IcLookPlayerData()
    {
    }

    public void LoadData(CG_CmdPacket pPacket)
    {
        Clear();

        // The packet order is int data id, short role type, int zhanli, then the role's look info
        // and its equipment, and zhanli goes straight into a static on IcRoleEquipModel.
        int iDataId = pPacket.ReadInt();
        short sTypeId = pPacket.ReadShort();
        int zhanli = pPacket.ReadInt();
        IcRoleEquipModel.m_iZhanli = zhanli;
        m_pPlayer = CGameWorld.GetRoleManager().CreateRole(sTypeId, 0);
        // If CreateRole returns null, the rest of the packet is not read and the UI manager
        // receives a null role.
        if (m_pPlayer != null)
        {
            m_pPlayer.InitContainer();
            m_pPlayer.m_iDataId = iDataId;

            m_pPlayer.ReadLookInfo(pPacket);

            CIsEquipmentBox pEquipBox = m_pPlayer.GetEquipBox();
            if (pEquipBox != null)
            {
                pEquipBox.ReadLookInfo(pPacket, m_pPlayer);
            }
        }
        IcCommonUIManager.Instance.mCheckEquipRole = m_pPlayer;
        IcCoroutine m_Coroutine = new IcCoroutine(WaitSameTime(), true);
    }

    /// <summary>
    /// 拉数据库的
    /// </summary>
    /// <param name="pPacket"></param>
    public void LoadFromDb(CG_CmdPacket  pPacket)
    {
        Clear();
        short RoleType = pPacket.ReadShort();
        string name = pPacket.ReadString();
        m_pPlayer = CGameWorld.GetRoleManager().CreateRole(RoleType, 0);
        if (m_pPlayer != null)
        {
            m_pPlayer.m_iDataId = 1;
            m_pPlayer.InitContainer();
            m_pPlayer.SetName(name);
            CIsEquipmentBox pEquipBox = m_pPlayer.GetEquipBox();
            if (pEquipBox != null)
            {
                pEquipBox.ReadDBEquipInfo(pPacket, m_pPlayer);
            }
        }
        int lvl = pPacket.ReadShort();
        int zhanli = pPacket.ReadInt();
        // The static level and zhanli are only filled while both are still 0, so values already
        // set are kept.
        if (IcRoleEquipModel.m_ilvl == 0 && IcRoleEquipModel.m_iZhanli == 0)
        {
            IcRoleEquipModel.m_ilvl = lvl;
            IcRoleEquipModel.m_iZhanli = zhanli;
        }

        IcCommonUIManager.Instance.mCheckEquipRole = m_pPlayer;
        IcCoroutine m_Coroutine = new IcCoroutine(WaitSameTime(), true); 
    }

	IEnumerator WaitSameTime()
	{
		yield return new WaitForSeconds(0.2f);
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookPlayer);
        IcCommonUIManager.Instance.OpenWindow("lookpanel", false);
	}

    public IcRole GetPlayer()
    {
        return m_pPlayer;
    }

    public void Clear()
    {
    }
};
