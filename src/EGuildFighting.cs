/// <summary>
/// Guild ranks as kept in m_iGuildZhiWei and stGuildMemberData.m_iZhiWei (CmdDefine.GUILD_ZW_*):
/// a higher value is a higher rank.
/// </summary>
public enum EGuildFighting
{
    LiangGong = CmdDefine.GUILD_ZW_JINGYING,     // 精英
    Herald = CmdDefine.GUILD_ZW_JUNSHI,          // 军师, next below the head
    Head_Of_Team = CmdDefine.GUILD_ZW_HUIZHANG,  // 会长
}
