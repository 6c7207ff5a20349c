/// <summary>
/// What the wait panel (IcWaitConnect) is waiting for; EWaitTypeNone when nothing is.
/// </summary>
public enum EWaitType
{
    EWaitTypeNone = 0,
    EWaitTypeConnect,
    EWaitTypeLogin,
    EWaitTypeAgainLogin,
    EWaitTypeWaitEnterGame,
    EWaitTypeCreate,
    EWaitTypeCreateRole,
    EWaitTypeSDKPay,
    EWaitTypeWeb,
    EWaitTypeTask,
    EWaitTypeUseItem,
    EWaitTypeGetItem,
    EWaitTypeGiveItem,
    EWaitTypeMakeItem,
    EWaitTypeXiangQian,
    EWaitTypeEngrave,
    EWaitTypeUpStar,
    EWaitTypeNpcShopBuy,
    EWaitTypeJiShou,
    EWaitTypeLookHeiShi,
    EWaitTypeLookPlayer,
    EWaitTypeFriend,
    EWaitTypeMail,
    EWaitTypeGuild,
    EWaitTypeDuoCheng,
    EWaitTypeMecenary,
    EWaitTypeHero,
    EWaitTypeRider,
    EWaitTypePaiHang,
    EWaitTypeTeSe,
    EWaitTypeGoldEx,
    EWaitTypeWelfare,
    EWaitTypeOnlineGift,
    EWaitTypeLevelAward,
    EWaitTypeDailyAward,
    EWaitTypeDailyCharge,
    EWaitTypeDailyConsume,
    EWaitTypeMonthCardAward,
    EWaitTypeGrowthPlanAward,
    EWaitTypeVipLiBao,
    EWaitTypeTreasureHopFree,
}

/// <summary>
/// The panel to go back to when the guild panel opened from it closes.
/// </summary>
public enum ECloseType
{
    ECT_None = 0,
    ECT_ActivityPanel,
    ECT_WorldMapPanel,
    ECT_ChatPanel,
    ECT_LibaoPanel,
    ECT_ShopPanel,
    ECT_FightSuccenssPanel,
    ECT_MailPanel,
    ECT_AchievementPanel,
    ECT_GuildPanel,
    ECT_ChargePanel,
    ECT_OpActivity,
}

/// <summary>
/// The red dots of the main city buttons, indexes of IcCityHandleUI's PROMPT_MAX (11) slots.
/// </summary>
public enum Prompt
{
    Prompt_Huodong = 0,
    Prompt_Switch,
    Prompt_Welfare,
    Prompt_Transform,
    Prompt_ServantLvl,
    promt_qianghua,
    promt_Role,
    promt_CjBtn,
    promt_ServantExp,
    promt_ServantEquip,
    promt_ServantBig,
    Prompt_Max,
}

/// <summary>
/// The request made to the account binding web interface.
/// </summary>
public enum EInterfaceUserBand_DoType
{
    DoType_None = 0,
    DoType_RoleList_Set,
    DoType_RoleList_GetUserName_ByUid,
    DoType_RoleList_GetUid_ByUsername,
}

/// <summary>
/// Whether a floating text's position is in the world or on the screen.
/// </summary>
public enum Coordinate
{
    World = 0,
    Screen,
}

/// <summary>
/// How a floating text moves (IcUIText).
/// </summary>
public enum UITextEffect
{
    LinearUp = 0,
    LinearUp2,
    Parabolic,
    Amplification1,
    Amplification2,
    InclinedUp,
}

/// <summary>
/// Daily activity states, bits of the player's daily state attribute.
/// </summary>
public enum EHuoDongStateType
{
    EHDS_NONE = 0,
    EHuoDongState_7_LiBao_0_Can = 1 << 7,
}

/// <summary>
/// Map commands that the main city sends, by their command ids.
/// </summary>
public enum ECmdType
{
    ECmd_HeroAttackChange = CmdDefine.c2r_pet_command,
    ECmd_GuildPk = CmdDefine.c2l_guild_command,
    ECmd_BattleTask = CmdDefine.c2r_pk_map,
    ECmd_FubenOption = CmdDefine.c2r_dungeon,
    ECmd_Reward = CmdDefine.c2r_libao,
}

/// <summary>
/// Options of the dungeon command (c2r_dungeon): leaving is the 1 that IcCommonUIManager.GoBack
/// and LevelOk send; the auto option takes the free 0 (CmdDefine names 80 to 98 there).
/// </summary>
public enum EFubenOptionType
{
    EFubenOptionType_Leave = 1,
    EFubenOptionType_Auto = 0,
}

public enum EGuildPkCmd
{
    EGuildPkCmd_Stats = 0,
}

public enum BattleType
{
    BattleType_Task = 0,
}

public enum ERewardSub
{
    ERS_SHANGGUO = 0,
}

/// <summary>
/// What the server asks the client to do for the player (IcGameHandler).
/// </summary>
public enum ClientOperateIndex
{
    EOI_RunAutoPath = 0,
    EOI_RunScriptByNpc,
    EOI_RunNpcDialog,
}

/// <summary>
/// Days as System.DayOfWeek numbers them.
/// </summary>
public enum DAY_OF_WEEK
{
    WEEK_SUNDAY = 0,
    WEEK_MONDAY,
    WEEK_TUESDAY,
    WEEK_WEDNESDAY,
    WEEK_THURSDAY,
    WEEK_FRIDAY,
    WEEK_SATURDAY,
}

/// <summary>
/// Player professions (metier 1 to 4).
/// </summary>
public enum Rolephyle
{
    EPhyle_Zhan = 1,
    EPhyle_Jian,
    EPhyle_Fa,
    EPhyle_Dao,
}

/// <summary>
/// Friend list states (IcSocialityData.UpdateFriendState).
/// </summary>
public enum SoicalityRelationType
{
    Relation_BlackList = 2,
}

public enum TaskWindowType
{
    TASK = 0,
}

public enum UserCmdType
{
    eC2S_Shop = CmdDefine.c2r_shop_item,
}

public enum eShopOperateType
{
    eShopOP_GetLimitShopData = CmdDefine.SHOP_VIPBUY_LIMIT,
}

public enum Guide_State
{
    EGS_NewGuide = 0,
    EGS_LvlGuide,
    EGS_CityGuide,
}

/// <summary>
/// The look of a message queue node: a left tip or a bottom one.
/// </summary>
public enum EMessageType
{
    LeftTip = 1,
}

/// <summary>
/// The coin bubble of the lucky man.
/// </summary>
public enum ECoinType
{
}

public class IcGuide
{
    // Digits of the guide save attribute (IcCommonUIManager.GetDoEventNum).
    public enum EGuide
    {
        EGuide_FuLao = 1,
    }
}

public class IcSpriteConst
{
    // Role types of the sprites that IcCommonUIManager.RunSprite shows.
    public enum enumSprite
    {
        NPC = 0,
        computerBook = 1,
    }
}
