using UnityEngine;

/// <summary>
/// Role types as the role table's type column gives them (IcRoleInfo accepts 1 to
/// EROLE_ALLPLAYER - 1). Every type from EROLE_MONSTER upward is placed in the enemy camp, and the
/// types below EROLE_MONSTER_NORMAL are the ones titles colour by camp.
/// </summary>
public enum ERoleType
{
    EROLE_NULL = 0,
    EROLE_PLAYER = 1,
    EROLE_SERVANT = 2,
    EROLE_PET = 3,
    EROLE_CLONE = 4,
    EROLE_NPC = 5,
    EROLE_MINE = 6,
    EROLE_COLLECTION = 7,
    EROLE_TRAP = 8,
    EROLE_MONSTER = 9,
    EROLE_MONSTER_NORMAL = 10,
    EROLE_MONSTER_UNDERLING = 11,
    EROLE_MONSTER_ELITE = 12,
    EROLE_BOSS = 13,
    EROLE_ALLPLAYER = 14,
}

/// <summary>
/// The camp a role table row is put in (IcRoleInfo, ERA_CAMP). Player camps (phyles) are 1 to 3;
/// the player side's own roles are 0 and enemies lie above the phyles.
/// </summary>
public enum ECharacterCamp
{
    ECC_Myself = 0,
    ECC_Court = 1,
    ECC_Kingdom = 2,
    ECC_Enemy = 4,
    /// <summary>The camps whose maps a table row gives positions for (court and kingdom).</summary>
    ECC_MapCampCount = 2,
}

public enum EMetier
{
    EMetier_MAXNUM = 5,
}

/// <summary>
/// Actor nodes; the first fifteen follow IcActor.sNodeName, and m_node / m_nodeTrans are sized by
/// max.
/// </summary>
public enum eActorNode
{
    center,
    head,
    blood,
    rhand,
    lhand,
    missile,
    damage,
    chest,
    waist,
    tail,
    rfoot,
    lfoot,
    effect,
    sit,
    wing,
    actor_body,
    actor_root,
    actor_missile,
    max,
}

/// <summary>
/// Something an effect can follow: a role, a transform wrapper (IcFollowTransform) or a component
/// (IcFollowTarget).
/// </summary>
public interface IFollowTarget
{
    Vector3 GetPosition();
    Quaternion GetRotation();
    bool IsExist();
}

public enum EItemContainer
{
    ITEM_EQUIP = 0,
    ITEM_PACK = 1,
    ITEM_STORAGE = 2,
    ITEM_SELL = 3,
}

/// <summary>
/// Role state bits (CBaseCreature.IsStateAttr / SetStateAttr). 128 is the hidden state, 1024 | 2048
/// the states that forbid attacking (CDefineRole names some bits by value).
/// </summary>
public enum ERoleState : long
{
    ERS_BIANSHEN = 1L << 0,
    ERS_STONE = 1L << 1,
    ERS_FROST = 1L << 2,
    ERS_DARK = 1L << 4,
    ERS_UNSKILL = 1L << 5,
    ERS_STOP_CMD_SKILL = 1L << 6,
    YinShen = 1L << 7,
    ST_CONFUSION = 1L << 8,
    ST_MONSTER = 1L << 9,
    ERS_STOP_COMMAND = 1L << 10,
    ERS_UNATK = 1L << 11,
    ST_DEAD = 1L << 12,
    AcceptState_change = 1L << 13,
    AcceptState_ClearHideMove = 1L << 14,
    inModelView = 1L << 15,
}

/// <summary>
/// Map state bits (CBaseMap.IsStateAttr); CDefineMapModel names 16, 64 and 2097152 by value.
/// </summary>
public enum EMapState : long
{
    EMS_NOT_USE_BUFF = 1L << 0,
    mapstate_cantres = 1L << 1,
    InfiniteLevel_Limit = 1L << 2,
    PKBalk = 1L << 3,
}

/// <summary>Role attribute ids by their number.</summary>
public static class CDefineRole
{
    public const int ROLE_ATTR_1 = 1;
    public const int ROLE_ATTR_14 = 14;
    public const int ROLE_ATTR_19 = 19;
    public const int ROLE_ATTR_22 = 22;
    public const int ROLE_ATTR_24 = 24;
    public const int ROLE_ATTR_42 = 42;
    public const int ROLE_ATTR_43 = 43;
    public const int ROLE_ATTR_50 = 50;

    public const long STAE_ATTR_1 = 1;
    public const long STAE_ATTR_128 = 128;
    public const long STAE_ATTR_3072 = 3072;
    public const long STAE_ATTR_524288 = 524288;
    public const long STAE_ATTR_4194304 = 4194304;
    public const long STAE_ATTR_9437192 = 9437192;
}

/// <summary>Skill attribute ids by their number (see eAttrDB).</summary>
public static class CDefineSkill
{
    public const int SKL_ATTR_15 = 15;
    public const int SKL_ATTR_29 = 29;
    public const int SKL_ATTR_30 = 30;
    public const int SKL_ATTR_31 = 31;
    public const int SKL_ATTR_32 = 32;
    public const int SKL_ATTR_33 = 33;
    public const int SKL_ATTR_34 = 34;
}

/// <summary>Map state bits by their value.</summary>
public static class CDefineMapModel
{
    public const long MPTL_ATTR_16 = 16;
    public const long MPTL_ATTR_64 = 64;
    public const long MPTL_ATTR_2097152 = 2097152;
}

/// <summary>
/// Role flags of the role table's npc-do-type column (IcRoleInfo.IsNpcDoType tests them as a
/// mask); IcRole tests 8192 for the collect show.
/// </summary>
public enum E_NpcDoType
{
    ED_NPC_Convoy = 1,
    ED_NPC_Reading = 2,
    TRANSFERNPC = 4,
    EIMPORTANTNPC_HP = 16,
    ENPC_DOTYPE_COLLECT = 8192,
}

public enum EAttackModel
{
    EAM_ATTACK = 0,
    EAM_ATTACK_NOMOVE = 1,
    EAM_FOLLOW_HOST = 2,
    EAM_XUNLUO = 3,
    EAM_TASK = 4,
    EAM_LIUYAN = 5,
    EAM_GUILD_QIZHI = 6,
    EAM_UNION_DOOR = 7,
    EAM_XINYANG_JUDIAN = 8,
    EAM_AVOID_ATTACK = 9,
}

public enum EBeatenModel
{
    EBeatenModel_OK = 0,
    EBeatenModel_IMM = 1,
}

public enum EMoveModel
{
    EMoveModel_Able = 0,
    EMoveModel_Unable = 1,
}

/// <summary>
/// Indexes of IcSystemConfig's auto-fight switches (GiveItemGet), laid out as the settings
/// panel's buttons: 0 pick up, 1 decompose, 2 to 4 the qualities decomposed, 5 elites, 6 red
/// names, 7 relive, 8 servants, 9 advanced AI, 10 fixed point, 11 avoid players.
/// </summary>
public enum ESmartAuto
{
    EGIF_Cannot_Up = 0,
    EGIF_Auto_Jiefen = 1,
    Yellow = 5,
    Hong = 6,
    Relive = 7,
    CallServant = 8,
    iTERMINATION_AI = 9,
    Return = 10,
}

/// <summary>Resurrect types passed to OnResurrect; 1 revives in place.</summary>
public enum ResurrectType
{
    RESURRECT_CITY = 0,
    RESURRECT_SELF = 1,
    ERT_COPY = 2,
}

// ------------------------------------------------------------------ animation

public enum eAnimatorState
{
    none = 0,
    idle,
    await,
    swait,
    arun,
    atk0,
    atk1,
    atk2,
    skl0,
    skl1,
    skl2,
    skl3,
    skl4,
    skl5,
    skl6,
    beaten,
    parry,
    stun,
    fall_s,
    fall,
    fall_e,
    up,
    die,
    appear,
    collect,
    climb,
    climbEnd,
    anyState,
}

/// <summary>
/// Animator state helpers: the hash of a state's name as the Animator looks it up, and the state
/// groups (attacks atk0..atk2, skills skl0..skl6, the fall fall_s..fall_e).
/// </summary>
public static class IcAnimatorState
{
    public static int GetHash(eAnimatorState state)
    {
        return Animator.StringToHash(state.ToString());
    }

    public static bool IsAtkState(eAnimatorState state)
    {
        return state >= eAnimatorState.atk0 && state <= eAnimatorState.atk2;
    }

    public static bool IsSklState(eAnimatorState state)
    {
        return state >= eAnimatorState.skl0 && state <= eAnimatorState.skl6;
    }

    public static bool IsFallState(eAnimatorState state)
    {
        return state >= eAnimatorState.fall_s && state <= eAnimatorState.fall_e;
    }
}

/// <summary>Timer event types of the role model table: the same numbers the animator states dispatch
/// on (IcRoleAnimatorState.EventType_*), so a hit event of the table is the one that calls OnHit.</summary>
public enum eAnimatorTimerEventType
{
    atCancel = IcRoleAnimatorState.EventType_OnFinish,
    atOnHit = IcRoleAnimatorState.EventType_OnHit,
    atHpShow = IcRoleAnimatorState.EventType_OnBleed,
    atBackMoveStart = IcRoleAnimatorState.EventType_OnMoveStart,
    atBackMoveEnd = IcRoleAnimatorState.EventType_OnMoveEnd,
}

public enum eSMEvent
{
    rotfinish = 1,
}

// ------------------------------------------------------------------ AI and combat

/// <summary>AI state ids as IcRoleAIState numbers them (MOVE 1, USESKILL 21, KEEPMOVE 12, DIE 9).</summary>
public enum eRoleAIState
{
    move = 1,
    useSkill = 21,
    keepMove = 12,
    die = 9,
}

/// <summary>
/// Auto-fight counters (IcRoleAINew.m_iAiCount): kills 0, elite kills 1, damage 2 (averaged each
/// tick), money 3, as the count panel reads them; Skill is the first counted state.
/// </summary>
public enum EAICountState
{
    Skill = 0,
    killed = 0,
    killed_jy = 1,
    damage = 2,
    addmoney = 3,
    Count = 4,
}

public enum eRoleInit
{
    eRI_Fight = 0,
}

public enum eRoleInitStatus
{
    eCreated = 0,
    eWait = 3,
}

/// <summary>Skill use results (CBaseSkill.TryUseSkill); 0 means the skill can be used.</summary>
public enum EErrorType
{
    SkillSuccess = 0,
    NoUsePet = 1,
    NoUseActiveSkill = 2,
    NoUseSkillState = 3,
    SkillCooldown = 4,
    UsePONoEnough = 5,
    UseStateNotAccord = 6,
}

/// <summary>What a skill does when it ends (CSkillInfo.m_iSkillEndDo).</summary>
public enum eSkillEndDo
{
    MIACHONG = 1,
    BENJI = 2,
    ENDDO_CONTACT_ATTACK = 3,
    ENDDO_LINE_EFFECT = 4,
}

public enum eSKillActionJoystickState
{
    MOVE = 1,
    ROTATE = 2,
}

public enum eStartCDType
{
    UseStart = 0,
}

/// <summary>Skill event bits (CSkillInfo.IsEven masks m_nEvent).</summary>
public enum eEvenType
{
    EEventMoreTarget = 1,
}

/// <summary>Bit numbers of a skill's accept state.</summary>
public enum eCreatureStateType
{
    LifeSkill_HideMove = 0,
}

/// <summary>Hit states a skill turns into their melting variants (CBaseSkill.GetHitState).</summary>
public enum EToClientEvent
{
    EEvent_SkillNormalAtk = CmdDefine.HIT_SKILL_STATE,
    EEvent_SkillAtkMeltState = CmdDefine.HIT_SKILL_DOUBLE_STATE,
    EEvent_AtkMissed = CmdDefine.HIT_SKILL_MISS,
    EEvent_SkillMissedMeltState = CmdDefine.HIT_SKILL_MISSSTATE,
}

public enum eSummonType
{
    SUMMON_ESCORT = 1,
}

public enum RideSkillType
{
    Type_ZhanSha = 1,
    Type_ShuiDun = 2,
    Type_QunDu = 3,
    Type_ShiHua = 4,
}

public enum EMountType
{
    EMT_SAOBIAN = 1,
}

/// <summary>Effect ids of the effect table that roles show themselves: the shadow, VIP and
/// resurrection effects are IcEffectManager's own ids for them.</summary>
public enum EffectIDs
{
    ROLE_SHADOW = IcEffectManager.EffectId_SimpleShadow,
    VIP_EFFECT = IcEffectManager.EffectId_VIP,
    RESURRECT_EFFECT_ID = IcEffectManager.EffectId_Resurrect,
    SKILL_ATTACK_AREA_EFFECT = 100,
    SKILL_ATTACK_FAN_EFFECT = 200,
    SKILL_ATTACK_ELLIPSE_EFFECT = 300,
}

/// <summary>Item type ids the relive code counts in the pack.</summary>
public enum EItemSpecialId
{
    ITEM_ID_QUICK_RELIVE_ITEM = 10001,
}

// ------------------------------------------------------------------ companions, demo and UI

public enum FightBtn_Type
{
    REST = 0,
    FIGHT = 1,
}

public enum ESlotMax
{
    CS_PET_PACK_SIZE = 6,
}

/// <summary>Story dialog side: 1 left, 2 right.</summary>
public enum EDemoDir
{
    EDIR_NONE = 0,
    EDIR_LEFT = 1,
    EDIR_RIGHT = 2,
}

public enum ECross
{
    ECROSS_6 = 6,
    ECROSS_7 = 7,
}

public enum EConst
{
    ERS_StarMin = 1,
    ERS_StarMax = 6,
}

/// <summary>Bits of a role's show flags (CBaseCreature.UpdateShowFlag).</summary>
public enum eShowFlag
{
    ShowFlag_TPlayerInfo = 1 << 0,
    ShowFlag_TPetFlag = 1 << 1,
    ShowFlag_BangPaiID = 1 << 2,
    ShowFlag_ENEMY_GUILD_ID = 1 << 3,
    ShowFlag_ZhuanSHu = 1 << 4,
    ShowFlag_CheNian = 1 << 5,
    ShowFlag_CheNianBangID = 1 << 6,
}

/// <summary>Bits of a sprite snapshot (CBaseCreature.ReadSnapShot).</summary>
public enum eSpriteSnapShotFlag
{
    SpriteSnapShotFlag_sSpeed = 1 << 0,
    SpriteSnapShotFlag_sAttackSpeed = 1 << 1,
    SpriteSnapShotFlag_sMaxHp = 1 << 2,
    SpriteSnapShotFlag_sTarget = 1 << 3,
}

/// <summary>Horse + 1 sizes a role show's equipment columns (CRoleManager.InitRoleShow): the seven
/// show slots that IcRole.ReadShow and SetShowType index.</summary>
public enum ERoleEquipType
{
    Horse = 6,
}

public enum ISROLEEQUIP_POS
{
    EQUIP_END = 4,
}

public enum EGuideIndex
{
    EGI_WoodObstacle = 3,
    EGI_Strength = 10,
    EGI_Activity = 11,
}

public enum EMonthCardType
{
    MonCardType_Vip = 1,
}

public enum EPlayerTime
{
}

public enum Grade_Type
{
}

/// <summary>Map ids some screens treat apart.</summary>
public static class MapConfig
{
    public enum EMapId
    {
        EMapId_BattleOfLut = 1530,
        EMapId_WarOfHero = 1531,
        EMapId_WarOfHeroKeJu = 1532,
        EMapId_FantasyStoryCopyMap = 1533,
        EMapId_FinalInstance = 1534,
        EMapId_PersonalInstance = 1535,
        EMapId_LoversPark = 1536,
        EMapId_CoupleParty = 1537,
    }
}

public static class TaskDefine
{
    public const int TASK_TRACE_MAX = 5;
}

public static class RoleDefine_Globe
{
    public const float MIN_DISTANCE_BIAS = 0.5f;
}

/// <summary>Skill slots a role keeps (CBaseCreature reads this many skill ids from its snapshot).</summary>
public enum ERoleSkill
{
    ERSKILL_COUNT = 3,
}

/// <summary>Which attribute group IsCheckAttr compares.</summary>
public enum ECheckAttrType
{
    eAttrType_Attack = 1,
}

/// <summary>Class id (EAttrType.EAI_ClsId) of a weapon.</summary>
public enum EITEMEQUIPTYPE
{
    C_IETWEAPON = 1,
}

/// <summary>How a role show is set up (IcShowManager.CreateRoleShow's init type).</summary>
public enum ShowType
{
    WINDOW = 1,
}

public delegate void VoidDelegate();
