/// <summary>
/// Chat channel carried in the first byte of a chat message, both ways (the numbers of
/// CmdDefine.CHAT_CHANNEL_*). The chat rows kept by IcChatUIData hold it in LogData.m_type.
/// The first commit's IcConfig.enumChatChannel names map here: ChatWorld World, ChatToOne Pvt,
/// ChatGuild Union, ChatTeam Team, ChatHorse Zhou, and ChatSystem and ChatGM both System (工作室
/// 跑马灯): the GM commands go on it, as IcMainCityManage and IcLuaUILib send them on 5.
/// </summary>
public enum EChatType
{
    EChatType_Error = CmdDefine.CHAT_CHANNEL_NO_FOUND,          // 私聊对象不在
    EChatType_World = CmdDefine.CHAT_CHANNEL_WORLD,             // 世界
    EChatType_Union = CmdDefine.CHAT_CHANNEL_GUILD,             // 公会
    EChatType_Team = CmdDefine.CHAT_CHANNEL_TEAM,               // 组队
    EChatType_Pvt = CmdDefine.CHAT_CHANNEL_PRIVATE,             // 私聊
    EChatType_YaoYan = CmdDefine.CHAT_CHANNEL_YAOYAN,           // 邀言
    EChatType_System = CmdDefine.CHAT_CHANNEL_SYSTEM,           // 系统
    EChatType_Zhou = CmdDefine.CHAT_CHANNEL_SYSTEM + 1,         // 周围
    EChatType_EquipView = CmdDefine.CHAT_CHANNEL_ITEM_INFO,     // 物品展示
    EChatType_WorldBroadcast = CmdDefine.CHAT_CHANNEL_BILLBOARD,// 世界广播
}
