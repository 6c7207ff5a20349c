/*
 * Holds per-player and per-record data parsed from server packets, each read by its ReadCmd in a
 * fixed field order.
 */
using UnityEngine;

public class IcFuMoPlayerItemData {

    public int m_iPlayerDataId;//玩家dataID
    public int m_iTypeId;//玩家类型
    public int m_iLevel;//等级
    public int m_iMoney;//筹码总数
    public string m_strName;//玩家名字

    /// <summary>
    /// Pending chip and jackpot wins; the seat view adds each to m_iMoney after its animation and
    /// then resets it to 0.
    /// </summary>
    public int m_iWinMoney;
    public int m_iWinCaiJinMoney;

    public IcFuMoPlayerItemData() {
    }

    /// <summary>
    /// Reads the id first and returns false if it is below 1, leaving the remaining fields unread;
    /// ReadIntoRoom then skips the record.
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket) {
        if (null == pPacket)
            return false;

        m_iPlayerDataId = pPacket.ReadInt();
        if (m_iPlayerDataId < 1)
            return false;

        m_iTypeId = pPacket.ReadShort();
        m_iLevel = pPacket.ReadShort();
        m_iMoney = pPacket.ReadInt();
        m_strName = pPacket.ReadString();

        return true;
    }
}

public class IcFuMoPkReslutJiLuData {

    public int m_iWin = 0;//打赢
    public int m_iPaiJieDuan = 0;//结算阶段
    public int m_iCaiJin = 0;//彩金

    public IcFuMoPkReslutJiLuData() {
    }

    /// <summary>
    /// Reads three signed bytes into the three fields in declaration order; returns true for any
    /// non-null packet.
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket) {
        if (null == pPacket)
            return false;
        m_iWin = pPacket.ReadSByte();
        m_iPaiJieDuan = pPacket.ReadSByte();
        m_iCaiJin = pPacket.ReadSByte();

        return true;
    }

    public void InitData(int iWin, int iPaiJieDuan, int iCaiJin) {
        m_iWin = iWin;
        m_iPaiJieDuan = iPaiJieDuan;
        m_iCaiJin = iCaiJin;
    }
}
