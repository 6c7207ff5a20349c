/*
 * Holds the shared numeric vocabulary for roles. It defines index constants for attribute and
 * saved-data slots, single-bit flags for equipment, NPC, role-state and monster behaviour, and
 * ordinal codes for actions, statuses and modes. It also holds tuning limits, a few static arrays
 * and two positions. The static helpers at the end turn some of these codes into display data:
 * GetAttrColor maps an attack element code to an entry of AttrColor, the three string getters
 * build keys such as ROLE_ATTR_n and look them up through Language.Get, and the three number
 * formatters render counts with group separators or a shortened unit form. Nothing here is
 * per-role state: every member is static, and the arrays and vectors can be reassigned by any
 * caller.
 */
using UnityEngine;

/// <summary>
/// 定义一些static常量
/// </summary>
public static class CRoleDefine
{
    //////////////////////////////////////////////////////////////////////////角色属性
    public const int ATTR_MAX_MP			= 0;		/// 最大魔法值
    /// <summary>
    /// ATTR_MAX_HP (1) is the cap while the current life uses the separate slot ATTR_HP (14), so
    /// the cap and the current value are two independent entries in the same index space.
    /// </summary>
    public const int ATTR_MAX_HP			= 1;		/// 最大生命值
    public const int ATTR_NICETY			= 2;		/// 暴击，出手速度,速度
    public const int ATTR_DODGE				= 3;		/// 闪避
    public const int ATTR_RECOVERY			= 4;		/// 生命恢复
    public const int ATTR_MAGIC_RECOVERY	= 5;		/// 魔法恢复
    public const int ATTR_WU_CHUANG			= 6;		/// 无法使用药品的时间
    public const int ATTR_MO_CHUANG			= 7;		/// 无法使用魔法药的时间
    public const int ATTR_ZHIMING_CHUANG	= 8;		/// 智命打击几率
    public const int ATTR_STATE_ADD			= 9;		/// 状态几率
    public const int ATTR_STATE_FASTNESS	= 10;		/// 状态恢复几率

    /// <summary>
    /// Carries the SAVE_ATTR prefix but takes value 12 inside the ATTR index run, between
    /// ATTR_STATE_FASTNESS (10) and ATTR_HP (14); indexes 11 and 13 have no named constant in this
    /// table.
    /// </summary>
    public const int SAVE_ATTR_VIPEXP		= 12;

    public const int ATTR_HP				= 14; /// 生命
    public const int ATTR_HP_RECOVER_SPEED  = 15; // 生命回复速度 
    public const int ATTR_SKILL_SPEED		= 16; // 技能加速比例 
    public const int ATTR_MOVE_SPEED		= 17; // 移速比例 
    public const int ATTR_ATTACK_SPEED		= 18; // 攻速比例 
    public const int ATTR_SIGHT_RANGE		= 19; // 视野范围 
    /// <summary>
    /// The minimum and maximum final damage are adjacent slots (20 and 21), so a damage range is
    /// read from two neighbouring indexes.
    /// </summary>
    public const int ATTR_FINAL_DAMAGE_MIN	= 20; // 最小物攻和魔攻 
    public const int ATTR_FINAL_DAMAGE_MAX	= 21; // 最大物攻和魔攻 
    /// <summary>
    /// From here the slots hold level, experience, class and title values rather than combat
    /// modifiers, yet they share the same index space and the ATTR_MAX bound.
    /// </summary>
    public const int ATTR_LEVEL_BASE = 22;  //怪物等级
    public const int ATTR_EXP_BASE = 23;    //基础经验
    public const int ATTR_PHYLE_BASE = 24; // 物理攻击系
    public const int ATTR_TITLE_CHECK = 25; //称谓随时间减少
    public const int ATTR_METIER_BASE = 26; //职业流派

    public const int ATTR_MON_XIXING = 28; // 怪物吸血 -不入库
    public const int ATTR_MP = 29; // 蓝 -入库
    public const int ATTR_ATTACK_ZHIMING = 30; // 致命一击
    public const int ATTR_WULI_DIXIAO_DAMAGE = 31; // 物理抵消伤害
    public const int ATTR_REBOUND_DAMAGE = 32; // 反弹伤害
    public const int ATTR_ABSORB_BLOOD = 33; // 吸血伤害
    public const int ATTR_ATTACK_RANGE = 34; // 攻击范围
    public const int ATTR_GONGJI_ADD_RATE = 35; // 攻击加成百分数
    public const int ATTR_MOFA_DIXIAO_DAMAGE = 36; // 魔法抵消伤害
    public const int ATTR_QIU_HEN = 37; // 致命一击描述
    public const int ATTR_DROP_MONEY = 38; // 掉落金钱倍数
    public const int ATTR_NO_DROP_ITEM = 39; // 不掉落物品数量
    public const int ATTR_ADDONS_HURT = 40; // 附加伤害
    /// <summary>
    /// Index 41 is skipped before ATTR_QUALITY_LVL and 44 before ATTR_PET_JIEDUAN, so the ATTR
    /// series is not dense and a loop over it meets unnamed indexes.
    /// </summary>
    public const int ATTR_QUALITY_LVL = 42; //品阶
    public const int ATTR_START_LVL = 43;   //星级升级
    public const int ATTR_PET_JIEDUAN = 45; //宠物阶段

    public const int ATTR_PET_ZHIZHI = 46; // 宠物忠诚度
    public const int ATTR_MP_DIXIAO_HP = 47; // 冥想抵消生命
    public const int ATTR_MP_RECOVER_SPEED = 48; // 冥想生命恢复速度
    public const int ATTR_KANG_TIME = 49; // 状态持续时间
    public const int ATTR_KILLED_BASE = 50; // 生命
    /// <summary>
    /// ATTR_MAX is 53 while the highest named slot, ATTR_KILLED_BASE, is 50, so 51 and 52 fall
    /// below the bound without names; GetRoleSaveAttrString uses this value as its exclusive upper
    /// limit.
    /// </summary>
    public const int ATTR_MAX = 53;

    //////////////////////////////////////////////////////////////////////////角色数据存储
    public const int SAVE_ATTR_TONGBI		= 0; // 单人筹码本 -入库
    /// <summary>
    /// Saved-data slots run 0 to 39 and reuse the same integers as the ATTR series, so a number
    /// only has meaning together with the table it indexes: 14 is ATTR_HP there and
    /// SAVE_ATTR_SHENGWANG here.
    /// </summary>
    public const int SAVE_ATTR_KILLTYPE		= 1; // pk模式 -入库
    public const int SAVE_ATTR_DAMAGEMAX	= 2; // 总伤害 -入库
    public const int SAVE_ATTR_GUILD_FBNUM	= 3; //帮派副本次数
    public const int SAVE_ATTR_KILLNUM		= 4; // 杀戮值 -入库
    public const int SAVE_ATTR_LVL_AWARD	= 5; // 等级礼包
    public const int SAVE_ATTR_DAY_AWARD	= 6;// 每日礼包
    public const int SAVE_ATTR_LOGDAY_COUNT	= 7; // 累计签到天数
    public const int SAVE_ATTR_ONEDAY_EVEN	= 8; // 每日随机委托
    public const int SAVE_ATTR_ONEDAY_HUODONG = 9; // 每日活动状态
    public const int SAVE_ATTR_LOU_INFO		= 10; // 自动除妖记录 -入库
    public const int SAVE_ATTR_TASK_FEI_NUM	= 11; // 当天剿匪任务次数
    /// <summary>
    /// Slot 12 has a placeholder name; SAVE_ATTR_VIPEXP near the top also holds 12, so both names
    /// resolve to the same saved slot number.
    /// </summary>
    public const int SAVE_ATTR_NULL_12 = 12;
    public const int SAVE_ATTR_SELLJIANG = 13; // 精灵拍卖 -入库
    public const int SAVE_ATTR_SHENGWANG = 14; // 光荣 -入库
    public const int SAVE_ATTR_RONGYU = 15; //帮派荣誉
    /// <summary>
    /// The four guild boss HP slots are consecutive, so boss n (1 to 4) sits at
    /// SAVE_ATTR_GUILDBOSS_1HP + n - 1, e.g. boss 3 is 16 + 2 = 18.
    /// </summary>
    public const int SAVE_ATTR_GUILDBOSS_1HP = 16; // 千年窟boss血量
    public const int SAVE_ATTR_GUILDBOSS_2HP = 17; // 幽都boss血量
    public const int SAVE_ATTR_GUILDBOSS_3HP = 18; // 虚空boss血量
    public const int SAVE_ATTR_GUILDBOSS_4HP = 19; // 灾厄boss血量
    public const int SAVE_ATTR_FENG_STONE = 20; // 封印石 -入库
    public const int SAVE_ATTR_TESE_ZHI = 21; // 特色值 -入库
    public const int SAVE_ATTR_YIN_DAO = 22; // 阴德值 -入库
    public const int SAVE_ATTR_SCRIPT2_DAY = 23; // 夺宝奇兵重置 -入库
    public const int SAVE_ATTR_DOUBLE_EXP = 24; // 双倍经验 -入库
    public const int SAVE_ATTR_SCRIPT_DAY = 25; // 落龙坑重置时间 -入库
    public const int SAVE_ATTR_GONGXIAN = 26; // 帮派贡献 -入库
    public const int SAVE_ATTR_XINYANG_GUILDID = 27; // 帮派信仰id -入库
    public const int SAVE_ATTR_VIPAWARD_VALUE = 28; //vip如意惊喜领取值
    public const int SAVE_ATTR_BAG_COUNT = 29; //额外格子数
    public const int SAVE_ATTR_JISHOU_CISHU = 30; //寄售货物清理次数
    public const int SAVE_ATTR_INVITE_AWARD_B = 31; // 好友邀请奖励标志 -入库   废弃
    public const int SAVE_ATTR_PET_TIME = 32; // 宠物登场时间 -入库
    public const int SAVE_ATTR_HUODONG_STATE = 33; // 婵端浣块棴闂畊烙 -入库
    public const int SAVE_ATTR_DEAD_NUM = 34; // 最近24小时死亡次数
    public const int SAVE_ATTR_INVITE_AWARD_A = 35; // 好友邀请奖励标志 -入库   废弃
    public const int SAVE_ATTR_QIANDAO = 36; // 签到
    public const int SAVE_ATTR_MONTH_TIME = 37; // 月卡购买时间
    public const int SAVE_ATTR_GROW_AWARD = 38; // 成长基金奖励
    public const int SAVE_ATTR_LUCK_FIGHT_TIME = 39; // 幸运抽奖
    /// <summary>
    /// SAVE_ATTR_MAX is 48 while the last named slot is 39, so slots 40 through 47 are counted in
    /// the total but have no constant here.
    /// </summary>
    public const int SAVE_ATTR_MAX = 48;

    /// <summary>
    /// Both refresh costs are 100 but are separate constants, so changing one leaves the other
    /// unchanged.
    /// </summary>
    public const int CONST_NEED_MONEY_UPDATE_DAILYTASK	= 100; // 刷新香火贡献需要
    public const int CONST_NEED_VIP_MONEY_UPDATE_TIAOZHAN = 100; // 刷新罗坑贡献需要

    /////////////////////////////////////////////////////////////////////////攻击方属性
    public const int ATTACK_ATTR_NONE		= 0; // 无属性
    /// <summary>
    /// Element codes 1 to 4 are the only values GetAttrColor maps to a colour; ATTACK_ATTR_NONE (0)
    /// gets white there, and fire (1) takes AttrColor[0].
    /// </summary>
    public const int ATTACK_ATTR_FIRE		= 1; // 火属性
    public const int ATTACK_ATTR_FROZEN		= 2; // 冰属性
    public const int ATTACK_ATTR_POISON		= 3; // 毒属性
    public const int ATTACK_ATTR_LIGHTNING	= 4; // 雷属性

    /////////////////////////////////////////////////////////////////////////随机事件状态
    public const int EVEN_MONTY_AWARD		= 1; // 双倍奖励
    /// <summary>
    /// Random-event codes are sparse (1, 6, 7); the numbers in between have no names in this table.
    /// </summary>
    public const int EVEN_SHILIAN_FREE		= 6; // 免费试炼
    public const int EVEN_SHILIAN_BUY		= 7; // 活动试炼

    //////////////////////////////////////////////////////////////////////////
    public const int JIANXIAN_SWORD_COUNT	= 3;

    //////////////////////////////////////////////////////////////////////////
    /// 活动数据
    public const int HUODONG_FUMO_TASK		= 0; // 副本任务标志
    public const int HUODONG_DAY_TASK		= 1; // 天降横财任务
    public const int HUODONG_XUANSHAN_TASK	= 2; // 悬赏任务标志 -清空
    /// <summary>
    /// Activity indexes skip 3 and 5, and the guild dice entries continue the series as 6 and 7.
    /// </summary>
    public const int HUODONG_GUILD_EXP		= 4;//领帮派经验
    /// <summary>
    /// Declared as sbyte rather than int, like SELLJIANGNUM_MAX below; they widen to int implicitly
    /// for comparisons, but storing an int into an sbyte needs an explicit cast.
    /// </summary>
    public const sbyte HUODONG_GUILD_PAI_START = 6;//发放骰子
    public const sbyte HUODONG_GUILD_PAI_HUAN = 7;//骰子走棋

    public const sbyte SELLJIANGNUM_MAX			= 3; // 精灵拍卖记数最大

    /// <summary>
    /// Equal to 10^6, so splitting a number with it by division and remainder yields a quotient and
    /// a part below 1,000,000, e.g. 3000123 gives 3 and 123.
    /// </summary>
    public const int SELLJIANG_SAVE_SPLITER		= 1000000; // 精灵拍卖保存

    /// <summary>
    /// The value 1000 is also used by NOMAL_ADVANCE_SEVANT_ID and MAP_SHOWTIEM_SMALLID; these are
    /// independent constants, and changing one does not move the others.
    /// </summary>
    public const int BAG_STORE_FLAG				= 1000; // 空格子的客户端标记
    public const int XI_HP_XISHU = 10;    //百分比系数
    public const int FANTAN_XISHU = 35;   //反弹系数
    /// <summary>
    /// The three luck coefficients are ordered MIN (120) below MAX_2 (200) below MAX_1 (250);
    /// editing one should keep that order if code clamps between them.
    /// </summary>
    public const int ATTACK_LUCK_XISHU_MAX_1 = 250;  //玩家人品系数
    public const int ATTACK_LUCK_XISHU_MAX_2 = 200;  //玩家人品系数
    public const int ATTACK_LUCK_XISHU_MIN = 120;  //玩家人品系数
    public const int ATTR_BASE_MAX = 4; // 修为时影响的属性数
    public const int MAX_LEVELUP_ATTR = 8; //修为加大的属性数
    /// <summary>
    /// The role level cap is 80, the same number as NOW_MAX_FAVOUR_LEVEL and NOW_MAX_ZHUHUN_LEVEL
    /// further down, but each is its own constant.
    /// </summary>
    public const int MAX_ROLE_LEVEL = 80;  //玩家级数

    /// <summary>
    /// LIMIT_VIP_LEVEL and MAX_VIP_LEVEL both hold 15, while MAX_VIP_LEVEL_SHOPP caps the
    /// consignment tier lower at 5.
    /// </summary>
    public const int LIMIT_VIP_LEVEL = 15; // 最高的VIP等级
    public const int MAX_VIP_LEVEL_SHOPP = 5; // 最大寄售VIP
    public const int MAX_VIP_LEVEL = 15; // 最高的VIP等级
    /// <summary>
    /// 16 is one more than MAX_VIP_LEVEL, the same as the count of levels 0 through 15 inclusive.
    /// </summary>
    public const int VIP_AWARD_COUNT = 16; // VIP进度条个数
    public const int MAX_JUNXIAN_ID = 17; // 军衔开始id -- 客户端跟策划沟通，客户端后续也许用不到了
    /// <summary>
    /// The stated mapping subtracts 11: rank 17 gives level 6 and rank 35 gives level 24, a span of
    /// 19 ranks.
    /// </summary>
    public const int MAX_EXP_GUAN_LVL = 66; // 经验副本官衔17~35对应6~24级
    public const int MAX_EXP_GUANSHU = 12; //经验副本官衔数
    public const int SMALL_LUA_TXT			= 7; // lua文件最大的索引地图
    public const int MAX_LUA_TXT			= 21; // lua文件最大的索引地图

    /// <summary>
    /// Start and end ids come in pairs for boss viewing and for gathering; 999 to 1005 covers seven
    /// ids if both ends are included.
    /// </summary>
    public const int LOOK_BOSSINFO_START	= 999; // 可以查看boss的开始id
    public const int LOOK_BOSSINFO_END		= 1005; // 可以查看boss的结束id
    public const int LOOK_Cj_START			= 7000; // 可以查看采集的创建开始id
    public const int LOOK_Cj_END			= 9000; // 可以查看采集的创建结束id

    public const int CHANGSCENE_TIPS		= 10000; // NPC传送tips开始

    /// <summary>
    /// CANUSEJUQI_TITLE (4) lies inside the 13 titles counted by MAX_TITLE.
    /// </summary>
    public const int MAX_TITLE				= 13; // 最大头衔数
    public const int CANUSEJUQI_TITLE		= 4; // 骑乘丢包袱所需要的头衔

    //////////////////////////////////////////////////////////////////////////
    //外观常量
    /// <summary>
    /// 表示角色外观脱卸的标志位
    /// </summary>
    public const int EQUIP_ATTR_CULL		= 1;

    /// <summary>
    /// 表示角色外观不可脱卸的标志位
    /// </summary>
    public const int EQUIP_ATTR_NOUNLOAD	= 2;

    /// <summary>
    /// 表示角色外观不可见的标志位
    /// </summary>
    public const int EQUIP_ATTR_NOSHOW		= 4;

    /// <summary>
    /// 表示角色武器只用于普通攻击
    /// </summary>
    public const int EQUIP_ATTR_MEELONLY	= 8;

    /// <summary>
    /// 武器本体为空的标志位
    /// </summary>
    public const int EQUIP_ATTR_NOSKILL		= 16;

    /// <summary>
    /// 主城武器特效为空的标志位
    /// </summary>
    public const int EQUIP_ATTR_DEFAULTEFFECT	= 32;

    /// <summary>
    /// 武器特效跳转使用的SkillEquipID(MoEquipSE.txt)
    /// </summary>
    public const int EQUIP_ATTR_EQUIPEFFECT		= 64;

    /// <summary>
    /// (全局技能专用)切换为没有武器的模型
    /// </summary>
    public const int EQUIP_ATTR_FORCEGLOW	= 128;

    /// <summary>
    /// 使用自己的装备而不是性别默认装备
    /// </summary>
    public const int EQUIP_ATTR_NOREPLACEBYSET = 256;

    /// <summary>
    /// 切换场景的时候需要重新加载 目前用于翅膀
    /// </summary>
    public const int EQUIP_ATTR_SCENERELOAD	= 512;

    /// <summary>
    /// 翅膀的光圈特效
    /// </summary>
    public const int EQUIP_ATTR_HALO		= 1024;

    /// <summary>
    /// Completes the EQUIP_ATTR series, whose values are distinct powers of two from 1 to 2048, so
    /// flags combine with | and are tested with &amp;, e.g. NOSHOW | HALO = 4 + 1024 = 1028.
    /// </summary>
    public const int EQUIP_ATTR_NOEFFECT	= 2048;

    //////////////////////////////////////////////////////////////////////////
    // 角色的其他常量
    public const int FLAG_ROLE_KILLDE		= 0;
    public const int FLAG_ROLE_DEAD			= 1;
    public const int FLAG_ROLE_FLAG			= 2;
    public const int FLAG_ROLE_GRA			= 3;
    public const int FLAG_ROLE_JIFEN		= 4;
    public const int FLAG_ROLE_ZIYUAN		= 5;
    public const int FLAG_MONSTER_KILLDE = 6;
    /// <summary>
    /// FLAG_ROLE_ entries are ordinals 0 to 6, not bits, so FLAG_ROLE_MAX (7) equals their count
    /// and fits as an array length.
    /// </summary>
    public const int FLAG_ROLE_MAX			= 7;

    /// <summary>
    /// 无职业
    /// </summary>
    public const int METIER_NULL			= 0;

    /// <summary>
    /// 骑士
    /// </summary>
    public const int METIER_KNIGHT			= 1;

    /// <summary>
    /// 弓箭手
    /// </summary>
    public const int METIER_RANGER			= 2;

    /// <summary>
    /// 法師
    /// </summary>
    public const int METIER_MAGE			= 3;

    /// <summary>
    ///道仙
    /// </summary>
    public const int METIER_DAOXIAN = 4;

    /// <summary>
    /// 最大职业数
    /// </summary>
    public const int METIER_MAX			= 5;

    /// <summary>
    /// 角色职业类型
    /// </summary>
    public const int PLAYER_METIER_MAX		= 4;

    /// <summary>
    /// 等级特殊奖励数量
    /// </summary>
    public const int MAX_ROLE_LVL_AWARD		= 9;

    /// <summary>
    /// 起始等级奖励
    /// </summary>
    public const int BEGIN_ROLE_LVL_AWARD	= 0;

    /// <summary>
    /// 升级奖励
    /// </summary>
    public const int ADD_ROLE_LVL_AWARD		= 1;

    /// <summary>
    /// 品阶奖励
    /// </summary>
    public const int ADD_ROLE_LVL_QH_AWARD		= 2;
    
    /// <summary>
    /// 星级升级开始奖励
    /// </summary>
    public const int StarBegin_ROLE_LVL_AWARD	= 3;

    /// <summary>
    /// 星级升级结束奖励
    /// </summary>
    public const int StarEnd_ROLE_LVL_AWARD		= 8;

    /// 角色在模型显示上的各个部位
    /// <summary>
    //////////////////////////////////////////////////////////////////////////
    // 武器
    /// </summary>
    public const int SHOW_Weapon			= 0;

    /// <summary>
    /// 盾牌
    /// </summary>
    public const int SHOW_Shiled			= 1;

    /// <summary>
    /// 衣服
    /// </summary>
    public const int SHOW_Cloth				= 2;

    /// <summary>
    /// 披风
    /// </summary>
    public const int SHOW_ShiZhuang			= 3;

    /// <summary>
    /// 头盔
    /// </summary>
    public const int SHOW_Head				= 4;

    /// <summary>
    /// 坐骑
    /// </summary>
    public const int SHOW_Ride				= 5;

    /// <summary>
    /// 翅膀
    /// </summary>
    public const int SHOW_Wing				= 6;

    /// <summary>
    /// 角色模型显示的最大值
    /// </summary>
    public const int SHOW_MAX				= 7;

    /// <summary>
    /// 0.站立
    /// </summary>
    public const int ROLE_STAND				= 0;

    /// <summary>
    /// 1.跑动
    /// </summary>
    public const int ROLE_RUN				= 1;

    /// <summary>
    /// 2.攻击
    /// </summary>
    public const int ROLE_ATTACK			= 2;

    /// <summary>
    /// 3.防守
    /// </summary>
    public const int ROLE_DEFENCE			= 3;

    /// <summary>
    /// 4.死亡
    /// </summary>
    public const int ROLE_DIE				= 4;

    /// <summary>
    /// Extends the action ordinals ROLE_STAND (0) to ROLE_DIE (4) with 5; ROLE_RUN_CLIENT below
    /// takes 6.
    /// </summary>
    public const int ROLE_USES_KILL			= 5;
    //1.锁定技能（最高优先级）
    //2.被动技能触发（低于锁定技能和小技）
    //3.人物动作（runclient/turn）The following are part of magic code.
    public const int ROLE_RUN_CLIENT		= 6;
    public const int RC_MOVE_RATE			= 8;
    public const int RC_SKILL_RATE			= 24;
    public const int RC_ATTACK_RATE			= 20;
    //magic code end.

    // 冷却时间分类
    public const int COOLDOWN_ITEM_HP		= 0;
    public const int COOLDOWN_ITEM_MP		= 1;
    public const int COOLDOWN_ITEM_PET_HP	= 2;
    public const int COOLDOWN_ITEM_ONE_HP	= 3;
    public const int COOLDOWN_ITEM_ONE_MP	= 4;

    /// <summary>
    /// Cooldown categories 0 to 4 are dense, so COOLDOWN_ITEM_MAX (5) can serve as the length of a
    /// per-category array.
    /// </summary>
    public const int COOLDOWN_ITEM_MAX = 5;


    // NPC类型
    public const int NPC_DOTYPE_NULL		= 0;
    /// <summary>
    /// After NPC_DOTYPE_NULL each NPC type is a single bit from 1 up to 16384, so one field can
    /// carry several at once, e.g. BANK | SHOP | MAIL = 7, tested with (type &amp; NPC_DOTYPE_SHOP)
    /// != 0.
    /// </summary>
    public const int NPC_DOTYPE_BANK		= 1;
    public const int NPC_DOTYPE_SHOP		= 2;
    public const int NPC_DOTYPE_MAIL		= 4;
    public const int NPC_DOTYPE_REPAIR		= 8;
    public const int NPC_DOTYPE_CHANGESCENE	= 16;
    public const int NPC_DOTYPE_COMBIN		= 32;
    public const int NPC_DOTYPE_NOEXP		= 64;
    public const int NPC_DOTYPE_LUA2		= 128;
    /// <summary>
    /// NPC地下层触发怪物标志 -- 用于护商活动
    /// </summary>
    public const int NPC_DOTYPE_BIAOCHE_GUAI = 256;
    /// <summary>
    /// 使用扁炮触发怪物标志
    /// </summary>
    public const int NPC_DOTYPE_BIANPAO_GUAI = 512;
    /// <summary>
    /// NPC对白标志
    /// </summary>
    public const int NPC_DOTYPE_SAY = 1024;
    /// <summary>
    /// NPC 冲锋怪-地精怒角
    /// </summary>
    public const int NPC_DOTYPE_CHONG_GUAI			= 2048;
    /// <summary>
    /// NPC  进入敌营-国战活动中
    /// </summary>
    public const int NPC_DOTYPE_INTO_ENEMY			= 4096;
    /// <summary>
    /// NPC任务追朔
    /// </summary>
    public const int NPC_DOTYPE_TASK_READING		= 8192;
    /// <summary>
    /// NPC阅读文章
    /// </summary>
    public const int NPC_DOTYPE_READING				= 16384;

    //////////////////////////////////////////////////////////////////////////
    //切换状态常量定义
    //成功切换状态
    public const int Change_Role_State_OK			= 1;
    //失败切换状态
    public const int Change_Role_State_Failed		= 2;
    //不改变状态
    public const int Change_Role_State_Invalid		= 3;

    // 状态常量定义
    public const int ROLE_STATE_ATTR_NULL					= 0;
    /// <summary>
    /// Role states are single bits ORed into one int and are listed out of numeric order (POISON
    /// 0x10000 follows NO_PHYATTACK 0x20000; LIGHTNING 0x01000000 is the highest); bits 0x2, 0x10,
    /// 0x40 and 0x100 are not assigned here.
    /// </summary>
    public const int ROLE_STATE_CHANGE_APPEARANCE			= 0x00000001;
    // 允许pk
    public const int ROLE_STATE_ATTR_PK						= 0x00000004; //实际游戏中赚不允许PK  ATTR_ATTACK 正真赚允许pk
    // 混浆 -- 根据带宝醋枚员易蕉   原来也不管用  废弃
    public const int ROLE_STATE_HUNLUAN						= 0x00000008;
    // 磷锏牡萑
    public const int ROLE_STATE_STONE						= 0x00000020;
    // 隐匿之术
    public const int ROLE_STATE_HIDE_MOVE					= 0x00000080;
    // 禁止放技能
    public const int ROLE_STATE_NO_SKILL					= 0x00000200;
    // 物理免疫技能
    public const int ROLE_STATE_PHYSICAL_IMM				= 0x00000400;
    // 魔法免疫技能
    public const int ROLE_STATE_MAGIC_IMM					= 0x00000800;
    // 锏燎  
    public const int ROLE_STATE_BINGDONG					= 0x00001000;
    // 闻浠  
    public const int ROLE_STATE_NO_ACTION					= 0x00002000;
    // 模糊施法, 不稳定施法, 智命
    public const int ROLE_STATE_HALT						= 0x00004000;
    // 足局共
    public const int ROLE_STATE_NO_MOVE						= 0x00008000;
    // 实体攻击不可用
    public const int ROLE_STATE_NO_PHYATTACK					= 0x00020000;
    // 毒药
    public const int ROLE_STATE_POISON						= 0x00010000;
    // 震惊
    public const int ROLE_STATE_LIGHTNING					= 0x01000000;
    // 变身状态
    public const int ROLE_STATE_BECOME						= 0x00040000;
    //采集状态
    public const int ROLE_STATE_COLLECT						= 0x00080000;

    //致命状态
    public const int ROLE_STATE_ZHIMANG						= 0x00100000;

    //被pk状态
    public const int ROLE_STATE_PK_ATTACKED					= 0x00200000;

    //晕眩状态---限制任何对激活了的技能的操作------添加点击放大特效。
    public const int ROLE_STATE_DIZZINESS					= 0x00400000;

    //强攻
    public const int ROLE_STATE_QIANG_GONG					= 0x00800000;

    //////////////////////////////////////////////////////////////////////////
    // 更改数据需要给信息显示部分需要数据的角色广播数据的常量

    public const int WRITE_SEE_NULL				= 0x00000000;
    /// <summary>
    /// 称号
    /// </summary>
    public const int WRITE_SEE_CHENGHAO			= 0x00000001;
    /// <summary>
    /// 帮派
    /// </summary>
    public const int WRITE_SEE_GUILD			= 0x00000002;
    /// <summary>
    /// VIP
    /// </summary>
    public const int WRITE_SEE_VIP				= 0x00000004;
    /// <summary>
    /// 敌对帮派
    /// </summary>
    public const int WRITE_SEE_ENEMY_GUILD		= 0x00000008;
    /// <summary>
    /// 星级
    /// </summary>
    public const int WRITE_SEE_STAR				= 0x00000010;
    /// <summary>
    /// 军衔
    /// </summary>
    public const int WRITE_SEE_JUN_XIAN			= 0x00000040;

    /// <summary>
    /// 其他
    /// </summary>
    public const int OTHER_SHOW_NULL			= 0x00000000;
    /// <summary>
    /// 彪车
    /// </summary>
    public const int OTHER_SHOW_BIAOCHE			= 0x00000002;
    /// <summary>
    /// 外观角色名称
    /// </summary>
    public const int OTHER_SHOW_WAIGUAN_NAME	= 0x00000004;
    /// <summary>
    /// 专属
    /// </summary>
    public const int OTHER_SHOW_ZHUANSHU		= 0x00000008;
    /// <summary>
    /// 变身
    /// </summary>
    public const int OTHER_SHOW_BIAN_SHEN		= 0x00000010;
    /// <summary>
    /// 精灵
    /// </summary>
    public const int OTHER_SHOW_PET				= 0x00000020;

    //////////////////////////////////////////////////////////////////////////
    // 其他怪物的状态

    /// <summary>
    /// 快照HP
    /// </summary>
    public const int SnapInfo_HP_TMP				= 0x00000001;

    /// <summary>
    /// 快照MOVE
    /// </summary>
    public const int SnapInfo_MOVE_TMP				= 0x00000002;

    /// <summary>
    /// 快照ATTACK
    /// </summary>
    public const int SnapInfo_ATTACK_TMP			= 0x00000004;

    /// <summary>
    /// 快照ENEMY
    /// </summary>
    public const int SnapInfo_ENEMY_ID_TMP = 0x00000008;

    //////////////////////////////////////////////////////////////////////////
    // PK相关
    public const int GUILDFIGHTREMIANZHAN				= 25054;

    /// <summary>
    /// These three limits are short, so they widen to int in arithmetic and comparisons without a
    /// cast.
    /// </summary>
    public const short MAX_SCRIPTVALID		= 5;
    public const short MAX_HP_TRIGGER_SKILL	= 2;
    public const short MAX_ORDINARY_SKILL	= 3;

    //PK等级要求
    public const int PK_MIN_LEVEL			= 30;
    /// <summary>
    /// The automatic decomposition level (25) is lower than the PK level requirement (30).
    /// </summary>
    public const int AUTO_FENJIE_MIN_LEVEL	= 25;

    // PK颜色
    public const int PK_COLOR_YELLOW		= 1;
    /// <summary>
    /// The colour thresholds rise from 1 to 9000, and each stays below PK_MAX_KILL (10000).
    /// </summary>
    public const int PK_COLOR_RED			= 2000;
    public const int PK_COLOR_RED2			= 4000;
    public const int PK_COLOR_RED3			= 6000;
    public const int PK_COLOR_RED4			= 9000;

    // 状态标志
    public const int PK_STATE_NONE			= 0;
    /// <summary>
    /// PK states are ordinals 0 to 4, not bits, so a role holds one of them and they are compared
    /// with == rather than masked.
    /// </summary>
    public const int PK_STATE_LIBERTY		= 1;
    public const int PK_STATE_TEAM			= 2;
    public const int PK_STATE_GUILD			= 3;
    public const int PK_STATE_RED			= 4;

    /// <summary>
    /// PK_TIME is exactly twice PK_NOKILL_TIME; both are long, so they combine with other long
    /// values without a cast.
    /// </summary>
    public const long PK_TIME				= 200000L; //原 5分钟
    public const long PK_NOKILL_TIME		= 100000L; //原 3分钟

    /// <summary>
    /// At one point per 3600-second hour, a value sitting at PK_MAX_KILL (10000) needs 10000 hours
    /// to drain by this rate alone.
    /// </summary>
    public const int DOWN_PK_TIME			= 3600; // 每小时PK值减少1

    /// <summary>
    /// Ten additions reach the cap: 10 × 1000 = PK_MAX_KILL (10000).
    /// </summary>
    public const int PK_ADD_KILL			= 1000; //每次PK增加1000杀气值
    public const int PK_MAX_KILL			= 10000; // PK值最大10000

    //玩家死亡重生时间
    public const int RELIVE_TIME			= 1800;
    public const int RELIVE_ITEM			= 25900;

    public const int g_iNewServerRound		= 35; // 新开两期服才能创建
    public const int MAX_NOW_LVL			= 75; // 最大纳气等级

    public const long DEFAULT_STORE_MONEY_MAX = 10000; // 银行默认容量
    public const long DEFAULT_SUB_POINT_GET_BANK_MONEY = 10; // 默认1金币 取费用10

    // 系统数值
    // 注意：读进内存的时候要除以100
    public const int GUAN_MAX_ATTR = 3; // 官位最大属性数
    public const int GUAN_MAX_JIEDUAN = 5; // 官位最大阶段数

    public const int PEIFANG_WOEAPON = 0;
    public const int PEIFANG_ARMOR = 1;
    public const int PEIFANG_JEWELRY = 2;
    public const int PEIFANG_POTINON = 3;
    /// <summary>
    /// Recipe categories 0 to 3 are dense, so PEIFANG_MAX (4) equals their count.
    /// </summary>
    public const int PEIFANG_MAX = 4;

    /// <summary>
    /// The product 2 * 1000 is computed as the int constant 2000 and then widened to long for this
    /// field.
    /// </summary>
    public const long COMBIN_ITEM_TIME		= 2 * 1000; // 合成物品冷却时间改动

    /// <summary>
    /// One billion is under half of int.MaxValue (2,147,483,647), so two capped amounts add up to
    /// 2,000,000,000 within int, but three would overflow.
    /// </summary>
    public const int MAX_SYS_ROLE_MONEY		= 1000000000;

    public const int g_iGuildMoney			= 4000000; //帮派创建时帮派银库最大数量

    public const int MAX_TONGBANG			= 200000000; // 全服系统通缉上限

    /// <summary>
    /// Monster behaviour flags are single bits 1 to 2048 and may be combined, e.g. CALL | RUNAWAY =
    /// 5; CHI_ITEM (2048) is declared before RELIVE_RAND (1024), which makes no difference to bit
    /// tests.
    /// </summary>
    public const int MO_XG_CALL					= 1; // 召唤
    public const int MO_XG_CALLALL				= 2; //群体召唤
    public const int MO_XG_RUNAWAY				= 4; //怪物逃跑

    public const int MO_XG_FIGHT_RUNAWAY		= 8; // 战斗时怪物逃跑
    public const int MO_XG_FIGHT_TOW_MODEL		= 16; // 战斗时怪物变身
    public const int MO_XG_FIGHT_TOW_MODEL_TELPORT = 32;     // 战斗时怪物变身加闪现

    public const int MO_XG_FIGHT_GANZHI_SKILL	= 64; // 战斗时怪物干扰技能
    public const int MO_XG_FIGHT_BEI_FUHUO		= 128; // 战斗时怪物被复活
    public const int MO_XG_FIGHT_SHIJIU			= 256; // 战斗时怪物死就

    public const int MO_XG_RELIVE_ATTACK		= 512; // 战斗时怪物因受伤复活后立即主动进攻

    public const int MO_XG_CHI_ITEM				= 2048; // 战斗时怪物每隔10秒吃一个小绿

    public const int MO_XG_RELIVE_RAND			= 1024; // 战斗时怪物会随机复活或刷新


    /////////////////////////////////////////////////////////////////////////境界状态
    public const int LVL_STATE_SKILLUP			= 0x00000001; //   1000000000000000000000000 // 1技能升级
    /// <summary>
    /// Flag n in the trailing numbering equals 1 &lt;&lt; (n - 1), e.g. flag 21 is 1 &lt;&lt; 20 =
    /// 0x00100000; the binary pictures are drawn with the lowest bit on the left.
    /// </summary>
    public const int LVL_STATE_10_HUN			= 0x00000002; //   0100000000000000000000000 // 2 10红魂
    public const int LVL_STATE_PET_20_LVL		= 0x00000004; //   0010000000000000000000000 // 3 精灵20级
    public const int LVL_STATE_WUQI_4STAR		= 0x00000008; //   0001000000000000000000000 // 4魔神武器4星
    public const int LVL_STATE_RIDE_5LVL		= 0x00000010; //   0000100000000000000000000 // 5坐骑5级
    public const int LVL_STATE_24_FB			= 0x00000020; //   0000010000000000000000000 // 6参加24区副本
    public const int LVL_STATE_FANJU_3STAR		= 0x00000040; //   0000001000000000000000000 // 7法袍3星
    public const int LVL_STATE_SKILL_AOYI		= 0x00000080; //   0000000100000000000000000 // 8任意技能一转
    public const int LVL_STATE_YA_BIAO			= 0x00000100; //   0000000010000000000000000 // 9运镖
    public const int LVL_STATE_TIANSHU			= 0x00000200; //   0000000001000000000000000 //10抢夺天书
    public const int LVL_STATE_BAIREN_20LVL		= 0x00000400; //   0000000000100000000000000 //11百人魔战场20级
    public const int LVL_STATE_ZHUA_PET_35LVL	= 0x00000800; //   0000000000010000000000000 //12捕获35级精灵
    public const int LVL_STATE_TAOZHUANG_35LVL	= 0x00001000; //   0000000000001000000000000 //13获得35级以上套装
    public const int LVL_STATE_LIFE_SKILLUP		= 0x00002000; //   0000000000000100000000000 //14生活技能升级1次
    public const int LVL_STATE_24_DANREN_FB		= 0x00004000; //   0000000000000010000000000 //15单人副本24区
    public const int LVL_STATE_SHENGQI_2LVL		= 0x00008000; //   0000000000000001000000000 //16神器开花两朵
    public const int LVL_STATE_ZHANCHANG_WIN	= 0x00010000; //   0000000000000000100000000 //17战场胜利
    public const int LVL_STATE_YINGXIANG_20LVL	= 0x00020000; //   0000000000000000010000000 //18英雄一血20级以上
    public const int LVL_STATE_BAOSHI_2LVL		= 0x00040000; //   0000000000000000001000000 //19镶嵌宝石2等级
    public const int LVL_STATE_CHITAN_TASK		= 0x00080000; //   0000000000000000000100000 //20做一次赤丹竞赛
    public const int LVL_STATE_RONGYU_UP		= 0x00100000; //   0000000000000000000010000 //21军团荣誉升级


    ///////////////////////////////////////////////////////////////角色姿态---- ************注意 更改之后需要查看pb协议

    public const long ROLE_STATUS_JOG				= 0;
    /// <summary>
    /// ROLE_STATUS_ codes are long ordinals, not bits, and groups are marked by paired MIN/MAX,
    /// BEGIN/END or BASE/MAX names instead of by bit position.
    /// </summary>
    public const long ROLE_STATUS_WALK				= 1;
    public const long ROLE_STATUS_FIGHT				= 2;
    public const long ROLE_STATUS_UNDERATTACK		= 3;
    public const long ROLE_STATUS_SHOOT				= 4;
    public const long ROLE_STATUS_DEAD				= 5;
    public const long ROLE_STATUS_SKILLMIN			= 6; //施放技能第一个标志
    /// <summary>
    /// ROLE_STATUS_CHANGE and ROLE_STATUS_SKILLMIN both equal 6, so a switch cannot list both as
    /// case labels, and a status of 6 matches either name.
    /// </summary>
    public const long ROLE_STATUS_CHANGE			= 6;
    public const long ROLE_STATUS_CHIT				= 7;
    public const long ROLE_STATUS_SHOOTSKILL		= 8;
    public const long ROLE_STATUS_SHOOTSKILL0		= 9;
    public const long ROLE_STATUS_SHOOTSKILL1		= 10;
    public const long ROLE_STATUS_SHOOTSKILL2		= 11;
    /// <summary>
    /// The magic statuses are consecutive, so ROLE_STATUS_MAGICn equals 12 + n for n from 0 to 14,
    /// e.g. MAGIC9 is 21.
    /// </summary>
    public const long ROLE_STATUS_MAGIC0			= 12;
    public const long ROLE_STATUS_MAGIC1			= 13;
    public const long ROLE_STATUS_MAGIC2			= 14;
    public const long ROLE_STATUS_MAGIC3			= 15;
    public const long ROLE_STATUS_MAGIC4			= 16;
    public const long ROLE_STATUS_MAGIC5			= 17;
    public const long ROLE_STATUS_MAGIC6			= 18;
    public const long ROLE_STATUS_MAGIC7			= 19;
    public const long ROLE_STATUS_MAGIC8			= 20;
    public const long ROLE_STATUS_MAGIC9			= 21;
    public const long ROLE_STATUS_MAGIC10			= 22;
    public const long ROLE_STATUS_MAGIC11			= 23;
    public const long ROLE_STATUS_MAGIC12			= 24;
    public const long ROLE_STATUS_MAGIC13			= 25;
    public const long ROLE_STATUS_MAGIC14			= 26;
    public const long ROLE_STATUS_ITEM				= 27;
    public const long ROLE_STATUS_SKILLMAX			= 28;
    public const long ROLE_STATUS_ROUND_BEGIN		= 39;
    public const long ROLE_STATUS_ROUND_END			= 38;
    public const long ROLE_STATUS_ROUND				= 40; //for loop
    /// <summary>
    /// The permanent-cast statuses follow the same pattern, SKILLSTATICn = 41 + n for n from 0 to
    /// 2.
    /// </summary>
    public const long ROLE_STATUS_SKILLSTATIC0		= 41; //永久施放型技能第一个标志
    public const long ROLE_STATUS_SKILLSTATIC1		= 42;
    public const long ROLE_STATUS_SKILLSTATIC2		= 43;
    /// <summary>
    /// Carry-related statuses take the consecutive block 70 to 75.
    /// </summary>
    public const long ROLE_STATUS_CARRY				= 70;
    public const long ROLE_STATUS_CARRYWALK			= 71;
    public const long ROLE_STATUS_BECARRY			= 72;
    public const long ROLE_STATUS_THROLL			= 73;
    public const long ROLE_STATUS_PRECARRY			= 74;
    public const long ROLE_STATUS_ENDCARRY			= 75;
    // 凝固
    public const long ROLE_STATUS_STONE				= 100;
    // 移动
    public const long ROLE_STATUS_MOVEBEGIN			= 120; // 移动状态起始
    /// <summary>
    /// MOVE_GO shares 120 with ROLE_STATUS_MOVEBEGIN, so the range start and the first movement
    /// status are the same value.
    /// </summary>
    public const long ROLE_STATUS_MOVE_GO			= 120; // 走
    public const long ROLE_STATUS_MOVE_CLIMBUP		= 121; // 上墙
    public const long ROLE_STATUS_MOVE_CLIMBDOWN	= 122; // 下墙
    public const long ROLE_STATUS_MOVE_FLY			= 123; // 飞
    public const long ROLE_STATUS_HITFLY			= 124; // 击飞
    public const long ROLE_STATUS_JUMP				= 125; //腾跃
    public const long ROLE_STATUS_DUSH				= 126;
	public const long ROLE_STATUS_JUMPATTACK		= 127;	// 空中攻击
	public const long ROLE_STATUS_JUMPFLY			= 128; // 腾飞
	public const long ROLE_STATUS_JUMPEND			= 129;	// 着陆范围动作
	public const long ROLE_STATUS_FLYDUMPBEGIN		= 130;	// 击飞起始模仿着陆动作
	public const long ROLE_STATUS_FLYDUMPHIT		= 131;	// 击飞被击状态
	public const long ROLE_STATUS_FLYDUMPEND		= 132;	// 击飞结束状态
    public const long ROLE_STATUS_FLY_B_DUMPBEGIN = 133;  // 腾跃技能第1段预设
    public const long ROLE_STATUS_FLY_B_DUMPDOWN = 134;   // 腾跃技能第2段预设
    public const long ROLE_STATUS_FLY_B_DUMPEND = 135;    // 腾跃技能第3段预设
    public const long ROLE_STATUS_ZAIJU				= 136;	// 载具
    public const long ROLE_STATUS_LOSTPART			= 137; // 部件脱落
    public const long ROLE_STATUS_DOWNTOEARTH		= 138; //着地
    public const long ROLE_STATUS_UPTOEARTH			= 139; //起立
    public const long ROLE_STATUS_MOVEMAX			= 129; // 移动状态结束动作循环
    // 出场
    public const long ROLE_STATUS_COMEOUT_MIN		= 140; // 出场的第一个状态
    /// <summary>
    /// COMEOUT shares 140 with ROLE_STATUS_COMEOUT_MIN, the lower bound of the show block.
    /// </summary>
    public const long ROLE_STATUS_COMEOUT			= 140; // 出场
    public const long ROLE_STATUS_SUPERWAIT			= 141;	// 优化处理为站立static wait
	public const long ROLE_STATUS_FAKEDEAD			= 142;	//伪死亡状态
	public const long ROLE_STATUS_SHOW				= 143;	//播放指示预设动作
	public const long ROLE_STATUS_XISHOU			= 144;	//吸收预设状态
    public const long ROLE_STATUS_TOBIGSTATUS		= 150; //变身成大型怪物
	public const long ROLE_STATUS_TOSMALLSTATUS		= 151; //变身成为正常状态
	public const long ROLE_STATUS_FIGHTWIN			= 152; //胜利
	public const long ROLE_STATUS_FILMDEAD			= 153; //丝状死亡
	public const long ROLE_STATUS_MISSLEPREPARE		= 154; //攻击表演继续施法
	public const long ROLE_STATUS_MISSLEFLY			= 155; //攻击表演进行攻击
	public const long ROLE_STATUS_MISSLEHIT			= 156; //攻击表演沉默
	public const long ROLE_STATUS_SKILLEXT			= 157; //技能扩展
	public const long ROLE_STATUS_BIGBLEND			= 158; //大型怪物融合
	public const long ROLE_STATUS_DOWNFULL			= 159; //俯卧动作
	/// <summary>
	/// With COMEOUT_MIN at 140 and this at 160, the show statuses declared between them (140 to 144
	/// and 150 to 159) all fall inside 140..159, and 145 to 149 are unused.
	/// </summary>
	public const long ROLE_STATUS_COMEOUT_MAX		= 160;	// 正常状态不锁定表演动作
    // 角色动作状态修复
    public const long ROLE_STATUS_SKILLFIX1			= 170;	//待机状态1
	public const long ROLE_STATUS_SKILLFIX2			= 171;	//待机状态2
    /// <summary>
    /// Pickup, herb gathering, mining and fishing take the consecutive codes 180 to 183.
    /// </summary>
    public const long ROLE_STATUS_GETITEM = 180; //拾取物品
	public const long ROLE_STATUS_GETHER			= 181; //拾取药草
	public const long ROLE_STATUS_PICK				= 182; //挖矿
    public const long ROLE_STATUS_FISH				= 183;	//钓鱼

    // 创建角色新手表现
    public const long ROLE_STATUS_CREATEROLE_ACTION = 200; //创建角色主角表演
    /// <summary>
    /// The new-role show codes run from 200 to 206 but skip 203.
    /// </summary>
    public const long ROLE_STATUS_CREATEROLE_WAIT = 201; // 创建角色主角等待表演状态
    public const long ROLE_STATUS_CREATEROLE_WAITBEGIN = 202; // 创建角色主角等待表演状态准备开始
    public const long ROLE_STATUS_NEEDWAITNEXT = 204; // 需要等待下一帧的表演
    public const long ROLE_STATUS_NOTWAITNEXT = 205; // 不需要等待下一帧的表演
    public const long ROLE_STATUS_DEADUP				= 206;	// 死亡攻击被攻击着地

    /// <summary>
    /// Each jump-out and jump-in status has a hold status one above it, 250/251 and 260/261.
    /// </summary>
    public const long ROLE_STATUS_EXTMOVEUP			= 250; //完全跳出移动状态
	public const long ROLE_STATUS_EXTMOVEUPEND		= 251;	//保持状态
	public const long ROLE_STATUS_EXTMOVEDOWN		= 260;	//跳入移动状态
    public const long ROLE_STATUS_EXTMOVEDOWNEND	= 261;	//保持状态

    /// <summary>
    /// Each interaction block reserves ten codes, 270 to 279 for acting and 280 to 289 for being
    /// acted on, with only the BEGIN, first step and END named.
    /// </summary>
    public const long ROLE_STATUS_ACTIONTONPC_BEGIN = 270; //无目的交互BEGIN
    public const long ROLE_STATUS_ACTIONTONPC1 = 271; // 无目的交互开始发送动作
    public const long ROLE_STATUS_ACTIONTONPC_END = 279; // 无目的交互END
    public const long ROLE_STATUS_ACTIONTONPCBE_BEGIN = 280; // 无目的被交互BEGIN
    public const long ROLE_STATUS_ACTIONTONPCBE1 = 281; // 无目的被交互开始发送
    public const long ROLE_STATUS_ACTIONTONPCBE_END = 289; // 无目的被交互END		

    public const long ROLE_STATUS_XIULIAN1			= 300;

    public const long ROLE_STATUS_DROPSHELL			= 340;	//脱壳
    /// <summary>
    /// Expressions take the span from FACEBASE (350) to FACEMAX (400), e.g. FACEBASE + 3 = 353, and
    /// the kiss codes begin just after it at 401.
    /// </summary>
    public const long ROLE_STATUS_FACEBASE			= 350; //基础表情
    public const long ROLE_STATUS_FACEMAX			= 400;

    public const long ROLE_STATUS_KISS				= 401;	//亲吻表现
	public const long ROLE_STATUS_KISSMAX			= 410;	//亲吻结束

    /// <summary>
    /// 默认的虚拟摇杆设置 - 禁用虚拟摇杆，不返回操作数据
    /// </summary>
    public const int JOYSTICK_ENABLE				= -1;
    public const int JOYSTICK_DISABLE				= 0;
    /// <summary>
    /// Mode 1 turns the character only, and mode 2 turns and moves it.
    /// </summary>
    public const int JOYSTICK_ROTATION_ENABLE		= 1;			// 启用摇杆控制方向
    public const int JOYSTICK_ROTATION_MOVE_ENABLE	= 2;			// 启用摇杆控制方向并移动

    /// <summary>
    /// Stored as a float so it can be compared with Unity's float time values without conversion.
    /// </summary>
    public const float TIME_OP_SUSPEND_AI			= 0.5f; // 操作中断AI的时间为0.5秒

    public const int MAX_DIAOLUO_NUM				= 3; // 角色可相应包裹物品数量

    public const int MAX_ZHEN_SERVANT				= 3; // 可上阵的数量最大值
    
    ///////////////////////////////////////////////////////////
    //济故袱侯属性
    public const int HELP_SERVANT_HP				= 0; // 体力
    public const int HELP_SERVANT_DEF				= 1; // 防御
    public const int HELP_SERVANT_ATT				= 2; // 攻击
    /// <summary>
    /// Servant attribute indexes 0 to 3 are dense, so they fit a four-element array.
    /// </summary>
    public const int HELP_SERVANT_EFF				= 3; // 计分

    //////////////////////////////////////////////////////////
    public const int MAX_FRIEND_NUM					= 60; // 杜迟5侯好友数量
    /// <summary>
    /// MAX_N_FRIEND_NUM (50) plus MAX_B_FRIEND_NUM (10) equals MAX_FRIEND_NUM (60).
    /// </summary>
    public const int MAX_N_FRIEND_NUM				= 50; // 杜迟5好友数量
    public const int MAX_B_FRIEND_NUM				= 10; // 杜迟5祈括醋泣数量

    public const int ROLE_BORN_NONE					= 0;
    public const int ROLE_BORN_ALPHA				= 1;
    public const int ROLE_BORN_DRILL				= 2;
    public const int ROLE_BORN_CLIMB				= 3;
    /// <summary>
    /// Birth display modes are ordinals 0 to 4; ROLE_DIE_ALPHA below reuses the value 1 in a
    /// separate series.
    /// </summary>
    public const int ROLE_BORN_RUN_APPEAR			= 4; // 创建角色出现动作


    public const int ROLE_DIE_NONE					= 0;
    public const int ROLE_DIE_ALPHA					= 1;

    //玩家模型转向速度
    public const float TURNING_SPEED_RUN = 12; //原12 13.02  搬到G
    public const float TURNING_TIME_ATTACK = 0.05f; //原1 1s 提升响应时间到0.05s--- 和后端沟通后可改为0.3s
    /// <summary>
    /// 36 is three times TURNING_SPEED_RUN (12).
    /// </summary>
    public const float TURNING_SPEED_FAST = 36f; //12*3 快9步/s

    // 角色头顶血条和说话容器偏移
    public const float ROLE_BLOOD_NODE_HEIGHT		= 1.0f;// 原1.38f; 下降0.38M ---不同角色需要根据模型设置该参数

    public const int CONST_MAX_START_LVL			= 7; // 星级级数
    public const int START_LVL_ICONNUM				= 20014; // 星级升级道具
    public const int ROLE_LVL_TRANSFER				= 20015; //转生丹

    public const int CONST_BASE_QUALITY_LVL			= 30; // 阶

    public const int NOMAL_ADVANCE_SEVANT_ID = 1000; // 数据库读出角色幻兽ID转换为1000

    /// <summary>
    /// Resurrection choices are 0 and 1; any other value has no name in this table.
    /// </summary>
    public const int RESURRECT_BACK_TO_CITY = 0; // 回城复活
    public const int RESURRECT_AT_PLACE = 1; // 原地复活

    public const float ENDSEE_FORCE_DELETE_PROTECT_TIME = 10.0f; // 最终判定保护时间, 超过这个时间还是没有删除，则强制删除

    /// <summary>
    /// Both protection windows are float seconds, and the death-hit window (5) is half the final
    /// removal window (10).
    /// </summary>
    public const float HITSTATE_DEAD_FORCE_DELETE_PROTECT_TIME = 5.0f; //	死亡状态击中状态保护时间，防止长时间停留在击中状态

    public const int ROLE_TYPE_BEGIN_ID             = 1001;
    public const int MAX_HUOBI_NUM                  = 3;

    public const int NOW_MAX_FAVOUR_LEVEL			= 80; // 当前最大等级80级

    public const int NOW_MAX_ZHUHUN_LEVEL			= 80; // 当前最大等级80级


    public const int MAX_TRIAL_LEVEL				= 99; // 珍珑棋局最高等级

    public const int MAX_ZHUHUN_FAIL_COUNT			= 10; // 附近的人锏梁筹


    public const int MAP_SHOWTIEM_SMALLID			= 1000; // 剩余时间id


    /// <summary>
    /// The two map ids are consecutive, 10009 then 10010.
    /// </summary>
    public const int MAP_DUOREN_FUBENONE			= 10009;	// 马大y只洞一层

    public const int MAX_DUOREN_FUBENTWO			= 10010;	// 马大y只洞第二幅层

    public const int MIN_CHAT_LEVEL					= 20;    //通过招呼方式查看的最低等级

    /// <summary>
    /// MAX_FUJINGINFO_ATTR (5) equals the length of g_iFujiangInfoIndex below.
    /// </summary>
    public const int MAX_FUJINGINFO_ATTR			= 5; // 最大属性条数

    /// <summary>
    /// MAX_MROLE_ATTR (11) equals the length of g_iZhujiaoInfoIndex below.
    /// </summary>
    public const int MAX_MROLE_ATTR					= 11; // 最大属性条数

    /// <summary>
    /// MAX_FUJINGShengPin_ATTR (5) equals the length of g_iFujiangShengPinIndex below.
    /// </summary>
    public const int MAX_FUJINGShengPin_ATTR		= 5; // 副将升品配表

    //////////////////////////////////////////////////////药品ID
    public const int LUCKY_GEM						= 20057; //幸运宝石
    public const int GODSPEED_CRYSTAL				= 20021; //仙速水晶
    public const int STRENG_ITEMID					= 25090; //强化品
    public const int STRENG_ITEMID_ICONID			= 20031; //强化品icon

    public const int MAX_ZHIWEI_NUM					= 5; //  官职数
    public const int MAX_NORMAL_AWARD_COUNT			= 4;
    public const int NEED_JIANZHU_ZIYUAN			= 4;
    public const int TICKET_NUM						= 3; //串串的数量
    public const int RUN_SPRIT_NUM					= 4; //闪烁球魔神数目
    public const int TASK_SANGJIN_NUM				= 6; //丧金的数量
    public const int PORTAL_RUN_GOBACK				= 2;	//闪烁球种类
    public const int PORTAL_RUN_SPRITE				= 1000; //留
    public const int PORTAL_SHOW_TISHI_RUNSPRITE	= 2000; //留
    public const int GUILD_FIGHT_STARTRUNJIAOBEN	= 7;

    public const int FEIXING_FUICON					= 20053; //鬼影飞行icon
    public const int SERVANT_PINUP					= 20013; //升品丹
    public const int YOUQING_ZHIYI					= 20052; // 友情之谊标志
    public const int ROLE_ALL_TESEHUODONG			= 8; //全部的特殊职业

    // 初始化玩家类型
    public const int ROLE_INIT_TYPE_DEFAULT			= 0; // 一般的玩家
    public const int ROLE_INIT_TYPE_SHOW			= 1; // 炫耀
    public const int ROLE_INIT_TYPE_SHOW_RiderUI	= 2; // 炫耀角色头像
    public const int ROLE_ALL_ZHIYE					= 4; //全部的职业

    public const int MAX_ROLESKILL_NUM				= 9; //  技能数---------重要改到以前的配置
    public const int MAX_SKILLBOOK_LVL				= 5; //   主角技能书最大等级---
    /// <summary>
    /// 45 equals MAX_ROLESKILL_NUM times MAX_SKILLBOOK_LVL, 9 × 5.
    /// </summary>
    public const int MAX_SKILLBOOK_NUM				= 45;	// 主角技能书最大数量

    public const int MAX_CHENGJIU_FENLEI			= 5; // 成就总种类为5类

    public const int MAX_VIP_BAGCOUNT				= 60; // vip奖励孔最大数值

    public const int HONGBAO_ITEMID					= 24086; // 红包物品id
    public const int MAX_PLAYER_NUM					= 9;
    public const int MAX_BOSS_NUM					= 4;

    public const int HongBao_NeedLv					= 35; // 等级限制

    public const int GUILDYABIAO_BUFF_ID = 5086;   // 帮派押镖buff

    /// <summary>
    /// 属性返回 
    /// </summary>
    //生命上限 0
    //魔法上限 1
    //攻击力 2
    //护甲 3
    //生命恢复力 4
    //魔法恢复力 5
    //无法使用药品的时间 6
    //无法使用魔法药品的时间 7
    //致命一击机率 8
    //状态作用几率 9
    //状态恢复几率 10

    public static Color[] AttrColor = {
		new Color(1.0f, 0.47f, 0.47f), // 橙色
		new Color(0.0f, 0.59f, 1.0f), // 蓝色
		new Color(0.47f, 1.0f, 0.47f), // 绿色
        new Color(0.55f, 0.31f, 1.0f),// 紫色
   };

    /// <summary>
    /// These index tables are public, mutable static arrays: any caller can overwrite an entry, and
    /// every later reader sees the change. This one has eight entries.
    /// </summary>
    public static int[] g_iCountAttrIndex = { 1, 20, 4, 5, 2, 3, 0, 30 }; // 副将属性
    public static int[] g_iFujiangInfoIndex	= { 4, 2, 5, 30, 3 }; // 副将属性
    /// <summary>
    /// Eleven entries, with 2 and 4 each appearing twice, so a loop over it visits those values
    /// twice.
    /// </summary>
    public static int[] g_iZhujiaoInfoIndex	=
		{ 20, 4, 30, 5, 2, 3, 1, 2, 14, 4, 50 }; //主将属性
    public static int[] g_iFujiangShengPinIndex	= { 21, 4, 1, 5, 2 }; // 副将升品属性

    /// <summary>
    /// Vector3 is a struct and these fields are not readonly, so reading one yields a copy, while
    /// assigning the field replaces it for every user.
    /// </summary>
    public static Vector3 ROLE_PRELOAD_INIT_POSITION = new Vector3(-150, 0, -150); // 预加载初始化位置

    public static Vector3 ROLE_HIDE_FROM_SCENE_POSITION = new Vector3(-180, 0, -180); // 隐藏角色的位置

    /// <summary>
    /// Maps an attack element code to a display colour from AttrColor, which holds four entries in
    /// element order, so element n uses entry n - 1.
    /// </summary>
    public static Color GetAttrColor(int attackAttr)
    {
        // Codes outside 1..4, including ATTACK_ATTR_NONE (0) and negatives, return white before
        // the array is touched; poison (3) reads AttrColor[2], the green entry.
        if (attackAttr < 1 || attackAttr > 4) return Color.white;

        return AttrColor[attackAttr - 1];
    }

    /// <summary>
    /// 获取属性描述字符串
    /// </summary>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    public static string GetRoleAttrString(int iIndex)
    {
        // Index 0 returns an empty string, so ATTR_MAX_MP gets no label; there is no upper bound,
        // so any index from 1 upward builds a key.
        if (iIndex < 1)
        {
            return string.Empty;
        }

        // The key is the index appended to a fixed prefix, e.g. 14 gives ROLE_ATTR_14, which
        // Language.Get resolves.
        return Language.Get(string.Format("ROLE_ATTR_{0}", iIndex));
    }

    public static string GetRoleSaveAttrString(int iIndex)
    {
        // Valid indexes are 1 through 52, because the bound is ATTR_MAX (53); 5 yields
        // ROLE_SAVEATTR_5, while 0 and 53 return an empty string.
        if (iIndex < 1 || iIndex >= ATTR_MAX)
        {
            return string.Empty;
        }

        return Language.Get(string.Format("ROLE_SAVEATTR_{0}", iIndex));
    }

    public static string GetRoleMetierString(int iIndex, int iNowIndex = 0)
    {
        // An out-of-range class index falls back to METIER_NULL rather than returning empty, so 7
        // and -1 both look up ROLE_METIER_0.
        if (iIndex < 0 || iIndex >= METIER_MAX)
        {
            iIndex = METIER_NULL;
        }

        string metierStr = Language.Get(string.Format("ROLE_METIER_{0}", iIndex));

        // An iNowIndex of 0 means no comparison and returns the plain text; otherwise the clamped
        // index is compared, so iIndex 7 with iNowIndex 7 is red, because 7 was reset to 0 first.
        if (iNowIndex == 0)
        {
            return metierStr;
        }
        else if (iNowIndex == iIndex)
        {
            // A match is wrapped in green through IcColorDB, and any other nonzero iNowIndex is
            // wrapped in red below.
            return IcColorDB.GetColorFormatStr(IcColorDB.green, metierStr);
        }
        else
        {
            return IcColorDB.GetColorFormatStr(IcColorDB.red, metierStr);
        }
    }

    public static string GetUnitByNum(int iNum)
    {
        // Zero and negatives return "0" because the "#,###" pattern formats 0 as an empty string.
        if (1 > iNum)
        {
            return "0";
        }
        else
        {
            // Group separators come from the current culture, e.g. 1234567 gives 1,234,567 under a
            // culture that groups with commas.
            return iNum.ToString("#,###");
        }
    }

    public static string GetNumBySeparator(int iNum)
    {
        // Returns the same text as GetUnitByNum for every int: positives are grouped, and zero and
        // negatives become "0".
        if (iNum > 0)
        {
            return iNum.ToString("#,###");
        }

        return "0";
    }

    public static string GetNumBydUnit(int iNum)
    {
        // Only 100000 and above take the shortened form; 99999 still prints in full as 99,999.
        if (iNum > 99999)
        {
            // Integer division drops the remainder, so 123456 passes 123 into the localized
            // GetUntilNum format string.
            return string.Format(Language.Get("GetUntilNum"), iNum / 1000);
        }

        // Values of 99999 and below, including negatives, go through the separator formatter, so
        // negatives come back as "0".
        return GetNumBySeparator(iNum);
    }
}
