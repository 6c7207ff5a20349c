/*
 * Defines the numeric codes that the client and the servers exchange. These include short message
 * numbers for each direction, named by prefixes such as c2r_, r2c_, c2l_ and l2c_, and sbyte
 * sub-command and result codes grouped by topic. The class also holds limits and sizes, one nested
 * enum of experience sources, and two predicates over the HIT_ result codes. Apart from that enum,
 * every member is a const field or a static method, so the static class keeps no state and needs
 * no call order. Const values are copied into the code that uses them when it is compiled. The
 * same number is often reused under different names, so a value only has a meaning together with
 * the group or message it is read in.
 */
using UnityEngine;

public static class CmdDefine   
{
	/*****************************************************/
	/*************************public**********************/
	public const sbyte GAME_COPY_RIGHT = 44;
	/// <summary>
	/// The c2r_, r2c_ and l2c_ chat numbers are all 999, just below the 1000 bases further down. C#
	/// rejects two case labels with the same constant value in one switch, so a single switch
	/// cannot branch on more than one of these names.
	/// </summary>
	public const short c2r_chat = 999;
	public const short r2c_chat = 999;
	public const short l2c_chat = 999;
	/*****************************************************/
	/*************************小区间**********************/
	
	public const short s2l_new_2_even = 977;
	/// <summary>
	/// Together with s2l_new_2_even just above, five names hold 977. They stay equal only because
	/// the literal is repeated in each one, so editing one alone gives that direction a number
	/// different from the rest.
	/// </summary>
	public const short l2c_new_2_even = 977;
	public const short c2r_new_2_even = 977;
	public const short c2l_new_2_even = 977;
	public const short r2c_new_2_even = 977;
	/// <summary>
	/// CSL_2E_FENGHUO_NO_NUM uses 22, a value none of the other CSL_2E_ codes in this class take;
	/// those sit at 16, 64 to 73, 82 to 94, 108 to 112 and 121 to 125.
	/// </summary>
	public const sbyte CSL_2E_FENGHUO_NO_NUM			= 22;
	
	/***********************攻城战*************/
	public const sbyte CSL_2E_MAP_XUANZHAN = 86; //请求宣战
	/// <summary>
	/// The siege codes run without gaps from 86 to 94. With CSL_2E_XINYAN_CHANGE to
	/// CSL_2E_XINYAN_LOOK at 82 to 85, the CSL_2E_ codes form one unbroken block from 82 to 94, so
	/// a new code cannot go in that range.
	/// </summary>
	public const sbyte CSL_2E_MAP_UPDATE_XUANZHAN = 87; //boss被杀，修改宣战信息
	public const sbyte CSL_2E_MAP_UPDATE_ATTACK = 88; //攻城战状态Sbyte
	public const sbyte CSL_2E_MAP_UPDATA_INFO = 89; //皇宫信息
	public const sbyte CSL_2E_MAP_START = 90; //皇宫开始
	public const sbyte CSL_2E_MAP_END = 91; //攻城战结束
	public const sbyte CSL_2E_MAP_WIN = 92; //胜利工会
	public const sbyte CSL_2E_MAP_SHENJI = 93; //神迹修改 
	public const sbyte CSL_2E_MAP_GET_SHENJI = 94; //神迹领取
	
	/// <summary>
	/// The three XINYANG_ kinds are numbered 1 to 3 with no zero, so a default-initialized sbyte
	/// field, which is 0, matches none of them.
	/// </summary>
	public const sbyte XINYANG_CITYER = 1; //首府心愿
	public const sbyte XINYANG_GONGDA = 2; //攻打
	public const sbyte XINYANG_VALUE = 3; //防衍兽
	
	/*****************************************************/
	/*************************聊天频道********************/
	public const sbyte CHAT_CHANNEL_NO_FOUND = -1;    
	/// <summary>
	/// Channels 0 to 6 are consecutive and then jump to 10, 11 and 12. CHAT_CHANNEL_NO_FOUND at -1
	/// lies outside every real channel, so it can be told apart from a default 0, which is
	/// CHAT_CHANNEL_WORLD.
	/// </summary>
	public const sbyte CHAT_CHANNEL_WORLD = 0;    
	public const sbyte CHAT_CHANNEL_GUILD = 1;    
	public const sbyte CHAT_CHANNEL_TEAM = 2;    
	public const sbyte CHAT_CHANNEL_PRIVATE = 3;    
	public const sbyte CHAT_CHANNEL_YAOYAN = 4;    
	public const sbyte CHAT_CHANNEL_SYSTEM = 5;    
	public const sbyte CHAT_CHANNEL_TOP = 6;    
	public const sbyte CHAT_CHANNEL_ITEM_INFO = 10;    
	public const sbyte CHAT_CHANNEL_BILLBOARD = 11;    
	public const sbyte CHAT_CHANNEL_ONELINE = 12;    
	/// <summary>
	/// CHAT_CHANNEL_MAX is 21, but NPC_SAY (22), LABA (29) and ROOM (30) are larger. A bound such
	/// as channel &lt; CHAT_CHANNEL_MAX therefore admits 10, 11 and 12 but excludes those three.
	/// </summary>
	public const sbyte CHAT_CHANNEL_MAX = 21;    
	public const sbyte CHAT_CHANNEL_NPC_SAY = 22;    
	public const sbyte CHAT_CHANNEL_LABA = 29;    
	public const sbyte CHAT_CHANNEL_ROOM = 30;    
	/// <summary>
	/// These two are negative and fall outside the 0 to 30 channel run. -100 is still inside the
	/// sbyte range of -128 to 127, which leaves 28 values below it.
	/// </summary>
	public const sbyte CHAT_COUNTRY_INFO_ID = -100;    
	public const sbyte CHAT_LVL_USEGETHONGBAO = -10;    
	
	/*****************************************************************************/
	// 事件执行脚本选项
	public const sbyte EVENT_YES                   = 1;           
	/// <summary>
	/// The EVENT_ and SCRIPT_ groups both start at 1, so one sbyte value means different things in
	/// each; for example, 3 is EVENT_TEMP and also SCRIPT_TASK_START.
	/// </summary>
	public const sbyte EVENT_NO                    = 2;                 
	public const sbyte EVENT_TEMP                  = 3;                 
	public const sbyte EVENT_NO_COPYMAP            = 4;                 
	
	/// <summary>
	/// SCRIPT_ codes 1 to 14 are consecutive. After that only 24, 32, 46, 53, 55 and 56 are taken,
	/// so a new code must avoid those as well as 1 to 14.
	/// </summary>
	public const sbyte SCRIPT_SCENE                = 1;                 
	public const sbyte SCRIPT_NPC                  = 2;                 
	public const sbyte SCRIPT_TASK_START           = 3;                 
	public const sbyte SCRIPT_TASK_AWARD           = 4;                 
	public const sbyte SCRIPT_TASK_CANCEL          = 5;                 
	public const sbyte SCRIPT_TASK_MAPTIME         = 6;                 
	public const sbyte SCRIPT_TASK_NOMAPTIME       = 7;                 
	public const sbyte SCRIPT_TASK_CHANGESTATE     = 8;                 
	public const sbyte SCRIPT_TASK_UPDATE_DAILY    = 9;                 
	public const sbyte SCRIPT_TASK_UPDATA_ALL      = 10;                //场景内所有脚本等信息改变
	public const sbyte SCRIPT_TASK_UPDATA_KILL     = 11;                //场景内怪
	public const sbyte SCRIPT_TASK_ADD_CRE         = 12;                //场景内加NPC、采集物
	public const sbyte SCRIPT_TASK_DELETE_CRE      = 13;                //场景内删除NPC
	public const sbyte SCRIPT_TASK_FINISHED        = 14;                //完成了脚本
	public const sbyte SCRIPT_TONGYONG             = 24;
	public const sbyte SCRIPT_FIGHT_NPC            = 32;
	public const sbyte SCRIPT_TASK_PACK_NUM        = 46;                 
	public const sbyte SCRIPT_CITY_LVL_AWARD       = 53; 
	public const sbyte SCRIPT_DAY_AWARD            = 55;
	public const sbyte SCRIPT_VIP_AWARD            = 56;
	
	/// <summary>
	/// SHOP_ codes are not declared in numeric order: 9 and 10 follow 18, and 22 and 23 come last.
	/// The values taken are 1, 2, 3, 9, 10, 16, 17, 18, 22 and 23.
	/// </summary>
	public const sbyte SHOP_BUY                    = 1;             
	public const sbyte SHOP_SELL                   = 2;
	public const sbyte SHOP_DECOMPOSE              = 3;
	public const sbyte SHOP_LOOKSELLJIANG          = 16;            
	public const sbyte SHOP_EXCHANGE               = 17;            
	public const sbyte SHOP_SELLJIANG              = 18; 
	public const sbyte SHOP_VIPBUY                 = 9;
	public const sbyte SHOP_VIPBUY_LIMIT           = 10;
	public const sbyte SHOP_VIPBUY_JUAN            = 22;            
	public const sbyte SHOP_UPDATEVIPSHOP          = 23;            
	
	//组队
	public const sbyte TEAM_CREATE                 = 1;                
	/// <summary>
	/// TEAM_ codes 1 to 11 are consecutive, followed by 13, 15, 16, 17, 20 and 25. 12, 14, 18 and
	/// 19 have no name in this group.
	/// </summary>
	public const sbyte TEAM_REQUEST                = 2;                // 邀请加入队伍   
	public const sbyte TEAM_ALLOW                  = 3;                // 获得是否加入队伍的消息
	public const sbyte TEAM_REFUSE                 = 4;                
	public const sbyte TEAM_LEAVE                  = 5;                // 离开队伍
	public const sbyte TEAM_QINGQIU_JOIN           = 6;                // 申请加入队伍
	public const sbyte TEAM_DELETE                 = 7;                // 解散队伍
	public const sbyte TEAM_INFO                   = 8;                
	public const sbyte TEAM_HAVE                   = 9;
	public const sbyte TEAM_KICKOUT                = 10;               // 踢出队伍
	public const sbyte TEAM_UPDATA                 = 11;               
	public const sbyte TEAM_SETCAP                 = 13;               
	public const sbyte TEAM_CHANGEITEMSHARE        = 15;               // 是否拾取物品共享  
	public const sbyte TEAM_CHANGEEXPSHARE         = 16;               // 是否经验共享  
	public const sbyte TEAM_DIAOLINE               = 17;               
	public const sbyte TEAM_COMEBACK               = 20;               
	public const sbyte TEAM_REQUEST_NAME           = 25;           
	
	// pk命令
	public const sbyte PK_REQUEST                  = 1;                 
	/// <summary>
	/// The PK_ request codes use 1 to 5, and the two fight modes use 88 and 89. The later PK_,
	/// QIECUO_ and INFO_ codes continue from 9 to 27, so no value is repeated across these
	/// PK-related names.
	/// </summary>
	public const sbyte PK_SEEFIGHT                 = 2;                //观战请求
	public const sbyte PK_SEEFIGHT_OUT             = 3;                 
	public const sbyte PK_ALLOW                    = 4;                 
	public const sbyte PK_REFUSE                   = 5;                 
	public const sbyte PK_FIGHT_MODE_PK            = 88;           
	public const sbyte PK_FIGHT_MODE_QIECUO        = 89;           
	
	//队伍
	public const int MAX_TEAM_PLAYERNUM            = 3;               
	
	/***************** 玩家操作对象 ***************************/
	public const sbyte OBJECT_USER                 = 1;              
	/// <summary>
	/// The user, pet and effect object kinds take 1 to 3, while OBJECT_ITEM is 17. A test on the
	/// range 1 to 3 therefore never matches OBJECT_ITEM.
	/// </summary>
	public const sbyte OBJECT_PET                  = 2;              
	public const sbyte OBJECT_EFFECT               = 3;              
	
	/******************道具 *******************************/
	public const sbyte OBJECT_ITEM                 = 17;              
	
	/// <summary>
	/// The three LEAVEGAME_ choices start at 1, so 0 matches none of them.
	/// </summary>
	public const sbyte LEAVEGAME_ALL               = 1;              
	public const sbyte LEAVEGAME_SELECT            = 2;              
	public const sbyte LEAVEGAME_PWD               = 3;              
	
	/// <summary>
	/// LOGIN_ results use 1 to 21 without gaps, then 31 to 35, 40, 41, 44, 47, 48, 59 to 66 and 70.
	/// Spellings such as _ERROE are part of the names and must be written that way.
	/// </summary>
	public const sbyte LOGIN_NAME_ERROR = 1;
	public const sbyte LOGIN_PWD_ERROR = 2;
	public const sbyte LOGIN_IN_OK = 3;
	public const sbyte LOGIN_CREATE = 4;
	public const sbyte LOGIN_CREATE_OK = 5;
	public const sbyte LOGIN_CREATE_ERROR = 6;
	public const sbyte LOGIN_DELETE = 7;
	public const sbyte LOGIN_DELETE_OK = 8;
	public const sbyte LOGIN_DELETE_ERROR = 9;
	public const sbyte LOGIN_LOGIN_IN = 10;
	public const sbyte LOGIN_ROLE_ERROE = 11;
	public const sbyte LOGIN_COPY_ERROE = 12;
	public const sbyte LOGIN_SELECT_ROLE = 13;
	public const sbyte LOGIN_CREATE_ERROR_NAME = 14;
	public const sbyte LOGIN_SERVERSTART_ERROE = 15;
	public const sbyte LOGIN_USER_STOP = 16;
	public const sbyte LOGIN_USER_MORE = 17;
	public const sbyte LOGIN_USER_STOPTIME = 18;
	public const sbyte LOGIN_IN_OK_SELECT = 19;
	public const sbyte LOGIN_USER_DELAYTIME = 20;
	public const sbyte LOGIN_IN_OK_PWD = 21;
	public const sbyte LOGIN_QUXIAO_DELETE = 31;
	public const sbyte LOGIN_USER_ERROR = 32;
	public const sbyte LOGIN_QUXIAO_CREATE = 33;
	public const sbyte LOGIN_USER_HAVE = 34;
	public const sbyte LOGIN_USER_CLICK = 35;
	public const sbyte LOGIN_USER_LOGIN_QUEUE = 40;
	public const sbyte LOGIN_USER_LOGIN_QUEUE_CANCEL = 41;
	public const sbyte LOGIN_IN_BIND_MACINFO = 44;
	public const sbyte LOGIN_IN_REGISTER_OK = 47;
	public const sbyte LOGIN_IN_REGISTER_FAIL = 48;
	public const sbyte LOGIN_IN_INIT_DATA_END = 59;
	public const sbyte LOGIN_IN_UPDATE_SERVANT_END = 60;
	public const sbyte LOGIN_IN_ERROR_TOUXIANG = 61;
	public const sbyte LOGIN_IN_ERROR_TYPE = 62;
	public const sbyte LOGIN_IN_ERROR_NAME_LENGTH = 63;
	public const sbyte LOGIN_IN_ERROR_NAME_ERROR = 64;
	public const sbyte LOGIN_IN_ERROR_ROLE_INDEX = 65;
	public const sbyte LOGIN_IN_ERROR_ROLE_REPEAT = 66;
    /// <summary>
    /// CSL_UPDATEUSERNAME is 32, the same value as LOGIN_USER_ERROR above. A switch over these
    /// sbyte codes can hold only one of the two as a case.
    /// </summary>
    public const sbyte CSL_UPDATEUSERNAME = 32;//改名
    public const sbyte LOGIN_IN_OUTLIME = 70;
	
	//同步属性
	public const sbyte REP_UPDATE_ALL                = 0;                      
	/// <summary>
	/// The REP_UPDATE_ codes are sparse: 0, 3, 4, 10 to 14, 18 to 24, 26 to 29, 35, 40 to 43, 45,
	/// 68 and 80 to 83. The highest, 83, leaves 84 to 127 before the sbyte limit.
	/// </summary>
	public const sbyte REP_UPDATE_ITEM_CZ            = 3;                      
	public const sbyte REP_UPDATE_ITEM_ENHANCE       = 4;                      
	public const sbyte REP_UPDATE_BASE               = 10;                     
	public const sbyte REP_UPDATE_TMP                = 11;                     
	public const sbyte REP_UPDATE_SAVE               = 12;                     
	public const sbyte REP_UPDATE_ADD                = 13;                     
	public const sbyte REP_UPDATE_DELETE             = 14;                     
	public const sbyte REP_UPDATE_ATTR_BASE          = 18;                     
	public const sbyte REP_UPDATE_ATTR_TMP           = 19;                     
	public const sbyte REP_UPDATE_ATTR_ROUND_BASE    = 20;                     
	public const sbyte REP_UPDATE_ATTR_ROUND_TMP     = 21;                   
	public const sbyte REP_UPDATE_DURABILITY         = 22;                     
	public const sbyte REP_UPDATE_USE_ITEM           = 23;                     
	public const sbyte REP_UPDATE_EXP                = 24;                    
	public const sbyte REP_UPDATE_ADD_NEW_EFFECT     = 26;                    
	public const sbyte REP_UPDATE_DELETE_NEW_EFFECT  = 27;                     
	public const sbyte REP_UPDATE_LIFE               = 28;                    
	public const sbyte REP_UPDATE_FAILNUM            = 29;                    
	public const sbyte REP_UPDATE_ROLE_EXP           = 35;                    
	public const sbyte REP_UPDATE_MAP_KILL_ALL       = 40;                    
	public const sbyte REP_UPDATE_MAP_KILL_ONE       = 41;                    
	public const sbyte REP_UPDATE_MAP_KILL_INFO      = 42;                    
	public const sbyte REP_UPDATE_CHONGBASE          = 43;                    
	public const sbyte REP_UPDATE_OTHERINFO          = 45; 
	public const sbyte REP_UPDATE_ADVANCE_ITEM       = 68;   
	public const sbyte REP_UPDATE_ATTR_MYBASE        = 80;  
	public const sbyte REP_UPDATE_ROLE_MYEXP         = 81;  
	public const sbyte REP_UPDATE_ROLE_MAP           = 82; 
	public const sbyte REP_UPDATE_ATTR_MYTMP         = 83;
	
	
	#region 生活技能
	// 生活技能命令
	public const sbyte          LIFESKILL_COLLECT_START      = 11;                     
	/// <summary>
	/// The life-skill codes are 11, 13, 14 and 15. 12 has no name, so the four do not form a
	/// contiguous range.
	/// </summary>
	public const sbyte          LIFESKILL_COLLECT_FINISH     = 13;                     
	public const sbyte          LIFESKILL_COLLECT_SUCCESS    = 14;                     
	public const sbyte          LIFESKILL_COLLECT_FAILD      = 15;                     
	#endregion
	
	/**********************服务器登陆***********************************************/
	public const short db2a_guildpkserver = 5012;
	
	/// <summary>
	/// 服务器 - 客户端base协议
	/// </summary>
	public const short r2c_base = 1000;
	/// <summary>
	/// 返回玩家登陆
	/// </summary>
	public const short r2c_login_ret = 1001;
	/// <summary>
	/// 开始看到对象
	/// </summary>
	public const short r2c_begin_see = 1003;
	/// <summary>
	/// 离开看到对象
	/// </summary>
	public const short r2c_end_see = 1004;
	/// <summary>
	/// 更新玩家信息
	/// </summary>
	public const short r2c_snapshot = 1005;
	/// <summary>
	/// 宠祝命令
	/// </summary>
	public const short r2c_pet_command = 1006;
	/// <summary>
	/// 城市事件
	/// </summary>
	public const short r2c_city_even = 1007;
	/// <summary>
	/// 技能更新
	/// </summary>
	public const short r2c_update_skill = 1008;
	/// <summary>
	/// 只更新道具项目
	/// </summary>
	public const short r2c_update_item = 1010;
	/// <summary>
	/// 增加道具
	/// </summary>
	public const short r2c_add_item = 1011;
	/// <summary>
	/// 移除道具
	/// </summary>
	public const short r2c_remove_item = 1012;
	/// <summary>
	/// 玩家使用道具
	/// </summary>
	public const short r2c_use_item = 1013;
	/// <summary>
	/// 玩家属性变化
	/// </summary>
	public const short r2c_update_attr = 1014;
	/// <summary>
	/// 场景特效列表
	/// </summary>
	public const short r2c_effect_list = 1016;
	/// <summary>
	/// 玩家传动
	/// </summary>
	public const short r2c_teleport = 1017;
	/// <summary>
	/// 玩家升级
	/// </summary>
	public const short r2c_level_up = 1019;
	/// <summary>
	/// 提交任务
	/// </summary>
	public const short r2c_task = 1023;
	/// <summary>
	/// 离开游戏
	/// </summary>
	public const short r2c_leave_game = 1025;
	/// <summary>
	/// 队伍
	/// </summary>
	public const short r2c_team = 1026;
	/// <summary>
	/// PK
	/// </summary>
	public const short r2c_pk = 1027;
	/// <summary>
	/// 玩家复活
	/// </summary>
	public const short r2c_relive = 1028;
	/// <summary>
	/// 查看其他玩家
	/// </summary>
	public const short r2c_look_play = 1030;
	/// <summary>
	/// 特殊血量变化
	/// </summary>
	public const short r2c_teshu_hp = 1031;
	/// <summary>
	/// 攻击血量变化
	/// </summary>
	public const short r2c_fight_hp = 1032;
	/// <summary>
	/// 玩家死亡
	/// </summary>
	public const short r2c_killed = 1033;
	/// <summary>
	/// 技能升级
	/// </summary>
	public const short r2c_skill_up = 1034;
	/// <summary>
	/// 状态属性变化
	/// </summary>
	public const short r2c_update_state_attr = 1035;
	/// <summary>
	/// 显示个人属性
	/// </summary>
	public const short r2c_show_type = 1037;
	/// <summary>
	/// 切换场景
	/// </summary>
	public const short r2c_change_scene = 1038;
	/// <summary>
	/// 执行脚本
	/// </summary>
	public const short r2c_runscript = 1039;
	/// <summary>
	/// 生活技能
	/// </summary>
	public const short r2c_lifeskill = 1040;
	/// <summary>
	/// 回应商店信息
	/// </summary>
	public const short r2c_shop_item = 1041;
	/// <summary>
	/// 购买VIP返回信息
	/// </summary>
	public const short r2c_vip = 1042;
	/// <summary>
	/// 使用技能
	/// </summary>
	public const short r2c_use_skill = 1043;
	/// <summary>
	/// 技能造成的血量变化
	/// </summary>
	public const short r2c_skill_hp = 1044;
	/// <summary>
	/// 任务更新
	/// </summary>
	public const short r2c_update_task = 1045;
	/// <summary>
	/// 查看其他人属性
	/// </summary>
	public const short r2c_show_other_type = 1046;
	/// <summary>
	/// 国战
	/// </summary>
	public const short r2c_guozhan = 1047;
	/// <summary>
	/// 使用物品
	/// </summary>
	public const short r2c_do_item = 1048;
	/// <summary>
	/// 事件处理
	/// </summary>
	public const short r2c_even = 1050;
	/// <summary>
	/// 逻辑服要下放脚本时使用
	/// </summary>
	public const short r2c_info = 1051;
	/// <summary>
	/// 死亡状态切换
	/// </summary>
	public const short r2c_relive2 = 1057;
	/// <summary>
	/// Gm命令
	/// </summary>
	public const short r2c_gm_command = 1088;
	/// <summary>
	/// 分解道具返回
	/// </summary>
	public const short r2c_comp_item = 1093;
	/// <summary>
	/// 攻击状态切换
	/// </summary>
	public const short r2c_attack_state = 1094;
	/// <summary>
	/// 邮件信息
	/// </summary>
	public const short r2c_mail_info = 1095;
	/// <summary>
	/// 获得经验比例
	/// </summary>
	public const short r2c_exp_rate = 1300;
	/// <summary>
	/// 登陆服 - 客户端base协议
	/// </summary>
	public const short l2c_login_server = 1100;
	/// <summary>
	/// Gm命令
	/// </summary>
	public const short l2c_gm_command = 1101;
	/// <summary>
	/// 切换场景
	/// </summary>
	public const short l2c_change_scene = 1102;
	/// <summary>
	/// 帮会
	/// </summary>
	public const short l2c_guild_command = 1103;
	/// <summary>
	/// 帮会
	/// </summary>
	public const short r2c_guild_command = 1103;
	/// <summary>
	/// 好友
	/// </summary>
	public const short l2c_friend_command = 1104;
	/// <summary>
	/// 好友
	/// </summary>
	public const short r2c_friend_command = 1104;
	/// <summary>
	/// Gm客户端命令
	/// </summary>
	public const short l2c_gm_command_client = 1105;
	/// <summary>
	/// 玩家成绩
	/// </summary>
	public const short r2c_chengjiu = 1111;
	/// <summary>
	/// pk地图更新信息
	/// </summary>
	public const short r2c_pk_map = 1113;
	/// <summary>
	/// 国战信息
	/// </summary>
	public const short l2c_guozhan = 1114;
	/// <summary>
	/// 副本
	/// </summary>
	public const short r2c_dungeon = 1115;
	/// <summary>
    /// 首充礼包信息
    /// </summary>
	public const short r2c_libao = 1117;
	/** 客户端- 服务器协议 */
	/// <summary>
	/// 客户端 - 服务器base协议
	/// </summary>
	public const short c2r_base = 1000;
	/// <summary>
	/// 玩家登陆
	/// </summary>
	public const short c2r_login = 1001;     
	/// <summary>
	/// Client numbers follow their own sequence. c2r_walk_to is 1003, the same value as
	/// r2c_begin_see, and c2r_use_skill is 1004 while r2c_use_skill is 1043. A pair of names for
	/// the same action cannot be assumed to share a number.
	/// </summary>
	public const short c2r_walk_to = 1003;     
	/// <summary>
	/// 使用技能
	/// </summary>
	public const short c2r_use_skill = 1004;     
	/// <summary>
	/// 攻击对象
	/// </summary>
	public const short c2r_attack = 1005;
	/// <summary>
	/// c2r_do_item is 1006, equal to r2c_pet_command, while r2c_do_item is 1048. In the same way,
	/// c2r_pet_command at 1013 equals r2c_use_item.
	/// </summary>
	public const short c2r_do_item = 1006;     
	public const short c2r_run_script = 1009;     
	public const short c2r_pet_command = 1013;     
	public const short c2r_shop_item = 1016;
	public const short c2r_task = 1017;     
	public const short c2r_relive = 1019;     
	public const short c2r_pk = 1020;     
	public const short c2r_leave_game = 1021;     
	public const short c2r_team = 1022;     
	public const short c2r_look_play = 1023;     
	public const short c2r_lifeskill = 1025;     
	public const short c2r_mail_item = 1028;     
	/// <summary>
	/// c2r_even at 1030 equals r2c_look_play, and c2r_look_play at 1023 equals r2c_task. Turning a
	/// number back into a name is only unambiguous once the direction is known.
	/// </summary>
	public const short c2r_even = 1030;
	public const short c2r_comp_item = 1040;     
	public const short c2r_attack_state = 1041;     
	public const short c2r_guozhan = 1043;
	public const short c2l_guozhan = 1044;
	/// <summary>
	/// c2r_gm_command and r2c_gm_command are both 1088. However, c2l_gm_command is 1089 while
	/// l2c_gm_command is 1101, so the two pairs do not follow the same rule.
	/// </summary>
	public const short c2r_gm_command = 1088;
	public const short c2l_gm_command = 1089;
	public const short c2l_friend_command = 1090;
	public const short c2l_guild_command = 1091;
	public const short c2r_guild_command = 1092;
	/// <summary>
	/// c2l_leave_game is 1094, while c2r_leave_game is 1021. r2c_attack_state also holds 1094.
	/// </summary>
	public const short c2l_leave_game = 1094;
	/// <summary>
	/// 客户端 - 登陆服务器 
	/// </summary>
	public const short c2l_login_server = 1100;     
	/// <summary>
	/// c2l_even (1102) equals l2c_change_scene, and c2l_neweven (1103) equals l2c_guild_command.
	/// The matching l2c_even and l2c_neweven sit far away, at 2004 and 2023.
	/// </summary>
	public const short c2l_even = 1102;
	public const short c2l_neweven = 1103;
	public const short c2l_team = 1105;
	public const short c2r_chengjiu = 1109;
	public const short c2r_mail_info = 1110;     
	public const short c2r_pk_map = 1111;     
	public const short c2r_dungeon = 1112;
    /// <summary>
    /// c2r_libao is 1114, the same value as l2c_guozhan, while r2c_libao is 1117.
    /// </summary>
    public const short c2r_libao = 1114;
	/// <summary>
	/// c2l_script at 1200 is above every other c2r_ and c2l_ number, which otherwise end at 1114.
	/// </summary>
	public const short c2l_script = 1200;    
	/** 登陆 - DB 协议 */
	public const short s2l_base = 2000;
	/// <summary>
	/// 登陆 - 服务器 协议
	/// </summary>
	public const short l2s_base = 2000;
	/** 返回用户信息 */
	public const short l2c_even = 2004;
	/// <summary>
	/// l2c_even and l2c_neweven sit in the 2000 range, next to s2l_base and l2s_base, which both
	/// hold 2000. l2c_team at 2024 differs from c2l_team at 1105.
	/// </summary>
	public const short l2c_neweven = 2023;
	public const short l2c_team = 2024;
	/// <summary>
	/// From here the short constants are counts and limits rather than message numbers, even though
	/// they share the type. MAX_ROLE_COUNT (3) matches MAX_TEAM_PLAYERNUM in value but is a short
	/// rather than an int.
	/// </summary>
	public const short MAX_ROLE_COUNT = 3; // 最大角色数量
	public const short LOGIN_READ_INFO = 4; // 读取玩家角色信息
	/// <summary>
	/// Names are limited to 4 to 16 and passwords to 6 to 16. Both share the upper value of 16, so
	/// changing one limit does not move the other.
	/// </summary>
	public const short NAME_LENGH_MIN = 4;
	public const short NAME_LENGH_MAX = 16;
	public const short PWD_LENGH_MIN  = 6;
	public const short PWD_LENGH_MAX  = 16;
	public const short ROLE_TYPE_MAX       = 10;
	/// <summary>
	/// ROLE_TYPE_BEGIN_ID (1001) and ROLE_TYPE_MAX (10) are independent numbers. 1001 also equals
	/// c2r_login and r2c_login_ret, but it is used here as a plain short.
	/// </summary>
	public const short ROLE_TYPE_BEGIN_ID  = 1001;
	
	
	//GM LEVLE
	public const sbyte GM_NULL                     = 0;              
	/// <summary>
	/// GM_NULL (0) lies below GM_MIN (1), and GM_AGENT (4) falls inside the 1 to 10 span that ends
	/// at GM_MAX. A test such as level &gt;= GM_MIN therefore includes GM_AGENT.
	/// </summary>
	public const sbyte GM_MIN                      = 1;              
	public const sbyte GM_MAX                      = 10;              
	public const sbyte GM_AGENT                    = 4;              //见习侠士等级
	
	/// <summary>
	/// Hit results are int, unlike most codes here. They are the values that IsHitDoubleState and
	/// IsHitGoodState at the end of the class compare against.
	/// </summary>
	public const int HIT_MISS = 0;
	public const int HIT_DAMAGE = 1;
	public const int HIT_DOUBLE = 2;
	public const int HIT_DEAD = 3;
	public const int HIT_SKILL_DOUBLE = 4;
	public const int HIT_SKILL_MISS = 5;
	public const int HIT_SKILL_STATE = 6;
	public const int HIT_SKILL_DOUBLE_STATE = 7;
	public const int HIT_SKILL_GOOD = 8;
	public const int HIT_SKILL_HITTOO = 9;
	public const int HIT_SKILL_MISSSTATE = 10;
	public const int HIT_SKILL_GOOD_MP = 11;
	public const int HIT_SKILL_GOOD_DOUBLE = 12;
	/// <summary>
	/// 13 to 15 and 17 have no name. None of the codes from 16 to 25 is accepted by either
	/// predicate below.
	/// </summary>
	public const int HIT_ADD_IMPACT_ONLY = 16;
	public const int HIT_GEDANG = 18;
	public const int HIT_ATTACK_LUCK = 19;      //命中
	public const int HIT_XISHOU = 20;
	public const int HIT_ANIMAL = 21;
	public const int HIT_IMMUNE_PHYSICS = 22;
	public const int HIT_IMMUNE_MAGIC = 23;
	public const int HIT_IMMUNE = 24;
	public const int HIT_GOOD_END_FIGHT = 25;
	
	
	
	/// <summary>
	/// The GM command numbers are short and sparse: 10, 14, 34, 59, 75 and 88.
	/// </summary>
	public const short GM_COMMAND_ACCOUNT_BASE           = 10;
	public const short GM_COMMAND_ROLENAME_BLOCK         = 14;
	public const short GM_COMMAND_PLAYER_KICK_OFFLINE_NAME = 34;
	public const short GM_COMMAND_CHAT_FORBID_ROLENAME   = 59;
	public const short GM_COMMAND_SET_NPC                = 75;
	public const short GM_COMMAND_XISHOU                 = 88;
	
	//购买VIP回应
	public const sbyte VIPBUY_OK                         = 1;
	/// <summary>
	/// VIPBUY_OK is 1, not 0. Errors follow at 2 to 5 and updates at 9 to 14, so 0 and 6 to 8 match
	/// no name.
	/// </summary>
	public const sbyte VIPBUY_ERROR_DB                   = 2;
	public const sbyte VIPBUY_ERROR_GETITEM              = 3;
	public const sbyte VIPBUY_ERROR_NOMENOY              = 4;
	public const sbyte VIPBUY_ERROR_ADDITEM              = 5;
	public const sbyte VIPBUY_BUYVIPMENOY                = 9;
	public const sbyte VIPBUY_UPDATA_MENOY               = 10;
	public const sbyte VIPBUY_UPDATA_ITEMBAO             = 11;
	public const sbyte VIPBUY_UPDATA_CLEARATTR           = 12;              
	public const sbyte VIPBUY_UPDATA_CLEARATTR_PET       = 13;              
	public const sbyte VIPBUY_UPDATA_CLEARZIZI_PET       = 14;              
	
	/// <summary>
	/// The plain CSL_ codes (those without 2E) are spread over several blocks and declared out of
	/// order, yet no two of them share a value. Several do match CSL_2E_ codes, for example 90.
	/// </summary>
	public const sbyte CSL_SAME_USERIN                   = 9;              
	public const sbyte CSL_USER_LOGIN                    = 10;             
	public const sbyte CSL_USER_STOP_SAY                 = 11;             
	public const sbyte CSL_HOME_PT_DIAN                  = 19;             
	public const sbyte CSL_MAP_PE_DEADTIME               = 25;
	public const sbyte CSL_MAP_BAOXIANG_UPDAT            = 26;
	public const sbyte CSL_MAP_BAOXIANG_AWARD            = 27;
	
	/// <summary>
	/// EV_HOME_PT_DIY is 0, a value none of the surrounding CSL_ codes use.
	/// </summary>
	public const sbyte EV_HOME_PT_DIY                    = 0;              
	
	public const sbyte CSL_GOMYROUND                     = 1;              
	public const sbyte CSL_UPDATA_TIEM                   = 49;             
	public const sbyte CSL_HUODONG_LIPIN                 = 52;             
	public const sbyte CSL_UP_LIBAO                      = 55;             
	public const sbyte CSL_LOOK_LIPIN                    = 56;             
	public const sbyte CSL_LOOK_NOLIPIN                  = 57;             
	public const sbyte CSL_LOOK_LIPININFO                = 58;             
	public const sbyte CSL_LOOK_GETLIPIN                 = 59;             
	public const sbyte CSL_GUOZHAN                       = 60;             
	public const sbyte CSL_GUOZHAN_END                   = 61;             
	public const sbyte CSL_ONLINE_LIPININFO              = 62;             
	public const sbyte CSL_SMALLMON_PT                   = 64;             
	public const sbyte CSL_EVEN_LINGQU_YINGYUAN          = 75;             
	/// <summary>
	/// The CSL_EVEN_ codes from -70 to -87 use the negative half of sbyte. Among them, -73 to -78
	/// and -84 have no name.
	/// </summary>
	public const sbyte CSL_EVEN_LOOK_HEISHI              = -70;            
	public const sbyte CSL_EVEN_BUY_HEISHI               = -71;            
	public const sbyte CSL_EVEN_SHUAXIN_HEISHI           = -72;            
	public const sbyte CSL_EVEN_HONGBAO_GET              = -79;            
	public const sbyte CSL_EVEN_HONGBAO_SEND             = -80;            
	public const sbyte CSL_EVEN_HONGBAO_LOOK             = -81;            
	public const sbyte CSL_EVEN_HONGBAO_TRY              = -82;            
	public const sbyte CSL_EVEN_HONGBAO_SEND2            = -83;            
	public const sbyte CSL_EVEN_GM_SET_CHATWENDA         = -85;            
	public const sbyte CSL_EVEN_ANSWER_CHATWENDA         = -86;            
	public const sbyte CSL_EVEN_AWARD_CHATWENDA          = -87;            
	/// <summary>
	/// These are declared as 97, 95, 96; declaration order has no effect on the values.
	/// </summary>
	public const sbyte CSL_MAP_HAVE_MONSTER              = 97;             
	public const sbyte CSL_MAP_PE_CHUSHEN                = 95;             
	public const sbyte CSL_MAP_PE_MONEY                  = 96;             
	/// <summary>
	/// BUY_HEISHI_OK is 0 and there is no 2, so the results are 0, 1, 3 and 4.
	/// </summary>
	public const sbyte BUY_HEISHI_OK                     = 0;              
	public const sbyte BUY_HEISHI_ERROR                  = 1;              
	public const sbyte BUY_HEISHI_NONUM                  = 3;              
	public const sbyte BUY_HEISHI_NORES                  = 4;
	
	public const sbyte CSL_JISHA_RS                = 84;             
	public const sbyte CSL_PK_JUNXIANG_SET         = 85;             
	public const sbyte CSL_UPDATA_PLAYER_SAVE      = 88;             
	public const sbyte CSL_EVEN_LOOK_PLAYER        = 90;             
	public const sbyte CSL_EVEN_PAOSHANG           = 92;             
	public const sbyte CSL_EVEN_YIN_DAO            = 94;             
	public const sbyte CSL_LAST_LOGIN_MSG          = 99;             
	public const sbyte CSL_EVENT_PAIHANG           = 106;            
	public const sbyte CSL_HITEGG_START            = 108;            
	
	/// <summary>
	/// The HITEGG_ codes are 108, 113, 114, 115, 117 and 119, interleaved with 111 and 112, which
	/// belong to other events. The plain CSL_ numbering leaves only 120 to 127 above 119.
	/// </summary>
	public const sbyte CSL_EVENT_MESSAGE_BOX_INFO  = 111;
	public const sbyte CSL_EVENT_MAP_WIN           = 112;
	public const sbyte CSL_HITEGG_END              = 113;
	public const sbyte CSL_HITEGG_INFO             = 114;
	public const sbyte CSL_HITEGG_NOEMPTY          = 115;
	public const sbyte CSL_HITEGG_HIT              = 117;
	public const sbyte CSL_HITEGG_HIT_SHIBAI       = 119;
	
	
	/// <summary>
	/// These codes are negative and scattered at -7, -8 and -17. The other CITY_EVEN_ codes use -1
	/// to -4, -9, -10, -24 and -53 elsewhere in the class.
	/// </summary>
	public const sbyte CITY_EVEN_BUY_ITEM_GOOGLE = -7; //谷歌充值列表
	public const sbyte CITY_EVEN_BUY_ITEM_NAVER = -8; //半岛接口充值
	public const sbyte CITY_EVEN_BUY_ITEM_TSTORE = -17; //T理财充值
	
	/// <summary>
	/// -34 and -47 do not collide with any other negative CSL_ code here.
	/// </summary>
	public const sbyte CSL_EVENT_ITEM_XISHOU      = -34;
	public const sbyte CSL_EVENT_PAIHANG_EQUIPBOX = -47;
	
	public const sbyte CITY_EVEN_MONTHVIP_GETAWORD = -53; //获得月卡的奖励
	
	/// <summary>
	/// -54 and -55 follow directly after CITY_EVEN_MONTHVIP_GETAWORD at -53, although the names do
	/// not share its prefix.
	/// </summary>
	public const sbyte EVEN_ONLINE_BAIJIN = -54; //鉴定
    public const sbyte EVEN_UPDATE_PHONECODE = -55; //修改手机验证码
	/*奖励*/
	public const sbyte CSL_SERVANT_ONLINEAWARD = -61;
	/// <summary>
	/// The CSL_SERVANT_ reward codes, including CSL_SERVANT_ONLINEAWARD just above, run from -61 to
	/// -65 without gaps.
	/// </summary>
	public const sbyte CSL_SERVANT_CONSUMEAWARD = -62;
	public const sbyte CSL_SERVANT_GROWAWARD = -63;
	public const sbyte CSL_SERVANT_CONSUMEAWARD_7DAY = -64;
	public const sbyte CSL_SERVANT_RECHARGE_DAY = -65;
	
	
	/// <summary>
	/// PAOSHANG_ codes 0 to 8 put the success value 0 in the same range as operations and failure
	/// results. A returned value has to be compared with each constant, not tested by range or
	/// sign.
	/// </summary>
	public const sbyte PAOSHANG_DO_SUCCESS  = 0;
	public const sbyte PAOSHANG_CHANGE_PRICE= 1;
	public const sbyte PAOSHANG_LOOK        = 2; //查看钱庄
	public const sbyte PAOSHANG_BUY         = 3; //兑换银角
	public const sbyte PAOSHANG_SELL        = 4; //兑换钱
	public const sbyte PAOSHANG_BUY_NONUM   = 5; //没有物品购买
	public const sbyte PAOSHANG_BUY_NOMONEY = 6; //钱不够
	public const sbyte PAOSHANG_BUY_PRICE_CHANGE = 7; //兑换钱
	public const sbyte PAOSHANG_NEED_TASK = 8; //不够任务数量
	/// <summary>
	/// The invite codes are -1 to -4 and -24. -1 is also CHAT_CHANNEL_NO_FOUND in another group.
	/// </summary>
	public const sbyte CITY_EVEN_BEINVITE = -1;       //别人邀请我
	public const sbyte CITY_EVEN_GETINVITEAWARDA = -2;        //领取邀请奖励
	public const sbyte CITY_EVEN_INVITEUPDATELV = -3;         //领取邀请
	public const sbyte CITY_EVEN_LOOKINVITEAWARDA = -4;       //查看我的邀请
	public const sbyte CITY_EVEN_GETINVITEAWARDB = -24;       //领取邀请奖励
	
	/// <summary>
	/// GUOZHAN_ codes 1 to 7 and GONGCHENG_ codes 11 to 13 share no value.
	/// </summary>
	public const sbyte GUOZHAN_START = 1;
	public const sbyte GUOZHAN_END = 2;
	public const sbyte GUOZHAN_JUDIAN_DEAD = 3;
	public const sbyte GUOZHAN_ADDGONGXUN = 4;
	public const sbyte GUOZHAN_GUOJIAGONGXUN = 5;
	public const sbyte GUOZHAN_GUOJIAGEREN = 6;
	public const sbyte GUOZHAN_UPDATEGONGXUN = 7;
	
	public const sbyte GONGCHENG_START = 11;
	public const sbyte GONGCHENG_END = 12;
	public const sbyte GONGCHENG_GONGXUN = 13;
	
	
	/// <summary>
	/// GONGCHENG_START_NEW to GONGCHENG_LOOK_MONEY_GUILD (20 to 24) equal GONGCHENG_MSG_GETLIST to
	/// GONGCHENG_MSG_OKINVITE further down. A single switch cannot hold names from both sets.
	/// </summary>
	public const sbyte GONGCHENG_START_NEW = 20;
	public const sbyte GONGCHENG_END_NEW = 21;
	public const sbyte GONGCHENG_SEND_GUILDNAME = 22;
	public const sbyte GONGCHENG_DING_ATTACK = 23;
	public const sbyte GONGCHENG_LOOK_MONEY_GUILD = 24;
	
	//配名
	public const short db2_configment = 6000;
	/// <summary>
	/// All five configment numbers, including db2_configment above, are 6000, so the same
	/// one-case-per-switch limit as the chat numbers applies. The capital C in c2r_Configment is
	/// part of the name.
	/// </summary>
	public const short c2r_Configment = 6000;
	public const short r2c_configment = 6000;
	public const short c2l_configment = 6000;
	public const short l2c_configment = 6000;
	//操作
	public const sbyte CONFIGMENT_ADD             = 0;
	/// <summary>
	/// The operations 0 to 8 are consecutive, with 15 and 16 for lock and unlock.
	/// </summary>
	public const sbyte CONFIGMENT_SEARCH          = 1;
	public const sbyte CONFIGMENT_BUY             = 2;
	public const sbyte CONFIGMENT_DEL             = 3;
	public const sbyte CONFIGMENT_GET_MY_INFO     = 4;
	public const sbyte CONFIGMENT_GET_BUY_INFO    = 5;
	public const sbyte CONFIGMENT_GET_MONEY       = 6;
	public const sbyte CONFIGMENT_GET_MY_ITEM     = 7;
	public const sbyte CONFIGMENT_GET_BUY_ITEM    = 8;
	public const sbyte CONFIGMENT_LOCK            = 15;
	public const sbyte CONFIGMENT_UNLOCK          = 16;
	//排序
	public const sbyte CONFIGMENT_ORDER_BY_ID         = 0;
	/// <summary>
	/// Each _DESC code is its ascending partner plus one, so ascending orders are even and
	/// descending ones odd; for example, ORDER_BY_PRICE is 8 and ORDER_BY_PRICE_DESC is 9.
	/// </summary>
	public const sbyte CONFIGMENT_ORDER_BY_ID_DESC    = 1;
	public const sbyte CONFIGMENT_ORDER_BY_NAME       = 2;
	public const sbyte CONFIGMENT_ORDER_BY_NAME_DESC  = 3;
	public const sbyte CONFIGMENT_ORDER_BY_PZ         = 4;
	public const sbyte CONFIGMENT_ORDER_BY_PZ_DESC    = 5;
	public const sbyte CONFIGMENT_ORDER_BY_LEVEL      = 6;
	public const sbyte CONFIGMENT_ORDER_BY_LEVEL_DESC = 7;
	public const sbyte CONFIGMENT_ORDER_BY_PRICE      = 8;
	public const sbyte CONFIGMENT_ORDER_BY_PRICE_DESC = 9;
	//状态
	public const sbyte CONFIGMENT_STATE_ONSALE    = 0;
	/// <summary>
	/// Listing states are 0, 1, 2 and 10; 3 to 9 have no name.
	/// </summary>
	public const sbyte CONFIGMENT_STATE_OUTTIME   = 1;
	public const sbyte CONFIGMENT_STATE_ITEM_LOCK = 2;
	public const sbyte CONFIGMENT_STATE_BUYED     = 10;

    //返回消息
    public const sbyte MSG_CONFIGMENT_UNKNOW_ERROR        = 0;
    /// <summary>
    /// Results run from 0 to 24 without gaps. Successes and failures alternate (ADD_OK 7,
    /// ADD_FAILED 8), so no range check separates them.
    /// </summary>
    public const sbyte MSG_CONFIGMENT_MONEY_ERROR         = 1;
    public const sbyte MSG_CONFIGMENT_CON_ERROR           = 2;
    public const sbyte MSG_CONFIGMENT_ITEM_ERROR          = 3;
    public const sbyte MSG_CONFIGMENT_LEVEL_ERROR         = 4;
    public const sbyte MSG_CONFIGMENT_CISHU_ERROR         = 5;
    public const sbyte MSG_CONFIGMENT_ADD_SEND_OK         = 6;
    public const sbyte MSG_CONFIGMENT_ADD_OK              = 7;
    public const sbyte MSG_CONFIGMENT_ADD_FAILED          = 8;
    public const sbyte MSG_CONFIGMENT_BUY_SEND_OK         = 9;
    public const sbyte MSG_CONFIGMENT_BUY_OK              = 10;
    public const sbyte MSG_CONFIGMENT_BUY_FAILED          = 11;
    public const sbyte MSG_CONFIGMENT_ITEMOP_SEND_OK      = 12;
    public const sbyte MSG_CONFIGMENT_GetMoney_OK         = 13;
    public const sbyte MSG_CONFIGMENT_GetMoney_FAILED     = 14;
    public const sbyte MSG_CONFIGMENT_GetMyItem_OK        = 15;
    public const sbyte MSG_CONFIGMENT_GetMyItem_FAILED    = 16;
    public const sbyte MSG_CONFIGMENT_GetBuyItem_OK       = 17;
    public const sbyte MSG_CONFIGMENT_GetBuyItem_FAILED   = 18;
    public const sbyte MSG_CONFIGMENT_LOCK_OK             = 19;
    public const sbyte MSG_CONFIGMENT_LOCK_FAILED         = 20;
    public const sbyte MSG_CONFIGMENT_UNLOCK_OK           = 21;
    public const sbyte MSG_CONFIGMENT_UNLOCK_FAILED       = 22;
    public const sbyte MSG_CONFIGMENT_USERINFO_FAILED     = 23;
    public const sbyte MSG_CONFIGMENT_SYSBI_NO            = 24;
    /// <summary>
    /// 99 stands well apart from the 0 to 24 run.
    /// </summary>
    public const sbyte MSG_CONFIGMENT_DB2_DISCON          = 99;


    //摆摊
    public const sbyte MSG_MOBI_ADD = 1;
    /// <summary>
    /// The MSG_MOBI_ codes start at 1, so 0 matches none of the six.
    /// </summary>
    public const sbyte MSG_MOBI_SEARCH = 2;
    public const sbyte MSG_MOBI_BUY = 3;
    public const sbyte MSG_MOBI_BUY_S = 4;
    public const sbyte MSG_MOBI_DEL = 5;
    public const sbyte MSG_MOBI_LOOK_MY = 6;
	
    /// <summary>
    /// These PET_ codes (84, 85, 92, 95) are separate from the PET_ commands 1 to 12 declared
    /// later. They share the prefix but not the numbering.
    /// </summary>
    public const sbyte PET_GIVE_ITEM      = 84;               
    public const sbyte PET_UPDATA_ATTR    = 85;               //宠物属性 
    public const sbyte PET_GET_ITEM       = 92;               
    public const sbyte PET_DEAD_ITEM      = 95;               
    
    /// <summary>
    /// These EVENT_ codes are short, unlike the sbyte EVENT_YES group at the top.
    /// EVENT_INTOCOPYENDSCRIPT later adds 33 to them.
    /// </summary>
    public const short EVENT_LEVEL_UP     = 1;               
    public const short EVENT_CHANGE_HEAD  = 2;               
    public const short EVENT_CHANGE_SCENE = 3;               
    public const short EVENT_LEAVE_GAME   = 4;               
    public const short EVENT_SAME_USERIN  = 5;               
    public const short EVENT_TONGBU_PAIHANG = 6;               
    public const short EVENT_TONGBU_TOU_XIANG = 7;          
    
    /*道具使用命令类型*/                                  
    public const sbyte CMD_ITEM_MOVE           = 1;           
    /// <summary>
    /// CMD_ITEM_ codes are declared out of order and continue in the later item region. Across both
    /// places no CMD_ITEM_ value repeats, so a new one must avoid 1 to 6, 9, 14, 16, 17, 19, 21,
    /// 22, 28, 30 to 34, 36 to 39, 70, 81, 82, 85 and 90 to 96.
    /// </summary>
    public const sbyte CMD_ITEM_DROP           = 2;           
    public const sbyte CMD_ITEM_USER           = 3;           
    public const sbyte CMD_ITEM_JOIN           = 4;           //道具重叠
    public const sbyte CMD_ITEM_SPLIT          = 5;           //道具拆分
    public const sbyte CMD_ITEM_USEKEY         = 6;           //使用钥匙
    public const sbyte CMD_ITEM_EAT_EXTITEM    = 36;          //吃道具
    public const sbyte CMD_ITEM_QIANRU         = 9;           //宝石镶嵌//女妖技能
    public const sbyte CMD_ITEM_COMPOUND       = 14;          
    public const sbyte CMD_ITEM_JOINATTRSTONE  = 16;          //镶嵌附加宝石
    public const sbyte CMD_ITEM_DROPATTRSTONE  = 17;          //去除附加宝石
    public const sbyte CMD_ITEM_GETITEM        = 19;          //得到道具请求
    public const sbyte CMD_ITEM_USE_NUM        = 21;          //物品使用次数
    public const sbyte CMD_ITEM_ADVANCE        = 22;          //物品提升
    public const sbyte CMD_ITEM_QIANG_HUA      = 28;          //打造装备强化
    public const sbyte CMD_ITEM_QIANG_HUA_FANGJU  = 30;       //打造防具强化
    public const sbyte CMD_ITEM_HECHENG        = 31;          //打造装备强化
	public const sbyte CMD_ITEM_MINGKE         = 32;                    
    public const sbyte CMD_ITEM_RUNSCRIPT      = 33;          //物品执行脚本
    public const sbyte CMD_ITEM_XISHOU_ENDATTR = 34;          //洗刷成功的最终属性
    /// <summary>
    /// CMD_ITEM_XISHOU_JIANG at 96 is far from CMD_ITEM_XISHOU (38) and CMD_ITEM_XISHOU_ENDATTR
    /// (34). Related names do not imply nearby numbers.
    /// </summary>
    public const sbyte CMD_ITEM_XISHOU_JIANG   = 96;          //保存洗刷成功的最终属性
	public const sbyte CMD_ITEM_HECHENG_TAOZHUANG = 39;          //打造套装
    public const sbyte CMD_ITEM_HECHENG_BAOSHI = 37;    //宝石合成
    public const sbyte CMD_ITEM_XISHOU         = 38;    
    public const sbyte CMD_ITEM_RIDE_LVLUP     = 70;          //坐骑升级
    public const sbyte CMD_ITEM_RIDE_LEARN_SKILL = 81;      //坐骑学习技能  
    public const sbyte CMD_ITEM_RIDE_FEED = 82;      //坐骑喂食  
	public const sbyte CMD_ITEM_ADD_OLD_BLOCK = 85;
	public const sbyte CMD_ITEM_JIZI = 90;
	public const sbyte CMD_ITEM_FUMO = 92;
	public const sbyte CMD_ITEM_JIZI_LOOK = 93;
	
    /******************************************************/
    /*************************好友栏***********************/
    public const int FRIEND_OUT_LINE = 0;                    
    /// <summary>
    /// These are int 0 and 1, so a default int reads as FRIEND_OUT_LINE.
    /// </summary>
    public const int FRIEND_ON_LINE = 1;                    

    /*GM*/                                            
    public const sbyte FRIEND_CMD_UPLINE            = 1;                
    /// <summary>
    /// FRIEND_CMD_ codes 1 to 8 are consecutive. The later ones are sparse and partly declared out
    /// of order.
    /// </summary>
    public const sbyte FRIEND_CMD_ALLINFO           = 2;                
    public const sbyte FRIEND_CMD_OUTLINE           = 3;                
    public const sbyte FRIEND_CMD_SAY               = 4;                
    
    
    public const sbyte FRIEND_CMD_QINGQIU           = 5;                
    public const sbyte FRIEND_CMD_LIUYAN            = 6;                
    public const sbyte FRIEND_CMD_ALLOW             = 7;                
    public const sbyte FRIEND_CMD_REFUSE            = 8;                

    public const sbyte FRIEND_CMD_DEL_STATE         = 10;   //更新好友状态
    public const sbyte FRIEND_CMD_DELETE            = 11;   //删除好友
    public const sbyte FRIEND_CMD_NO_PLAYER         = 13;   //无此人   
    public const sbyte FRIEND_CMD_UPSTATE           = 15;   //所有好友列表头像状态更新 
    public const sbyte FRIEND_CMD_CLIENT_UPSTATE    = 16;   //客户端请求Data更新
    /// <summary>
    /// FRIEND_CMD_UPDATE_HEART (14) is declared after 15 and 16.
    /// </summary>
    public const sbyte FRIEND_CMD_UPDATE_HEART      = 14;   //更新好感度
    public const sbyte FRIEND_CMD_ADD_HEART_RES     = 35;   //更新添加好感分数

    public const sbyte FRIEND_CMD_LEVEL_UP          = 21;
    public const sbyte FRIEND_CMD_TARNO_FRIEND      = 27;   //对方把我设置成非好友
    public const sbyte FRIEND_CMD_UPEADELEVEL       = 30;   //增加亲密度        
    public const sbyte FRIEND_CMD_ADDBLACK          = 31;   //增加黑名单
    /// <summary>
    /// The name is spelled FRINED_, so a search for FRIEND_CMD_ will not find it.
    /// </summary>
    public const sbyte FRINED_CMD_UPDATE_LINE       = 41;    //更新线路
    public const sbyte FRIEND_GOTO_QUERY            = 45;   //删除在好友角色 
    public const sbyte FRIEND_GOTO                  = 46;   //好友传送
    public const sbyte FRIEND_GOTO_ERROR            = 47;   //删除在好友角色 

    public const sbyte FRIEND_SUMMER                = 48;   //召唤对方
    public const sbyte FRIEND_SUMMER_REQ            = 49;   //请求
    public const sbyte FRIEND_SUMMER_ERROR          = 50;   
    public const sbyte FRIEND_SUMMER_RESULT         = 51;   //返回  

    public const sbyte FRIEND_SUMMERGOTO            = 52;   //好友传送
    public const sbyte FRIEND_SUMMERGOTO_QUERY      = 53;   //删除在好友角色 
    /// <summary>
    /// FRIEND_CMD_MAX is 55, but FRIEND_CMD_NO_PHYLE (56) and the selection codes 62 and 63 come
    /// after it. A bound of &lt; FRIEND_CMD_MAX excludes all three.
    /// </summary>
    public const sbyte FRIEND_CMD_MAX               = 55;
    public const sbyte FRIEND_CMD_NO_PHYLE          = 56;   //不同阵营
    public const sbyte FRIEND_SELECT_FRIEND_LIST    = 62;   //选好友列表
    public const sbyte FRIEND_SELECT_FRIEND         = 63;   //选好友

    /*****************************************************/
    public const short EVENT_INTOCOPYENDSCRIPT = 33; //副本次数通知单独脚本

    /// <summary>
    /// The relation values are int 0, 1, 2 and 4; 3 has no name.
    /// </summary>
    public const int FRIEND_NORMAL = 0;                    
    public const int FRIEND_NOADD = 1;                    
    public const int FRIEND_BLACK = 2;                   
    public const int FRIEND_PERENE  = 4;                    

    /// <summary>
    /// FRIEND_BLOCK is an sbyte 1, separate from the int FRIEND_NOADD, which is also 1.
    /// </summary>
    public const sbyte FRIEND_BLOCK = 1;                    
    
    /// <summary>
    /// The guild creation codes use 1, 2, 4, 5 and 9; 3 and 6 to 8 have no GUILD_EVENT_ name.
    /// </summary>
    public const sbyte GUILD_EVENT_CREATE = 1;                
    public const sbyte GUILD_EVENT_SAMENAME = 2;                
    public const sbyte GUILD_EVENT_CREATEOK = 4;                
    public const sbyte GUILD_EVENT_UPDATE_NAME = 5;                //改变公会名称              
    public const sbyte GUILD_EVENT_LOOK_ALLGUILD = 9;                //查看 
    
    /// <summary>
    /// GUILD_LOOK_ALLGUILD (1) has the same value as GUILD_LOOK_TAR further down, though the two
    /// belong to different lists.
    /// </summary>
    public const sbyte GUILD_LOOK_ALLGUILD = 1;                
    public const sbyte GUILD_LOOK_PHYLEGUILD = 2;                
	


	//公会申请
    public const sbyte GUILD_EVENT_REQUEST_ADD = 10;                
    /// <summary>
    /// The request codes 10 to 13 carry straight on into 14 to 16 and 17 to 21 below.
    /// </summary>
    public const sbyte GUILD_EVENT_REQUEST_ALLOW = 11;                
    public const sbyte GUILD_EVENT_REQUEST_REFUSE = 12;                
    public const sbyte GUILD_EVENT_LOOK_REQUEST = 13;                

    public const sbyte GUILD_EVENT_LOOK_MYGUILD = 14;                
    public const sbyte GUILD_EVENT_ZHIWEI_BUZU = 15;                
    public const sbyte GUILD_EVENT_JIANZHU_BUZU = 16;  
    
     //有工会/身份/加入工会
    public const sbyte GUILD_EVENT_HAVE_GUILD = 17;                
    public const sbyte GUILD_EVENT_HAVE_ROLE = 18;                
    public const sbyte GUILD_EVENT_ADD_ROLE = 19;                
    public const sbyte GUILD_EVENT_DEL_ROLE = 20;  
    public const sbyte GUILD_EVENT_MY_ADD = 21;                
	
	
    //踢出公会
    public const sbyte GUILD_EVENT_KAICHU = 23;                

    //查看会员列表/ 公会经济
    public const sbyte GUILD_EVENT_LOOK_HUIYUAN = 24;                

    /// <summary>
    /// These subevent values are numbered from 1 independently of the GUILD_EVENT_ codes. On their
    /// own they equal GUILD_LOOK_ALLGUILD and GUILD_LOOK_PHYLEGUILD.
    /// </summary>
    public const sbyte GUILD_SUBEVENT_LOOK_HUIYUAN_JIUGUAN = 1;                  //查看会员信息
    public const sbyte GUILD_SUBEVENT_LOOK_HUIYUAN_G = 2;                          //公会经济查看
	
	


    //修改公会驻地
    public const sbyte GUILD_EVENT_UPDATE_WEIZHI = 25;                
    public const sbyte GUILD_EVENT_WEIZHI_MAN = 26;                

    //退出公会
    public const sbyte GUILD_EVENT_TUICHU = 27;                

    //修改公会宣言
    public const sbyte GUILD_EVENT_UPDATE_XUANYAN = 28;                
    public const sbyte GUILD_EVENT_LEVEL_BUZU = 29;                


    //扩大公会等级
    
    public const sbyte GUILD_EVENT_LEVELUP = 30;                
    public const sbyte GUILD_EVENT_ADD_RES = 31;                
    public const sbyte GUILD_EVENT_ADD_ITEM = 32;                
    public const sbyte GUILD_EVENT_GET_ITEM = 33;                
    public const sbyte GUILD_EVENT_ADD_MONEY_CLIENT = 34;                
    public const sbyte GUILD_EVENT_ADD_EXP = 35;                


    /// <summary>
    /// GUILD_EVENT_ZAJINHUA (36) is followed by its own codes starting at 0. ERROR is 0, and each
    /// _OK equals its request plus 3; for example, GUILD_ZAJINHUA_HUAN is 2 and
    /// GUILD_ZAJINHUA_HUAN_OK is 5.
    /// </summary>
    public const sbyte GUILD_EVENT_ZAJINHUA = 36;                
    public const sbyte GUILD_ZAJINHUA_ERROR = 0;                
    public const sbyte GUILD_ZAJINHUA_START = 1;                
    public const sbyte GUILD_ZAJINHUA_HUAN = 2;                
    public const sbyte GUILD_ZAJINHUA_AWARD = 3;                
    public const sbyte GUILD_ZAJINHUA_START_OK = 4;                
    public const sbyte GUILD_ZAJINHUA_HUAN_OK = 5;                
    public const sbyte GUILD_ZAJINHUA_AWARD_OK = 6;                

	
	
    /// <summary>
    /// After 37 the guild codes are 38, 41, 42, 44 and 45. 39 and 43 are taken later by
    /// GUILD_EVENT_MIANZHAN and GUILD_EVENT_XUANZHAN, and 40 stays without a name.
    /// </summary>
    public const sbyte GUILD_EVENT_UPDATE_AUTOADD = 37;                 //自动加入

    public const sbyte GUILD_EVENT_GUILD_RANK = 38;                
    public const sbyte GUILD_EVENT_FUBEN_CHONGZHI = 41;                          //声明重置副本
    public const sbyte GUILD_EVENT_FUBEN_FIGHT = 42;                          //副本战斗
    public const sbyte GUILD_EVENT_FIGHT_LOOK_ZHANBAO = 44;                            //工会战报查看
    public const sbyte GUILD_EVENT_QUERY_FUBEN = 45;                          //副本战斗
    







	
	
    /// <summary>
    /// GUILD_EVENT_FIGHTSTATE is 72, the same as GUILD_EVENT_RAND_ROLE further down. It also
    /// differs only by an underscore from GUILD_EVENT_FIGHT_STATE, which is 60.
    /// </summary>
    public const sbyte GUILD_EVENT_FIGHTSTATE = 72;              //公会操作          

    //公会会战
    public const sbyte GUILD_EVENT_GUILDYABIAO_SPONSOR = 103;             //发起公会押镖
    /// <summary>
    /// The codes from 103 to 109 are consecutive. With GUILD_LOOK_EVEN at 102 they stay below the
    /// sbyte maximum of 127.
    /// </summary>
    public const sbyte GUILD_EVENT_GUILDYABIAO_JOIN = 104;          //加入镖局
    public const sbyte GUILD_EVENT_GUILDYABIAO_START = 105;          //押镖开始
    public const sbyte GUILD_EVENT_GUILDYABIAO_END = 106;          //押镖结束
    public const sbyte GUILD_EVENT_GUILDYABIAO_GOTO = 107;         //镖车传送
    public const sbyte GUILD_EVENT_GUILDYABIAO_ASK = 108;   //查询当前是否可以讨镖车
    public const sbyte GUILD_EVENT_GUILDYABIAO_LOOKMEM = 109;   //查看成员名单
    
	
	
    /*公会会战状态*/
    public const sbyte GUILDFIGHT_STATE_BAOMING = 1;
    /// <summary>
    /// The GUILDFIGHT_STATE_ values 1 to 4 have no zero state.
    /// </summary>
    public const sbyte GUILDFIGHT_STATE_BUZHEN = 2;
    public const sbyte GUILDFIGHT_STATE_FIGHTING = 3;
    public const sbyte GUILDFIGHT_STATE_END = 4;
	
	
	/* 公战会战*/
	
public const sbyte MAX_PK_ROLE			= 20;
/// <summary>
/// These limits are sbyte, so arithmetic on them is done in int after promotion; for example,
/// MAX_PK_ROLE * MAX_ZHENROLE is the int 60 and needs a cast to store back into an sbyte.
/// </summary>
public const sbyte MAX_ZHENROLE			= 3;

    /// <summary>
    /// Success here is 0 and the failures are 1 to 5, unlike TUANZHAN_RS_, where success is -1.
    /// </summary>
    public const sbyte RS_GUILD_EVENT_JUDIAN_OK = 0;
    public const sbyte RS_GUILD_EVENT_MAP_CREATE_HAVE = 1;//建立会战场景失败
    public const sbyte RS_GUILD_EVENT_JUDIAN_HAVE = 2;                
    public const sbyte RS_GUILD_EVENT_JUDIAN_PHYLE = 3;                
    public const sbyte RS_GUILD_EVENT_JUDIAN_ROUND = 4;                
    public const sbyte RS_GUILD_EVENT_JUDIAN_LINE = 5;                

    /// <summary>
    /// GUILD_EVENT_FIGHT_RESULT at 47 starts a run with no gaps through 62.
    /// </summary>
    public const sbyte GUILD_EVENT_FIGHT_RESULT = 47;                
  
    public const sbyte GUILD_EVENT_FIGHT_JUDIAN = 48;   //加入战斗
    public const sbyte GUILD_EVENT_FIGHT_LOOKJUDIAN = 49;   //查看战斗
    public const sbyte GUILD_EVENT_FIGHT_START = 50;   //工会战开始
    public const sbyte GUILD_EVENT_LOOK_BUZHEN = 51;   //查看布阵
    /// <summary>
    /// GUILD_LOOK_MY (0) and GUILD_LOOK_TAR (1) are numbered apart from the GUILD_EVENT_ codes
    /// around them.
    /// </summary>
    public const sbyte GUILD_LOOK_MY = 0;                
    public const sbyte GUILD_LOOK_TAR = 1;                


    public const sbyte GUILD_EVENT_FIGHT_END = 52;   //公会会战结束
    public const sbyte GUILD_EVENT_FIGHT_OENAWARD = 53;   //领取奖励个人
    public const sbyte GUILD_EVENT_FIGHT_ALLAWARD = 54;   //领取奖励个人
    public const sbyte GUILD_EVENT_FIGHT_PAIHANGAWARD = 55;   //领取工会排行奖励
    public const sbyte GUILD_EVENT_FIGHT_END_TONGZHI = 56;   //公会会战结束通知
    public const sbyte GUILD_EVENT_FIGHT_LIST = 57;   //查询你敌对名单
    public const sbyte GUILD_EVENT_FIGHT_BAOMING = 58;   //报名
    public const sbyte GUILD_EVENT_LOOKMY_BAOMING = 59;   //查看我的对手
    public const sbyte GUILD_EVENT_FIGHT_STATE = 60;   //公会会战当前情况
    public const sbyte GUILD_EVENT_FIGHT_BUZHEN = 61;   //公会会战当前阵法
    public const sbyte GUILD_EVENT_FIGHT_WIN = 62;   //战胜公会通知
	
	/// <summary>
	/// GUILD_EVENT_XUANZHANLIST is 34, the same value as GUILD_EVENT_ADD_MONEY_CLIENT.
	/// </summary>
	public const sbyte GUILD_EVENT_XUANZHANLIST		= 34; 	//查看宣战列表

public const sbyte GUILD_EVENT_MIANZHAN			= 39; 	//免战

public const sbyte GUILD_EVENT_XUANZHAN			= 43; 	//宣战


	
	/// <summary>
	/// BM_RS_ skips 2, with OK at 0, failure at 1 and the rest at 3 to 12.
	/// </summary>
	public const sbyte BM_RS_OK		= 0; 	//公会挑战广播
	public const sbyte BM_RS_SHIBAI = 1; 	//mysql失败
	public const sbyte BM_RS_NO_GUILD = 3; 	//不存在工会
	public const sbyte BM_RS_HAVE_BAOMING = 4; 	//重复报名
	public const sbyte BM_RS_NO_TIME = 5; 	//报名时间已过
	public const sbyte BM_RS_PAIBING_NO_TIME = 6; 	//休整时间已过
	public const sbyte BM_RS_PAIBING_HAVE = 7; 	//另有功能会报名
	public const sbyte BM_RS_DATA_ERROR = 8; 	//数据错误
	public const sbyte BM_RS_NO_DANUM = 9; 	//宣战次数用完
	public const sbyte BM_RS_NO_BEIDANUM = 10; 	//被宣战次数用完
	public const sbyte BM_RS_FIGHTING = 11; 	//正在参与会战
	public const sbyte BM_RS_NO_FIGHTER = 12; 	//未被报名
	
	public const int MAX_GUILD_FIGHT_NUM = 2;
	public const int MAX_GUILD_FIGHT_JILV = 4;
	public const int MAX_GUILD_FIGHT_TIME = 600;
	




    /// <summary>
    /// 63 to 73 extend the unbroken run that starts at 47. 74 to 78 are the next values with no
    /// GUILD_EVENT_ name.
    /// </summary>
    public const sbyte GUILD_EVENT_HUAN_HUIZHANG = 63;                //转让会长
    public const sbyte GUILD_EVENT_YAOQING_ADD = 64;                //邀请加入帮会
    public const sbyte GUILD_EVENT_YAOQING_ALLOW = 65;                //邀请加入帮会回复
    public const sbyte GUILD_EVENT_YAOQING_REFUSE = 66;                
    public const sbyte GUILD_EVENT_NO_LINE = 67;                //工会派系不同
    public const sbyte GUILD_EVENT_YAOQING_ADDBYNAME = 68;                //邀请加入帮会根据名字
    public const sbyte GUILD_EVENT_YAOQING_LOOK = 69;                //查看帮会邀请
    public const sbyte GUILD_EVENT_YAOQING_LOOKBYNAME = 70;                
    public const sbyte GUILD_EVENT_NO_ROLE = 71;                //你未加入工会
    public const sbyte GUILD_EVENT_RAND_ROLE = 72;                
    public const sbyte GUILD_EVENT_FIGHT_MYBUZHEN = 73;                //我的公会队伍布阵
    public const sbyte GUILD_EVENT_ERROR = 79;
    public const sbyte GUILD_EVENT_FIGHT_FENGPEI_OK = 80; //公会会战队伍封配上

    public const sbyte GUILD_EVENT_DAYTASK_INFO = 81; //公会日常任务信息
    public const sbyte GUILD_EVENT_ADD_GONGGAO = 83;  //编辑公会公告    
    public const sbyte GUILD_EVENT_ZHIWEI_NUM = 84; //工会职位数目
    public const sbyte GUILD_EVENT_LOOK_GUILD_PAIHANG = 85; //工会职位数目
    public const sbyte GUILD_EVENT_LOOK_BY_LEVEL = 86;                
    public const sbyte GUILD_EVENT_LOOK_BY_ZHANJI = 87;                
    public const sbyte GUILD_EVENT_LOOK_BY_RENSHU = 88;  
    public const sbyte GUILD_EVENT_LVLUP_ONLINE = 90;  
	
	/*公会技能*/
    public const sbyte GUILD_EVENT_KONGZHI_XIN = 95;  //占卜信            
    /// <summary>
    /// These KONGZHI results use 0 to 4 with OK at 0. They are unrelated to
    /// GUILD_EVENT_KONGZHI_XIN, GUILD_EVENT_KONGZHI_END and GUILD_EVENT_UPTIME_SKILL (95 to 97)
    /// despite the shared prefix.
    /// </summary>
    public const sbyte GUILD_EVENT_KONGZHI_END = 96; //占卜完
    public const sbyte GUILD_EVENT_UPTIME_SKILL = 97; //占卜完
    public const sbyte GUILD_EVENT_KONGZHI_OK = 0; //返回0，成功接受。
    public const sbyte GUILD_EVENT_KONGZHI_HAVE = 1; //有公会，
    public const sbyte GUILD_EVENT_KONGZHI_NOSTATE = 2; //无状态按钮
    public const sbyte GUILD_EVENT_KONGZHI_MY_NOSTATE = 3; //我方无中状态按钮
    public const sbyte GUILD_EVENT_KONGZHI_NO_ENEMY = 4; //目前无敌对目标，不可发送

	
    /******公会建设****/
    public const sbyte GUILD_JZ_BUILDIND   = 98; //建设
    public const sbyte GUILD_EVENT_NOTIME  = 99; //建设还没到达时间
    
    public const sbyte GUILD_LOOK_EVEN    = 102; //查看工会事件
    public const sbyte GUILD_EVENT_GUILD_NOT_PHYLE  = 113; //公会阵营错误
    public const sbyte GUILD_EVENT_GUILD_QIZHI  = 114; //公会派系荣誉
    
    /// <summary>
    /// 125 is the highest guild code here, two below the sbyte maximum of 127.
    /// </summary>
    public const sbyte GUILD_EVENT_ALL_EVENT = 125; //c++ 写到数据库的结构
    //==========================================
    public const sbyte GUILD_EVEN_TYPE_CREATE  = 0;/*工会第一次创建*/
    /// <summary>
    /// After CREATE at 0 these jump to 10 to 13; 1 to 9 have no name.
    /// </summary>
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_XUANZHAN = 10; /*宣战记录*/
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_BEIXUANZHAN = 11; /*被宣战记录*/
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_WIN  = 12;/*胜利宣战*/
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_SHIBAI = 13;/*胜利宣战*/

/// <summary>
/// The XUANZHAN_ results run from 1 to 15 without gaps, with OK at 1 and no zero.
/// </summary>
public const sbyte XUANZHAN_OK				= 1; //宣战信息
public const sbyte XUANZHAN_MY_NOLVL        = 2; //当前工会等级不够
public const sbyte XUANZHAN_TAR_NOLVL      	= 3; //目标工会等级不够
public const sbyte XUANZHAN_TOO_CHALVL     	= 4; //等级过大
public const sbyte XUANZHAN_MY_FIGHTING     = 5; //已经进入战斗状态
public const sbyte XUANZHAN_TAR_FIGHTING    = 6; //敌方已经进入战斗状态
public const sbyte XUANZHAN_MY_STOPFIGHT = 7; //当前工会处于免战状态
public const sbyte XUANZHAN_TAR_STOPFIGHT   = 8; //目标工会处于免战状态
public const sbyte XUANZHAN_BEIXUANZHAN = 9;
public const sbyte XUANZHAN_FIGHTING = 10;         //正在战斗
public const sbyte XUANZHAN_MY_NOMAP        = 11;       //我方无地图
public const sbyte XUANZHAN_TAR_NOMAP = 12;       //目标无地图
public const sbyte XUANZHAN_NO_MONEY 		= 13; //元宝不够
public const sbyte XUANZHAN_MY_NOTIME = 14;         //被宣战或宣战时间已满
public const sbyte XUANZHAN_TAR_NOTIME = 15;         //被宣战或宣战时间已满
	
    /// <summary>
    /// The GONGCHENG_MSG_, GONGCHENG_DATA_ and GONGCHENG_GX_ codes form one unbroken run from 20 to
    /// 44.
    /// </summary>
    public const sbyte GONGCHENG_MSG_GETLIST  = 20;         //查看战斗状态
    public const sbyte GONGCHENG_MSG_ADDMONEY  = 21;        //投钱回阵营人气
    public const sbyte GONGCHENG_MSG_GETINVITE  = 22;       //获得最近邀请记录
    public const sbyte GONGCHENG_MSG_INVITE  = 23;          //邀请加入好友
    public const sbyte GONGCHENG_MSG_OKINVITE = 24;         //接受邀请加入
    public const sbyte GONGCHENG_MSG_GIVEMONEY = 25;        //为公会提供资金
    public const sbyte GONGCHENG_MSG_HIGHMONEY = 26;        //提供资金过高
    public const sbyte GONGCHENG_MSG_NOADDMONEY = 27;       //提供资金过高
    public const sbyte GONGCHENG_MSG_MONEYFEW = 28;       //提供资金过高
    public const sbyte GONGCHENG_MSG_NOGETINVITE = 29;      //无邀请信息
    public const sbyte GONGCHENG_MSG_DELINVITE = 30;        //无邀请信息
    public const sbyte GONGCHENG_MSG_JISHA = 31;            //击杀国家Boss
    public const sbyte GONGCHENG_DATA_MY = 32;              //投钱回阵营人气成功
    public const sbyte GONGCHENG_DATA_MY_NULL = 33;         //投钱回阵营人气失败
    public const sbyte GONGCHENG_DATA_LIST = 34;            //返回战斗状态列表
    public const sbyte GONGCHENG_DATA_LIST_NULL = 35;       //无攻城战记录
    public const sbyte GONGCHENG_GX_MY = 36;                //返回我方国家贡献值
    public const sbyte GONGCHENG_GX_GUILD = 37;             //返回我的公会贡献值
    public const sbyte GONGCHENG_GX_GUILDMAX = 38;          //返回公会贡献值
    public const sbyte GONGCHENG_GX_ALL_GUILD = 39;         //工会传消息工会内贡献表
public const sbyte GONGCHENG_MSG_NOSHANZHAI = 40;         //无闪宅金额
public const sbyte GONGCHENG_MSG_SHANZHAI_TYPE = 41;         //类型错误
public const sbyte GONGCHENG_MSG_INVITE_TAR = 42;         //邀请成员
public const sbyte GONGCHENG_MSG_INVITE_JUJUE = 43;         //拒绝邀请
public const sbyte GONGCHENG_MSG_GET_GUILD = 44;         //获得公会信息

/// <summary>
/// Both team sizes are 5 and are separate constants, so changing one does not change the other.
/// </summary>
public const int MAX_GUILD_FIGHT_TEAM_GONG		= 5;
public const int MAX_GUILD_FIGHT_TEAM_FANG		= 5;

	/*公会职位*/
public const int GUILD_ZW_NONE				= 0;
/// <summary>
/// The ranks run from 0 to 4, and GUILD_ZW_MAX (5) is one past the last. An array of GUILD_ZW_MAX
/// entries therefore has a slot for every rank from GUILD_ZW_NONE to GUILD_ZW_HUIZHANG.
/// </summary>
public const int GUILD_ZW_RUMEN				= 1;
public const int GUILD_ZW_JINGYING			= 2;
public const int GUILD_ZW_JUNSHI			= 3;
public const int GUILD_ZW_HUIZHANG			= 4;
public const int GUILD_ZW_MAX				= 5;

	/*int 公会权限*/
public const int GUILD_POWER_MAXNUM			= 0;	//人数
/// <summary>
/// The power indexes run from 0 to 17, and GUILD_POWER_MAX (18) counts them. An 18-entry array
/// indexed by GUILD_POWER_YONGBING (17) uses its last slot.
/// </summary>
public const int GUILD_POWER_ZHAOSHOU			= 1;	//招收新手
public const int GUILD_POWER_KICTOUT			= 2;	//开除人员
public const int GUILD_POWER_MENGADD			= 3;	//结盟
public const int GUILD_POWER_MENGOUT			= 4;	//解盟
public const int GUILD_POWER_JIESAN			= 5;	//解散
public const int GUILD_POWER_JIANZHU			= 6;	//建筑
public const int GUILD_POWER_KEJI			= 7;	//科技
public const int GUILD_POWER_ITEMFEN			= 8;	//道具分
public const int GUILD_POWER_GONGGAO		= 9;	//公告
public const int GUILD_POWER_SHEWEIZHI		= 10;	//驻地
public const int GUILD_POWER_XUANZHAN		= 11;	//宣战
public const int GUILD_POWER_TUIWEI			= 12;	//推伪
public const int GUILD_POWER_TUOLI			= 13;  	//脱离
public const int GUILD_POWER_GONGXIAN		= 14;  //贡献
public const int GUILD_POWER_CANGKU			= 15;  //仓库
public const int GUILD_POWER_TASK			= 16;  //任务
public const int GUILD_POWER_YONGBING		= 17;  //设置自动
public const int GUILD_POWER_MAX				= 18;

/// <summary>
/// GUILD_POWER_OTHER_MAX is one more than GUILD_POWER_MAX.
/// </summary>
public const int GUILD_POWER_OTHER_MAX			= 19;//别的权限

/// <summary>
/// These int lengths are separate from the short NAME_LENGH_ limits; a guild name of 12 and a
/// player name of 16 are checked against different constants.
/// </summary>
public const int GUILD_NAME_LENGTH			= 12;
public const int GUILD_XUYAN_LENGTH			= 64;


	
	/*说话信息*/
public const int CHAT_SAY_NORMAL				= 0;
/// <summary>
/// The CHAT_SAY_ modes are int 0 to 2, so a default int is CHAT_SAY_NORMAL.
/// </summary>
public const int CHAT_SAY_MY					= 1;
public const int CHAT_SAY_STOP				= 2;

	/*宠祝AI*/
public const sbyte PET_ATTACK					= 1;	//宠物攻击
/// <summary>
/// The pet commands run from 1 to 12 without gaps. PET_DEAD (7) and CHONG_DEAD (12) are distinct
/// values.
/// </summary>
public const sbyte PET_FOLLOW					= 2;	//宠物跟随
public const sbyte PET_STOP					= 3;	//宠物停止命令
public const sbyte PET_SKILL					= 4;	//宠物技能
public const sbyte PET_DELETE					= 5;	//宠物删除
public const sbyte PET_CALL					= 6;	//宠物召唤
public const sbyte PET_DEAD					= 7;	//宠物死亡
public const sbyte PET_CLEAR					= 8;	//清除用去行为
public const sbyte PET_FORCE_ATTACT			= 9;	//强制攻击行为
public const sbyte PET_FORCE_BACK				= 10; //强制跟随行为
public const sbyte PET_WALKTO				= 11; //寻路
public const sbyte CHONG_DEAD				= 12; //宠物死亡

	/*服务器性格树数值行为*/
public const sbyte  SERVANT_LEARNSKILL		= 31; //服务器习得技能
/// <summary>
/// The SERVANT_ codes step by 5 (31, 36, 41), and the GIVER_ codes below run from 51 to 54 without
/// gaps.
/// </summary>
public const sbyte  SERVANT_ADD_QUALITY		= 36; //增加品质
public const sbyte  SERVANT_ADD_STAR		= 41; //增加星级

	/*侠客换技能*/
public const sbyte GIVER_LEARNSKILL			= 51; //服务器习得技能
public const sbyte GIVER_SKILL_UP			= 52; //技能升级
public const sbyte GIVER_DELETESKILL		= 53; //删除技能
public const sbyte GIVER_SKILL_BAO			= 54; //删除技能

	/* 攻城战命令 */
public const sbyte CITY_EVEN_ADD_FAVORABILITY		= 95; //增加阵营好感度
/// <summary>
/// These two CITY_EVEN_ codes are positive (95, 96), while most CITY_EVEN_ codes are negative.
/// </summary>
public const sbyte CITY_EVEN_UP_WARLEVEL				= 96; //提升战事等级

	/* 侠客2.0 */

public const sbyte CSL_2E_GOMYROUND_FAIL		= 16;
/// <summary>
/// The CSL_2E_ codes in this block are 16, 64 to 66, 70 to 73, 82 to 85 and 108 to 112, followed by
/// 121 to 125.
/// </summary>
public const sbyte CSL_2E_TESE_END			= 64;
public const sbyte CSL_2E_ADDPET_TISHI		= 65;
public const sbyte CSL_2E_TESE_START			= 66;
public const sbyte CSL_2E_TESE_ADDNUM		= 70;
public const sbyte CSL_2E_TESE_TITLE			= 71;
public const sbyte CSL_2E_TESE_SHENFEN		= 72;
public const sbyte CSL_2E_TESE_TOUPIAN		= 73;
public const sbyte CSL_2E_XINYAN_CHANGE		= 82;
public const sbyte CSL_2E_XINYAN_XUANZHAN	= 83;
public const sbyte CSL_2E_XINYAN_JUDIAN_BIANHUA = 84;
public const sbyte CSL_2E_XINYAN_LOOK		= 85;
public const sbyte CSL_2E_XINYAN_SUPPORT		= 108;
public const sbyte CSL_2E_XINYAN_HUANXIA		= 109;
public const sbyte CSL_2E_XINYAN_YAOQING		= 110;
public const sbyte CSL_2E_XINYAN_YAOQING_ANSWER= 111;
public const sbyte CSL_2E_XINYAN_LOOKCHENYUAN   = 112;

public const sbyte CSL_2E_LOOK_RIDESKILL  = 121;
public const sbyte CSL_2E_LEARN_RIDESKILL = 122;
public const sbyte CSL_2E_SET_RIDESKILL   = 123;
public const sbyte CSL_2E_OPEN_RIDESKILL  = 124;
/// <summary>
/// At 125 only 126 and 127 remain in the sbyte range. A literal of 128 in an sbyte const does not
/// compile.
/// </summary>
public const sbyte CSL_2E_DELETE_RIDESKILL  = 125;

/// <summary>
/// The IS_PK_ modes are int 0 to 3, so a default int is IS_PK_TRUE_NOPK.
/// </summary>
public const int IS_PK_TRUE_NOPK = 0;
public const int IS_PK_KILL_PK = 1;
public const int IS_PK_NOKILL_PK = 2;
public const int IS_PK_QIECUO_PK = 3;

	/*道具附加命令*/
public const sbyte COMP_ITEM_FENJIE			= 13;
public const sbyte COMP_ITEM_FENJIE_ALL		= 14;

	/*战斗设置命令*/
public const sbyte PK_CANCEL_LOST			= 9;
/// <summary>
/// These settings use 9 to 11 and 16 to 17, continuing after PK_REFUSE (5) without reusing 1 to 5.
/// </summary>
public const sbyte PK_DEAD_NOPK				= 10;
public const sbyte CHANGE_PK					= 11;
public const sbyte PK_ZHENGDANG				= 16;
public const sbyte PK_UPDATE_STATE			= 17;

	/*切磋命令*/
public const sbyte QIECUO_UPDATE				= 18;
public const sbyte QIECUO_STATE_PK			= 19;
public const sbyte PK_UPDATE_NO_TIME			= 20; //pk保护时间 没了

	/*debug命令*/
public const sbyte INFO_DELETE_SKILL_ALL		= 22; //删除所有的技能

/// <summary>
/// The INFO_ codes 22 to 27 continue the same numbering; 21 is the only value between 16 and 27
/// without a name.
/// </summary>
public const sbyte INFO_WORLD_BOSS_DPS_RANK = 23; //BOSS伤害排名
public const sbyte INFO_WORLD_BOSS_MY_DPS	= 24; //我的BOSS总伤害
public const sbyte INFO_WORLD_BOSS_DPS_AWARD= 25; //BOSS伤害奖励排名
public const sbyte INFO_WORLD_BOSS_DEAD 	= 26; //boss死亡 更新npcnum
public const sbyte INFO_WORLD_BOSS_TAOPAO	= 27; //boss逃跑
	/*复活命令*/
public const sbyte RELIVE_CMD_NULL			= 0;
/// <summary>
/// RELIVE_CMD_NULL is 0, so an unset sbyte reads as NULL. RELIVE_CMD_Choose keeps its mixed case.
/// </summary>
public const sbyte RELIVE_CMD_YUANDI			= 1;
public const sbyte RELIVE_CMD_Choose			= 2;

/*c++写数据库 和登陆返回 的结构*/
public const int ItemInfo_L2S_XianZhi     = 1; //限制
public const int ItemInfo_L2S_BangId		= 2;//帮会id
public const int ItemInfo_L2S_Soul		= 4; //物品栏
public const int ItemInfo_L2S_Cus_Equipshow		= 8;//形象
public const int ItemInfo_L2S_State		= 16;//状态
public const int ItemInfo_L2S_Mingke		= 32;//名刻
public const int ItemInfo_L2S_Life		= 64;//生命
	
	
	//成就

public const sbyte UPDATE_CJ_ONE	 = 1; //吃道具
/// <summary>
/// The achievement codes (1 to 3) and the daily activity codes (4 to 6) share one numbering without
/// overlap.
/// </summary>
public const sbyte UPDATE_CJ_ALL	 = 2; //显示所有的吃道具
public const sbyte GET_CJ_AWARD	 = 3;
//每日活跃度
public const sbyte UPDATE_HUOYUE_ONE	 = 4; //吃道具
public const sbyte UPDATE_HUOYUE_ALL	 = 5; //显示所有的吃道具
public const sbyte UPDATE_HUOYUE_AWARD	 = 6;

/// <summary>
/// At 60 per minute, 300 gives the five minutes named in the comment, stored as int.
/// </summary>
public const int UPDATE_MAIL_MIN_TIME = 300; //请求邮件数量最短间隔5分钟

//切换 场景
public const sbyte CHANGE_GOBACK 					= 1; //返回上一场景
public const sbyte CHANGE_XINSHOU					= 2; //返回新手场景

//副本点
public const sbyte DUNGEON_TUANZHAN = 80; //团战副本
/// <summary>
/// DUNGEON_GETITEMLOG (87), GAME_SG_FIGHT (88) and the GAME_ codes from 89 to 98 form one unbroken
/// run.
/// </summary>
public const sbyte DUNGEON_TESE = 81; //特色副本

//三国杀
public const sbyte GAME_SG_FIGHT 			= 88;  //三国杀战斗
/// <summary>
/// SG_FIGHT_MAX_ITEM is an sbyte count of 5.
/// </summary>
public const sbyte SG_FIGHT_MAX_ITEM   = 5;
//副本日志
public const sbyte DUNGEON_GETITEMLOG 	  		= 87; //道具副本 获得副本日志

	/*最新出牌*/
public const sbyte GAME_LEAVE_ROOM = 89;  //离开房间 
public const sbyte GAME_INTOGAME = 90;  //金花生
public const sbyte GAME_ADDPLAYER = 91;  //增加角色
public const sbyte GAME_KAIPAI = 92;  //开牌
public const sbyte GAME_BEGIN_YA = 93;  //开牌
public const sbyte GAME_YA_FEN = 94;  //开牌
public const sbyte GAME_CLIENT_OK = 95;  //详细轨迹接受OK
public const sbyte GAME_PLAYER_WIN = 96;  //成功
public const sbyte GAME_LOOK_JILU = 97;  //成功
public const sbyte GAME_LOOK_JILU_GM = 98;  //成功

public const sbyte STATE_GAME_YAING 	= 0;
/// <summary>
/// STATE_GAME_ uses 0 and 1 only.
/// </summary>
public const sbyte STATE_GAME_WAITE 	= 1;

/// <summary>
/// These counts are int, unlike the sbyte MAX_PK_ROLE family.
/// </summary>
public const int PLAYER_PK_MAX = 2;

public const int MAX_8YAFEN = 10; //最大8压分

public const int ZAJINHUA_PLAYER_MAX = 3;

public const int TUANZHAN_MAP_MAX = 4;
public const int TUANZHAN_PT_MAX = 2;

/// <summary>
/// TUANZHAN_RS_OK is -1 while TUANZHAN_RS_ERROR is 0, so success has to be tested against
/// TUANZHAN_RS_OK; a test for zero would treat ERROR as success. Other groups here put their
/// success value at 0 (BM_RS_OK) or 1 (VIPBUY_OK, XUANZHAN_OK).
/// </summary>
public const sbyte TUANZHAN_RS_OK 				  = -1;
public const sbyte TUANZHAN_RS_ERROR 			  = 0;
public const sbyte TUANZHAN_RS_IN_TUANZHUAN 	= 1;
public const sbyte TUANZHAN_RS_IN_CLIENT_DUNGEON = 2;
public const sbyte TUANZHAN_RS_MAP_NOT_FOUND 	= 3;
public const sbyte TUANZHAN_RS_TIME_ERROR 	 	= 4;
public const sbyte TUANZHAN_RS_LVL_ERROR 		  = 5;
public const sbyte TUANZHAN_RS_NO_COPYMAP 	 	= 6;

/// <summary>
/// This limit is an sbyte, so it cannot exceed 127.
/// </summary>
public const sbyte MAX_SELECT_FRIEND_NUM = 50;				//选取最大好友数量

/// <summary>
/// The only float constants in the class are 0.5 and 1; no unit is given for them here.
/// </summary>
public const float MIN_CLICK_TIME = 0.5f; 		//最小点击时间
public const float LONGER_CLICK_TIME = 1f; 		//较长的点击时间

/// <summary>
/// EAddExpType is nested, so it is written as CmdDefine.EAddExpType. Each member has an explicit
/// value from 0 to 14, so reordering members keeps the numbers. EAddExpType_None (0) is also
/// default(EAddExpType), and casting an int like 15 compiles but gives a value with no name.
/// </summary>
public enum EAddExpType : int
{
	EAddExpType_None				= 0, //默认的
	EAddExpType_GM					= 1, //GM加经验
	EAddExpType_UseItem			= 2, //物品直接加经验
	EAddExpType_TeamFight		= 3, //组队战斗
	EAddExpType_Award				= 4, //奖励加经验
	EAddExpType_LiPin				= 5, //目前都是挑战队员加经验   21点点赞加经验
	
	EAddExpType_Pvp				= 6, //目前都是挑战队员加经验   21点点赞加经验
	
	EAddExpType_SaoDang     = 7, //扫荡加经验
	EAddExpType_MiJing      = 8, //密境加经验
	EAddExpType_LueDuo      = 9, //掠夺加经验
	EAddExpType_Lou         = 10, //搂乐透加经验
	EAddExpType_Task         = 11, //任务加经验
	EAddExpType_Dungeon         = 12, //副本经验加经验
	EAddExpType_KillMonster     = 13, //副本经验加经验
	EAddExpType_OutLine     = 14, //副本经验加经验
}
	
	/* -------------------------------------------------------------- */
	#region 客户端脚本执行方式
	public const sbyte CLIENT_SCRIPT_GENERAL = 1;			//通用方式
	/// <summary>
	/// The script modes run from 1 to 5 without gaps.
	/// </summary>
	public const sbyte CLIENT_SCRIPT_GENERAL_WITH_VALUE = 2;//通用带值方式
	public const sbyte CLIENT_SCRIPT_CITY_LVL_AWARD = 3;	//首府等级
	public const sbyte CLIENT_SCRIPT_DAY_AWARD = 4;			//天数奖励
	public const sbyte CLIENT_SCRIPT_SHOW_ACCUMULATION = 5;	//显示累积的脚本
	#endregion
	/* -------------------------------------------------------------- */
	#region 登录和注册相关
	
	// 连接完成后，发送登录命令类型
	public const sbyte LOGIN_FAST = 0;
	/// <summary>
	/// LOGIN_FAST (0), LOGIN_LOGIN (1), LOGIN_REGISTER (2), LOGIN_NONE (3), _ONLY (9) and _INGAME
	/// (10) overlap the LOGIN_ results near the top; for example, 3 is also LOGIN_IN_OK. Which list
	/// a value belongs to depends on where it is read.
	/// </summary>
	public const sbyte LOGIN_LOGIN = 1;
	public const sbyte LOGIN_REGISTER = 2;
	public const sbyte LOGIN_REGISTER_ONLY = 9;		//只注册
	public const sbyte LOGIN_REGISTER_INGAME = 10;	//游戏内注册
	//服务器返回情况音效 刷新别人客户端要用
	public const sbyte LOGIN_NONE = 3;

	// Web服务器协议
	public const sbyte eHttpType_CheckLogin_PP       = 20;  //PP平台
	/// <summary>
	/// These codes run from 20 to 24 without gaps, then jump to 33.
	/// </summary>
	public const sbyte eHttpType_CheckLogin_91       = 21;  //91平台
	public const sbyte eHttpType_CheckLogin_ITOOLS   = 22;
	public const sbyte eHttpType_CheckLogin_DownJoy  = 23;  //best平台
	public const sbyte eHttpType_CheckLogin_KuaiYong = 24;  //快用平台
	public const sbyte eHttpType_CheckLogin_WX = 33;  //微信平台
	
	#endregion
	/* -------------------------------------------------------------- */
	#region 客户端场景脚本动作
	public const int CONST_MIN_MECENARY_TIME = 1800;			// 雇佣时间(最低)		(30分钟)
	/// <summary>
	/// 1800 = 30 × 60 and 172800 = 2 × 24 × 3600, which match the comments when read as seconds.
	/// </summary>
	public const int CONST_MAX_MECENARY_TIME = 172800;			// 雇佣时间(最高)		(2天)	
	#endregion
	/* -------------------------------------------------------------- */
	#region 道具使用方式协议
	public const sbyte CMD_ITEM_DROP_NO_TIME = 91;			    //不用时限的丢弃协议
	/// <summary>
	/// These fill 91, 94 and 95 in the CMD_ITEM_ numbering, between CMD_ITEM_JIZI (90) and
	/// CMD_ITEM_XISHOU_JIANG (96). CITY_EVEN_BUY_ITEM at 102 sits in this region under another
	/// prefix.
	/// </summary>
	public const sbyte CMD_ITEM_QIANDAO_LOOK = 94;			    //查看奖励
	public const sbyte CMD_ITEM_QIANDAO_AWARD = 95;			    //领取奖励
	public const sbyte CITY_EVEN_BUY_ITEM = 102;			    //限时商店
	#endregion
	
	
	public const sbyte APPSTORE_VERIFY_RECEIPT 	= 35; 	//verify_receipt_data
	
	
	/* ---------------------------------------------------------------- */
	#region 特殊血量变化类型
	public const byte TESHU_HP_RECOVERHMP = 0;    //普通回复
	/// <summary>
	/// The TESHU_ codes are byte (0 to 255), not sbyte, so they cannot be negative and need a cast
	/// to become sbyte. They run from 0 to 8 without gaps.
	/// </summary>
	public const byte TESHU_HP_DOATTACK_ABSORB_BLOOD = 1;    //吸收血量
	public const byte TESHU_HP_SKILL_SATTR_XISHOU_HP = 2;    //技能吸血
	public const byte TESHU_HP_SKILL_ROLE_ATTR_ABSORB_BLOOD = 3;    //技能技能吸血吸回的
	public const byte TESHU_HP_LUA_DAMAGEROUND = 4;    //技能技能吸血吸回的
	public const byte TESHU_HP_DOATTACK_FANSHAN = 5;    //技能技能吸血吸回的
	public const byte TESHU_HP_SKILL_ROLE_ATTR_REBOUND_DAMAGE = 6;    //技能技能反伤加血的
    public const byte TESHU_HP_DIXIAOHP = 7;    //抵消的伤害
    public const byte TESHU_SHAO_MP = 8;    //脚本扣的蓝
	#endregion
	/* ---------------------------------------------------------------- */
	#region 实体使用node类型
	public const int ENTITY_USE_FLAG_SERVER = 0;    
	/// <summary>
	/// These flags are int 0 and 1, so a default int is ENTITY_USE_FLAG_SERVER.
	/// </summary>
	public const int ENTITY_USE_FLAG_CLIENT = 1;    
	#endregion

    #region 日常活动
    /// <summary>
    /// 29 matches no other plain CSL_ code.
    /// </summary>
    public const sbyte CSL_CHANGESCENE_NEEDTASK = 29;
    #endregion
    /// <summary>
    /// -9 and -10 follow -7 and -8 among the CITY_EVEN_ codes. -10 is also CHAT_LVL_USEGETHONGBAO
    /// in the chat block.
    /// </summary>
    public const sbyte CITY_EVEN_QQ				    = -9;        // QQ积分兑换道具
	public const sbyte CITY_EVEN_QQ_BALANCE			= -10;       // QQ积分余额查询
	
	/// <summary>
	/// Returns true only for HIT_DOUBLE (2), HIT_SKILL_DOUBLE (4) and HIT_SKILL_DOUBLE_STATE (7),
	/// by exact comparison. HIT_SKILL_GOOD_DOUBLE (12) gives false here but true in IsHitGoodState.
	/// Any value missing from the HIT_ list, including negatives, gives false.
	/// </summary>
	public static bool IsHitDoubleState(int hitState) 
	{
		// These are equality tests, not a range: 5 and 6, which lie between 4 and 7, return false.
		if (hitState == HIT_DOUBLE
			|| hitState == HIT_SKILL_DOUBLE 
			|| hitState == HIT_SKILL_DOUBLE_STATE)
				return true;
		return false;
	}
	
	/// <summary>
	/// Returns true for HIT_SKILL_GOOD (8), HIT_SKILL_GOOD_MP (11) and HIT_SKILL_GOOD_DOUBLE (12).
	/// 9 and 10 lie between these and return false, so the check cannot be replaced by a range from
	/// 8 to 12.
	/// </summary>
	public static bool IsHitGoodState(int hitState)
	{
		if (hitState == HIT_SKILL_GOOD ||
				hitState == HIT_SKILL_GOOD_MP || 
				hitState == HIT_SKILL_GOOD_DOUBLE)
				return true;
		return false;
	}
}
