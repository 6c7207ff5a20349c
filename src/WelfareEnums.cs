/// <summary>
/// The tabs of the welfare window (IcWelfare.m_buttonlist, m_strName): a tab's index is its value.
/// The holiday awards of the holiday panel come after them.
/// </summary>
public enum Welfare
{
    Welfare_DAY = 0,            // 每日签到
    Welfare_LEVEL = 1,          // 等级礼包
    Welfare_Yoka = 2,           // 砸蛋
    Welfare_XinYun = 3,         // 伏魔PK
    Welfare_Exchange = 4,       // 兑换
    Welfare_GrowthPlanning = 5, // 成长计划
    Welfare_MonthCard = 6,      // 月卡
    Welfare_Restriction = 7,    // 限时购
    Welfare_Share = 8,          // 分享
    Welfare_Extension = 9,      // 推广
    Welfare_JIERIAWARD = 10,    // 节日礼包
}

/// <summary>
/// The sub-panels of the welfare window, loaded one after another (IcWelfare.SetPrefabsPanel).
/// </summary>
public enum Ordinal
{
    Ordinal_Exchange = 0,
    Ordinal_EggFrenzy,
    Ordinal_Extension,
    Ordinal_GrowthPlanning,
    Ordinal_Restriction,
}

/// <summary>
/// The kind of a row of the recharge table (stVipChargeData.m_iType).
/// </summary>
public enum eChargeType
{
    VIP_POWER = 1,          // 钻石
    VIP_POWER_MONTH = 2,    // 月卡
    VIP_POWER_ITEM = 3,     // 礼包
    GROWTH_PLAN = 4,        // 成长计划
}

/// <summary>
/// Sub-commands of the welfare module (CMD_MODULE.CMD_MDL_WELFARE).
/// </summary>
public enum WELFARE_PROTOCOL : sbyte
{
    SIGN_AWARD = 1,     // 签到奖励
    LVAWARD = 2,        // 等级奖励
}

/// <summary>
/// Sub-commands of the recharge gift module (CMD_MODULE.CMD_MDL_TOPUPGIFT).
/// </summary>
public enum TOPUPGIFT_PROTOCAL : sbyte
{
    TOPUPGIFT_GET_AWARD = 1,
}

/// <summary>
/// Sub-commands of the growth plan module (CMD_MODULE.CMD_MDL_GROWTH_PLANNING).
/// </summary>
public enum GROWTH_PLANNING_PROTOCAL : sbyte
{
    GROWTH_AWARD = 1,
}

/// <summary>
/// The gift command (CmdDefine.c2r_libao) and its sub-commands.
/// </summary>
public enum ECmdGame : short
{
    ECmd_DailyAward = CmdDefine.c2r_libao,
}

public enum ECmdDailyAward : sbyte
{
    ECmdDailyAward_TakeDayAward = 1,
    ECmdDailyAward_TakeLevelGift = 2,
}

/// <summary>
/// Client commands of the daily and privilege group (command 1025, as the month card claim sends
/// it) with the award sub-types of CmdDefine, and the data requests of the shop command.
/// </summary>
public class Main
{
    public enum USER_COMMAND_TYPE : short
    {
        USER_ACTIONEX = 1025,
        USER_CMD_GETDATA = CmdDefine.c2r_shop_item,
    }

    public enum USER_ACTIONEX_TYPE : sbyte
    {
        USER_ACTIONEX_DAILY_CONSUME_ACOPY = CmdDefine.CSL_SERVANT_CONSUMEAWARD,
        USER_ACTIONEX_GROWTH_PLAN = CmdDefine.CSL_SERVANT_GROWAWARD,
        USER_ACTIONEX_SRC = CmdDefine.CSL_SERVANT_RECHARGE_DAY,
    }

    public enum USER_GETDATA_TYPE : sbyte
    {
        USER_GETDATA_VIP_SHOP = CmdDefine.SHOP_UPDATEVIPSHOP,
    }
}

/// <summary>
/// The online gift claim and the collection exchange go with the same command group (1025).
/// </summary>
public enum HeadCommand : short
{
    INFO_CMD = Main.USER_COMMAND_TYPE.USER_ACTIONEX,
}

public enum InfoCommand : sbyte
{
    INFO_ACK_ONLINE_GIFT = CmdDefine.CSL_SERVANT_ONLINEAWARD,
    INFO_REQ_CONEXCHANGE = -66,         // the first code free after the CSL_SERVANT_ awards
}

/// <summary>
/// The month card claim (map server) and the activity state request (login server).
/// </summary>
public enum TCPOutPacketType : short
{
    OUTPACKET_CG_GIRL_MAGIC = Main.USER_COMMAND_TYPE.USER_ACTIONEX,
    OUTPACWET_CG_GET_ACTIVITY_STATE = CmdDefine.c2l_even,
}

public enum TCPCGGirlMagicSubCmd : sbyte
{
    SUB_CG_GET_AWARD = CmdDefine.CITY_EVEN_MONTHVIP_GETAWORD,
}

public enum TCPCGSubCmd : sbyte
{
    SUB_CG_ACTIVITY_GET_STATE = CmdDefine.CSL_HUODONG_LIPIN,
}

/// <summary>
/// The egg frenzy requests go with the event command (CmdDefine.c2r_even).
/// </summary>
public enum MapInfo : short
{
    AD_HOC_SENDER = CmdDefine.c2r_even,
}

public enum NMapII_Common_SubCmd : sbyte
{
    SUB_HIT_EGG = CmdDefine.CSL_HITEGG_HIT,
    SUB_HIT_EGG_OTHER = CmdDefine.CSL_HITEGG_START,
    SUB_HIT_EGG_GETITEM = CmdDefine.CSL_HITEGG_END,
    SUB_HIT_EGG_CHECK = CmdDefine.CSL_HITEGG_INFO,
}

/// <summary>
/// The world quiz answer (login server event, CSL_EVEN_ANSWER_CHATWENDA) and the team dungeon
/// entry (the script command with the NPC script option, as the activity panel sends it).
/// </summary>
public enum ServMsg : short
{
    SHIJIE_TIMU = CmdDefine.c2l_even,
    SHIJIE_TIMU_USER_ANSWER = CmdDefine.CSL_EVEN_ANSWER_CHATWENDA,
    SHARE_INFO = CmdDefine.c2r_run_script,
    TEAM_INTO_FUBEN = CmdDefine.SCRIPT_NPC,
}

/// <summary>
/// The chat command and the GM command (CmdDefine).
/// </summary>
public enum CG_CmdID : short
{
    CG_CMD_CHAT = CmdDefine.c2r_chat,
    G2C_DEBUG_CMD = CmdDefine.c2r_gm_command,
}

public enum eChatSubID : sbyte
{
    CG_CMDCHAT_SEE_HONGBAO = CmdDefine.CHAT_LVL_USEGETHONGBAO,
}

/// <summary>
/// The NPC click goes with the script command and the NPC script option.
/// </summary>
public enum NPC_CMD : sbyte
{
    NPC_CLICK = CmdDefine.SCRIPT_NPC,
}
