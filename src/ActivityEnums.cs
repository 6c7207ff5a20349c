/// <summary>
/// Where a window opens (IcCommonUIManager.gotoTarget), also the goto ids of the item and
/// achievement tables (CItemManager.GotoOtherPlane, IcMainCityManage.OpenPanel): ids below 100
/// only set the target, 100..199 open the guild panel and 200 and up the activity panel, which
/// opens activity id - 200. The four red packet panels follow each other from EMD_SENDHONGBAO
/// (IcHongBaoPanel). The EMD_Tiaozheng, EMD_SpeakerTrumpet and EMT_ values are item ids.
/// </summary>
public enum EMaterialDefault
{
    EMD_None = 0,
    EMD_LIFESKILL = 2,
    EMD_ZHUANZHI = 3,
    EMD_HIRE_SERVENT = 4,
    EMD_QIANGHUA = 5,
    EMD_ZHUANGBEI_CAST = 6,
    EMD_Weapon_XiShou = 7,
    EMD_CRYSTAL = 8,
    EMD_Ride = 9,
    EMD_ZONDAN = 10,
    EMD_TAOZHUANGHC = 11,
    EMD_ServantUseExp = 12,
    EMD_CHAT_ROOM = 13,
    EMD_JIZHANHUODONG = 14,
    EMD_Duihuan = 15,
    EMD_ZADAN = 16,
    EMD_VipLiBao = 17,
    EMD_ShouChong = 18,
    EMD_YueKa = 19,
    EMD_AddJinBi = 20,
    EMD_Shop = 21,
    EMD_FengMoshiShop = 22,
    EMD_FuLi = 23,
    EMD_ShopZaHuo = 24,
    EMD_LibaoDengLu = 25,
    EMD_HuoYue = 26,
    EMD_DengJi = 27,
    EMD_OnlineGift = 28,
    EMD_ChatPrivate = 29,
    EMD_ChatGuild = 30,
    EMD_Sociality = 31,
    EMD_BlackList = 32,
    EMD_HeiMu = 33,
    EMD_OPENSUISHENSHPO = 34,
    EMD_RIDERSKILL_LEVELUP = 35,
    EMD_GongHui = 36,
    EMD_SENDHONGBAO = 40,
    EMD_LOOKHONGBAO = 41,
    EMD_SUCCESSHONGBAO = 42,
    EMD_FAILHONGBAO = 43,

    EMD_GuildJuanXian = 100,
    EMD_GuildXuanzhan = 101,
    EMD_GuildFuBen = 102,
    EMD_GuildLibrary = 103,
    EMD_GuildMystery = 104,

    EMD_Tiaozheng = 22501,          // 调整道具
    EMD_SpeakerTrumpet = 22502,     // 喇叭
    EMT_Soulpow = 25001,            // 主角升星
    EMT_MONSTERSOUL = 25002,        // 伙伴升星
    EMT_FUWENSHI = 25003,           // 符文石
}

/// <summary>
/// Award kinds (the award type columns of the award tables, and a packet's award values): up to
/// eAward_Type_Max they are currencies and points drawn from uipic/item/&lt;type&gt;; larger values
/// are item ids (IcSlot.SetAwardSlot, CItemManager.AppendStringBuilder).
/// </summary>
public enum EAwardType
{
    eAT_Begin = 0,
    eAward_None = 0,
    eAward_Money = 1,
    eAward_Exp = 2,
    eAward_YuanBao = 3,
    eAward_TiLi = 4,
    eAward_Feng_Stone = 5,
    eAward_ShengWang = 6,
    eAward_Star = 7,
    eAward_RongYu = 8,
    eAward_ZhanXun = 9,
    eAward_NaiLi = 10,
    eAward_SkillPoint = 11,
    eAward_Bag = 12,
    eAward_GongXian = 13,
    eAward_ZuiEZhi = 14,
    eAward_Hero = 15,
    eAward_Mail = 16,
    eAward_Type_Max = 17,
}

/// <summary>
/// The operation activity windows whose open state IcOpActivityManager keeps.
/// </summary>
public enum EActivityUIType
{
    EOpenChongZhi = 1,      // 充值
    EQiRiActivity = 2,      // 七日活动
    ERedEnvelope = 3,       // 红包
}

/// <summary>
/// Effect table ids of the achievement effects (IcEffectManager.AddEffectPosition).
/// </summary>
public static class EFFECT
{
    public const int EFFECT_ACHIEVEMENT_UP = 5101;
    public const int EFFECT_ACHIEVEMENT_ZHUANQUAN = 5102;
}

/// <summary>
/// The help panel's tabs (IcAidePanelManager): a tab's index is its value.
/// </summary>
public enum EAideType
{
    EAT_ViaExp = 0,
    EAT_ViaFight = 1,
    EAT_ViaGold = 2,
    EAT_ViaEquip = 3,
}

/// <summary>
/// The activity point treasure boxes of the gift panel (IcLibaoPanelManager.m_boxEffects).
/// </summary>
public enum EHuoYueBox
{
    END = 3,
}

/// <summary>
/// Card ranks of the FuMo PK game, 0-based: A is 0, the numbers 2..10 are 1..9.
/// </summary>
public enum PaiType
{
    PaiType_A = 0,
    PaiType_J = 10,
    PaiType_Q = 11,
    PaiType_K = 12,
}

/// <summary>
/// The coin sizes a FuMo PK bet is drawn with.
/// </summary>
public enum FuMoPKCoinType
{
    COINTYPE_MIN = 1,
    COINTYPE_MID = 2,
    COINTYPE_MAX = 3,
}

/// <summary>
/// The state of a FuMo PK room the server sends.
/// </summary>
public enum EnumFuMoState
{
    FUMO_STATE_WAIT = 0,
    FUMO_STATE_PLAY = 1,
}

/// <summary>
/// The boss textures of the FuMo PK panel: the four bosses (IcFuMoPKDataManager.m_iBossTextureID)
/// and the fighter.
/// </summary>
public enum FightBossTextureFile
{
    BossTextureType_WuXi = 4,
    BossTextureType_Max = 5,
}

/// <summary>
/// The rule scripts otherdata/lua/rule/&lt;id&gt;.
/// </summary>
public enum ERuleType
{
    ERT_FuMoPao = 1,
}

/// <summary>
/// The third spawn hour of a world boss row that spawns twice a day.
/// </summary>
public enum enumBossAppearTime
{
    Boss_TOW = 0,
}

/// <summary>
/// The rows of the web address table (IcUIDataManager.GetWebUrl).
/// </summary>
public enum eWebType
{
    eWebType_LunTan = 0,        // 论坛
    eWebType_WangYeKou = 1,     // 网页
}

/// <summary>
/// What a demo statement does to a role (IcStatement): sink, fade or remove it.
/// </summary>
public static class ROLE_EVEN
{
    public const int DOWN = 1;
    public const int FADE = 2;
    public const int DESTROY = 3;
}
