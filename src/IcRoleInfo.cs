/*
 * Holds one role type's configuration, read from a row of a CSV table, and answers queries about
 * it. Load consumes the row's columns in a fixed order through NEXTWORD reads. It stores some
 * values in fields and most numeric stats in the m_attr array, indexed by ERoleAttr.
 * LoadMonLvlInfo overwrites a subset of these from a different, shorter column layout. Stats live
 * in two parallel arrays, base m_attr and temporary m_tmpAttr, which GetValidAttr and GetZhanLi
 * add together. The icon, animator and resource-path queries go through the show data that Load
 * resolves via the role manager, so they return fallbacks until that lookup has succeeded.
 */
using System;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;


/// <summary>
/// Serves as an IcSlotObject through IconSprite, Text and Type: Text is always empty and Type is
/// always eSlotType.Role.
/// </summary>
public class IcRoleInfo : IcSlotObject
{
    public string IconSprite
    {
        get 
        {
            // The icon comes from the main show data's model; "0" is returned when Load has not
            // resolved show data yet or the data has no model.
            if (m_roleShowData != null
                && m_roleShowData.model != null)
            {
                return m_roleShowData.model.icon;
            }

            return "0";
        }
    }

    public string Text
    {
        get
        {
            return string.Empty;
        }
    }

    public eSlotType Type
    {
        get
        {
            return eSlotType.Role;
        }
    }

    /// <summary>
    /// Base attributes, one slot per ERoleAttr value below ERA_COUNT, filled mostly by Load and
    /// LoadMonLvlInfo.
    /// </summary>
    private int[] m_attr = new int[(int)ERoleAttr.ERA_COUNT];
    /// <summary>
    /// Temporary attributes added on top of m_attr by GetValidAttr; Load writes only the
    /// ERA_POWEREFFECT slot here.
    /// </summary>
    private int[] m_tmpAttr = new int[(int)ERoleAttr.ERA_COUNT];

    private int m_iTypeId;
    private string m_name;
    private bool m_bShowName = true;

    private ERoleType m_PlayerType;
    private int m_iNoSeeTaskId;

    private IcRoleShowData m_roleShowData;
    private IcRoleShowData m_modelShowData;

    private int m_ifootStep;
    private int m_idialogAudio;
    /// <summary>
    /// Stays -1 until Load reaches the monlvl column.
    /// </summary>
    private int m_iMonlvlIndex = -1;

    private EAttackModel m_eAttackMode;
    private EBeatenModel m_eBeatenModel;
    private EMoveModel m_eMoveModel;

    public int m_iDemoId;
    private int m_stateEffectId;
    private int m_commandOnDead;
    private int m_effectOnDead;
    /// <summary>
    /// Kept in milliseconds as read from the table; GetDelayTime converts it to seconds.
    /// </summary>
    private int m_delayTime;
    private int m_iShowEffect;

    private float m_climbSpeed;        //攀爬速度
    /// <summary>
    /// Load assigns this only when its column is non-zero, so a zero column keeps the previous
    /// value (0 on a fresh object).
    /// </summary>
    private float m_fShowNameOffset;

    private string m_strDesc = string.Empty;
    private int m_pathId;
    private int m_iHpSliderNum;
    private int m_iNpcDoType;

    private int m_bornType;
    private int m_dieType;

    /// <summary>
    /// Default of 5 seconds, replaced by Load with the table's whole-number value.
    /// </summary>
    private float m_ReliveTime = 5f;
    /// <summary>
    /// Each skill array holds three ids filled in place by Load; the getters return 0 for indices
    /// outside 0..2.
    /// </summary>
    private int[] m_oOrdinarySkill = new int[3];
    private int[] m_oActiveSkill = new int[3];
    private int[] m_oPassiveSkill = new int[3];

    private bool m_bModelHide;

    private bool m_bMagicDamage;

    /// <summary>
    /// Debris needed per star when GetNeedDebrisNumByStar is given an explicit star; four entries,
    /// so stars 4 and 5 fall through to the 999999999 sentinel.
    /// </summary>
    private static int[] g_needStarNum = new int[]{50,150,450,800};
    /// <summary>
    /// Debris needed per star when GetNeedDebrisNumByStar reads the role's own ERA_STAR; five
    /// entries covering stars 0..4.
    /// </summary>
    private static int[] g_zhaoStarNum = new int[] { 10, 30, 90, 270, 630 };
    /// <summary>
    /// Debris returned per current star by GetReturnDebrisNum; star 4 maps to 0, as do stars
    /// outside 0..4.
    /// </summary>
    private static int[] g_returnStarNum = new int[] { 10, 20, 30, 40, 0 };

	private float m_fovCache;

    private bool m_bShowGhostEffect = false;

    private stRoleEffectData m_staticEffectData = null;

	private void SetFov(float val)
	{
		m_fovCache = val;
	}

    public bool GetShowGhostEffect()
    {
        return m_bShowGhostEffect;
    }

    public stRoleEffectData GetStaticEffectData()
    {
        return m_staticEffectData;
    }

    public void SetStaticEffectData(stRoleEffectData val)
    {
        m_staticEffectData = val;
    }

    /// <summary>
    /// No bounds check: an index outside 0..ERA_COUNT-1 throws IndexOutOfRangeException.
    /// </summary>
    public int GetAttr(int idx)
    {
        return m_attr[idx];
    }

    private void SetAttr(int idx, int value)
    {
        m_attr[idx] = value;
    }

    private void AddAttr(int idx, int add)
    {
        m_attr[idx] += add;
    }

    public int GetTmpAttr(int idx)
    {
        return m_tmpAttr[idx];
    }

    private void SetTmpAttr(int idx, int value)
    {
        m_tmpAttr[idx] = value;
    }

    private void AddTmpAttr(int idx, int add)
    {
        m_tmpAttr[idx] += add;
    }

    /// <summary>
    /// Effective value is base plus temporary, e.g. m_attr 30 and m_tmpAttr 5 give 35; GetZhanLi
    /// scores roles from this sum.
    /// </summary>
    public int GetValidAttr(int attr)
    {
        return m_attr[attr] + m_tmpAttr[attr];
    }

    /// <summary>
    /// Returns the array object itself, so writes by the caller change this role's attributes
    /// directly.
    /// </summary>
    public int[] GetAttr()
    {
        return m_attr;
    }

    public int[] GetTmpAttr()
    {
        return m_tmpAttr;
    }

    /// <summary>
    /// Collection roles count as monsters unless collectIncluded is false; the default is true.
    /// </summary>
    public bool IsMonster(bool collectIncluded = true)
    {
        if (collectIncluded && m_PlayerType == ERoleType.EROLE_COLLECTION)
        {
            return true;
        }
        return m_PlayerType == ERoleType.EROLE_BOSS
            || m_PlayerType == ERoleType.EROLE_MONSTER
            || m_PlayerType == ERoleType.EROLE_MONSTER_ELITE
            || m_PlayerType == ERoleType.EROLE_MONSTER_UNDERLING;
    }

    public bool IsTrap()
    {
        return m_PlayerType == ERoleType.EROLE_TRAP;
    }

    //判断当前对象是否是巡逻路上的NPC
    public bool IsPathNpc()
    {
        if (m_PlayerType == ERoleType.EROLE_NPC && m_eAttackMode == EAttackModel.EAM_XUNLUO)
        {
            return true;
        }

        return false;
    }

    public bool IsJianXian()
    {
        return m_iTypeId == 1002 
            || m_iTypeId == 1012;
    }

    public bool IsPlayerOrServant()
    {
        return m_PlayerType == ERoleType.EROLE_PLAYER
            || m_PlayerType == ERoleType.EROLE_SERVANT;
    }

    public bool IsPlayer()
    {
        return m_PlayerType == ERoleType.EROLE_PLAYER;
    }

    public string GetName()
    {
        return m_name;
    }

    public int GetTypeId()
    {
        return m_iTypeId;
    }

    public ERoleType GetPlayerType()
    {
        return m_PlayerType;
    }

    public int GetNoSeetaskId()
    {
        return m_iNoSeeTaskId;
    }

    public IcRoleShowData GetRoleShowData()
    {
        return m_roleShowData;
    }

    public IcRoleShowData GetModelShowData()
    {
        return m_modelShowData;
    }

    public int GetFootStep()
    {
        return m_ifootStep;
    }

    public int GetDialogAudio()
    {
        return m_idialogAudio;
    }

    // 战斗方式
    public EAttackModel GetAttackMode()
    {
        return m_eAttackMode;
    }

    // 被打模式
    public EBeatenModel GetBeatenModel()
    {
        return m_eBeatenModel;
    }

    // 移动模式
    public EMoveModel GetMoveModel()
    {
        return m_eMoveModel;
    }

    public int GetStateEffectId()
    {
        return m_stateEffectId;
    }

    public bool GetModeHide()
    {
        return m_bModelHide;
    }

    public int GetCommandOnDead()
    {
        return m_commandOnDead;
    }

    public int GetEffectOnDead()
    {
        return m_effectOnDead;
    }

    public int GetShowEffect()
    {
        return m_iShowEffect;
    }

    /// <summary>
    /// Integer milliseconds divided in floating point, e.g. a stored 250 returns 0.25.
    /// </summary>
    public float GetDelayTime()
    {
        return m_delayTime/1000f;
    }

    public float GetClimbSpeed()
    {
        return m_climbSpeed;
    }

    public bool GetShowName()
    {
        return m_bShowName;
    }

    public float GetShowNameOffset()
    {
        return m_fShowNameOffset;
    }

    public int GetPathId()
    {
        return m_pathId;
    }

    public int GetAccumulationSkillInterval()
    {
        return 0;
    }

    public int GetMonlvlIndex()
    {
        return m_iMonlvlIndex;
    }

    public string GetDesc()
    {
        return m_strDesc;
    }

    public int getHpSliderNum()
    {
        return m_iHpSliderNum;
    }

    /// <summary>
    /// Bit test: true when any bit of itype is also set in m_iNpcDoType, e.g. a stored 5 with itype
    /// 4 gives true, with itype 2 false; itype 0 is always false.
    /// </summary>
    public bool IsNpcDoType(int itype)
    {
        if ((m_iNpcDoType & itype) != 0)
        {
            return true;
        }
        return false;
    }

    //获得出生方式
    public int GetBornType()
    {
        return m_bornType;
    }

    //获得死亡方式
    public int GetDieType()
    {
        return m_dieType;
    }

    public float GetReliveTime()
    {
        return m_ReliveTime;
    }

    public int GetOrdinarySkill(int idx)
    {
        if (idx < 0 || idx >= 3)
        {
            return 0;
        }

        return m_oOrdinarySkill[idx];
    }

    public int GetActiveSkill(int idx)
    {
        if (idx < 0 || idx >= 3)
        {
            return 0;
        }

        return m_oActiveSkill[idx];
    }

    public int GetPassiveSkill(int idx)
    {
        if (idx < 0 || idx >= 3)
        {
            return 0;
        }

        return m_oPassiveSkill[idx];
    }

    public bool GetMagicDamage()
    {
        return m_bMagicDamage;
    }

	public float GetFov()
	{
		return m_fovCache;
	}

    /// <summary>
    /// Reads one row column by column and returns false on a null file, on the first missing
    /// column, or when a validation fails. Fields already assigned before that point keep their new
    /// values. The role manager's show data must be loaded first, because the resource columns are
    /// resolved against it.
    /// </summary>
    public bool Load(IcCSVFile csv)
    {
        if (csv == null)
        {
            return false;
        }

        int iValue = 0;
        string strValue = string.Empty;

        // name
        if (!csv.TextGetString(out strValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_name = strValue;

        // typeId
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iTypeId = iValue;

        // 战斗方式
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_eAttackMode = (EAttackModel)iValue;

        // 被打模式
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_eBeatenModel = (EBeatenModel)iValue;

        // 移动模式
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_eMoveModel = (EMoveModel)iValue;

        // playerType
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Accepts only player types strictly between 0 and EROLE_ALLPLAYER, e.g. 0 or
        // EROLE_ALLPLAYER itself aborts the load with a warning.
        if (iValue >= (int)ERoleType.EROLE_ALLPLAYER || iValue <= 0)
        {
            IcLog.LogWarning(string.Format("Load Role failed, typeId={0} roleType={1}",
                m_iTypeId, iValue));
            return false;
        }
        m_PlayerType = (ERoleType)iValue;

        // Relies on enum order: every type at or above EROLE_MONSTER is put in the enemy camp, and
        // everything below it in the player's own camp.
        if (m_PlayerType >= ERoleType.EROLE_MONSTER)
        {
            SetAttr((int)ERoleAttr.ERA_CAMP, (int)ECharacterCamp.ECC_Enemy);
        }
        else
        {
            SetAttr((int)ERoleAttr.ERA_CAMP, (int)ECharacterCamp.ECC_Myself);
        }

        // metier
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // The metier column's first value was consumed and discarded above; this second read is
        // the value stored as ERA_METIER.
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // The metier range 1..EMetier_MAXNUM-1 is enforced only for players; other role types
        // store whatever the column holds.
        if (m_PlayerType == ERoleType.EROLE_PLAYER)
        {
            if (iValue >= (int)EMetier.EMetier_MAXNUM
                || iValue <= 0)
            {
                IcLog.LogWarning(string.Format("Load Role failed, typeId={0} metier={1}",
                    m_iTypeId, iValue));
                return false;
            }
        }

        SetAttr((int)ERoleAttr.ERA_METIER, iValue);

        // m_iNpcDoType
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iNpcDoType = iValue;

        // m_iDemoId
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iDemoId = iValue;

        // m_iNoSeeTaskId
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iNoSeeTaskId = iValue;

        // monsterLevel
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_LEVEL, iValue);

        // hp
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // HP must be at least 1; the same value initialises both maximum and current HP.
        if (iValue < 1)
        {
            IcLog.LogWarning(string.Format("Load Role failed, typeId={0} hp={1}", m_iTypeId, iValue));
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_MAX_HP, iValue);
        SetAttr((int)ERoleAttr.ERA_HP, iValue);

        // spirit
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_MAX_MP, iValue);

		// suwei
		if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		SetAttr((int)ERoleAttr.ERA_SUWEI, iValue);

		// zi cai
		if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		SetAttr((int)ERoleAttr.ERA_DAOHENG, iValue);

        // m_bMagicDamage
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Only an exact 1 enables magic damage; any other number, including 2, leaves it false.
        m_bMagicDamage = (iValue == 1) ? true : false;

        // iAttactPhysics
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_Min_Atk, iValue);

        // iAttactMagic
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_Min_Magic_Atk, iValue);

        // iDefencePhysics
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_Min_Def, iValue);

        // iDefenceMagic
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_MAGIC_DEF, iValue);


        // m_iSupperValue
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // The column is doubled before storage, e.g. 15 in the table becomes 30 in
        // ERA_POWEREFFECT.
        iValue *= 2;

        SetAttr((int)ERoleAttr.ERA_POWEREFFECT, iValue);

        // strikeRate
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_CRITICAL, iValue);

        // strikeTime
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_EXTRAHURT, iValue);

        // m_lifeDrain
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_SUCKBLOODGRADE, iValue);

        // m_ivalidmisstypeHit
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        
        // Non-monster roles still consume this column but leave ERA_ATTACK_SPEED at its previous
        // value.
        if (m_PlayerType >= ERoleType.EROLE_MONSTER)
        {
            SetAttr((int)ERoleAttr.ERA_ATTACK_SPEED, iValue);
        }

        // contraban
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_CANSHANGPIN, iValue);

        // goldInc
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_GIVEMONEY, iValue);

        // silverInc
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_GIVEGOLD, iValue);

        // notVisualTime
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_THREATENTIME, iValue);

        // denyMagicTime
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_SEALTIME, iValue);

        // denyPhysicsTime
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_FAINTTIME, iValue);

        // denyMoveTime
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_SLOWTIME, iValue);

        // star
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_STAR, iValue);

        // section or boss
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // The model-hide flag is touched only for roles whose NPC type has the EIMPORTANTNPC_HP
        // bit; for those, only -2 sets it true.
        if (IsNpcDoType((int)E_NpcDoType.EIMPORTANTNPC_HP))
        {
            m_bModelHide = (iValue == -2) ? true : false;
        }

        // pk_state
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        SetAttr((int)ERoleAttr.ERA_CONSOLE, iValue);

        // 复活时间ollet_dead_times
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // The whole-number column becomes a float, e.g. 8 gives 8f.
        m_ReliveTime = iValue;

        // m_iMonSkillInstanceTime
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // ordinarySkillID1
        for (int i = 0; i < 3; i++)
        {
            // Reads straight into the array slots, so a failure on the second id leaves the first
            // already overwritten.
            if (!csv.TextGetInt(out m_oOrdinarySkill[i], IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }

        // activeSkillID1
        for (int i = 0; i < 3; i++)
        {
            if (!csv.TextGetInt(out m_oActiveSkill[i], IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }

        // passiveSkillID1
        for (int i = 0; i < 3; i++)
        {
            if (!csv.TextGetInt(out m_oPassiveSkill[i], IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }

        // m_iBornType
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_bornType = iValue;

        // m_iDieType
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_dieType = iValue;


        // id替换为avatar_gird
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // Monster_Icon
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        for (int i = 0; i < 5; i++)
        {
            if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }

        // Scratch variables for the drop columns; each read overwrites them, and none are copied
        // into fields.
        int dropItemTypeOne = 0;
        int dropItemProp = 0;
        int dropItemTypeTwo = 0;
        int dropItemTypeThree = 0;

        // Three id/probability pairs, six columns in total.
        for (int i = 0; i < 3; i++)
        {
            // dropId i
            if (!csv.TextGetInt(out dropItemTypeOne, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // dropProp
            if (!csv.TextGetInt(out dropItemProp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }

        //item1
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        for (int i = 0; i < 2; i++)
        {
            if (!csv.TextGetInt(out dropItemTypeThree, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csv.TextGetInt(out dropItemTypeTwo, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csv.TextGetInt(out dropItemTypeOne, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csv.TextGetInt(out dropItemProp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }

        // powerplus
        if (!csv.TextGetInt(out dropItemTypeOne, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        if (!csv.TextGetInt(out dropItemProp, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // newStone
        if (!csv.TextGetInt(out dropItemTypeOne, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        if (!csv.TextGetInt(out dropItemProp, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // debris
        if (!csv.TextGetInt(out dropItemTypeOne, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        if (!csv.TextGetInt(out dropItemProp, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // m_iMonSkillInsType
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // m_iMonSkillMovablePercent
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 常识信息
        if (!csv.TextGetString(out strValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // m_TriggerID
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The trigger column is what GetPathId later returns.
        m_pathId = iValue;

        // m_vipPostion
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_VIP_LEVEL, iValue);

        // shezhi
        if (!csv.TextGetString(out strValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_strDesc = strValue;

        // hpbar
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iHpSliderNum = iValue;

        // monlvl
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iMonlvlIndex = iValue;

        // drop
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // court or not
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // king or not
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // weapon type
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 武器Type
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            // Stored as the temporary ERA_POWEREFFECT, so GetValidAttr(ERA_POWEREFFECT) yields
            // twice the base column plus this value.
            return false;
        }
        SetTmpAttr((int)ERoleAttr.ERA_POWEREFFECT, iValue);

        // resource id
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Main show data drives the icon, animator queries and resource path; an id the role
        // manager does not know fails the load with a warning.
        m_roleShowData = CGameWorld.GetRoleManager().GetRoleShow(iValue);
        if (m_roleShowData == null)
        {
            IcLog.LogWarning(string.Format("role {0} : roleShow {1} not found.", m_iTypeId, iValue));
            return false;
        }

        // model resource
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The model show data is resolved and checked the same way, but kept separately and
        // returned by GetModelShowData.
        m_modelShowData = CGameWorld.GetRoleManager().GetRoleShow(iValue);
        if (m_modelShowData == null)
        {
            IcLog.LogWarning(string.Format("role {0} : model role show {1} not found.", m_iTypeId, iValue));
            return false;
        }

        // sound step
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_ifootStep = iValue;

        // music effext
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_idialogAudio = iValue;

        // 持续效果序号
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_stateEffectId = iValue;

        // 尸体命令 
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_commandOnDead = iValue;

        // 尸体特效类型 
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_effectOnDead = iValue;

        // showEffectTypeID
        if (!csv.TextGetInt(out m_iShowEffect, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 表现延迟
        if (!csv.TextGetInt(out m_delayTime, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 梯子 攀爬速度
        if (!csv.TextGetFloat(out m_climbSpeed, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 是否显示名字
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        m_bShowName = (iValue == 1) ? true : false;

        // 名字偏移
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // Hundredths to units, e.g. 150 gives an offset of 1.5.
        if (iValue != 0)
        {
            m_fShowNameOffset = (iValue / 100.0f);
        }

        // 现代化工厂被打到是否鬼魂特效
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        m_bShowGhostEffect = (iValue == 1) ? true : false;

        // Reached only after every column of the row has been read.
        return true;
    }

    /// <summary>
    /// 加载配置表之外的数据
    /// </summary>
    /// <param name="csv"></param>
    /// <returns></returns>
    public bool LoadMonLvlInfo(IcCSVFile csv)
    {
        if (csv == null)
        {
            return false;
        }

        int iValue = 0;
        string strValue = string.Empty;

        // name
        if (!csv.TextGetString(out strValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_name = strValue;

        // typeId
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iTypeId = iValue;
        // In this layout the type id column doubles as the level, e.g. a row with id 35 sets
        // ERA_LEVEL to 35.
        SetAttr((int)ERoleAttr.ERA_LEVEL, m_iTypeId);

        // hp
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        if (iValue < 1)
        {
            IcLog.LogWarning(string.Format("Load Role failed, typeId={0} hp={1}", m_iTypeId, iValue));
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_MAX_HP, iValue);
        SetAttr((int)ERoleAttr.ERA_HP, iValue);

        // spirit
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_MAX_MP, iValue);

        // suwei
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_SUWEI, iValue);

        // zi cai
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_DAOHENG, iValue);

        // iAttactPhysics
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_Min_Atk, iValue);

        // iAttactMagic
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_Min_Magic_Atk, iValue);

        // iDefencePhysics
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_Min_Def, iValue);

        // iDefenceMagic
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        SetAttr((int)ERoleAttr.ERA_MAGIC_DEF, iValue);

        // m_iSupperValue
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // ijixu
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Gated on m_PlayerType, which this method does not read from the row, so the outcome
        // depends on what Load stored earlier.
        if (m_PlayerType >= ERoleType.EROLE_MONSTER)
        {
            SetAttr((int)ERoleAttr.ERA_ATTACK_SPEED, iValue);
        }

        // goldInc
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // silverInc
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // exp
        if (!csv.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        return true;
    }

    private void CheckSkillActionState()
    {
    }

    //检查技能的动作集中是否只有一个被激发点（buffSkill,召唤类技能的主技能）
    private void CheckSkillActionState(int skillId)
    {
        CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillId);
        CheckSkillActionState(skill);
    }

    /// <summary>
    /// Compares the skill's action state with the model's animator data. A buff or summon skill
    /// whose state has a hit count above 1 logs an error, and a state the model lacks logs a
    /// warning. Neither case changes any state.
    /// </summary>
    private void CheckSkillActionState(CBaseSkill skill)
    {
        if (skill == null)
        {
            return;
        }

        eAnimatorState actionState = skill.GetActionState();
        IcAnimatorStateInfo info = GetAnimatorStateInfo(actionState);
        if (info != null)
        {
            if (skill.IsBufSkill() && info.hitCount > 1)
            {
                IcLog.LogError(string.Format("role {0}'s skill {1} actionState={2} error (buf skill, hitCount={3}).",
                    GetLogName(), skill.GetLogName(), actionState, info.hitCount));
            }
            else if (skill.m_eClassType == eClassType.CS_SUMMON && info.hitCount > 1)
            {
                IcLog.LogError(string.Format("role {0}'s skill {1} actionState={2} error (summon skill, hitCount={3}).",
                    GetLogName(), skill.GetLogName(), actionState, info.hitCount));
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("{0} don't has actionState {1}.", GetLogName(), actionState));
        }
    }

    // 获得动作状态配置数据
    public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
    {
        // Returns null when show data or its model is missing, which CheckSkillActionState reports
        // as a missing state.
        if (m_roleShowData != null && m_roleShowData.model != null)
        {
            return m_roleShowData.model.GetAnimatorStateInfo(eState);
        }
        return null;
    }

    public bool IsAnimatorExist()
    {
        if (m_roleShowData != null && m_roleShowData.model != null)
        {
            return m_roleShowData.model.IsAnimatorExist();
        }
        return false;
    }

    public float GetTransitionTime(eAnimatorState from, eAnimatorState to)
    {
        if (m_roleShowData != null && m_roleShowData.model != null)
        {
            return m_roleShowData.model.GetTransitionTime(from, to);
        }
        return 0f;
    }

    public string GetLogName()
    {
        return m_name;
    }

    /// <summary>
    /// Joins the model path and model name without adding a separator, e.g. "a/" and "b" give
    /// "a/b"; the result is empty when show data or its model is missing.
    /// </summary>
    public string GetRelativeResourcePath()
    {
        string resource = string.Empty;
        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            resource = string.Format("{0}{1}", GetRoleShowData().model.path, GetRoleShowData().model.modelName);
        }
        return resource;
    }

    /// <summary>
    /// Wraps the name in the markup prefix and the closing "[-]" tag; BracketsName uses the same
    /// prefix and adds literal square brackets around the name.
    /// </summary>
    public string QualityName
    {
        get
        {
            return string.Format("[00ffff]{0}[-]", m_name);
        }
    }

    public string BracketsName
    {
        get
        {
            return string.Format("[00ffff][{0}][-]", m_name);
        }
    }

    /// <summary>
    /// A negative iStar means use the role's own ERA_STAR; star 6 or above returns the 999999999
    /// sentinel. For an explicit star 2 the result is g_needStarNum[2] = 450. With the default
    /// argument and a stored star of 2 it is g_zhaoStarNum[2] = 90.
    /// </summary>
    public int GetNeedDebrisNumByStar(int iStar = -1)
    {
        int nCurStar = iStar;
        if (iStar < 0)
        {
            nCurStar = GetAttr((int)ERoleAttr.ERA_STAR);
        }
        if (nCurStar >= 6)
        {
            return 999999999;
        }

        // The branch depends on how the star was given, not on its value, so the same star can map
        // to different tables.
        if (iStar >= 0)
        {
            return nCurStar < g_needStarNum.Length ? g_needStarNum[nCurStar] : 999999999;
        }        
        // A negative stored star fails the range check and also yields the sentinel.
        return (nCurStar >= 0 && nCurStar < g_zhaoStarNum.Length) ? g_zhaoStarNum[nCurStar] : 999999999;
    }

    
    //获得返回碎片数
    public int GetReturnDebrisNum()
    {
        int nCurStar = GetAttr((int)ERoleAttr.ERA_STAR);
        if(nCurStar>=0 && nCurStar < g_returnStarNum.Length)
            return g_returnStarNum[nCurStar];

        return 0;
    }

    public void SetMonAttrByLvl(int iLvl)
    {
    }

    /// <summary>
    /// 重新刷新战力
    /// </summary>
    public int GetZhanLi()
    {
        int iZhanli = 0;
		int iValidAttrCur = 0;
        for (int i = 0; i < (int)ERoleAttr.ERA_COUNT; ++i)
        {
			iValidAttrCur = GetValidAttr(i);
			if (iValidAttrCur <= 0)
				continue;

            //战力＝Σ属性值×对应战力分/10
			int zhanli = iValidAttrCur * CRoleManager.g_oZhanLiFen[i] / 10;
            iZhanli += zhanli;
        }

        int iSkillId = 0;
        for (int i = 0; i < 3; ++i)
        {
            iSkillId = GetActiveSkill(i);
            // Skill ids of 0 or below, and ids the skill manager cannot find, add nothing.
            if (iSkillId > 0)
            {
                CBaseSkill oBase = CGameWorld.GetSkillManager().FindSkill(iSkillId);
                if (oBase != null)
                {
                    iZhanli += oBase.GetAttr(11) * oBase.m_iLevel;
                }
            }
        }

        return iZhanli;
    }

    /// <summary>
    /// Lets a role reference be tested directly as a condition, e.g. if (role), which is false only
    /// for null.
    /// </summary>
    public static implicit operator bool(IcRoleInfo role)
    {
        if (role == null)
            return false;
        else
            return true;
    }
}
