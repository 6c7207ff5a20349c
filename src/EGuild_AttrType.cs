/// <summary>
/// Guild attribute slots (stMyGuildData.m_iAttrs, 7 slots as IcGuildDataManage.GUILD_ATTR_*) and
/// the add types that SetGuildAttr takes (1 sets bits, 2 clears them).
/// </summary>
public enum EGuild_AttrType
{
    EGUILD_JIANSHE = 0,         // 建设: first slot (GUILD_ATTR_LEVEL)
    EGUILD_ISAUTOATTEND = 2,    // 自动加入 flag in the config slot (GUILD_ATTR_CONFIG)
    EGUILD_KEJI = 6,            // 科技: last slot (GUILD_ATTR_MAX - 1)

    Guild_Yes = 1,              // SetGuildAttr: set the bits
    Guild_No = 2,               // SetGuildAttr: clear the bits
}
