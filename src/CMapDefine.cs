/// <summary>
/// Shared definitions. Enums name asset load states and the slots of several button sets. The
/// static class CMapDefine holds map and gameplay constants: grid cell size, raycast heights, map
/// ids, map attribute flags, award type codes, hero trial types and difficulties, instance modes,
/// sweep counts and team battle challenge times. Nothing here runs code. Every member is a
/// compile-time constant or an enum value, so readers get the literal value fixed when they are
/// compiled.
/// </summary>
public enum AssetStatus
{
    Initial = 0,
    Loading = 1,
    Loaded = 2,
    Failed = 3
}

/// <summary>
/// YULE has no initializer, so it takes 2, one past tansuo.
/// </summary>
enum AchievementType
{
	rizhi = 0,
	tansuo = 1,
	YULE,
}

/// <summary>
/// max stays last so it equals the number of buttons before it, here 4; new buttons go above it.
/// </summary>
enum AchievementBtn_type
{
	btn_achievement = 0,
	btn_rijiAchievement,
	btn_TansuoAchievement,
	btn_close,
	max,
}

enum Button_StrType
{
	Qianghua = 0,
	guize,
	close,
	choose,
	max,
}
/// <summary>
/// Max is 3, the count of the three mail actions above it.
/// </summary>
enum ButtonBty
{
	DeleteMail = 0,
	OneJianGet,
	GetMail,
	Max
}

/// <summary>
/// NONE is -1 so that START stays at 0 and MAX equals the real button count, 4.
/// </summary>
enum Button_type
{
	NONE = -1,
	START = 0,
	JIXUSTART,
	GETAWARD,
	CLOSE,
	MAX,

}
public enum BtnType
{
    NONE = -1,
    STARTKAIPAI = 0,
    LINGQUAWARD,
    MAX
}

/// <summary>
/// GAIKUANG starts at 0 behind the -1 NONE marker, so MAX comes out as 4.
/// </summary>
public enum BtnShijian
{
    NONE = -1,
    GAIKUANG = 0,
    ZHUNBEIRI,
    ZHANDOURI,
    ZHANDOUJIESU,
    MAX
}

/// <summary>
/// Max follows the four buttons and so equals 4.
/// </summary>
public enum ButtonType
{
    BT_Guanli = 0,
    BT_Juanxian,
    BT_Jianshe,
	BT_Xuanzhan,
    Max
}


public static class CMapDefine
{
    /// <summary>
    /// Cell size and cells per meter are paired: 0.5 m cells give 2 cells per meter on each axis.
    /// Changing one pair without the other leaves them disagreeing.
    /// </summary>
    public const float CONST_CELL_WIDTH = 0.5f;
    public const float CONST_CELL_HEIGHT = 0.5f;
    public const int CONST_CELL_COUNT_PER_METER_X = 2;
    public const int CONST_CELL_COUNT_PER_METER_Z = 2;

    public const float DOWNWARD_RAYCAST_PROTECT_HEIGHT_OFFSET = 50.0f;
    public const float DOWNWARD_RAYCAST_PROTECT_HEIGHT = 100.0f;

    public const int MAX_FANG_PAI = 3;                                      //最大翻牌数

    //===================================================MAP ID====================================================
    public const int MAP_TASK_KILL_MAX = 2;
    /// <summary>
    /// Map ids are short constants, so every id must stay within -32768 to 32767; 20002 fits, but a
    /// value such as 40000 would not compile.
    /// </summary>
    public const short GUOZHAN_MAP_ID = 1538;	//国战地图ID
    public const short JIANYU_MAP_ID = 1001;

    public const short GUILDFIGHT_MAP_ID = 10006;					//帮派战地图id
    public const short HEROTest_MAP_ID = 10007;						//英雄试炼地图1
    public const short HEROTest_MAP4_ID = 10011;						//英雄试炼地图4
    public const short HEROTest_MAP3_ID = 10012;						//英雄试炼地图3
    public const short HEROTest_MAP2_ID = 10008;						//英雄试炼地图2
    public const short SERVANT_HERO_MAP = 10015;//随从招募地图id
    public const short XINYANG_MAP_ID   = 1532;                       //炫阳城地图ID
    public const short JUEDOU_MAP_ID    = 11510;                      //决斗地图ID

    public const short MAP_GUILD_NPC_ID = 2806;                      //国家npc id
    public const short MAP_GUILD_GUILDJIANZHU  = 20000;              //国家建筑
    public const short MAP_GUILD_MAP_ID = 20001;                    //国家地图 id

    public const short MAP_DOUSHI_MAP_ID = 20002;                   //斗士 二级突破地图ID

    /// <summary>
    /// Each MAPATTR value is a power of two: 1, 2, 16, 64, 524288 = 2^19, 2097152 = 2^21, 8388608 =
    /// 2^23 and 16777216 = 2^24. They therefore occupy separate bits of a long and can be combined
    /// with | and tested with &amp;. A new flag needs a bit no other flag uses.
    /// </summary>
    public const long MAPATTR_NORELIVE = 1;
    public const long MAPATTR_COPY = 2;
    public const long MAPATTR_NO_PHYLE_PK = 16;

    public const long MAPATTR_NOHUIFU_HMP = 524288;

    public const long MAPATTR_NOSERVANT_USE = 8388608;
    public const long MAPATTR_CLOSE_AUTO_FIGHT = 16777216;		    //关闭自动战斗
    public const long MAPATTR_NOPK = 64;

    public const long MAPATTR_PHYLE_NO_PK = 2097152;

    //地图属性值
    public const int MAPATTR_UPDATA_GUILDMAP_PK = 1;                //帮派地图属性：需要攻城帮会pk

    //===================================================MAP====================================================
    public const int NO_SKILL_MAP_ONE = 5;

    public const short BIGCELL_W = 16;
    public const short BIGCELL_H = 16;

    public const short ROUND_LOOK_BIGCELL = 1;
    public const int MAX_HOMEINFO = 2;

    public const int NPC_ID_BASE = 100;
    public const int MAX_MAP_VALUE = 32;
    public const short MAP_VAR_MAX = 8;

    public const int MAX_ITEM_AWARD = 4;

    public const int MAX_STAR_EVENT = 3;

    public const int MAP_MODE_NUM = 3;//普通模式、困难模式和英雄模式
    public const int MAX_MAP_STAR = 3;
    public const int SLOW_MOTION_TIME = 3;
    //对战地
    public const int COMBAT_SETTLEMENT_TIME_BOSS = 10;
    public const int COMBAT_SETTLEMENT_TIME = 6;

    public const int GUILD_DUOCHENG_MAP = 521;

    public const int GUILD_MAP_SERIALID = 33;//帮派地图所在序列
    public const int TUANZHAN_ACRIVITY_DUOCHENG = 102;//多城鏖战在活动里面的ID

    //团队战挑战时间
    public const int CHALLENGE_BEGIN_TIME0 = 1130;
    /// <summary>
    /// Begin and end values come in pairs 0 and 1, and each begin is below its end (1130 &lt; 1400,
    /// 2030 &lt; 2300), so the two windows do not overlap.
    /// </summary>
    public const int CHALLENGE_END_TIME0 = 1400;
    public const int CHALLENGE_BEGIN_TIME1 = 2030;
    public const int CHALLENGE_END_TIME1 = 2300;

    public const int AWARD_HERO = 0;
    public const int AWARD_ITEM = 1;
    public const int AWARD_MONEY = 2;
    public const int AWARD_YUANBAO = 3;
    public const int AWARD_TILI = 4;
    public const int AWARD_SOUL_STONE = 5;
    public const int AWARD_SHENGWANG = 6;
    public const int AWARD_STAR = 7;
    public const int AWARD_EXP = 8;
    /// <summary>
    /// Award codes run 0 to 8 and then jump to 20, so the largest code is not a count of award
    /// kinds.
    /// </summary>
    public const int AWARD_FENGMOSHI = 20;

    //英雄试炼刷新方式
    public const int ACTIVITY_HERO_KNIGHT = 0;									//英雄类型骑士
    public const int ACTIVITY_HERO_RANGER = 1;									//英雄类型游侠
    public const int ACTIVITY_HERO_MAGE = 2;									//英雄类型魔法
    public const int ACTIVITY_HERO_ALL_FIVE_STAR = 3;							//全职业英雄

    //英雄类型
    public const int MAX_ACTIVITY_HERO_NUM = (ACTIVITY_HERO_ALL_FIVE_STAR + 1);	//活动英雄类型

    public const int ACTIVITY_HERO_DIFF_PUTONG = 0;
    public const int ACTIVITY_HERO_DIFF_DIYU = 1;
    public const int ACTIVITY_HERO_DIFF_LIANYU = 2;
    /// <summary>
    /// Equals 3, matching the difficulties 0 to 2 above.
    /// </summary>
    public const int MAX_ACTIVITY_HERO_DIFF_NUM = 3;

    public const int MAP_NORMAL_MODE = 0;						//副本模式一普通模式
    public const int MAP_HARD_MODE = 1;						//副本模式二困难模式

    public const int Max_LEVEL_NUM = 10;						//副本等级10级

    public const int SAODANG_NUM = 3;

    public const int MAP_SAODANG_ONE_TIME = 1;					//扫荡1次
    public const int MAP_SAODANG_FIVE_TIME = 5;					//扫荡5次
    public const int MAP_SAODANG_TEN_TIME = 10;					//扫荡10次

    public const int SHOUHU_NVSHEN_ACTIVITY_ID = 5;						//守护活动ID

    //其他
    public const int GUILD_FUBEN_EXP_NUM = 0;
    public const int GUILD_FUBEN_GONGXIAN_NUM = 1;
    public const int GUILD_FUBEN_AWARD_NUM = 3;
    public const int GUILD_ACTIVE_NUM = 5;

    public const int SHIJIE_BOSS_AWARD_NUM = 4;
    //////////////////////////////////////////////////////////////////////////
    public const int MAP_LEVELS_COUNT = 15;
    public const int LIMIT_MAP_PAHTFINDING_DISTANCE = 5;			//地图寻路的距限制距

    public const int MAP_BAIZABG_RAND_NUM = 20;                     //拜妖的NPC随机位置
}
