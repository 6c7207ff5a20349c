#define ProfileGame

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcRole : CBaseCreature, IFollowTarget
{
    /// <summary>PK modes as GetPkState returns them: 3 the guild mode, 4 peace.</summary>
    public enum EPkModel
    {
        EPM_GROUP = 0,
        EPM_EVIL = 1,
        EPM_GANG = 3,
        EPM_PEACE = 4,
    }

    /// <summary>
    /// The pet modes the main city's pet buttons send on the pet command (c2r_pet_command): the
    /// CmdDefine PET_ commands that IcFujiangInfo's buttons send for the same attack, follow and
    /// stop. The role table's attack modes are the global EAttackModel.
    /// </summary>
    public enum EAttackModel
    {
        EAM_ATTACK = CmdDefine.PET_ATTACK,
        EAM_FOLLOW_HOST = CmdDefine.PET_FOLLOW,
        EAM_AVOID_ATTACK = CmdDefine.PET_STOP,
    }

    protected float m_bDeleteTime = float.MaxValue;                                         // 延迟删除时间

    private int m_aiState = -1;                                                             // AI思考状态
    public int[] m_showType = new int[7];                                                   // 各个部位的外形
    public int[] m_showEffect = new int[7];                                                 // 各个部位的外形特效

    public float m_modelScale = 1.0f;
    public float m_modelScaleShow = 1.0f;
    protected float m_origiModelScale = 1.0f;

    protected Transform m_cachedTrans;

    private GameObject gameObject;

    protected IcAnimator m_animator;
    private IcActor m_actor;                                    // 角色对象

    protected IcEquipManager m_equipManager;                    // 角色外形管理器
    protected IcRoleAction m_roleAction;
    public IcRoleEffect m_roleEffect;                            // 光影效果

    public bool m_bEndSee = false;                          //消失后显示的次数
    public bool m_bEndCollect = false;                       //是否播放挂掉后的光效设定
    public bool m_bEndShowCaiji = false;                      //是否在消失时显示采集按钮
    public int m_iJunXianId;

    protected IcRoleFight m_fight;

    public IcRole m_target;     // 手动操作的目标    
    private CBaseSkill m_skill;   //选定的技能
    protected IcRoleFlock m_flock;                              // 群体行动逻辑
    protected IcRoleMove m_move;                                // 寻径
    protected IcRoleCollect m_collect;                          // 采集信息

    public bool m_bFightServant;                                // 是否是战斗状态的宝宝

    protected IcDamageCounter m_hitCounter;
    protected bool m_bDelete;
    #region Hud
    public IcRoleHud m_hud;
    #endregion

    protected bool m_bHided;                                    // 是否隐藏

    protected IcAnimatorStateMachine m_animatorSM;				// AnimatorStateMachine
    public eAnimatorState m_eState;

    protected IcRoleAIStateMachine m_mainAI;                    // 角色的主状态机
    protected IcRole_TargetingSystem m_pTargSys;                // 瞄准系统
    protected IcRegulator m_skillScriptRegulator;

    public delegate void OnLoaded(IcRole role);
    public event OnLoaded OnRoleLoaded;
    public int m_showTypeFilter;

    private IcLoaderAsset m_loader;
    public int m_iNpcSayNum;
    private IcRegulator m_regulator;
    public int m_roleInitType;
    private IcCoroutine m_roleLoadedHandler;
    private float m_initRoleOnLoadedTime;
    private IcRole m_enemy;
    public int m_bShowTiShiType;
    public int m_beatBackCount;
    private LinkedList<IcUIText> m_damageTexts;
    private float m_prevDamageTime;
    private int m_iDownStyle;
    private float m_iDownSpeed = 0.1f;
    public Vector2 m_pTeamServerPos;
    private CharacterController m_characterController;
    private CharacterController m_rideCharacterController;
    protected int m_cureActiveSKill;
    protected CBaseSkill[] activeSkill = new CBaseSkill[3];
    public bool m_bAutoFightGaoJi;
    public IcRole m_followTarget;
    public float m_followDistance;
    private bool m_isNoDeleteRole;
    public bool m_bDeadAni;
    public bool m_bHitStateDead;
    protected long m_StateAttrShow;
    private IcFightData m_fightData;
    private float m_execFightDataTimer;
    protected IcEntityData m_extraData;
    protected IcAudioSource[] m_audioSources;
    private List<IcHpEvent> m_hpEventsToBeDelete = new List<IcHpEvent>();
    private float m_roleHeight = 2.0f;
    private Vector3 m_initPositionLocal = Vector3.zero;
    protected float m_fBRadius = 1.0f;
    protected Bounds m_bounds = new Bounds(Vector3.zero, Vector3.one * 2.0f);
    public float m_endseeForceDeleteTime = float.MaxValue;
    public float m_hitStateDeadForceDeleteTime = float.MaxValue;
    private Queue<IcFightData> m_fightDataInfo = new Queue<IcFightData>();

    public IcRole()
    {
        InitMainAI();
    }

    static public Vector3 s_dropProtect = new Vector3(0.0f, 0.0f, 0.0f);

    #region 颜色
    static public Color color_lanMy = new Color(5 / 255.0f, 159 / 255.0f, 245 / 255.0f);
    static public Color color_lanMyPhy = new Color(0 / 255.0f, 255 / 255.0f, 255 / 255.0f);
    static public Color color_ShenHong = new Color(249 / 255.0f, 24 / 255.0f, 18 / 255.0f);
    static public Color color_MonstHuang = new Color(255 / 255.0f, 252 / 255.0f, 0 / 255.0f);
    static public Color color_MonstCha = new Color(162 / 255.0f, 152 / 255.0f, 99 / 255.0f);
    static public Color color_NPClv = new Color(34 / 255.0f, 232 / 255.0f, 25 / 255.0f);
    static public Color color_playerHe = new Color(228 / 255.0f, 106 / 255.0f, 29 / 255.0f);
    static public Color color_fen = new Color(1.0f, 140 / 255.0f, 200 / 255.0f);
    static public Color color_cheng = new Color(1.0f, 120 / 255.0f, 0 / 255.0f);
    static public Color color_zi = new Color(205 / 255.0f, 75 / 255.0f, 1.0f);
    static public Color color_hong = new Color(1.0f, 0 / 255.0f, 0 / 255.0f);
    static public Color color_ancheng = new Color(0.784313738f, 0.3333333f, 0.07843138f);
    static public Color color_lan = new Color(0, 0.611764729f, 1);
    static public Color color_jin = new Color(1, 0.9411765f, 0.09803922f);

    #endregion

    /// <summary>
    /// 实例
    /// </summary>
    protected GameObject m_gameObject
    {
        get
        {
            return gameObject;
        }
        set
        {
            if (gameObject != value)
            {
                gameObject = value;
                m_cachedTrans = gameObject != null ? gameObject.transform : null;
            }
        }
    }

    /// <summary>
    /// 获取角色对象
    /// </summary>
    /// <see cref="IcActor"/>
    public IcActor GetActor()
    {
        return m_actor;
    }

    /// <summary>
    /// 获取装备管理器
    /// </summary>
    /// <see cref="IcEquipManager"/>
    public IcEquipManager GetEquipManager()
    {
        return m_equipManager;
    }

    public IcRoleAction GetRoleAction()
    {
        return m_roleAction;
    }

    public GameObject GetGameObject()
    {
        return m_gameObject;
    }

    public Transform moveTransform
    {
        get
        {
            IcRide ride = GetRide();
            if (ride != null && ride.loaded)
            {
                return ride.cachedTransform;
            }

            return m_cachedTrans;
        }
    }

    public Transform actorTransform
    {
        get
        {
            return m_cachedTrans;
        }
    }

    /// <summary>
    /// 战斗逻辑
    /// </summary>
    public IcRoleFight GetRoleFight()
    {
        return m_fight;
    }

    public void SetAttackTarget(IcRole role)
    {
        m_target = role;
    }

    public IcRole GetAttackTarget()
    {
        return m_target;
    }

    public IcRole CalcAttackTarget(CBaseSkill skill)
    {
        if (skill == null)
        {
            return null;
        }

        if (m_target != null && !skill.TryUseSkillTarget(this, m_target))
        {
            m_target = null;
        }

        if (m_target == null)
        {
            eEffectObject target = skill.GetEffectObject();
            switch (target)
            {
                case eEffectObject.EFFECT_SELF:
                    m_target = this;
                    break;
                case eEffectObject.EFFECT_TEAM:
                    m_target = this;
                    break;
                case eEffectObject.EFFECT_PET:
                    m_target = null;
                    break;
                case eEffectObject.EFFECT_SCENE:
                    break;
                default:
                    if (skill.IsCure())
                    {
                        m_target = CalcCureTarget();
                    }
                    else
                    {
                        m_target = CalcAttackTarget();
                    }
                    break;
            }
        }

        return m_target;
    }

    public void SetSelectedSkill(CBaseSkill skill)
    {
        m_skill = skill;
    }

    public CBaseSkill GetSelectedSkill()
    {
        return m_skill;
    }

    /// <summary>
    /// 选中一个角色
    /// </summary>
    /// <param name="target">被选中</param>
    /// <param name="bAttack">直接攻击</param>
    public virtual void SelectedRole(IcRole target, bool bAttack = false)
    {

    }

    public IcRoleFlock GetRoleFlock()
    {
        return m_flock;
    }

    public IcRoleMove GetRoleMove()
    {
        return m_move;
    }

    /// <summary>
    /// 获取采集信息
    /// </summary>
    public IcRoleCollect GetRoleCollect()
    {
        return m_collect;
    }

    public void InitHitCounter()
    {
        if (m_hitCounter == null)
        {
            m_hitCounter = new IcDamageCounter();
        }
    }

    public void UpdateHitCounter()
    {
        if (m_hitCounter != null)
        {
            m_hitCounter.Update();
        }
    }

    public bool isVisible
    {
        get
        {
            if (!IsExist())
            {
                return false;
            }

            return !m_bHided;
        }
    }

    public void Hide(bool hide)
    {
        if (m_bHided == hide)
        {
            return;
        }

        m_bHided = hide;
        if (m_roleEffect != null)
        {
            m_roleEffect.Show(!hide);
            m_roleEffect.ShowFollowEffect(!hide);
        }

        if (hide && m_flock != null)
        {
            m_flock.ClearChasers();
        }
    }

    public void SetGhost(bool bGhost)
    {
        if (bGhost)
        {
            if (m_roleEffect != null)
            {
                m_roleEffect.SetGhost(true);
            }
        }
        else
        {
            if (m_roleEffect != null)
            {
                m_roleEffect.SetGhost(false);
            }
        }
    }

    public void SetVipEffect(int vipLvl)
    {
        if (m_roleEffect != null)
        {
            if(vipLvl < 1)
            {
                m_roleEffect.ClearVipEffect();
            }
            else
            {
                m_roleEffect.SetVipEffect(vipLvl);
            }
        }
    }

    public void SetRiderEffect(TEquipEffect m_pEquipEffect, bool bShow)
    {
        if (m_roleEffect != null && m_roleInfo.GetPlayerType() == ERoleType.EROLE_PET)
        {
            m_roleEffect.AddRideEffect(m_pEquipEffect, moveTransform, bShow);
        }
    }

    public void SetRiderEffectScale()
    {
        if (m_roleEffect != null && m_roleInfo.GetPlayerType() == ERoleType.EROLE_PET)
        {
            m_roleEffect.SetRideEffectScale(moveTransform);
        }
    }

    public void HideRiderEffect(bool bShow)
    {
        if (m_roleEffect != null && m_roleInfo.GetPlayerType() == ERoleType.EROLE_PET)
        {
            m_roleEffect.ShowRiderEffect(bShow);
        }
    }

    public void SetAlpha(float to, float time)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.SetAlpha(to, time);
        }
    }

    public void SetHighLight(Color color, float time)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.SetHighLight(color, time);
        }
    }

    public void ShowFollowEffect(bool bShow)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ShowFollowEffect(bShow);
        }
    }

    public void RestoreRendererEffect()
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.RestoreRendererEffect();
        }
    }

    public void OnChangeSkinnedEquip(Renderer renderer)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.OnChangeSkinnedEquip(renderer);
        }
    }

    public void AddEasyShadow()
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.AddEasyShadow();
        }
    }

    public void RemoveEasyShadow()
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.RemoveEasyShadow();
        }
    }

    public void ShowSkillAttackAreaEffect(CBaseSkill skill, Vector3 myPosition, Vector3 enemyPosition, Vector3 dir, float duration = 1.0f)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ShowSkillAttackAreaEffect(skill, myPosition, enemyPosition, dir, duration);
        }
    }

    public void RemoveSkillAttackAreaEffect()
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.RemoveSkillAttackAreaEffect();
        }
    }

    public void ShowSkillEffect(CBaseSkill skill, Vector3 position, Quaternion rotation)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ShowSkillEffect(skill, position, rotation);
        }
    }

    public void ShowBeatenEffect(int effectId)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ShowBeatenEffect(effectId);
        }
    }

    public eIndictor indictor
    {
        get
        {
            if (m_hud != null)
            {
                return m_hud.indictor;
            }
            return eIndictor.None;
        }
        set
        {
            if (m_hud != null)
            {
                m_hud.indictor = value;
            }
        }
    }

    public IcAnimatorStateMachine GetAnimatorSM()
    {
        return m_animatorSM;
    }

    public void UpdateAnimator()
    {
        if(m_animatorSM != null)
        {
            m_animatorSM.Update();
        }
    }

    public int GetAIState()
    {
        return m_aiState;
    }

    public void SetAIState(int aiState)
    {
        m_aiState = aiState;
    }

    public IcRole_TargetingSystem GetTargetSys()
    {
        return m_pTargSys;
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    public void CreateRole()
    {
        if (m_loader != null)
        {
            return;
        }

        m_gameObject = new GameObject(GetLogName());
        CGameWorld.GetRoleManager().RegisterCreatedRole(this);

        // 如果配置了初始的坐标和旋转，就用配置的
        Transform trans = m_gameObject.transform;
        trans.position = m_initPosition;
        m_initRotation = Quaternion.Euler(0.0f, m_initRotation.eulerAngles.y, 0.0f);
        trans.rotation = m_initRotation;

        // 添加到场景中
        Transform roleRoot = CGameWorld.GetSceneManager().GetRoleRoot();
        if (roleRoot != null)
        {
            CUtil.AddChild(roleRoot, trans, true, false);
        }

        // 设置标记
        if (IsNpcDoType(8192))
        {
            m_bEndShowCaiji = false;
        }

        m_initRoleOnLoadedTime = Time.time + GetDelayTime();

        // 记录资源路径
        string assetBundlePath;             // AssetBundle的路径
        string assetFilePath;               // AssetBundle中包含的资源路径
        GetRelativeResourcePath(out assetBundlePath, out assetFilePath);
        if (m_roleInitType == 2)
        {
            assetFilePath = assetFilePath + "_UI";
        }

        // 记录资源路径
        m_loader = m_gameObject.AddComponent<IcLoaderAsset>();
        m_loader.loadLowPriority = !m_bFightServant;

        m_loader.SetAssetPath(assetBundlePath, assetFilePath, "prefab");
        m_loader.SetLoadedCallback(EntityLoaded);

        m_loader.m_bTestRole = true;

        // 开始加载
        m_loader.StartLoad();
    }

    public bool IsShowBeginAgain()
    {
        if (m_gameObject == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 销毁角色
    /// </summary>
    /// <param name="bRestoreAppearance"></param>
    /// <param name="bUnregisterCreatedRole"></param>
    public void DestroyRole(bool bRestoreAppearance = false, bool bUnregisterCreatedRole = true)
    {
        if (bUnregisterCreatedRole)
        {
            CGameWorld.GetRoleManager().UnregisterCreatedRole(this);
        }

        if (m_gameObject == null)
        {
            return;
        }

        // 如果还没进入AI，那么只要Free掉，删除GameObject，让角色状态机保持到IcRoleAIState_NotLoaded就可以了
        if (m_aiState == -1)
        {
            Free();

            if (m_roleLoadedHandler != null)
            {
                m_roleLoadedHandler.Stop();
                m_roleLoadedHandler = null;
            }

            if (m_loader != null)
            {
                m_loader.UnloadAssetBundle(true);
                m_loader = null;
            }

            CUtil.Destroy(m_gameObject);
            m_gameObject = null;

            return;
        }

        m_initPosition = GetPosition();
        m_initRotation = GetRotation();
        if (moveTransform != null)
        {
            m_initPositionLocal = moveTransform.localPosition;
        }

        m_mainAI.ClearState();

        IcStateContext context = null;
        if (bRestoreAppearance)
        {
            context = CGameWorld.GetPool().NewStateContext();
            if (context != null)
            {
                context.m_data = false;
            }
        }
        m_mainAI.ChangeState(IcRoleAIState_NotLoaded.Instance(), context);

        if (m_roleAction != null)
        {
            m_roleAction.StopAllCoroutines();
        }

        if (m_roleEffect != null)
        {
            m_roleEffect.Clear();
            m_roleEffect = null;
        }

        m_animator = null;
        m_actor = null;
        if (m_equipManager != null)
        {
            m_equipManager.Clear();
            m_equipManager = null;
        }

        m_hud = null;

        if (m_fight != null)
        {
            m_fight.Clear();
            m_fight = null;
        }

        if (m_damageTexts != null)
        {
            m_damageTexts.Clear();
        }
        m_prevDamageTime = 0.0f;
        m_beatBackCount = 0;

        m_StateAttrShow = 0;                        // 当前显示状态

        m_modelScaleShow = 1.0f;

        DestoryAudio();
        ClearDynamicBlock();

        if (m_flock != null)
        {
            m_flock.ClearChasers();
        }

        Free();

        if (m_roleLoadedHandler != null)
        {
            m_roleLoadedHandler.Stop();
        }

        if (m_loader != null)
        {
            m_loader.UnloadAssetBundle(true);
            m_loader = null;
        }

        if (IsNpcDoType(8192))
        {
            m_bEndShowCaiji = true;
        }

        CUtil.Destroy(m_gameObject);
        m_gameObject = null;
    }

    private void Free()
    {
        if (m_move != null)
        {
            m_move.Free();
            m_move = null;
        }
    }

    public virtual void ClearDynamicBlock()
    {

    }

    public override void Update()
    {
        if (m_bDelete)
        {
            return;
        }

        if (LoopDelete())
        {
            return;
        }

        base.Update();

        if (m_aiState != -1)
        {
            if (!m_bDelete && m_endseeForceDeleteTime < Time.time)
            {
#if ProfileGame
                IcProfiler.StartProfile("Delete");
#endif
                Delete();
#if ProfileGame
                IcProfiler.EndProfile("Delete");
#endif
                return;
            }

            if (!m_bAlreadyDead && m_hitStateDeadForceDeleteTime < Time.time)
            {
                Dead(true);
            }

            UpdateAnimator();

            if (m_flock != null)
            {
                m_flock.Update();
            }

            ExecFightData();

            UpdateRoleState();
            UpdateEnemy();
            UpdatePosition();
            UpdateRoleEquipAndEffect();
            UpdateRoleTaskIndictor();

            UpdateHud();
            UpdateDistance();
        }

        m_mainAI.Update();
        LoopDownTo();
    }

    protected void UpdateRoleTaskIndictor()
    {
        if (m_regulator == null || !m_regulator.IsReady())
        {
            return;
        }

        if ((m_PlayerType == ERoleType.EROLE_NPC) || IsNpcDoType(1024))
        {
            m_iNpcSayNum++;
            CGameWorld.GetUIManager().GetNpcTaskManage().ShowFlag(this);

            //可以让现在没看到的也发送对话
            if (m_iNpcSayNum > 5)
            {
                m_iNpcSayNum = 0;
                int iMainX = CGameWorld.MainRole().m_serverPositionX;
                int iMainY = CGameWorld.MainRole().m_serverPositionZ;
                int dX = m_serverPositionX - iMainX;
                int dZ = m_serverPositionZ - iMainY;
                if (dX >= -16 && dX <= 16 && dZ >= -16 && dZ <= 16)
                {
                    CGameWorld.GetTaskManager().NowSayTopNpc = this;
                    IcLuaEngine.ExecLuaFile("otherdata/lua/talk/top" + GetTypeId());
                    CGameWorld.GetTaskManager().NowSayTopNpc = null;
                }
            }

        }
    }

    /// <summary>
    /// 状态属性
    /// <see cref="CDefineRole.STAE_ATTR_1"/>
    /// </summary>
    protected void UpdateRoleState()
    {
        if (m_StateAttrShow != m_StateAttr)               //客户端显示的状态和这一帧的最新状态进行比较
        {
            //状态发生改变
            long notStateAttrShow = ~(m_StateAttrShow);
            long advent = m_StateAttr & notStateAttrShow;               //计算出advent掩码
            if (CUtil.IsBitSet(advent, CDefineRole.STAE_ATTR_128) && !ShouldShowGhostEffect())
            {
                //被设置成透明了
                if (GetNoSeetaskId() > 0)
                {
                    if (m_roleEffect != null)
                    {
                        m_roleEffect.SetAlpha(0.0f, 0.0f);
                    }
                }
                else
                {
                    if (CGameWorld.MainRole().CanSeeHideRole(this))
                    {
                        if (m_roleEffect != null)
                        {
                            m_roleEffect.SetAlpha(0.3f, 1.0f);
                        }
                    }
                    else
                    {
                        if (m_roleEffect != null)
                        {
                            m_roleEffect.SetAlpha(0.0f, 1.0f);
                        }
                    }
                }
                if (m_roleEffect != null)
                {
                    m_roleEffect.ShowFollowEffect(false);
                }
                ShowHud(false);
            }
            else if (CUtil.IsBitSet(advent, CDefineRole.STAE_ATTR_4194304))
            {
                //眩晕
                m_mainAI.Stun();
            }

            long dismissal = ~(m_StateAttr);                          //计算出dismissal掩码   
            long relieve = m_StateAttrShow & dismissal;             //计算出relieve掩码
            if (CUtil.IsBitSet(relieve, CDefineRole.STAE_ATTR_128) && !ShouldShowGhostEffect())
            {
                if (m_roleEffect != null)
                {
                    m_roleEffect.RestoreRendererEffect();
                    m_roleEffect.ShowFollowEffect(true);
                }
                ShowHud(true);
            }
            else if (CUtil.IsBitSet(relieve, CDefineRole.STAE_ATTR_524288))
            {
                if (this != CGameWorld.FightRole())
                {
                    StopCollect();
                }
            }
            else if (CUtil.IsBitSet(relieve, CDefineRole.STAE_ATTR_4194304))
            {
                //从眩晕状态恢复
                m_mainAI.RecoveryFromHalt();
            }

            m_StateAttrShow = m_StateAttr;
        }

        if (this.m_modelScale != this.m_modelScaleShow)
        {
            ChangeModelScale(this.m_modelScale * this.m_origiModelScale);
            this.m_modelScaleShow = this.m_modelScale;
        }
    }

    public void ShowHud(bool show)
    {
        if (m_hud != null)
        {
            m_hud.ShowHud(show);
        }
    }

    public void AdjustHudHeight(bool bAdjust)
    {
        if (m_hud != null)
        {
            m_hud.AdjustHudHeight(bAdjust);
        }
    }

    public void ShowShadow(bool bShow)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ShowShadow(bShow);
        }
    }

    public void OnRoleAppear(object appearEnd)
    {
        // 如果是false的话是从eAnimatorState.appear状态退出时的操作，这个时候bAppearEnd一定为false
        if (appearEnd is bool)
        {
            bool bAppearEnd = (bool)appearEnd;

            if (m_roleEffect != null)
            {
                m_roleEffect.ShowFollowEffect(bAppearEnd);
            }
            ShowHud(bAppearEnd);
        }
    }

    public void SetOrigiModelScale(float scale)
    {
        m_origiModelScale = scale;
    }

    // 加载角色结束事件
    private void EntityLoaded(UnityEngine.Object asset)
    {
        if (asset == null)
        {
            return;
        }

        if (m_roleInitType == 1 || m_roleInitType == 2)
        {
            InitRoleSimpleOnLoaded(asset);
        }
        else
        {
            if (m_roleLoadedHandler != null)
            {
                m_roleLoadedHandler.Stop();
            }

            // 经过试验，这个地方会与Stop等待一帧，当帧显示的问题
            m_roleLoadedHandler = new IcCoroutine(RoleLoaded(asset), true);
        }
    }

    private IEnumerator RoleLoaded(UnityEngine.Object asset)
    {
        while (GetMap() == null ||
            GetMap().IsLoaded() == false ||
            GetMap().IsEnterMap() == false ||
            Time.time < m_initRoleOnLoadedTime)
        {
            yield return null;
        }

        InitRoleOnLoaded(asset);
    }

    // 加载角色结束后进行初始化
    private void InitRoleOnLoaded(UnityEngine.Object asset)
    {
        if (asset == null)
        {
            return;
        }

        // 如果删除了这个GameObject，就不用初始化了
        if (m_gameObject == null)
        {
            return;
        }

        // 初始化光影场景角色
        GameObject clone = UnityEngine.Object.Instantiate(asset) as GameObject;
        if (clone == null)
        {
            return;
        }

        CUtil.AddChild(m_gameObject.transform, clone.transform, true, false);
        CUtil.SetLayerRecursively(m_gameObject, CUtil.PlayerLayer_0_31);

        // 设置状态机
        IcEntity e = clone.AddComponent<IcEntity>();
        e.SetRole(this);

        m_regulator = new IcRegulator(1.0f);
        if (GetAccumulationSkillInterval() > 0)
        {
            m_skillScriptRegulator = new IcRegulator(GetAccumulationSkillInterval());
        }

        // 初始化瞄准系统
        m_pTargSys = new IcRole_TargetingSystem(this);

        m_fight = new IcRoleFight(this);

        if (this == CGameWorld.MainRole())
        {
            m_collect = new IcRoleCollectMy(this);
        }
        else
        {
            m_collect = new IcRoleCollect(this);
        }

        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            m_origiModelScale = GetRoleShowData().modelScale;
            m_cachedTrans.localScale = Vector3.one * m_origiModelScale;
        }

        InitActorNode(clone);

        m_roleAction = m_gameObject.AddComponent<IcRoleAction>();
        m_roleAction.owner = this;
        InitCollider();

        if (DoseRoleTypeCanMove())
        {
            // 角色移动类
            m_move = new IcRoleMove(this);
            m_move.Init(m_gameObject);

            // 如果是自动行走，需要每帧自动监测角色行走的逻辑
            if (this == CGameWorld.MainRole())
            {
                m_move.InitNavigationSystem();
            }
        }

        InitHud();

        InitEquipment();

        if (this == CGameWorld.FightRole())
        {
            InitLight();
        }

        CUtil.Destroy(clone.GetComponent<IcAssetBundle>());

        if (OnRoleLoaded != null)
        {
            OnRoleLoaded(this);
            ClearOnRoleLoadedEvent();
        }

        if (GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            int vipLvl = this == CGameWorld.FightRole() ? CGameWorld.MainRole().GetVipLv() : this.GetVipLv();
            if (vipLvl > 0)
            {
                SetVipEffect(vipLvl);
            }
        }

        if (m_roleEffect != null && GetRoleInfo() != null && GetRoleInfo().GetShowEffect() > 0 )
        {
            m_roleEffect.ShowRoleInitEffect(GetRoleInfo().GetShowEffect());
        }

        if (IsAnimatorExist())
        {
            InitAnimator(clone);
            InitAnimatorSM();
        }

        InitRoleOnLoadedByLua();
        Init(GetMap());
        Appear();
    }

    /// <summary>
    /// 单独加载角色的模型然后实例化对象挂到角色的node节点上
    /// </summary>
    /// <param name="asset"></param>
    private void InitRoleSimpleOnLoaded(UnityEngine.Object asset)
    {
        if (asset == null)
        {
            return;
        }

        // 如果删除了这个GameObject，就不用初始化了
        if (m_gameObject == null)
        {
            return;
        }

        // 初始化光影场景角色
        GameObject clone = UnityEngine.Object.Instantiate(asset) as GameObject;
        if (clone == null)
        {
            return;
        }

        CUtil.AddChild(m_gameObject.transform, clone.transform, true, false);

        InitActorNode(clone);

        if (m_actor != null)
        {
            CUtil.Destroy(m_actor.m_collider);
            m_actor.m_collider = null;
        }

        InitEquipment();

        if (IsAnimatorExist())
        {
            InitAnimator(clone);
            InitAnimatorSM();
        }

        if (OnRoleLoaded != null)
        {
            OnRoleLoaded(this);
            ClearOnRoleLoadedEvent();
        }

        Init(null);
    }

    public void Init(CBaseMap map)
    {
        if (map != null)
        {
            m_iMapId = map.m_iId;
            if (m_move != null)
            {
                m_move.InitPathFinder(map.GetGridGraph());
            }

            AdjustPosition();
        }

        m_bHided = false;
        m_mainAI.OnLoaded();

        if (map != null)
        {
            if (this == CGameWorld.FightRole())
            {
                CGameWorld.GetCameraManager().AdjustCamera();
            }
        }
    }

    private void InitRoleOnLoadedByLua()
    {
        if (!IsClientUseOnly())
        {
            return;
        }
        if (m_iHandleId != 0)
        {
            IcRole oldRole = CGameWorld.g_ScriptRole;
            CGameWorld.g_ScriptRole = this;
            IcLuaEngine.ExecLuaFile("otherdata/lua/scene_role/" + GetMapId() + "/" + this.m_iHandleId);
            CGameWorld.g_ScriptRole = oldRole;
        }
    }

    private void ClearOnRoleLoadedEvent()
    {
        OnRoleLoaded = null;
    }

    protected virtual void CheckAfterEntityLoaded()
    {

    }

    protected void Appear()
    {
        AddEasyShadow();

        if (GetBornType() == 2)
        {
            OnRoleAppear(false);

            Vector3 pos = GetPosition();
            Vector3 downPos = pos - new Vector3(0, 2.0f, 0);
            m_roleAction.Translate(downPos, pos, 1.0f, OnRoleAppear, true);
            m_roleAction.StopAnimation(this, UnityEngine.Random.Range(0.0f, 1.0f));

            IcEffectBase effect = CGameWorld.GetEffectManager().AddEffectPosition(2001, pos, 0.0f, GetRotation());
            if (effect != null)
            {
                effect.CreateEffect();
                effect.PlayEffect();
            }
        }
        else if (GetBornType() == 1)
        {
            m_roleEffect.Fade(0.0f, 1.0f, 0.5f, true);
        }
        else if (GetBornType() == 3)
        {
            if (GetClimbSpeed() < float.Epsilon)
            {
                IcLog.LogError(string.Format("climb speed of monster whose typeid = {0} is invalid ({1})", GetTypeId(), GetClimbSpeed()));
            }
            else
            {
                if (IsMonster(true))
                {
                    Hide(true);
                }

                ChangeAnimatorState(eAnimatorState.climb);
                OnRoleAppear(false);
                SetControlledByAI(false);

                Vector3 pos = GetPosition();
                IcEntityData entityData = GetEntityData();
                if (entityData != null)
                {
                    float height = entityData.GetFloat("climbHeight");
                    float laterTime = height / GetClimbSpeed();

                    Vector3 upPos = pos + height * Vector3.up;
                    m_roleAction.Translate(pos, upPos, laterTime, OnClimbEnd, null);
                    m_roleEffect.Fade(0.0f, 1.0f, 0.5f, true);
                }
            }
        }
        else if (GetBornType() == 4)
        {
            ChangeAnimatorState(eAnimatorState.appear);
        }
    }

    private void OnClimbEnd(object param)
    {
        m_roleAction.StartCoroutine(ClimbEndCoroutine());
    }

    private IEnumerator ClimbEndCoroutine()
    {
        if (!HasAnimatorState(eAnimatorState.climbEnd))
        {
            yield break;
        }

        bool changeState = false;
        while (true)
        {
            if (IsInAnimatorState(eAnimatorState.climbEnd))
            {
                yield break;
            }

            if (!changeState)
            {
                ChangeAnimatorState(eAnimatorState.climbEnd);
                changeState = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 获取攻击的对象
    /// </summary>
    /// <returns></returns>
    public IcRole GetEnemy()
    {
        return m_enemy;
    }

    /// <summary>
    /// 更新面向角色
    /// </summary>
    private void UpdateEnemy()
    {
        if (this == CGameWorld.FightRole())
        {
            return;
        }

        if (m_enemyId != m_enemyIdNew)
        {
            this.m_enemyId = m_enemyIdNew;
            this.m_enemy = CGameWorld.GetRoleManager().GetRole(this.m_enemyId);

            if (m_collect != null && IsStateAttr(CDefineRole.STAE_ATTR_524288))
            {
                if (m_enemy != null)
                {
                    if (m_enemy.GetPlayerType() == ERoleType.EROLE_MINE)
                    {
                        StartCollect();
                    }
                }
            }
        }
    }

    private void UpdatePosition()
    {
        m_serverPosition = CGameWorld.GetSceneManager().GetPosition(m_serverPositionX, m_serverPositionZ, eMapHeightType.raycast);
        DrawServerPosition(this.m_serverPosition);

        if (this == CGameWorld.FightRole())
        {
            return;
        }

        if (m_move == null)
        {
            return;
        }

        if (m_PlayerType == ERoleType.EROLE_PLAYER)
        {
            if (m_serverDestinationEndX != m_serverDestinationEndXNew ||
                m_serverDestinationEndZ != m_serverDestinationEndZNew)
            {
                Vector3 destination = CGameWorld.GetSceneManager().GetPosition(m_serverDestinationEndXNew, m_serverDestinationEndZNew);
                if (m_move.ShouldSyncServerPosition(destination))
                {
                    if (MoveTo(destination, false, true))
                    {
                        m_serverDestinationEndX = m_serverDestinationEndXNew;
                        m_serverDestinationEndZ = m_serverDestinationEndZNew;
                    }
                    else
                    {
                        m_serverDestinationEndX = -1;
                        m_serverDestinationEndZ = -1;
                    }
                }
                else
                {
                    m_serverDestinationEndX = -1;
                    m_serverDestinationEndZ = -1;
                }
            }
        }
        else
        {
            if (m_serverPositionMoveToX != m_serverPositionX ||
                m_serverPositionMoveToZ != m_serverPositionZ)
            {
                if (m_move.ShouldSyncServerPosition(m_serverPosition))
                {
                    if (MoveTo(m_serverPosition, false, true))
                    {
                        m_serverPositionMoveToX = m_serverPositionX;
                        m_serverPositionMoveToZ = m_serverPositionZ;
                    }
                    else
                    {
                        m_serverPositionMoveToX = -1;
                        m_serverPositionMoveToZ = -1;
                    }
                }
                else
                {
                    m_serverPositionMoveToX = -1;
                    m_serverPositionMoveToZ = -1;
                }
            }
        }
    }

    public void OnDrawGizmos()
    {
    }

    /// <summary>
    /// 判断某外形是否不显示
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public bool IsShowTypeFilter(int v)
    {
        v = 1 << v;
        int res = v & m_showTypeFilter;
        return res == 0 ? false : true;
    }


    /// <summary>
    /// 增加、去除外形不显示状态
    /// </summary>
    /// <param name="v"></param>
    /// <param name="bAdd"></param>
    public void SetShowTypeFilter(int v, bool bAdd)
    {
        v = 1 << v;
        if (bAdd)
        {
            m_showTypeFilter |= v;
        }
        else
        {
            v = ~v;
            m_showTypeFilter &= v;
        }
    }

    /// <summary>
    /// 更新外形和效果
    /// </summary>
    public void UpdateRoleEquipAndEffect()
    {
        if (m_equipManager == null)
        {
            return;
        }

        m_equipManager.Update(m_showType, m_showEffect, m_showTypeFilter);
    }

    /// <summary>
    /// 设置宝宝身上的装备
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="bTry"></param>
    /// <returns></returns>
    public bool GivePetItem(CIsObject obj, bool bTry)
    {
        if (m_pEquipment == null)
        {
            return false;
        }

        if (bTry)
        {
            return m_pEquipment.GivePetItem(obj, true, false, false);
        }

        EEquipPart ipart = obj.QueryItem().m_ePart;
        if (ipart < EEquipPart.EEP_NULL || ipart >= EEquipPart.EEP_COUNT)
        {
            return false;
        }
        if (ipart == EEquipPart.EEP_NULL)
        {
            if (this == CGameWorld.MainRole())
            {
                return SendGivePetItem(0, obj);
            }
            else
            {
                return SendGivePetItem(m_iDataId, obj);
            }
        }

        int iLv = m_pEquipment.GetTiShi(obj);

        if (iLv <= 0)
        {
            m_bShowTiShiType = 0;
            if (iLv == 0)
            {
                m_bShowTiShiType = 1;
            }

            if (ipart == EEquipPart.EEP_Ride)
            {
                m_bShowTiShiType = 0;
            }

            if (this == CGameWorld.MainRole())
            {
                return SendGivePetItem(0, obj);
            }
            else
            {
                return SendGivePetItem(m_iDataId, obj);
            }
        }
        else
        {
            m_bShowTiShiType = 1;
            string strText = string.Empty;
            if (iLv < 2)
            {
                strText = Language.Get("CHANGE_ITEM_" + iLv);
            }
            else if (iLv < 100)
            {
                strText = Language.Get("CHANGE_ITEM_" + 2);
                strText = string.Format(strText, iLv - 1);
            }
            else if (iLv < 102)
            {
                strText = Language.Get("CHANGE_ITEM_" + iLv);
            }
            else if (iLv < 1000)
            {
                strText = Language.Get("CHANGE_ITEM_" + 102);
                strText = string.Format(strText, iLv - 100 - 1);
            }
            else
            {
                if (iLv == 19900525)
                {
                    IcMessageQueue.PushMessage("该装备或者身上持有的装备镶嵌有宝石，无法继承，只能替换");
                    m_bShowTiShiType = 0;
                    if (this == CGameWorld.MainRole())
                    {
                        return SendGivePetItem(0, obj);
                    }
                    else
                    {
                        return SendGivePetItem(m_iDataId, obj);
                    }
                }
                else
                {
                    m_bShowTiShiType = 2;

                    if (this == CGameWorld.MainRole())
                    {
                        return SendGivePetItem(0, obj);
                    }
                    else
                    {
                        return SendGivePetItem(m_iDataId, obj);
                    }
                }
            }
            IcMessageBox.ShowMessage(strText, Language.Get("OK"), Language.Get("Cancel"), SureUse, null, obj);
            return true;
        }
    }

    public void ShowTishi()
    {
        //0不弹提示的,普通
        //1宝宝，提示装备继承成功
        //2宝宝，提示替代了原有装备
        switch (m_bShowTiShiType)
        {
            case 0:
                {
                    break;
                }
            case 1:
                {
                    IcMessageQueue.PushMessage(Language.Get("GET_ITEM_SUCCESS"));
                    break;
                }
            case 2:
                {
                    IcMessageQueue.PushMessage(Language.Get("GET_ITEM_FAIL"));
                    break;
                }
        }
    }

    private void SureUse(object[] arge)
    {
        CIsObject pObj = arge[0] as CIsObject;
        if (this == CGameWorld.MainRole())
        {
            SendGivePetItem(0, pObj);
        }
        else
        {
            SendGivePetItem(m_iDataId, pObj);
        }
    }

    /// <summary>
    /// 取出宝宝身上的物品，只尝试
    /// </summary>
    /// <param name="ipart"></param>
    /// <param name="bTry"></param>
    /// <returns></returns>
    public bool GetPetItem(EEquipPart ipart, bool bTry)
    {
        if (m_pEquipment == null)
        {
            return false;
        }

        if (bTry)
        {
            return !(null == m_pEquipment.GetPetItem(ipart, true));
        }

        if (this == CGameWorld.MainRole())
        {
            return SendGetPetItem(0, ipart);
        }
        else
        {
            return SendGetPetItem(m_iDataId, ipart);
        }
    }

    public bool PetAttachItem(CIsObject pObject)
    {
        if (pObject == null || GetEquipBox() == null)
        {
            return false;
        }
        GetEquipBox().PetAttachItem(pObject);
        return true;
    }

    public bool PetDetachItem(CIsObject pObject)
    {
        if (pObject == null || GetEquipBox() == null)
        {
            return false;
        }
        GetEquipBox().PetDetachItem(pObject);
        return true;
    }


    /// <summary>
    /// 发送继承宝宝协议
    /// </summary>
    /// <param name="iPetId"></param>
    /// <param name="pObj"></param>
    /// <returns></returns>
    private bool SendGivePetItem(int iPetId, CIsObject pObj)
    {
        CNet network = CGameWorld.GetApp().MapNet;
        if (network != null)
        {
            CG_CmdPacket cmd = network.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort(1 * 1000 + 13);
                cmd.WriteByte(CmdDefine.PET_GIVE_ITEM);
                cmd.WriteInt(iPetId);
                cmd.WriteInt((int)pObj.m_oId);

                if (network.Send(cmd))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGiveItem, null);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 发送宝宝取下物品协议
    /// </summary>
    /// <param name="iPetId"></param>
    /// <param name="iPort"></param>
    /// <returns></returns>
    private bool SendGetPetItem(int iPetId,EEquipPart iPort)
    {
        CNet network = CGameWorld.GetApp().MapNet;
        if (network != null)
        {
            CG_CmdPacket cmd = network.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort(1 * 1000 + 13);
                cmd.WriteByte(CmdDefine.PET_GET_ITEM);
                cmd.WriteInt(iPetId);
                cmd.WriteByte((sbyte)(int)iPort);
                if (network.Send(cmd))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetItem, null);
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsCanAdvance()
    {
        int iJunxian = GetAttr(42);

        int ihaveNum = 0;            //身上道具数量

        stQualityLvlInfo qualityLvlInfo = CGameWorld.GetRoleManager().GetQualityLvl(iJunxian);
        if (qualityLvlInfo == null)
        {
            return false;
        }

        bool ret = false;

        ihaveNum = CGameWorld.MainRole().GetBackPack().Count(qualityLvlInfo.m_iItemId);

        if (ihaveNum >= qualityLvlInfo.m_iItemNum)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }

        return ret;
    }


    /// <summary>
    /// 宝宝身上装备都所强化的信息（按照部位）
    /// </summary>
    /// <returns></returns>
    public bool IsCanStrength()
    {
        CIsObject[] inObjArr = GetEquipBox().GetAllItem();
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            CIsObject inObj = inObjArr[i];
            if (inObj != null)
            {
                if (JudgeStrengthCondition(inObj))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 检测是否可以强化
    /// </summary>
    /// <returns></returns>
    private bool JudgeStrengthCondition(CIsObject cObj)
    {
        int curQlvl = cObj.QueryData().GetAttr(1);

        int MaxLvl = CGameWorld.GetStrengthMaxlvl();
        if (curQlvl >= MaxLvl)
        {
            return false;
        }

        int itemid = 0;
        int itempNum = 0;
        int needTongbi = CGameWorld.GetItemManager().GetStrengthNeed(cObj, ref itemid, ref itempNum, 1);
        if (needTongbi > 0 && !CGameWorld.MainRole().TryUseTongBan(needTongbi))
        {
            return false;
        }

        //判断原料物品数量
        if (itemid > 0 && itempNum > 0 && CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(itemid) < itempNum)
        {
            return false;
        }

        return true;
    }


    public override void ReadShow(CG_CmdPacket pPacket)
    {
        // 装备
        int iShowType = 0;
        int iEffectIndex = 0;
        for (int i = 0; i < 7; i++)
        {
            iShowType = pPacket.ReadShort();
            iEffectIndex = pPacket.ReadSByte();
            if (iShowType == 0)
            {
                iShowType = GetDefaultEquipShowType(i);
            }
            SetShowType(i, iShowType, iEffectIndex);
        }
    }

    public int GetDefaultEquipShowType(int idx)
    {
        int iShowType = 0;
        if (idx >= 0 && idx < 7 && m_roleInfo != null && m_roleInfo.GetRoleShowData() != null)
        {
            iShowType = m_roleInfo.GetRoleShowData().showEquipTable[idx];
        }

        return iShowType;
    }

    public bool SetShowType(int iIndex, int iShowType = 0, int iEffectIndex = 0)
    {
        if (iIndex < 0 || iIndex >= 7)
        {
            return false;
        }

        if (m_showType[iIndex] != iShowType)
        {
            m_showType[iIndex] = iShowType;

            if (GetAttr(26) == 1 && iIndex == 0)
            {
                if (iShowType > 0)
                {
                    m_showType[1] = iShowType + 10000;
                }
                else
                {
                    m_showType[1] = iShowType;
                }
            }

        }

        if (iEffectIndex >= 0 && iEffectIndex <= 5)
        {
            if (m_showEffect[iIndex] != iEffectIndex)
            {
                m_showEffect[iIndex] = iEffectIndex;

                if (GetAttr(26) == 1 && iIndex == 0)
                {
                    m_showEffect[1] = iEffectIndex;
                }
            }
        }

        CGameWorld.GetShowManager().SetShowType(this, iIndex, iShowType, iEffectIndex);

        return true;
    }

    public void SetShowTypeDirectly(int iIndex, int iShowType = 0, int iEffectIndex = 0)
    {
        if (m_equipManager != null)
        {
            m_equipManager.ChangeDirectly(iIndex, iShowType, iEffectIndex);
        }
    }

    public void SetColor(Color color, float time)
    {
    }

    public void SetAttackAttr(int attackAttr, float time)
    {
        if (attackAttr < 1 || attackAttr > 4)
        {
            return;
        }

        // 根据元素设置颜色
        Color c = CRoleDefine.GetAttrColor(attackAttr);
        SetColor(c, time);
    }

    /// <summary>
    /// 根据物品设置模型外形
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="bGet"></param>
    public bool SetShowItemType(CIsObject obj,bool bGet = true)
    {
        if (obj == null)
        {
            return false;
        }
        CIsItem pItem = obj.QueryItem();
        if (pItem == null)
        {
            return false;
        }
        int iIndex = pItem.m_iShowIndex;
        if (iIndex < 0 || iIndex >= 7)
        {
            return false;
        }
        int iEffectIndex = 0;
        int iShowType = 0;
        if (!bGet)
        {
            iShowType = pItem.m_iShowType;
            if (pItem.m_eType == EIsType.EIS_Weapon)
            {
                //强化等级
                iEffectIndex = obj.QueryData().GetAttr(1) / 5;
            }
            if (pItem.m_eType == EIsType.EIS_Ride)
            {
                //阶级
                iEffectIndex = 2;
                if (obj.QueryData().GetAttr(1) >= 10)
                {
                    iEffectIndex = 3;
                    if (obj.QueryData().GetAttr(1) >= 15)
                    {
                        iShowType += 10;
                    }
                }
            }
        }

        if (iShowType == 0)
        {
            iShowType = GetDefaultEquipShowType(iIndex);
        }

        return SetShowType(iIndex, iShowType, iEffectIndex);
    }

    /// <summary>
    /// 脱下时，根据iShowType设置模型外形，
    /// </summary>
    /// <param name="index"></param>
    /// <param name="iShowType"></param>
    public void DownShowItemType(int index, int iShowType)
    {
        if (index < 0 || index >= 7)
        {
            return;
        }

        if (iShowType == 0)
        {
            iShowType = GetDefaultEquipShowType(index);
        }

        SetShowType(index, iShowType, 0);
    }


    /// <summary>
    /// 继承属性石，根据id 设置模型外形，
    /// iAttrId背包中的属性石的id
    /// iRoleId -1,是当前宝宝 ,0主角 ,非0,宝宝iRoleId的宝宝
    /// iTmpItemId-1,可继承的物品在背包中， 非0，在穿戴上的物品
    /// </summary>
    private int JoinAttrStone(int iAttrId, int iRoleId, int iTmpItemId)
    {
        CIsContainer pPack = CGameWorld.MainRole().GetBackPack();
        if (pPack == null || iAttrId == iTmpItemId)
        {
            return 0;
        }
        CIsObject attrStone = pPack.QueryItemId(iAttrId);
        //可继承的装备在玩家背包中
        if (attrStone == null)
        {
            return 0;
        }

        CIsData cObjData = attrStone.QueryData();
        CIsItem cItem = attrStone.QueryItem();
        if (cItem == null)
        {
            return 0;
        }

        //继承属性的装备为属性石
        if (cItem.m_eType != EIsType.EIS_Stuff_ATTR)
        {
            return 2;
        }


        CIsObject emptyEquip = null;
        IcRole pRole = null;
        if (iRoleId < 0)
        {
            emptyEquip = pPack.QueryItemId(iTmpItemId);
        }
        else
        {
            if (iRoleId > 0)
            {
                pRole = CGameWorld.MainRole().FindServantByTypeId(iRoleId);
            }
            else
            {
                pRole = CGameWorld.MainRole();
            }

            if (pRole == null)
            {
                return 0;
            }
            emptyEquip = pRole.GetEquipBox().FindPetItemById(iTmpItemId);
        }
        if (!emptyEquip)
        {
            return 0;
        }

        CIsItem emptyEquipData = emptyEquip.QueryItem();
        CIsData emptyEquipinfo = emptyEquip.QueryData();
        if (emptyEquipData == null)
        {
            return 0;
        }
        if (emptyEquipData.m_eType >= EIsType.EIS_Weapon_Fighting)
        {
            return 0;
        }

        //坐骑不再这个条件里面
        if (emptyEquipData.m_eType == EIsType.EIS_Ride)
        {
            return 0;
        }


        int qlvl = emptyEquipinfo.GetAttr(1);           //品阶是环形装备品阶，不再加+1
        if (qlvl < 10)
        {
            return 0;
        }

        int CanUserBao = emptyEquipinfo.GetBaoNum();
        if (CanUserBao >= 3)
        {
            return 0;
        }

        if (qlvl > 15)
        {
            if (qlvl > 18)
            {
                if (CanUserBao >= 3)
                {
                    return 0;
                }
            }
            else
            {
                if (CanUserBao >= 2)
                {
                    return 0;
                }
            }
        }
        else
        {
            if (CanUserBao >= 1)
            {
                return 0;
            }
        }

        bool bRet = emptyEquipinfo.IsAddBlockNew();
        if (!bRet)
        {
            return 6;
        }

        return 1;
    }


    private void InitEquipment()
    {
        if (m_roleShowData != null && m_roleShowData.bHasEquip)
        {
            m_equipManager = new IcEquipManager();
            m_equipManager.SetOwner(this);
            m_equipManager.Initialize(m_actor);
        }

        m_roleEffect = new IcRoleEffect();
        m_roleEffect.SetOwner(this);
        m_roleEffect.Initialize();

        SetGhostShow();
    }

    private bool ShouldShowGhostEffect()
    {
        if (m_roleInfo != null && m_roleInfo.GetShowGhostEffect() )
        {
            return true;
        }

        return false;
    }

    private void SetGhostShow()
    {
        if (ShouldShowGhostEffect())
        {
            SetGhost(true);
        }
    }

    public bool ShouldShowShadow()
    {
        if ((GetRoleShowData() != null && !GetRoleShowData().bShowShadow) || (m_roleInfo != null && m_roleInfo.GetShowGhostEffect()))
        {
            return false;
        }

        return true;
    }

    public Vector3 CalcPositionReachable(Vector3 worldPos)
    {
        Vector3 pos = worldPos;
        if (m_move != null && m_move.m_aiPath != null)
        {
            m_move.m_aiPath.CalcPositionReachable(worldPos, out pos);
        }
        return pos;
    }

    public bool IsPositionReachable(Vector3 worldPos)
    {
        if (m_move != null && m_move.m_aiPath != null)
        {
            return m_move.m_aiPath.IsPositionReachable(worldPos);
        }
        return false;
    }

    public bool IsPositionNonBlock(Vector3 worldPos)
    {
        return true;
    }

    /// <summary>
    /// 初始化角色对象
    /// </summary>
    /// <param name="clone"></param>
    private void InitActorNode(GameObject clone)
    {
        m_actor = null;

        if (clone != null)
        {
            m_actor = clone.GetComponent<IcActor>();
        }

        if (m_actor != null)
        {
            m_actor.Init();

            m_actor.OnRoleEnable += new VoidDelegate(OnRoleEnable);
            m_actor.OnRoleDisable += new VoidDelegate(OnRoleDisable);
        }
    }

    public void OnRoleEnable()
    {

    }

    public void OnRoleDisable()
    {

    }

    public float GetRoleHeight()
    {
        return m_roleHeight + 0.2f;
    }

    protected void InitHud()
    {
        m_hud = new IcRoleHud(this);
        m_hud.InitHud();
    }

    protected void UpdateHud()
    {
        if (m_hud != null && isVisible)
        {
            m_hud.UpdateHud();
        }
    }

    public void UpdateDistance()
    {
        if (IsNpcDoType(8192) && !m_bEndShowCaiji)
        {
            if (CUtil.CheckRoundIn(CGameWorld.MainRole().m_serverPositionX, CGameWorld.MainRole().m_serverPositionZ, m_serverPositionX, m_serverPositionZ, 5))
            {
                if (IcCommonUIManager.Instance.MainCityManage != null)
                {
                    IcCommonUIManager.Instance.MainCityManage.ShowCaijibtn(true, this);
                }
            }
        }
    }

    public void UpdateGuildName()
    {
        if (m_hud != null && isVisible)
        {
            if (m_iGuildId <= 0)
            {
                m_hud.GetGuildName(false);
            }
            else
            {
                m_hud.GetGuildName(true);
            }
        }
    }

    public void UpdateHudDialog(int iDataId, string msg)
    {
        if (m_hud != null && isVisible)
        {
            m_hud.UpdateHudDialog(iDataId, msg);
        }
    }

    public bool IsDailogShow()
    {
        if (m_hud != null && isVisible)
        {
            return m_hud.IsDailogShow();
        }
        return false;
    }

    public void UpdateTitle()
    {
        if (m_hud != null)
        {
            m_hud.UpdateTitle();
        }
    }

    public void SetJunXian(int junxian)
    {
        m_iJunXianId = junxian;
        UpdateTitle();
    }

    public void GetSwordStatus(out long launchCount, out bool finish, List<Vector3> position)
    {
        if (m_equipManager != null)
        {
            m_equipManager.GetSwordStatus(out launchCount, out finish, position);
        }
        else
        {
            launchCount = -1;
            finish = true;

            if (position != null)
            {
                position.Clear();
            }
        }
    }

    public void ResetSwords()
    {
        if (m_equipManager != null)
        {
            m_equipManager.ResetSwords();
        }
    }

    public void IncreaseHitCounter(int num)
    {
        if (m_hitCounter != null)
        {
            m_hitCounter.Increase(num);
        }
    }

    public void ChangeModelScale(float rate)
    {
    }

    public void TurnToAttack(Vector3 dir)
    {
        TurnTo(dir, GetTurningTimeAttack());
    }

    public void TurnTo(Vector3 dir, float turningSpeed)
    {
        if (m_roleAction != null)
        {
            m_roleAction.TurnTo(dir, turningSpeed);
        }
    }

    public void OnVisible(bool visible)
    {
        if (visible)
        {
            AdjustHudHeight(true);
        }
    }

    public void OnBeatenShowHud()
    {
        if (IsStateAttr(CDefineRole.STAE_ATTR_128))
        {
            return;
        }

        if (IsAlive())
        {
            ShowHud(true);
            if (m_hud != null)
            {
                m_hud.ShowHealthBar(true);
                m_hud.ShowTitle(true);
            }
        }
    }

    public void AddHpEvent(eHpEventType eType, int hitState, int num, IcRole caster, CBaseSkill skill, bool bCalc = true, float delayTime = 0.0f, int iCount = 0)
    {
        if (Mathf.Abs(num) > 0)
        {
            if (eType == eHpEventType.fangshang)
            {
                Beaten(hitState, skill, caster, iCount);
            }
            else if (eType == eHpEventType.main)
            {
                if (skill != null)
                {
                    Beaten(hitState, skill, caster, iCount);
                }
            }
        }

        IcHpEvent hpEvent = new IcHpEvent();
        hpEvent.eType = eType;
        hpEvent.hitState = hitState;
        hpEvent.num = num;
        hpEvent.caster = caster;
        hpEvent.bCalc = bCalc;
        hpEvent.showTime = Time.time + delayTime;
        m_hpEvents.Add(hpEvent);
    }

    public void Beaten(int hitState, CBaseSkill skill, IcRole caster, int iCount = 0)
    {
        if (skill == null)
        {
            return;
        }

        if (!IsAlive())
        {
            return;
        }

        int effectType = skill.GetAttr(CDefineSkill.SKL_ATTR_15);

        if (effectType > 0)
        {
            bool isShowBeatenEffect = true;
            if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_TARGET_CENTER && iCount != 0)
            {
                isShowBeatenEffect = false;
            }
            if(IsStateAttr(CDefineRole.STAE_ATTR_128))
            {
                isShowBeatenEffect = false;
            }
            if (isShowBeatenEffect)
            {
                if (skill.IsBufSkill())
                {
                    IcSkillBufServer buf = FindBufByTypeId(skill.m_iTypeId);
                    if (buf != null)
                    {
                        buf.AddBufLoopEffect(effectType);
                    }
                }
                else if (m_roleEffect != null)
                {
                    m_roleEffect.ShowBeatenEffect(effectType);
                }
            }
        }

        if (skill.IsPureCure())
        {
            return;
        }

        if (caster != null)
        {
            if (this == CGameWorld.FightRole())
            {
                if (caster.IsControllSkillImm())
                {

                }
            }
        }

        SetHighLight(Color.white, 0.2f);

        if (skill.GetSkillInfo().m_szSkillHitSound != "0" && !IcSystemConfig.audioSystem.GetMute(eAudioType.Sound))
        {
            PlayAudio(skill.GetSkillInfo().m_szSkillHitSound, eRoleAudio.Beaten);
        }

        if (hitState == CmdDefine.HIT_GEDANG)
        {
            if (HasAnimatorState(eAnimatorState.parry))
            {
                Beaten(eAnimatorState.parry, 0, 0, caster);
            }
            return;
        }

        bool bBeaten = false;
        int fallRate = 0;
        int beatRate = 0;

        CalcBeatenRate(skill, caster, out fallRate, out beatRate);

        if (!bBeaten)
        {
            int rate = UnityEngine.Random.Range(0, 100);
            if (rate < fallRate)
            {
                bBeaten = Beaten(eAnimatorState.fall_s, skill.GetValidAttr(CDefineSkill.SKL_ATTR_31), skill.GetValidAttr(CDefineSkill.SKL_ATTR_30), caster);
            }
        }

        if (!bBeaten)
        {
            int rate = UnityEngine.Random.Range(0, 100);
            if (rate < beatRate)
            {
                bBeaten = Beaten(eAnimatorState.beaten, skill.GetValidAttr(CDefineSkill.SKL_ATTR_34), skill.GetValidAttr(CDefineSkill.SKL_ATTR_33), caster);
            }
        }

        return;
    }

    // 被击
    public bool Beaten()
    {
        if (this == CGameWorld.MainRole())
        {
            return false;
        }

        return m_mainAI.Beaten();
    }

    private bool Beaten(eAnimatorState eState, int backDistance, int backRate, IcRole enemy)
    {
        m_mainAI.m_param.Init();

        m_mainAI.m_param.m_eState = eState;
        if (enemy == null || eState == eAnimatorState.parry)
        {
            m_mainAI.m_param.m_iNum1 = 0;
        }
        else
        {
            m_mainAI.m_param.m_iNum1 = backRate;

            Vector3 myPos = GetPosition();
            Vector3 n = (myPos - enemy.GetPosition()).normalized;
            Vector3 forward = n * (backDistance * 0.01f);

            m_mainAI.m_param.m_fNum2 = backDistance;
            Vector3 pos = myPos + forward;
            pos = CalcPositionReachable(pos);
            m_mainAI.m_param.m_pos1 = pos;
        }

        return m_mainAI.Beaten();
    }

    private bool RecoveryFromHalt()
    {
        return m_mainAI.RecoveryFromHalt();
    }

    private void CalcBeatenRate(CBaseSkill skill, IcRole caster, out int fallRate, out int beatRate)
    {
        fallRate = 0;
        beatRate = 0;
        if (skill == null || caster == null)
        {
            return;
        }

        fallRate = skill.GetValidAttr(CDefineSkill.SKL_ATTR_29);
        beatRate = skill.GetValidAttr(CDefineSkill.SKL_ATTR_32);

        if (m_PlayerType == ERoleType.EROLE_PLAYER || m_PlayerType == ERoleType.EROLE_BOSS)
        {
            fallRate = 0;
            beatRate = 0;
        }
        else
        {
            if (m_move != null)
            {
                Vector3 destination = CGameWorld.GetSceneManager().GetPosition(m_serverDestinationEndXNew, m_serverDestinationEndZNew);
                if (!m_move.ShouldBeatenByPosition(destination))
                {
                    return;
                }
            }

            int maxRate = 50;
            if (m_PlayerType == ERoleType.EROLE_MONSTER_ELITE)
            {
                maxRate = 10;
            }
            if (HasAnimatorState(eAnimatorState.fall_s))
            {
                if (maxRate < fallRate)
                {
                    fallRate = maxRate;
                }
            }
            else
            {
                fallRate = 0;
            }

            if (HasAnimatorState(eAnimatorState.beaten))
            {
                if (maxRate < beatRate)
                {
                    beatRate = maxRate;
                }
            }
            else
            {
                beatRate = 0;
            }
        }
    }

    /// <summary>
    /// 显示伤害数据
    /// </summary>
    public void ShowDamage()
    {
        if (m_hpEvents.Count == 0)
        {
            return;
        }

        bool bControlledByMainRole = true;
        int iServantIndex = -1;
        // 判断是否是主角控制
        if (CGameWorld.MainRole().GetFightServantIndex(this, out iServantIndex))
        {
            bControlledByMainRole = false;
        }
        else
        {
            IcTeam team = CGameWorld.GetTeamManager().GetTeam();
            if (team != null && team.GetAvatarRole(this.m_iDataId) != null)
            {
                bControlledByMainRole = false;
            }
        }

        m_hpEventsToBeDelete.Clear();
        for (int i = 0; i < m_hpEvents.Count; ++i)
        {
            IcHpEvent hpEvent = m_hpEvents[i];
            if (hpEvent == null)
            {
                continue;
            }
            if (hpEvent.showTime >= Time.time)
            {
                continue;
            }

            m_hpEventsToBeDelete.Add(hpEvent);

            int value = hpEvent.num;
            if (value > 0)
            {
                if (hpEvent.eType == eHpEventType.vampire)
                {
                    AddDamageUIText(eDamageType.vampire, value, hpEvent.caster);
                }
                else if (hpEvent.eType == eHpEventType.shao_mp)
                {
                    AddDamageUIText(eDamageType.shao_mp, value, hpEvent.caster);
                }
                else if (hpEvent.hitState == CmdDefine.HIT_GOOD_END_FIGHT)
                {
                    AddDamageUIText(eDamageType.FightAddHp, value, hpEvent.caster);
                }
                else if (hpEvent.hitState == CmdDefine.HIT_SKILL_GOOD_DOUBLE)
                {
                    AddDamageUIText(eDamageType.FightAddHp_d, value, hpEvent.caster);
                }
                else
                {
                    AddDamageUIText(eDamageType.AddHp, value, hpEvent.caster);
                }
            }
            else if (value == 0)
            {
                if (!CmdDefine.IsHitGoodState(hpEvent.hitState))
                {
                    if (hpEvent.hitState == CmdDefine.HIT_XISHOU)
                    {
                        AddDamageUIText(eDamageType.XiShou, value, hpEvent.caster);
                    }
                    else if (hpEvent.hitState == CmdDefine.HIT_IMMUNE)
                    {
                        AddDamageUIText(eDamageType.Immune, value, hpEvent.caster);
                    }
                    else if (hpEvent.hitState == CmdDefine.HIT_IMMUNE_PHYSICS)
                    {
                        AddDamageUIText(eDamageType.Immune_p, value, hpEvent.caster);
                    }
                    else if (hpEvent.hitState == CmdDefine.HIT_IMMUNE_MAGIC)
                    {
                        AddDamageUIText(eDamageType.Immune_m, value, hpEvent.caster);
                    }
                    else
                    {
                        if (!bControlledByMainRole)
                        {
                            AddDamageUIText(eDamageType.Parry, value, hpEvent.caster);  // 宝宝格挡
                        }
                        else
                        {
                            AddDamageUIText(eDamageType.Miss, value, hpEvent.caster);   // 角色方、角色召唤兽格挡(依旧显示MISS)
                        }
                    }
                }
            }
            else
            {
                OnBeatenShowHud();

                if (CmdDefine.IsHitDoubleState(hpEvent.hitState))
                {
                    AddDamageUIText(eDamageType.CriticalStrike, value, hpEvent.caster);
                }
                else if (hpEvent.hitState == CmdDefine.HIT_GEDANG)
                {
                    AddDamageUIText(eDamageType.gedang, value, hpEvent.caster);
                }
                else if(hpEvent.eType == eHpEventType.dixiao)
                {
                    AddDamageUIText(eDamageType.dixiao, value, hpEvent.caster);
                }
                else if (hpEvent.eType == eHpEventType.fangshang)
                {
                    AddDamageUIText(eDamageType.Refelect, value, hpEvent.caster);
                }
                else if (hpEvent.eType == eHpEventType.shao_mp)
                {
                    AddDamageUIText(eDamageType.shao_mp, value, hpEvent.caster);
                }
                else
                {
                    if (!bControlledByMainRole)
                    {
                        AddDamageUIText(eDamageType.Hit, value, hpEvent.caster);    // 宝宝伤
                    }
                    else
                    {
                        AddDamageUIText(eDamageType.Normal, value, hpEvent.caster); // 角色方角色召唤兽一般伤害
                    }
                }
            }

            if (hpEvent.bCalc)
            {
                if (hpEvent.eType == eHpEventType.dixiao)
                {
                    AddMp(value);
                }
                else
                {
                    AddHp(value);
                    if (value < 0)
                    {
                        OnDamage();
                    }
                }
            }

            // 击杀
            if (hpEvent.hitState == CmdDefine.HIT_DEAD)
            {
                bool bOnline_Death = CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap();
                if (bOnline_Death)
                {
                    m_killedBy = hpEvent.caster;
                    Dead(true);

                    m_hpEvents.Clear();
                    m_hpEventsToBeDelete.Clear();

                    return;
                }
            }
        }

        if (m_hpEventsToBeDelete.Count > 0)
        {
            for (int i = m_hpEventsToBeDelete.Count - 1; i >= 0; --i)
            {
                m_hpEvents.Remove(m_hpEventsToBeDelete[i]);
            }
            m_hpEventsToBeDelete.Clear();
        }
    }

    private int GetGuildId()
    {
        return m_iGuildId;
    }

    private int GetHostId()
    {
        return m_iHostId;
    }

    private int GetEnemyGuildId()
    {
        return m_iEnemyGuildId;
    }

    public bool CanAttackBy(IcRole enemy, bool bSamePhyle = false)
    {
        if (GetBeatenModel() == EBeatenModel.EBeatenModel_IMM)
        {
            return false;
        }

        if (!IsAlive())
        {
            return false;
        }

        if (m_bServerDead)
        {
            return false;
        }

        if (!IsExist())
        {
            return false;
        }

        if (IsStateAttr(CDefineRole.STAE_ATTR_3072))
        {
            return false;
        }

        if (!IsVisible(enemy))
        {
            return false;
        }

        if (enemy != null)
        {
            int iPhyle1 = enemy.GetAttr(CDefineRole.ROLE_ATTR_24);
            if (iPhyle1 == 0)
            {
                return false;
            }

            // 假如存在临时职业 那么玩家职业和推荐职业则用临时职业判断
            if (enemy.GetTmpAttr(CDefineRole.ROLE_ATTR_24) != 0)
            {
                iPhyle1 = enemy.GetTmpAttr(CDefineRole.ROLE_ATTR_24);
            }

            int iPhyle2 = GetAttr(CDefineRole.ROLE_ATTR_24);
            if (iPhyle2 == 0)
            {
                return false;
            }

            if (GetTmpAttr(CDefineRole.ROLE_ATTR_24) != 0)
            {
                iPhyle2 = GetTmpAttr(CDefineRole.ROLE_ATTR_24);
            }

            if (enemy.m_PlayerType != ERoleType.EROLE_NPC && CGameWorld.MainRole().m_iMapId != 1539 && iPhyle1 + iPhyle2 == 3)
            {
                if (CGameWorld.GetMap() == null || CGameWorld.GetMap().IsStateAttr(CDefineMapModel.MPTL_ATTR_2097152))
                {
                    return false;
                }
            }
            
            if (iPhyle1 != iPhyle2)
            {
                // 允许对被感知的角色发起攻击
                if (enemy.IsStateAttr(CDefineRole.STAE_ATTR_9437192))
                {
                    return false;
                }

                if (GetGuildId() > 0 &&
                    GetGuildId() == enemy.GetGuildId())
                {
                    return false;
                }

                return true;
            }
            else
            {
                if (GetGuildId() != enemy.GetGuildId())
                {
                    foreach (var it in enemy.GetBuff())
                    {
                        if (it.m_iTypeId == 5086)
                        {
                            return true;
                        }
                    }
                    foreach (var it in GetBuff())
                    {
                        if (it.m_iTypeId == 5086)
                        {
                            return true;
                        }
                    }
                }

                // 允许对被感知的角色发起攻击
                if (enemy.IsStateAttr(CDefineRole.STAE_ATTR_9437192))
                {
                    return true;
                }

                if (GetEnemyGuildId() > 0 &&
                    GetEnemyGuildId() == enemy.GetGuildId())
                {
                    return true;
                }

                if (this.GetGuildId() > 0 &&
                    this.GetGuildId() == enemy.GetEnemyGuildId())
                {
                    return true;
                }

                if (GetHostId() != m_iId &&
                    GetHostId() == enemy.m_iId)
                {
                    return false;
                }
                
                if (CGameWorld.MainRole().m_iMapId == 1539)
                {
                    if (this.m_iGuildId != enemy.m_iGuildId)
                    {
                        return true;
                    }
                    return false;
                }

                if (CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsStateAttr(CDefineMapModel.MPTL_ATTR_64) && CGameWorld.MainRole().m_iMapId != 1538)
                {
                    int nRet = CanPkAttackBy(enemy);
                    if (nRet != 0)
                    {
                        if (nRet == 1)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
        }

        return false;
    }

    public int CanPkAttackBy(IcRole enemy)
    {
        if (enemy == null || enemy == this)         // 自己不能攻击自己 因为自己是自己的敌人
        {
            return 0;
        }

        CBaseCreature pEnemy = enemy;

        if (pEnemy.GetPlayerType() == ERoleType.EROLE_PET)
        {

            return 1;
        }

        // 敌人不是玩家或宝宝
        if (pEnemy == null)
        {
            pEnemy = enemy;
        }

        // 自己不是玩家或宝宝
        CBaseCreature pMe = this;
        if (pMe == null)
        {
            pMe = this;
        }

        if (pMe.GetPlayerType() != ERoleType.EROLE_PLAYER && pMe.GetPlayerType() != ERoleType.EROLE_PET ||
            pEnemy.GetPlayerType() != ERoleType.EROLE_PLAYER)
        {
            return 0;
        }

        // 在允许PK的地图上
        CBaseMap map = CGameWorld.GetMap();
        if (map != null && map.IsStateAttr(CDefineMapModel.MPTL_ATTR_16))
        {
            return 1;
        }

        if (pMe.GetPlayerType() == ERoleType.EROLE_PLAYER &&
            pEnemy.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            if ((pMe.GetAttr(CDefineRole.ROLE_ATTR_22) <= 30))
            {
                return 2;
            }
            if ((pEnemy.GetAttr(CDefineRole.ROLE_ATTR_22) <= 30))
            {
                return 2;
            }
        }

        IcTeam team = CGameWorld.GetTeamManager().GetTeam();
        if (team != null && team.GetAvatarRole(pMe.m_iDataId) != null)
        {
            return 2;
        }

        if (pEnemy.GetPkState() == 0)
        {
            if (pMe.IsStateAttr(CDefineMapModel.MPTL_ATTR_2097152))
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        //家族
        if (pEnemy.GetPkState() == 3)
        {
            if (pMe.m_iGuildId > 0 &&
                pMe.m_iGuildId == pEnemy.m_iGuildId )
            {
                return 2;
            }
        }
        else if (pEnemy.GetPkState() == 4)
        {
            //和平
            if (pMe.IsStateAttr(CDefineMapModel.MPTL_ATTR_2097152))
            {
                return 1;
            }

            if (pMe.GetAttr(50) < 2000 )
            {
                return 2;
            }
        }
        return 1;
    }

    public bool CanCureBy(IcRole friend)
    {
        if (!IsAlive())
        {
            return false;
        }

        if (m_bServerDead)
        {
            return false;
        }

        if (!IsExist())
        {
            return false;
        }

        if (friend != null && GetAttr(CDefineRole.ROLE_ATTR_24) != friend.GetAttr(CDefineRole.ROLE_ATTR_24))
        {
            return false;
        }

        return true;
    }

    public bool CanReviveBy(IcRole friend)
    {
        if (IsAlive())
        {
            return false;
        }

        CBaseMap map = CGameWorld.GetMap();
        if (map == null || (!map.IsClientDungeonMap() && !m_bServerDead ) )
        {
            return false;
        }

        if (!IsExist())
        {
            return false;
        }

        if (friend != null && GetAttr(CDefineRole.ROLE_ATTR_24) != friend.GetAttr(CDefineRole.ROLE_ATTR_24))
        {
            return false;
        }

        return true;
    }

    public bool CanAttack()
    {
        if (!IsAlive())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 设置热键技能
    /// </summary>
    /// <param name="gestureType"></param>
    /// <param name="skillId"></param>
    public void SetGestureSkill(int gestureType, int skillId)
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.SetGestureSkill((eSkillGestureType)gestureType, skillId);
        }
    }

    public CBaseSkill GetGestureSkill(eSkillGestureType gestureType)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.GetGestureSkill(gestureType);
        }
        return null;
    }

    public bool MoveTo(Vector3 worldPos, bool bSendToServer, bool straight, IcRoleMove.OnTargetReachedCallBack cb = null, bool bNavgation = false)
    {
        if (bSendToServer)
        {
            if (this != CGameWorld.FightRole())
            {
                bSendToServer = false;
            }
        }

        if (m_move == null)
        {
            return false;
        }

        m_move.m_moveParam.m_runToWorldPos = worldPos;
        m_move.m_moveParam.m_bRunToSendToServer = bSendToServer;
        m_move.m_moveParam.m_bRunToStraight = straight;
        m_move.m_moveParam.m_moveTargetReachedCB = cb;
        m_move.m_moveParam.m_bNavgation = bNavgation;

        return m_mainAI.Move();
    }

    public bool StopMove()
    {
        if (m_mainAI != null)
        {
            return m_mainAI.StopMove();
        }
        return false;
    }

    /// <summary>
    /// 强制玩家停止移动
    /// </summary>
    public void StopMoveForce()
    {
        CGameWorld.GetGameHandler().m_bFarceStop = true;

        if (m_move != null )
        {
            m_move.StopMove(false);
        }

        GetMainAI().ClearState();
        IcStateContext_Idle sc = CGameWorld.GetPool().NewStateContextIdle();
        GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), sc);
    }

    public bool TargetReached()
    {
        if (m_move != null)
        {
            return m_move.TargetReached();
        }
        return false;
    }

    public void StopNavigation()
    {
        if (m_move != null &&
            m_move.GetNavSys() != null)
        {
            m_move.GetNavSys().Stop();
        }
    }

    public void SetTarNpc(int inpcId, Vector3 pos)
    {
        if (m_move != null &&
            m_move.GetNavSys() != null)
        {
            m_move.GetNavSys().SetTarNpc(inpcId, pos);
        }
    }

    public bool StartNavigation(int mapId, float posX, float posZ, int npcId = 0)
    {
        if (m_move != null &&
            m_move.GetNavSys() != null)
        {
            return m_move.GetNavSys().SetTarget(mapId, posX, posZ, npcId);
        }
        return false;
    }

    public bool StartNavigation(int npcId)
    {
        if (m_move != null && m_move.GetNavSys() != null)
        {
            return m_move.GetNavSys().SetTarget(npcId);
        }
        return false;
    }
        
    public bool ContinueNavigation()
    {
        if (m_move != null &&
            m_move.GetNavSys() != null)
        {
            return m_move.GetNavSys().MoveToNext();
        }
        return false;
    }

    public bool StartCollect(IcRole mine)
    {
        if (m_collect == null)
        {
            return false;
        }

        if (!m_collect.TryStartCollect(mine))
        {
            return false;
        }

        return StartCollect();
    }

    /// <summary>
    /// 开始采集。
    /// </summary>
    /// <returns></returns>
    protected bool StartCollect()
    {
        return m_mainAI.Collect();
    }

    /// <summary>
    /// 结束采集。
    /// </summary>
    public bool StopCollect()
    {
        return m_mainAI.StopCollect();
    }

    public float GetCollectStatus()
    {
        float status = -1.0f;
        if (m_collect != null)
        {
            status = m_collect.GetCollectStatus();
        }
        return status;
    }

    public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback)
    {
        if (m_move == null)
        {
            return false;
        }

        return m_move.SearchNearestRole(roles, callback);
    }

    public Vector3 CalculateMoveDir(Vector3 destination)
    {
        Vector3 dir = destination - GetPosition();

        return dir;
    }

    /// <summary>
    /// 节点挂载点
    /// </summary>
    public GameObject GetNode(eActorNode eNode, bool bSetDefault = true)
    {
        GameObject retNode = null;
        if (m_actor != null)
        {
            retNode = m_actor.GetNode(eNode);
        }

        if (retNode == null && bSetDefault)
        {
            retNode = m_gameObject;
        }

        return retNode;
    }

    public IFollowTarget GetNodeAsFollowTarget(eActorNode eNode, bool bSetDefault, bool bCenterSpecial)
    {
        IFollowTarget target = null;
        if(bCenterSpecial && eNode == eActorNode.center)
        {
            target = this;
        }
        else if(m_actor != null)
        {
            target = m_actor.GetNodeAsFollowTarget(eNode);
        }
        
        if(target == null && bSetDefault)
        {
            target = this;
        }

        return target;
    }

    public Transform GetNodeTransform(eActorNode eNode, bool bSetDefault = true)
    {
        Transform trans = null;
        if (m_actor != null)
        {
            trans = m_actor.GetNodeTrans(eNode);
        }

        if (trans == null && bSetDefault && m_gameObject != null)
        {
            trans = m_gameObject.transform;
        }

        return trans;
    }

    public Vector3 GetNodePosition(eActorNode eNode)
    {
        Transform trans = GetNodeTransform(eNode);
        if (trans != null)
        {
            return trans.position;
        }

        return GetPosition();
    }

    public float GetHeight()
    {
        return m_roleHeight;
    }

    public IcUIText AddDamageUIText(eDamageType type, int damage, IcRole caster = null)
    {
        if (IsStateAttr(CDefineRole.STAE_ATTR_128) && !CGameWorld.MainRole().CanSeeHideRole(this))
        {
            return null;
        }
        if (m_damageTexts == null)
        {
            m_damageTexts = new LinkedList<IcUIText>();
        }

        IcUIText uiText = NewDamageUIText(type, damage, caster);
        if (uiText != null)
        {
            float crT = Time.time;
            float deltaT = crT - m_prevDamageTime;
            for (var p = m_damageTexts.First; p != null; )
            {
                IcUIText text = p.Value;
                var tmp = p.Next;
                if (text != null && text.gameObject.activeSelf)
                {
                    if (deltaT < 0.05f)
                    {
                        Vector3 offset = text.labelOffset;
                        offset.y += 22.0f;
                        offset.x += 5.0f;
                        text.labelOffset = offset;

                    }
                }
                else
                {
                    m_damageTexts.Remove(p);
                }
                p = tmp;
            }

            m_damageTexts.AddLast(uiText);
            m_prevDamageTime = crT;
        }

        return uiText;
    }

    private IcUIText NewDamageUIText(eDamageType type, int damage, IcRole caster)
    {
        if (!IsAlive())
        {
            return null;
        }

        if (damage < 0)
        {
            damage = -damage;
        }

        Transform node = GetNodeTransform(eActorNode.blood);

        Vector3 pos = Vector3.zero;

        if (node != null && node != actorTransform)
        {
            pos = node.position;
        }
        else
        {
            pos = GetPosition() + GetRoleHeight() * Vector3.up;
        }      
        EUITextFont uiTextFont;
        UITextEffect textEffect;

        IcUIText.EDamageType eDamage = IcUIText.EDamageType.ETar;

        if (this == CGameWorld.MainRole())
        {
            eDamage = IcUIText.EDamageType.EMy;
        }
        else if (caster != null)
        {
            if (caster.m_PlayerType == ERoleType.EROLE_SERVANT || caster.m_PlayerType == ERoleType.EROLE_PET)
            {
                eDamage = IcUIText.EDamageType.EYongBin;
            }
        }

        string damageString = IcUIText.GetDamageInfo(type, eDamage, damage, out uiTextFont, out textEffect);
        IcUIText uiText = IcCommonUIManager.Instance.AddUIText(damageString, pos, textEffect, uiTextFont, Coordinate.World, caster);

        return uiText;
    }

    public virtual void OnPreDead()
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ShowFollowEffect(false);
        }

        ShowHud(false);

        ClearBuf();

        if (m_characterController != null)
        {
            m_characterController.enabled = false;
        }

        ShowDeadCutsceneOrSlowMotion();
    }

    private void ShowDeadCutsceneOrSlowMotion()
    {
        if (GetPlayerType() != ERoleType.EROLE_BOSS || !CGameWorld.MainRole().IsAlive())
        {
            return;
        }

        bool bSlow = m_extraData != null && m_extraData.GetInt("slowMotion") > 0;

        if (bSlow)
        {
            //死亡慢动作
            if (GetCommandOnDead() == 0)
            {
                CGameWorld.GetSceneManager().CameraFocus(this, 0.3f, 8.0f, 1.0f, 2.0f, 1f);
            }
            else if (GetCommandOnDead() > 10000)
            {
                IcCmdParser.instance.Excecute(GetCommandOnDead());
            }
        }
    }

    public virtual void OnDead()
    {
        EnableCharacterController(false);

        if (m_PlayerType != ERoleType.EROLE_PLAYER)
        {
            Disappear();
        }
    }

    public bool IsDeadStateOk()
    {
        IcStateContext sc = GetMainAI().GetStateConstext();
        if (sc == null)
        {
            return false;
        }

        IcStateContext_Die sd = GetMainAI().GetDeadStateConstext();
        if (sd == null)
        {
            return false;
        }

        return (Mathf.Abs(Time.time - sd.m_startTime) > 1.0f);
    }

    private void OnDamage()
    {

    }

    virtual public void WanShenDianUndefined(int num)
    {
        CNet network = CGameWorld.GetApp().MapNet;
        if (network != null)
        {
            CG_CmdPacket cmd = network.BeginWrite();
            cmd.WriteShort(1 * 1000 + 19);
            cmd.WriteByte((sbyte)ECmdSub.CMD_LOCK_LOG);

            cmd.WriteByte((byte)num);
            network.Send(cmd);
        }
    }

    /// <summary>
    /// 复活回调
    /// </summary>
    public virtual void OnResurrect(int type)
    {

    }

    /// <summary>
    /// 复活
    /// </summary>
    public virtual void Resurrect()
    {
        m_bAlreadyDead = false;
        m_bDeadAni = false;
        m_bHitStateDead = false;
        m_endseeForceDeleteTime = float.MaxValue;
        m_hitStateDeadForceDeleteTime = float.MaxValue;
        m_bServerDead = false;
        m_bDelete = false;
        m_bDeleteTime = float.MaxValue;
        m_killedBy = null;
        
        m_hpEvents.Clear();

        m_bEndCollect = false;
        IcStateContext_Idle context = CGameWorld.GetPool().NewStateContextIdle();
        GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), context);

        if (m_roleEffect != null)
        {
            m_roleEffect.ShowFollowEffect(true);
        }

        ShowHud(true);
        AdjustHudHeight(true);
        EnableCharacterController(true);

        SetAttr(CDefineRole.ROLE_ATTR_14, GetValidAttr(CDefineRole.ROLE_ATTR_1));

        if (m_roleEffect != null)
        {
            m_roleEffect.ShowRoleResurrectEffect();
        }
    }

    /// <summary>
    /// 更新重新显示后的标题
    /// </summary>
    public void UpdateSeeTitleAgain()
    {
        if (m_hud != null)
        {
            m_hud.UpdateSeeTitleAgain();
        }

        if (m_gameObject != null)
        {
            Transform trans = m_gameObject.transform;
            m_initRotation = Quaternion.Euler(0.0f, m_initRotation.eulerAngles.y, 0.0f);
            trans.rotation = m_initRotation;
        }
    }

    /// <summary>
    /// 再次重新显示
    /// </summary>
    public virtual void ShowBeginSee()
    {
        m_bAlreadyDead = false;
        m_bDeadAni = false;
        m_bHitStateDead = false;
        m_endseeForceDeleteTime = float.MaxValue;
        m_hitStateDeadForceDeleteTime = float.MaxValue;
        m_bServerDead = false;
        m_bDelete = false;
        m_bDeleteTime = float.MaxValue;
        m_bEndSee = false;
        m_killedBy = null;

        m_hpEvents.Clear();

        m_StateAttrShow = 0;      // 取消状态

        m_bEndCollect = false;
        guildName = string.Empty;
        IcStateContext_Idle context = CGameWorld.GetPool().NewStateContextIdle();
        GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), context);

        if (m_roleEffect != null)
        {
            m_roleEffect.RestoreRendererEffect();
            m_roleEffect.ShowFollowEffect(true);
            SetGhostShow();
        }

        ShowHud(true);
        AdjustHudHeight(true);
        EnableCharacterController(true);

        SetAttr(CDefineRole.ROLE_ATTR_14, GetValidAttr(CDefineRole.ROLE_ATTR_1));
    }

    public void AdjustPosition()
    {
        if (null == m_gameObject)
        {
            return;
        }

        if (GetBornType() != 3)
        {
            m_initPosition = CGameWorld.GetSceneManager().WorldToGroundPosition(m_initPosition);
        }
        moveTransform.position = m_initPosition;

        m_initPositionLocal = moveTransform.localPosition;
    }

    public void SetDownTo(int iMaxNum, float iSpeed)
    {
        //瞬间向下
        m_iDownStyle = iMaxNum;
        m_iDownSpeed = iSpeed;
    }

    public void LoopDownTo()
    {
        if (m_iDownStyle < 1)
        {
            return;
        }
        m_iDownStyle--;

        if (moveTransform == null)
        {
            return;
        }

        Vector3 p = moveTransform.position;
        p.y += m_iDownSpeed;
        moveTransform.position = p;
    }

    public void TelePort(Vector3 worldPos)
    {
        if (m_gameObject == null)
        {
            return;
        }

        if(m_move != null)
        {
            m_move.StopMove(false);
        }
        Vector3 pos = CGameWorld.GetSceneManager().WorldToGroundPosition(worldPos);
        moveTransform.position = pos;

        // 附着在玩家或宝宝身上的宝宝跳到装备的位置
        if (m_equipManager != null)
        {
            IcRole ride = m_equipManager.GetFollowRide();
            if (ride != null)
            {
                Vector3 positionToRide = CalcRandomPositionNearby(false);
                ride.TelePort(positionToRide);
            }
        }
    }

    public void ChangeRoleGoName()
    {
    }

    public CBaseMap GetMap()
    {
        return CGameWorld.GetMap();
    }

    public int GetMapId()
    {
        return CGameWorld.GetMapId();
    }

    public Vector3 GetPosition()
    {
        Transform trans = moveTransform;
        if (trans != null)
        {
            return trans.position;
        }
        return m_initPosition;
    }

    public Vector3 GetScaleRate()
    {
        if (m_cachedTrans != null)
        {
            return m_cachedTrans.localScale;
        }

        return Vector3.one;
    }

    public Vector3 GetLossyScale()
    {
        if (m_cachedTrans != null)
        {
            return m_cachedTrans.lossyScale;
        }

        return Vector3.one;
    }

    public void SetPosition(Vector3 pos)
    {
        Transform trans = moveTransform;
        if (trans != null)
        {
            trans.position = pos;
        }
    }

    public void SetTeamPosition(Vector2 pos)
    {
        m_pTeamServerPos = pos;
    }

    public Vector3 GetLocalPosition()
    {
        Transform trans = moveTransform;
        if (trans != null)
        {
            return trans.localPosition;
        }
        return this.m_initPositionLocal;
    }

    public Vector3 GetForward()
    {
        if (moveTransform != null)
        {
            return moveTransform.forward;
        }

        return Vector3.forward;
    }

    public Vector3 GetRight()
    {
        if (moveTransform != null)
        {
            return moveTransform.right;
        }

        return Vector3.right;
    }

    public Quaternion GetRotation()
    {
        if (moveTransform != null)
        {
            return moveTransform.rotation;
        }

        return m_initRotation;
    }

    public void SetRotation(Quaternion q)
    {
        Transform trans = moveTransform;
        if (trans != null)
        {
            q = Quaternion.Euler(0.0f, q.eulerAngles.y, 0.0f);
            trans.rotation = q;
        }
    }

    public float GetOrigiModelScale()
    {
        return m_origiModelScale;
    }

    public Color ShowGuildTitleColor()
    {
        if (CGameWorld.MainRole().m_iMapId == 1539 && CGameWorld.MainRole().m_iGuildId != m_iGuildId)
        {
            return color_ShenHong;
        }

        if (this.GetPlayerType() < ERoleType.EROLE_MONSTER_NORMAL)
        {
            if (this.GetAttr(CDefineRole.ROLE_ATTR_24) == CGameWorld.MainRole().GetAttr(CDefineRole.ROLE_ATTR_24))
            {
                CBaseMap map = CGameWorld.GetMap();
                if (map != null && map.IsStateAttr(CDefineMapModel.MPTL_ATTR_16))
                {
                    if (this != CGameWorld.MainRole() && this.m_iHostId != CGameWorld.MainRole().m_iId)
                    {
                        return color_ShenHong;
                    }
                }
            }
        }

        return color_playerHe;
    }

    public Color ShowtitleColor()
    {
        if (CGameWorld.MainRole().m_iMapId == 1539)
        {
            if (CGameWorld.MainRole().m_iGuildId == m_iGuildId)
            {
                return color_lanMy;
            }
            else
            {
                return Color.red;
            }
        }
        else if (GetPlayerType() < ERoleType.EROLE_MONSTER_NORMAL)
        {
            if (GetAttr(CDefineRole.ROLE_ATTR_24) != CGameWorld.MainRole().GetAttr(CDefineRole.ROLE_ATTR_24))
            {
                return color_ShenHong;
            }

            //运城区分敌我
            CBaseMap map = CGameWorld.GetMap();
            if (map != null && map.IsStateAttr(CDefineMapModel.MPTL_ATTR_16))
            {
                if (this == CGameWorld.MainRole() || this.m_iHostId == CGameWorld.MainRole().m_iId)
                {
                    return color_lanMy;
                }
                else
                {
                    return color_ShenHong;
                }
            }

            if (GetAttr(CDefineRole.ROLE_ATTR_50) >= 6000)
            {
               return color_hong;
            }
            else if (GetAttr(CDefineRole.ROLE_ATTR_50) >= 2000)
            {
                return color_zi;
            }
            else if (GetAttr(CDefineRole.ROLE_ATTR_50) >= 1)
            {
                return color_cheng;
            }
            else if (IsStateAttr(CDefineMapModel.MPTL_ATTR_2097152))
            {
                return Color.yellow;
            }
            else if (this == CGameWorld.MainRole())
            {
                return color_lanMy;
            }
            else if (GetTypeId() < 1100)
            {
                return color_lanMyPhy;
            }
            return color_NPClv;
        }
        else if (GetPlayerType() == ERoleType.EROLE_NPC)
        {
            if (this.GetTypeId() == 2000)
            {
                return color_jin;
            }
            if ( GetAttr(CDefineRole.ROLE_ATTR_24) > 0)
            {
                if (GetAttr(CDefineRole.ROLE_ATTR_24) != CGameWorld.MainRole().GetAttr(CDefineRole.ROLE_ATTR_24))
                {
                    return color_ShenHong;
                }
            }
            return color_NPClv;
        }
        else
        {
            if (GetAttr(CDefineRole.ROLE_ATTR_24) > 0)
            {
                if (GetAttr(CDefineRole.ROLE_ATTR_24) != CGameWorld.MainRole().GetAttr(CDefineRole.ROLE_ATTR_24) && GetAttr(CDefineRole.ROLE_ATTR_24) <= 3)
                {
                    //BOSS和周围玩家等级进行对比
                    if (GetAttr(CDefineRole.ROLE_ATTR_22) >= CGameWorld.MainRole().GetAttr(CDefineRole.ROLE_ATTR_22) + 14)
                    {
                        return color_ShenHong;
                    }
                    else if (GetAttr(CDefineRole.ROLE_ATTR_22) <= CGameWorld.MainRole().GetAttr(CDefineRole.ROLE_ATTR_22) - 14)
                    {
                        return color_MonstCha;
                    }
                    else
                    {
                        return color_MonstHuang;
                    }
                }
            }
            return Color.white;
        }
    }

    public bool IsInsideSightFOVRange(Vector3 pos, float radius = 0.0f)
    {
        float vSight = 0.0f;
        Vector3 tPos = pos - GetPosition();
        tPos.y = 0.0f;
        if (Vector3.Dot(GetForward(), tPos.normalized) >= GetFov())
        {
            vSight = GetAttr(CDefineRole.ROLE_ATTR_19);
        }
        else
        {
            vSight = GetTmpAttr(CDefineRole.ROLE_ATTR_19);
        }
        vSight += radius;

        return tPos.sqrMagnitude < vSight * vSight;
    }

    public float GetBRadius()
    {
        return m_fBRadius;
    }

    public void SetRadius(float radius)
    {
        m_fBRadius = radius;
    }

    public Bounds GetBounds()
    {
        m_bounds.center = GetPosition();
        return m_bounds;
    }

    public void EnableCharacterController(bool enable)
    {
    }

    private void InitCollider()
    {
        if (m_actor == null)
        {
            return;
        }

        CapsuleCollider collider = m_actor.m_collider;
        if (collider != null)
        {
            m_fBRadius = collider.radius * m_origiModelScale;         //录入距离
            m_bounds.size = collider.bounds.size * m_origiModelScale;
            m_roleHeight = collider.height * m_origiModelScale;
        }
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public bool UseSkill(CBaseSkill skill)
    {
        if (skill == null)
        {
            return false;
        }

        int ret = skill.TryUseSkill(this, true);
        if (ret == 0)
        {
            m_skill = skill;
            return GetMainAI().Attack();
        }
        else
        {
            IcCommonUIManager.Instance.ShowUseSkill(ret);
        }

        return false;
    }

    public bool UseSkill(int skillId)
    {
        CBaseSkill skill = null;
        if (m_pSkillpack != null)
        {
            skill = m_pSkillpack.FindSkill(skillId);
        }

        return UseSkill(skill);
    }

    public float GetSkillCostTime(CBaseSkill skill)
    {
        float time = 0.0f;
        if (skill != null)
        {
            eAnimatorState eState = skill.GetActionState();
            if(eState == eAnimatorState.skl6)
            {
                time = skill.GetLastTime();
            }
            else
            {
                time = GetTimeSpan(eState);
            }
        }
        return time;
    }

    protected void InitAnimator(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        Animator animator = go.GetComponent<Animator>();
        if (animator == null)
        {
            return;
        }

        m_animator = new IcAnimator();
        m_animator.InitAnimator(this, animator);
    }


    protected void InitMainAI()
    {
        if (m_mainAI == null)
        {
            m_mainAI = new IcRoleAIStateMachine(this);
        }
        m_mainAI.ChangeState(IcRoleAIState_NotLoaded.Instance(), null);
    }

    public IcRoleAIStateMachine GetMainAI()
    {
        return m_mainAI;
    }

    public virtual IcRoleAINew GetAiNew()
    {
        return null;
    }

    protected void InitAnimatorSM()
    {
        if (m_animatorSM == null)
        {
            m_animatorSM = new IcAnimatorStateMachine(this);
        }
    }

    public void ChangeAnimatorState(eAnimatorState eState, IcStateContext context = null)
    {
        if (m_animatorSM != null)
        {
            m_animatorSM.ChangeState(eState, context);
        }
    }

    public bool IsInAnimatorState(eAnimatorState eState)
    {
        return m_eState == eState;
    }

    public eAnimatorState GetAnimatorState()
    {
        return m_eState;
    }

    public void SetAnimatorState(eAnimatorState state, float transitionTime)
    {
        if (m_animator != null)
        {
            m_animator.SetState(state, transitionTime);
            if (m_equipManager != null)
            {
                m_equipManager.SetAnimatorState(state, transitionTime);
            }
        }
    }

    public void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        if (m_animator != null)
        {
            m_animator.PlayAnimatorState(state, layer, normalizedTime);
            if (m_equipManager != null)
            {
                m_equipManager.PlayAnimatorState(state, layer, normalizedTime);
            }
        }
    }

    public void StopAnimation()
    {
        if (m_animator != null)
        {
            m_animator.StopAnimation();
            if (m_equipManager != null)
            {
                m_equipManager.StopAnimation();
            }
        }
    }

    public void ResumeAnimation()
    {
        if (m_animator != null)
        {
            m_animator.ResumeAnimation();
            if (m_equipManager != null)
            {
                m_equipManager.ResumeAnimation();
            }
        }
    }

    public void SetAnimationSpeed(float speed)
    {
        if (m_animator != null)
        {
            m_animator.SetAnimationSpeed(speed);
            if (m_equipManager != null)
            {
                m_equipManager.SetAnimationSpeed(speed);
            }
        }
    }

    public bool IsAnimationStop()
    {
        if (m_animator != null)
        {
            return m_animator.IsAnimationStop();
        }

        return false;
    }

    public bool HasAnimatorState(eAnimatorState eState)
    {
        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            List<eAnimatorState> states = GetRoleShowData().model.GetStates();
            if (states != null)
            {
                return states.Contains(eState);
            }
        }

        return false;
    }

    public void Dead(bool bAni)
    {
        if (m_bAlreadyDead)
        {
            return;
        }

        m_bAlreadyDead = true;
        GetMainAI().ClearState();
        IcStateContext_Die context = CGameWorld.GetPool().NewStateContextDie();
        if (context != null)
        {
            context.m_bAni = bAni;
        }
        GetMainAI().ChangeState(IcRoleAIState_Die.Instance(), context);
    }

    public bool ShouldShowDeathEffect()
    {
        if (IsPlayerOrServant())
        {
            return false;
        }

        if (GetPlayerType() == ERoleType.EROLE_BOSS || GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE)
        {
            return false;
        }

        if (IsStateAttr(16846880L))
        {
            return true;
        }

        return false;
    }

    public void ShowDeathEffect()
    {
    }

    public void Delete()
    {
        m_bDelete = true;
        m_bDeleteTime = float.MaxValue;

        SetPosition(CRoleDefine.ROLE_HIDE_FROM_SCENE_POSITION);
        CGameWorld.GetSceneManager().GetServerPosition(CRoleDefine.ROLE_HIDE_FROM_SCENE_POSITION, out m_serverPositionX, out m_serverPositionZ);
    }

    private void EnableRole(bool enable)
    {
        if (m_gameObject != null)
        {
            m_gameObject.SetActive(enable);
        }

        ShowHud(enable);
        if (m_roleEffect != null)
        {
            m_roleEffect.ShowFollowEffect(enable);
        }
        ShowHud(enable);
    }

    public void Disappear()
    {
        if (GetDieType() == 1)
        {
            CGameWorld.GetCoroutineManager().StartCoroutine(DyCoroutine(1.0f));
        }
        else
        {
            Delete();
        }
    }

    private System.Collections.IEnumerator DyCoroutine(float fadeTime)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.Fade(1.0f, 0.0f, fadeTime, false);
            yield return new WaitForSeconds(fadeTime);
            Delete();
        }
    }

    public bool IsDelete()
    {
        return m_bDelete;
    }

    public float GetAnimationSpeed(eAnimatorState eState, IcAnimatorStateInfo info)
    {
        float fSpeed = 1.0f;
        if (eState == eAnimatorState.arun)
        {
            fSpeed = CalcRunAnimationSpeed(info);
        }
        else if (IcAnimatorState.IsAtkState(eState) || IcAnimatorState.IsSklState(eState))
        {
            fSpeed = GetAttackSpeed();
        }
        else
        {
            fSpeed = GetDefaultAnimationSpeed();
        }

        return fSpeed;
    }

    private float CalcRunAnimationSpeed(IcAnimatorStateInfo info)
	{
		float fSpeed = 1.0f;
		if (info != null)
		{
            float actualSpeed = GetActualSpeed();
			fSpeed = actualSpeed / (GetOneStepDistance() * 2.0f);
 		}
		
		return fSpeed;
	}

    public float GetMoveTimeSpan(eAnimatorState eState)
    {
        return GetTimeSpan(eState, true);
    }

    public float GetTimeSpan(eAnimatorState eState)
    {
        return GetTimeSpan(eState, false);
    }

    private float GetTimeSpan(eAnimatorState eState, bool bMove)
    {
        float time = 1.0f;
        IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
        if (info != null)
        {
            float animationLength;
            bool bOkOnRide = GetAnimationLengthOnRide(eState, out animationLength);
            
            if (bMove)
            {
                time = info.GetMoveTimeSpan(bOkOnRide, animationLength);
            }
            else
            {
                time = info.GetTimeSpan(bOkOnRide, animationLength);
            }

            time = AdjustTimeSpanByAniSpeed(time, eState, info);
        }
        return time;
    }

    public float GetHitDelayTime(eAnimatorState eState)
    {
        float time = 0.0f;
        if(!IcAnimatorState.IsAtkState(eState) && !IcAnimatorState.IsSklState(eState))
        {
            return time;
        }
        IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
        if(info != null)
        {
            float animationLength;
            bool bOkOnRide = GetAnimationLengthOnRide(eState, out animationLength);
        
            time = info.GetOnHitTime(bOkOnRide, animationLength);
            time = AdjustTimeSpanByAniSpeed(time, eState, info);
        }
        return time;
    }

    private float AdjustTimeSpanByAniSpeed(float time, eAnimatorState eState, IcAnimatorStateInfo info)
    {
        float retTime = time;
        
        float rate = GetAnimationSpeed(eState, info);
        if (!Mathf.Approximately(rate, 0.0f))
        {
            retTime /= rate;
        }
        
        return retTime;
    }

    public float GetTimeSpan(eAnimatorState eState, eAnimatorState eStateTo)
    {
        float time = 0.0f;
        IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
        if (info != null)
        {
            float animationLength;
            bool bOkOnRide = GetAnimationLengthOnRide(eState, out animationLength);
            
            time = info.GetTransitionTimeSpan(eStateTo, bOkOnRide, animationLength);
			if (time != 0.0f && !Mathf.Approximately(m_roleSpeedRate, 0.0f))
			{
				time /= m_roleSpeedRate;
			}
        }
        return time;
    }

    public bool GetAnimationLengthOnRide(eAnimatorState eState, out float animationLength)
    {
        animationLength = 0.0f;
        
        IcRide ride = GetRide();
        if (ride == null)
        {
            return false;
        }

        return ride.GetAnimationLength(eState, out animationLength);
    }

    public float GetTransitionTime(eAnimatorState from, eAnimatorState to)
    {
        if (m_roleInfo != null)
		{
			return m_roleInfo.GetTransitionTime(from, to);
		}
		return 0.0f;
    }

    public float GetOneStepDistance()
    {
        float oneStepDistance = 1.0f;
        IcRide ride = GetRide();
        
        if (ride != null)
        {
            oneStepDistance = ride.GetOneStepDistance();
        }
        else if (m_actor != null)
        {
            oneStepDistance = m_actor.m_arunStepCentimeter / 100.0f;
            oneStepDistance *= GetScaleRate().y;
            if (oneStepDistance < 0.1f)
            {
                oneStepDistance = 0.1f;
            }
        }

        return oneStepDistance;
    }

    public Vector3 CalcRushToPosition(IcRole target)
    {
        Vector3 pos = GetPosition();

        if (target != null)
        {
            Vector3 tagPos = target.GetPosition();
            Vector3 normalizedDir = (GetPosition() - tagPos).normalized;

            float r = target.GetBRadius() + GetBRadius();
            pos = tagPos + normalizedDir * r;

            pos = CalcPositionReachable(pos);
        }

        return pos;
    }

    public Vector3 CalcChaseToPosition(IcRole target)
    {
        if (target != null)
        {
            float r = target.GetBRadius();
            return CalcChaseToPosition(target, r);
        }

        return GetPosition();
    }

    public Vector3 CalcChaseToPosition(IcRole target, float radius)
    {
        Vector3 pos = GetPosition();

        if (target != null)
        {
            Vector3 tagPos = target.GetPosition();
            Vector3 normalizedDir = (GetPosition() - tagPos).normalized;

            pos = tagPos + normalizedDir * radius;

            pos = CalcPositionReachable(pos);
        }

        return pos;
    }

    public Vector3 CalcChaseToPosition(Vector3 target, float radius)
    {
        Vector3 pos = GetPosition();

        Vector3 tagPos = target;
        Vector3 normalizedDir = (GetPosition() - tagPos).normalized;

        pos = tagPos + normalizedDir * radius;

        pos = CalcPositionReachable(pos);

        return pos;
    }

    public Vector3 CalcRushToPosition(float radius)
    {
        Vector3 dir = GetForward();

        Vector3 pos = GetPosition() + dir * radius;

        pos = CalcPositionReachable(pos);

        return pos;
    }

    public Vector3 CalcRushToPosition(float radius, Vector3 forward)
    {
        Vector3 dir = forward;
        dir.Normalize();

        Vector3 pos = GetPosition() + dir * radius;

        pos = CalcPositionReachable(pos);

        return pos;
    }

    public Vector3 CalcTelePortToPosition(float radius)
    {
        Vector3 dir = GetForward();
        if (this == CGameWorld.FightRole())
        {
            Vector3 dir2 = CGameWorld.GetGameHandler().GetJoystickDir();
            if (dir2 != Vector3.zero)
            {
                dir = dir2;
            }
        }

        Vector3 pos = GetPosition() + dir * radius;

        pos = CalcPositionReachable(pos);

        return pos;
    }

    public Vector3 CalcSummonPosition(float radius)
    {
        Vector3 dir = GetRight();

        Vector3 pos = GetPosition() + dir * radius;

        pos = CalcPositionReachable(pos);

        return pos;
    }

    public Vector3 CalcRandomPositionNearby(bool bUseInitPosition)
    {
        Vector2 v = UnityEngine.Random.insideUnitCircle * 2.0f;
        Vector3 relativePos = new Vector3(v.x + 1.5f, 0.0f, v.y + 1.5f);

        Vector3 pos = GetPosition() + relativePos;
        if (bUseInitPosition)
        {
            pos = m_initPosition + relativePos;
        }

        if (GetMap() != null)
        {
            Vector3 newPos;
            bool reachable = GetMap().IsPositionReachable(pos, out newPos);
            if (!reachable)
            {
                pos = newPos;
            }
        }

        return pos;
    }

    public Vector3 CalcAssistPosition(bool bUseInitPosition, bool bClockwise)
    {
        Vector3 dir = GetForward();
        if (bUseInitPosition)
        {
            dir = (m_initRotation * Vector3.forward).normalized;
        }

        float angleUpperBound = 135.0f;
        if (!bClockwise)
        {
            angleUpperBound = -135.0f;
        }
        
        Vector3 newDir = (Quaternion.Euler(0, angleUpperBound, 0) * dir).normalized;
        Vector3 relativePos = newDir * 1.0f;
        Vector3 pos = GetPosition() + relativePos;

        if (bUseInitPosition)
        {
            pos = m_initPosition + relativePos;
        }

        if (GetMap() != null)
        {
            Vector3 newPos;
            bool reachable = GetMap().IsPositionReachable(pos, out newPos);
            if (!reachable)
            {
                pos = newPos;
            }
        }

        return pos;
    }

    public virtual CBaseSkill SelectSkillByAI()
    {
        return RandomUseSkill();
    }

    protected CBaseSkill RandomUseSkill()
    {
        return null;
    }

    public virtual void SortActiveSkill()
    {

    }

    public virtual CBaseSkill SelectActiveSkill()
    {
        return null;
    }

    public virtual CBaseSkill SelectCureSkill()
    {
        return null;
    }

    public bool IsInAttackRange(IcRole target, CBaseSkill pSkill = null)
    {
        if (target == null)
        {
            return false;
        }

        Vector3 tPos = target.GetPosition();
        return IsInAttackRange(tPos, pSkill);
    }

    public bool IsInAttackRange(Vector3 target, CBaseSkill pSkill)
    {
        float attakRamge = GetAttackRange(pSkill);

        return attakRamge * attakRamge > IcMathUtil.SqrMagnitudeXZ(target, GetPosition());
    }

    public bool IsInItemRange(Vector3 target)
    {
        float itemRange = 2.0f;
        if (GetAiNew() != null && GetAiNew().IsAutoFight())
        {
            itemRange = 12.0f;
        }
		return itemRange * itemRange > IcMathUtil.SqrMagnitudeXZ(target, GetPosition());
	}

    public void AutoFenJieItem(CIsObject obj)
    {
        //自动分解
        if (CGameWorld.MainRole().GetAttr(CDefineRole.ROLE_ATTR_22) < 25)
        {
            return;
        }

        if (!CGameWorld.MainRole().m_bAutoFightGaoJi)
        {
            return;
        }

        if (!IcSystemConfig.GiveItemGet((int)ESmartAuto.EGIF_Auto_Jiefen))
        {
            return;
        }

        if (obj == null || obj.QueryItem() == null || obj.QueryData() == null)
        {
            return;
        }
        if (obj.QueryItem().m_eType < EIsType.EIS_Weapon_Fighting)
        {
            int qlvl = obj.QueryData().GetAttr(2) - 1;// 品阶
            if (qlvl > 2)           // 1白 2蓝色
            {
                return;             // 超过蓝色装备不考虑
            }

            // 品阶符合自动分解
            if (IcSystemConfig.GiveItemGet(qlvl + 2))
            {
                CGameWorld.GetItemManager().FenJieItem((int)obj.m_oId);
            }
        }
        return;
    }

    public bool IsAutoGetItem(CIsObject obj)
    {
        //自动拾取
        if (!m_bControlledByAI)
        {
            return true;
        }

        if (!IcSystemConfig.GiveItemGet((int)ESmartAuto.EGIF_Cannot_Up))
        {
            return false;
        }

        return true;
    }

    public IcRole CalcAttackTarget()
    {
        IcRole tar = null;
        if (m_pTargSys != null)
        {
            tar = m_pTargSys.GetAttackTarget();
        }
        return tar;
    }

    public IcRole CalcTarget(int iTypeId, IcRole_TargetingSystem.eNearestEnemyCriterion criterion = IcRole_TargetingSystem.eNearestEnemyCriterion.angle_distance)
    {
        IcRole tar = null;

        if (m_pTargSys != null)
        {
            tar = m_pTargSys.GetTarget(iTypeId, criterion);
        }

        return tar;
    }
    
    public void CalcAttackTargetAsync(IcRole_TargetingSystem.OnTargetFound callback)
    {
        if (m_pTargSys != null)
        {
            m_pTargSys.GetAttackTargetAsync(callback);
        }
        else if (callback != null)
        {
            callback(null);
        }
    }

    public IcRole CalcCureTarget(CBaseSkill pSkill = null)
    {
        IcRole tar = null;

        if (m_pTargSys != null)
        {
            tar = m_pTargSys.GetCureTarget(pSkill);
        }

        return tar;
    }

    public bool IsVisible(IcRole observer)
    {
        if (!IsExist())
        {
            return false;
        }

        if (IsStateAttr(CDefineRole.STAE_ATTR_128))
        {
            return false;
        }
        return true;
    }

    public bool IsStartLoad()
    {
        if (m_gameObject == null || IsDelete())
        {
            return false;
        }

        return true;
    }

    public bool IsExist()
    {
        if (!IsStartLoad())
        {
            return false;
        }

        return !(m_aiState == -1);
    }

    public override void ChangeAppearance(int roleTypeId)
    {
        IcRoleInfo tmpRole = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
        if (tmpRole == null)
        {
            return;
        }

        CopyRoleAppearance(tmpRole);

        // 如果处于未改变的状态，那么难看一下改变的是哪个movement对象
        if (IsStartLoad())
        {
            DestroyRole(false, true);
            CreateRole();
        }
    }

    public void RestoreAppearance(IcRole.OnLoaded onLoaded = null)
    {
        SetStateAttr(CDefineRole.STAE_ATTR_1, false);
        CopyRoleAppearance(m_roleInfo);

        if (this.IsStartLoad())
        {
            this.DestroyRole(true, true);
            if (onLoaded != null)
            {
                this.OnRoleLoaded += onLoaded;
            }
            this.CreateRole();
        }
    }

    public void ChangeRoleType(int roleTypeId)
    {
        IcRoleInfo tmpRole = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
        if (tmpRole == null)
        {
            return;
        }

        CopyChangeRole(tmpRole);
        
        // 如果处于未改变的状态，那么难看一下改变的是哪个movement对象
        if (IsStartLoad())
        {
            DestroyRole(false, true);
            CreateRole();
        }
    }

    public IcRide GetRide()
    {
        if (m_equipManager == null)
        {
            return null;
        }
        return m_equipManager.GetEquipment((int)eAvatarCombine.IPART_HORSE) as IcRide;
    }

    public bool HasRide()
    {
        IcRide ride = GetRide();
        if (ride != null && ride.loaded)
        {
            return true;
        }

        return false;
    }

    public void ChangeStateAttr(int stateAttr)
    {
        m_StateAttr = stateAttr;
    }

    private void InitLight()
    {
        if (this != CGameWorld.FightRole())
        {
            return;
        }

        if (CGameWorld.GetMap() != null)
        {
            if (CGameWorld.GetMap().GetMapType() != eMapType.eMapType_LiGei)
            {
                Light light = CGameWorld.GetResources().FightRoleLight;
                if (light != null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(light.gameObject);
                    if (go != null)
                    {
                        // 灯光必须挂载在中心点节点
                        CUtil.AddChild(GetNode(eActorNode.center).transform, go.transform, true, false);
					}
                    else
                    {
                        IcLog.LogWarning(string.Format("instantiate asset {0} failed.", light.name));
                    }
                }
            }
        }
    }

    private void InitSpecialShader()
    {
    }

    public virtual void SetAutoFight(bool enable)
    {
        SetControlledByAI(enable);
    }

    public void ClearSkillCoolDown()
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.ClearCoolDown();
        }
    }

    public void DrawAssist()
    {


    }

    private void DrawServerPosition(Vector3 position)
    {
        if (!CGameWorld.GetDebugGizmos().m_drawAssist)
        {
            return;
        }

        if (!CGameWorld.IsGameOnline())
        {
            return;
        }

        CGameWorld.GetDebugGizmos().DrawSphere(eDebugGizmosType.serverRolePosition, GetId(), position, 0.2f, Color.red);
    }

    public void DrawDebug()
    {
        if (!IsExist())
        {
            return;
        }



    }

    /// <summary>
    ///  解析服务器 发来的 玩家可以看到的信息
    /// </summary>
    /// <param name="pPacket"></param>
    /// <returns></returns>
    public bool ReadPlayerSeeInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        m_iDataId = pPacket.ReadInt();

        int iRoleJob = pPacket.ReadShort();
        SetAttr(CDefineRole.ROLE_ATTR_22, iRoleJob);

        int ilvl = pPacket.ReadInt();
        SetAttr(CDefineRole.ROLE_ATTR_1, ilvl);

        int iEvil = pPacket.ReadInt();
        SetAttr(CDefineRole.ROLE_ATTR_50, iEvil);

        m_name = pPacket.ReadString();		                                //! 名字
        ReadShow(pPacket);                                      //! 表现信息

        m_iGuildId = 0;
        guildName = string.Empty;
        m_iGuildZhiWei = 0;
        m_iEnemyGuildId = 0;
        int eFlags = pPacket.ReadSByte();
        if (CUtil.IsBitSet(eFlags, 2))    //! 家 族 ０．无家族  １．堂主及以下  ２．轮值家长 ３．家长
        {
            m_iGuildId = pPacket.ReadInt();
            guildName = pPacket.ReadString();
            m_iGuildZhiWei = pPacket.ReadSByte();
        }
        if (CUtil.IsBitSet(eFlags, 8))  //! 敌对家族
        {
            m_iEnemyGuildId = pPacket.ReadInt();
        }
        if (CUtil.IsBitSet(eFlags, 1))   //! 玩家命格
        {
            int iFateID = pPacket.ReadShort();
            iFateID++;
			int iFateLvl = pPacket.ReadSByte();
			iFateLvl++;
		}
        if (CUtil.IsBitSet(eFlags, 64))   //! 玩家军衔ID
        {
            SetJunXian(pPacket.ReadSByte());
            UpdateTitle();
        }
        else if(m_iJunXianId > 0)
        {
            m_iJunXianId = 0;
            UpdateTitle();
        }
        if (CUtil.IsBitSet(eFlags, 4)) //! VIP等级
        {
            m_iVipLvl = pPacket.ReadSByte();
            SetVipEffect(m_iVipLvl);
        }
        else if(m_iVipLvl > 0)
        {
            SetVipEffect(0);
        }
        if (CUtil.IsBitSet(eFlags, 16))    // 头衔
        {
            int iTitle = pPacket.ReadSByte();
            SetAttr(CDefineRole.ROLE_ATTR_43, iTitle);
            UpdateTitle();
        }
        else if (GetAttr(CDefineRole.ROLE_ATTR_43) > 0)
        {
            SetAttr(CDefineRole.ROLE_ATTR_43, 0);
            UpdateTitle();
        }

        return true;
    }


    /// <summary>
    /// 血谁竟开启协议
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    public bool ReadGuildPkOpenInfo(CG_CmdPacket cmd)
    {      
        m_iTypeId = cmd.ReadShort();
        if (m_iTypeId <= 0)
        {
            return false;
        }
        int evil = cmd.ReadSByte();       // 恶人的程度
        int lvl = cmd.ReadSByte();        // 等级
        int c = cmd.ReadShort();
        
        IcRoleInfo tmpRole = CGameWorld.GetRoleManager().FindCreatureTP(m_iTypeId);
        long createId = CGameWorld.GetApp().CreateId();
        if (tmpRole == null)
        {
            return false;
        }
        int iRoleTpId = tmpRole.GetTypeId();

        IcRole role1 = CGameWorld.GetRoleManager().CreateRole(iRoleTpId, createId);
        if (role1 == null)
        {
            return false;
        }

        this.CopyRole(role1);
        this.SetAttr(CDefineRole.ROLE_ATTR_42, lvl);    // 等级
        this.SetAttr(CDefineRole.ROLE_ATTR_43, evil);   // 恶人程度

        this.m_attr[CDefineRole.ROLE_ATTR_22] = c;
        return true;
    }

    public bool CopyRoleAppearance(IcRoleInfo pTmp)
    {
        if (pTmp == null)
        {
            return false;
        }

        // 更改频率不高，直接设置之
        this.m_roleShowData = pTmp.GetRoleShowData();
        
        return true;
    }

    public void SetFollowTarget(IcRole role, float followDistance)
    {
        m_followTarget = role;
        m_followDistance = followDistance;
    }

    public void ClearFollowTarget()
    {
        m_followTarget = null;
        m_followDistance = 0.0f;
    }

    public void Mount()
    {
        if (m_animator != null && m_actor != null)
        {
            if (m_animator.SetAnimatorController(m_actor.m_rideAniController))
            {
                if(m_animatorSM != null)
                {
                    m_animatorSM.ReplayCurrentAnimation();
                }
            }
        }
    }

    public void Dismount()
    {
        if (m_animator != null)
        {
            if (m_animator.RestoreAnimatorController())
            {
                if (m_animatorSM != null)
                {
                    m_animatorSM.ReplayCurrentAnimation();
                }
            }
        }
    }

    public bool IsNoDeleteRole
    {
        get
        {
            return m_isNoDeleteRole;
        }
        set
        {
            m_isNoDeleteRole = value;
        }
    }

    public bool ShouldContinueAttack()
    {
        if (m_fight == null)
        {
            return false;
        }
        return m_fight.ShouldContinueAttack();
    }

    public bool IsInFight()
    {
        if(m_fight == null)
        {
            return false;
        }
        return m_fight.IsInFight();
    }

    public IcFightData GetFightData()
    {
        return m_fightData;
    }

    public void AddFightData(IcFightData fightData)
    {
        if (fightData == null || m_fightDataInfo == null)
        {
            return;
        }

        fightData.m_recvTime = Time.time;
        m_fightDataInfo.Enqueue(fightData);
    }

    public void ExecFightData()
    {
        m_fightData = null;
        if (Time.time < m_execFightDataTimer)
        {
            return;
        }

        if (m_fightDataInfo == null || m_fightDataInfo.Count < 1)
        {
            return;
        }

        m_fightData = m_fightDataInfo.Peek();
        if (m_fightData != null && m_fightData.m_skill != null)
        {
            if (GetMainAI().Attack())
            {
                m_fightDataInfo.Dequeue();
                m_execFightDataTimer = Time.time + GetSkillCostTime(m_fightData.m_skill);
            }
            else if (m_fightData != null && Time.time > m_fightData.m_recvTime + 5.0f)
            {
                m_fightDataInfo.Dequeue();
                m_fightData.ProcessRemainedHit(m_fightData.m_skill, this);
                CGameWorld.GetPool().DeleteFightData(m_fightData);
                m_fightData = null;
            }
        }
        else
        {
            m_fightDataInfo.Dequeue();
        }

        m_fightData = null;
    }

    public void ClearFightData()
    {
        m_fightDataInfo.Clear();
        m_execFightDataTimer = 0.0f;
    }

    public void SetEntityData(IcEntityData data)
    {
        m_extraData = data;
    }

    public IcEntityData GetEntityData()
    {
        return m_extraData;
    }

    public bool IsClientUseOnly()
    {
        if (m_extraData != null)
        {
            return m_extraData.IsClientUseOnly();
        }

        return false;
    }

    #region 消息路由IcTelegram

    public bool HandleMessage(IcTelegram msg)
    {
        return true;
    }
    #endregion

    public void DeleteDelay(float delay)
    {
        if (m_bDelete)
        {
            return;
        }

        if (delay <= 0.0f)
        {
            Delete();
            return;
        }

        m_bDeleteTime = Time.time + delay;
    }

    protected bool LoopDelete()
    {
        if (m_bDelete)
        {
            return true;
        }

        if(m_bDeleteTime < Time.time)
        {
            Delete();
            return true;
        }

        return false;
    }

    public virtual int GetClientCollectScriptId()
    {
        return 0;
    }

    public void PlayAudio(string fileName, eRoleAudio type)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }

        bool bScriptRunning = false;
        if (IcCmdParser.instance != null)
        {
            bScriptRunning = IcCmdParser.instance.running;
        }

        // 剧情中不播放声音
        if (bScriptRunning)
        {
            return;
        }

        if (IcAudioSystem.Instance.GetMute(eAudioType.Sound))
        {
            return;
        }

        IcAudioSource source = GetAudioSource(type);
        if (source == null)
        {
            return;
        }

        string path = "syncLoad/audio/sound/" + fileName;
        source.LoadClip(path);
        source.volume = 1.0f;
        source.loop = false;
        source.Play();
    }

    protected IcAudioSource GetAudioSource(eRoleAudio type)
    {
        if (m_gameObject == null)
        {
            return null;
        }

        if ((int)type < 0 || (int)type >= 3)
        {
            return null;
        }

        if (m_audioSources == null)
        {
            m_audioSources = new IcAudioSource[3];
        }

        IcAudioSource source = m_audioSources[(int)type];
        if (source == null)
        {
            GameObject obj = new GameObject(type.ToString());
            CUtil.AddChild(m_cachedTrans, obj.transform, false, false);
            source = obj.AddComponent<IcAudioSource>();
            source.InitAudioSource(true);

            source.playOnAwake = false;
            source.minDistance = 5.0f;
            source.maxDistance = 50.0f;
            source.m_eAudioType = eAudioType.Sound;

            m_audioSources[(int)type] = source;
        }
        else
        {
            source.Stop();
        }

        return source;
    }

    protected void DestoryAudio()
    {
        if (m_audioSources != null)
        {
            for (int i = 0; i < 3; ++i)
            {
                IcAudioSource source = m_audioSources[i];
                if (source != null)
                {
                    source.Clear();
                    CUtil.Destroy(source);
                }
            }

            m_audioSources = null;
        }
    }
}
