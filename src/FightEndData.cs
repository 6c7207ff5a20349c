public class FightEndData {
    public const int MAX_FUJIANG = 2;

    public int m_iId;
    public int m_iBossType;
    public int m_iBossBlood;
    public int m_iTimeJianGe;
    public int m_iExp;
    public int m_iMoney;
    public int m_iGongxian;
    public int m_Csenddamage;
    public int m_iAllDamage;
    public int m_iCount;
    public int m_allitype;
    public int m_alliDamage;

    public FightEndData() {
    }

    /// <summary>
    /// Reads fields in the packet's fixed order, so the sequence of reads must match the sender's
    /// layout; a null packet leaves every field unchanged.
    /// </summary>
    public void ReadInfo(CG_CmdPacket pPacket) {
        if (pPacket == null) {
            return;
        }

        m_iId = pPacket.ReadShort();
        m_iBossType = pPacket.ReadShort();
        m_iBossBlood = pPacket.ReadInt();
        m_iTimeJianGe = pPacket.ReadInt();
        m_iExp = pPacket.ReadInt();
        m_iMoney = pPacket.ReadInt();
        m_iGongxian = pPacket.ReadInt();
        m_Csenddamage = pPacket.ReadByte();
        // Only a flag of 1 means a damage section follows; any other value returns early and the
        // fields after it keep their earlier values.
        if (m_Csenddamage != 1) {
            return;
        }

        m_iAllDamage = pPacket.ReadInt();
        m_iCount = pPacket.ReadByte();
        m_allitype = 0;
        for (int i = 0; i < m_iCount; i++) {
            int baoshiType = pPacket.ReadShort();
            // The last entry with a type below 1300 wins: for types 1200 and then 1250, m_allitype
            // ends as 1250.
            if (baoshiType < 1300) {
                m_allitype = baoshiType;
            }
            int baoshiCount = pPacket.ReadInt();
            // Entries with counts 5 and 7 add 12 to m_alliDamage.
            m_alliDamage += baoshiCount;
        }
    }
}
