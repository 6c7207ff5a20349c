/*
 * Holds player settings in static fields backed by PlayerPrefs: audio mutes, quality level,
 * display toggles, how many other players appear, auto fight, potion slots, item flags and
 * per-role skill switches. Initialize must run first, because it creates the shadow system and
 * takes the audio system that LoadPlayerPref then uses. Loading sends most stored values, or
 * defaults, through the property setters so their side effects apply to Unity quality settings,
 * fog, billboards and the surround processor. Some setters write PlayerPrefs at once, while the
 * rest persist only when SavePlayerPref runs. Potion data is loaded separately by ReadHeYao, and
 * its item keys carry the main role's data id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 系统参数：关于性能
/// </summary>
public static class IcSystemConfig
{
    #region quality level
    public const int QualityLevel_Fast = 1;
    public const int QualityLevel_Simple = 2;
    public const int QualityLevel_Good = 3;
    /// <summary>
    /// Starts at -1 so the first Quality assignment differs and applies the settings.
    /// </summary>
    private static int mQuality = -1;

    /// <summary>
    /// 显示名字
    /// </summary>
    private static bool mShowPlayerName = false;

    private static bool mShowPlayer = false;
    private static bool mAutoFight = false;
    public static bool showNewGuide = false;
    public static bool showExcharge = false;
    public static bool showPromotion = false;
    private static bool mShowQuanping = false;
    private static bool mShowPlayerVIP = false;
    /// <summary>
    /// Starts at None, so loading the Normal default differs and runs the setter that configures
    /// the surround processor.
    /// </summary>
    static eSurroundCount mSurround = eSurroundCount.None;
    private static int m_SceneSkillLog = 0;
    /// <summary>
    /// Six potion slots indexed 0 to 5; the setters ignore and the getters return 0 for any other
    /// index.
    /// </summary>
    private static int[] mPotionSet = new int[6];
    private static int[] mPotionItem = new int[6];

    /// <summary>
    /// The audio system must be set before LoadPlayerPref calls SetMute on it, and the shadow
    /// system must exist for the Quality setter to pass shadow quality on; the result is the load's
    /// success flag.
    /// </summary>
    public static bool Initialize()
    {
        shadowSystem = new IcShadowSystem();
        audioSystem = IcAudioSystem.Instance;
        bool bRet = LoadPlayerPref();
        return bRet;
    }

    /// <summary>
    /// 设置生命药水数值
    /// </summary>
    /// <param name="index"></param>
    public static void PotionSet(int index,int iValue)
    {
        // An out-of-range index is ignored silently; index 2 is stored under the key "potionSet2".
        if (index < 0 || index >= 6)
            return ;

        mPotionSet[index] = iValue;
        string stmp="potionSet"+index.ToString();
        PlayerPrefs.SetInt(stmp, mPotionSet[index]);
    }

    /// <summary>
    /// 使用生命药水GIF
    /// </summary>
    public static void PotionItemSet(int index,int iItemId)
    {
        if (index < 0 || index >= 6)
            return;

        mPotionItem[index] = iItemId;
        // The key is prefixed with the main role's data id, so role 1001 slot 3 gives
        // "1001potionItem3"; item choices differ per role while the potionSet values are shared.
        int playerID = CGameWorld.MainRole().m_iDataId;
        string stmp = playerID.ToString() + "potionItem" + index.ToString();
        PlayerPrefs.SetInt(stmp, mPotionItem[index]);
    }

    /// <summary>
    /// 获取药水数值
    /// </summary>
    /// <param name="stype"></param>
    /// <returns></returns>
    public static int PotionSetGet(int index)
    {
        if (index < 0 || index >=6)
        {
            return 0;
        }
        return mPotionSet[index];
    }

    /// <summary>
    /// 使用生命药水GIF
    /// </summary>
    public static int PotionItemGet(int index)
    {
        if (index < 0 || index >= 6)
        {
            return 0;
        }
        return mPotionItem[index];
    }
    /// <summary>
    /// setitem
    /// </summary>
    static bool[] m_bGiveItemType = new bool[12] {false,false,false,false,false,false,false,false,false,false,false,false};
    /// <summary>
    /// Twelve flags, each saved as 1 or 0 under "giveitem" plus the index.
    /// </summary>
    public static void GiveItemSet(int index, bool b)
    {
        if (index < 0 || index >= 12)
            return;

        m_bGiveItemType[index] = b;
        string stmp = "giveitem" + index.ToString();
        PlayerPrefs.SetInt(stmp, m_bGiveItemType[index]==true?1:0);
    }
    public static bool GiveItemGet(int index)
    {
        if (index < 0 || index >= 12)
        {
            return false;
        }
        return m_bGiveItemType[index];
    }
    /// <summary>
    /// 一键拆解
    /// </summary>
    static bool[] m_bfenjieType = new bool[3] { false, false, false };
    /// <summary>
    /// Three flags, each saved as 1 or 0 under "yijianfenjie" plus the index.
    /// </summary>
    public static void FenjieTypeSet(int index,bool b)
    {
        if (index < 0 || index >= 3)
            return;

        m_bfenjieType[index] = b;
        string stmp = "yijianfenjie" + index.ToString();
        PlayerPrefs.SetInt(stmp, m_bfenjieType[index] == true ? 1 : 0);
    }
    public static bool FenjieTypeGet(int index)
    {
        if (index < 0 || index >= 3)
        {
            return false;
        }
        return m_bfenjieType[index];
    }

    /// <summary>
    /// 加载玩家偏好数据.
    /// </summary>
    public static bool LoadPlayerPref()
    {
        // Any exception is logged and gives false, and settings applied before the throw keep
        // their new values.
        try
        {
            // bNone holds whether the key exists; a stored 1 means muted, any other stored value
            // unmuted, and a missing key unmuted.
            bool bNone = PlayerPrefs.HasKey("musicMute");
            bool bTmp;
            if (bNone)
            {
                bTmp = (PlayerPrefs.GetInt("musicMute") == 1 ? true : false);
                audioSystem.SetMute(eAudioType.Music, bTmp);
            }
            else
            {
                audioSystem.SetMute(eAudioType.Music, false);
            }
            bNone = PlayerPrefs.HasKey("effectMute");
            if (bNone)
            {
                bTmp = (PlayerPrefs.GetInt("effectMute") == 1 ? true : false);
                audioSystem.SetMute(eAudioType.Sound, bTmp);
            }
            else
            {
                audioSystem.SetMute(eAudioType.Sound, false);
            }
            //soundeffect

            bNone = PlayerPrefs.HasKey("effectEffect");
            // The effectEffect key drives the Effect audio channel.
            if (bNone)
            {
                bTmp = (PlayerPrefs.GetInt("effectEffect") == 1 ? true : false);
                audioSystem.SetMute(eAudioType.Effect, bTmp);
            }
            else
            {
                audioSystem.SetMute(eAudioType.Effect, false);
            }

            bNone = PlayerPrefs.HasKey("qualityLevel");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("qualityLevel");
                Quality = nTmp;
            }
            else
            {
                // With no saved level, the level is picked from the device type and memory.
                Quality = recommend;
            }
            bNone = PlayerPrefs.HasKey("showPlayerName");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("showPlayerName");
                ShowPlayerName = (nTmp == 1 ? true : false);
            }
            else
            {
                ShowPlayerName = false;
            }
            bNone = PlayerPrefs.HasKey("showplayer");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("showplayer");
                ShowPlayer = (nTmp == 1 ? true : false);
            }
            else
            {
                ShowPlayer = false;
            }
            bNone = PlayerPrefs.HasKey("showQuanPing");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("showQuanPing");
                ShowQuanping = (nTmp == 1 ? true : false);
            }
            else
            {
                ShowQuanping = false;
            }
            bNone = PlayerPrefs.HasKey("ShowPlayerVIP");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("ShowPlayerVIP");
                ShowPlayerVIP = (nTmp == 1 ? true : false);
            }
            else
            {
                ShowPlayerVIP = false;
            }
            bNone = PlayerPrefs.HasKey("surround");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("surround");
                // The enum is stored as its integer value; a missing key falls back to Normal.
                surround = (eSurroundCount)nTmp;
            }
            else
            {
                surround = eSurroundCount.Normal;
            }
            bNone = PlayerPrefs.HasKey("autoFight");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("autoFight");
                autoFight = nTmp == 1;
            }
            else
            {
                autoFight = false;
            }

            //载入装备拆解和穿装备
            for (int i = 0; i < 12; ++i)
            {
                string strTmp = "giveitem" + i.ToString();
                if (PlayerPrefs.HasKey(strTmp))
                {
                    m_bGiveItemType[i] = (PlayerPrefs.GetInt(strTmp) == 1);
                }
                else
                {
                    // For missing keys only index 0 defaults to true, so a fresh install gets
                    // giveitem0 true and indices 1 to 11 false.
                    if (i < 1)
                        m_bGiveItemType[i] = true;
                    else
                        m_bGiveItemType[i] = false;
                }
            }
            //一键拆解
            for (int i = 0; i < 3; ++i)
            {
                string strTmp = "yijianfenjie" + i.ToString();
                if (PlayerPrefs.HasKey(strTmp))
                {
                    m_bfenjieType[i] = (PlayerPrefs.GetInt(strTmp) == 1);
                }
                else
                {
                    // Same default pattern as the give-item flags: only index 0 starts true.
                    if (i < 1)
                        m_bfenjieType[i] = true;
                    else
                        m_bfenjieType[i] = false;
                }
            }

            bNone = PlayerPrefs.HasKey("sceneSkillLog");
            if (bNone)
            {
                int nTmp = PlayerPrefs.GetInt("sceneSkillLog");
                // Assigning the field directly skips the setter's write-back. When the key is
                // absent the setter is used instead, but since the field starts at 0 nothing is
                // written on a first load.
                m_SceneSkillLog = nTmp;
            }
            else
            {
                sceneSkillLog = 0;
            }
        }
        catch (Exception e)
        {
            Type t = e.GetType();
            IcLog.LogError("Failed to load player preference data.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// A missing potionSet key defaults to 50. Item keys are read without a HasKey check, so an
    /// absent key gives PlayerPrefs' default of 0. The main role must exist, because its data id
    /// forms the key.
    /// </summary>
    public static void ReadHeYao()
    {
        for (int i = 0; i < 6; i++)
        {
            string strTmp = "potionSet" + i.ToString();
            if (PlayerPrefs.HasKey(strTmp))
            {
                mPotionSet[i] = PlayerPrefs.GetInt(strTmp);
            }
            else
            {
                mPotionSet[i] = 50;
            }

            int playerID = CGameWorld.MainRole().m_iDataId;

            strTmp = playerID.ToString() + "potionItem" + i.ToString();
            {
                mPotionItem[i] = PlayerPrefs.GetInt(strTmp);
            }
        }
    }


    /// <summary>
    /// 执行系统配置.
    /// </summary>
    public static void ExecSystemConfig()
    {
        
    }

    /// <summary>
    /// 保存玩家偏好数据.
    /// </summary>
    public static bool SavePlayerPref()
    {
        // Writes the audio mutes, display settings, six TaskBossGuan flags from the task manager
        // and both potion arrays; any exception is logged and gives false.
        try
        {
            PlayerPrefs.SetInt("musicMute", (audioSystem.GetMute(eAudioType.Music) ? 1 : 0));
            PlayerPrefs.SetInt("effectMute", (audioSystem.GetMute(eAudioType.Sound) ? 1 : 0));
            PlayerPrefs.SetInt("effectEffect", (audioSystem.GetMute(eAudioType.Effect) ? 1 : 0));
            PlayerPrefs.SetInt("qualityLevel", Quality);
            PlayerPrefs.SetInt("showPlayerName", (ShowPlayerName ? 1 : 0));
            PlayerPrefs.SetInt("showplayer", (ShowPlayer ? 1 : 0));
            PlayerPrefs.SetInt("showQuanPing", (ShowQuanping ? 1 : 0));
            PlayerPrefs.SetInt("surround", (int)surround);
            PlayerPrefs.SetInt("autoFight", (autoFight ? 1 : 0));
            PlayerPrefs.SetInt("ShowPlayerVIP", (ShowPlayerVIP ? 1 : 0));
            for (int i = 0; i < 6; ++i)
            {
                // Reads the first six entries of m_bHaveShowKill, so that array needs at least six
                // elements.
                bool bOpen = CGameWorld.GetTaskManager().m_bHaveShowKill[i];
                string strTmp = "TaskBossGuan" + i.ToString();
                PlayerPrefs.SetInt(strTmp, (bOpen ? 1 : 0));
            }

            for (int i = 0; i < 6; i++)
            {
                string strTmp = "potionSet" + i.ToString();
                PlayerPrefs.SetInt(strTmp, mPotionSet[i]);

                int playerID = CGameWorld.MainRole().m_iDataId;

                strTmp = playerID.ToString() + "potionItem" + i.ToString();
                PlayerPrefs.SetInt(strTmp, mPotionItem[i]);
            }
        }
        catch (Exception e)
        {
            Type t = e.GetType();
            IcLog.LogError("Failed to save player preference data.");
            return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// 阴影系统.
    /// </summary>
    public static IcShadowSystem shadowSystem
    {
        // Only Initialize assigns this, so scene callbacks and the Quality setter depend on
        // Initialize having run.
        get;
        private set;
    }

    public static IcAudioSystem audioSystem
    {
        get;
        set;
    }

    /// <summary>
    /// 阴影精度.
    /// </summary>
    public static ShadowQuality shadowQuality
    {
        get;
        set;
    }

    public static void OnSceneLoaded()
    {
        shadowSystem.OnSceneLoaded();
        ExecSystemConfig();
    }

    public static void OnSceneDestroy()
    {
        shadowSystem.OnSceneDestroy();
    }

    /// <summary>
    /// Desktop devices always get Good; other devices are graded by system memory.
    /// </summary>
    public static int recommend
    {
        get
        {
            int level = QualityLevel_Good;
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                return level;
            }
            return RAM();
        }
    }

    private static int RAM()
    {
        int level = 0;
        // systemMemorySize is in megabytes, so dividing by 1024 gives gigabytes: 2048 gives 2 and
        // Fast, 3072 gives 3 and Simple, 4096 gives Good.
        float ram = (float)SystemInfo.systemMemorySize / 1024;
        if (ram <= 2)
        {
            level = QualityLevel_Fast;
        }
        else if (ram > 2 && ram <= 3)
        {
            level = QualityLevel_Simple;
        }
        else if (ram > 3)
        {
            level = QualityLevel_Good;
        }
        return level;
    }

    #region 显示玩家名字
    /// <summary>
    /// Only the quality level is reset, back to the device recommendation.
    /// </summary>
    public static void ResetConfigeration()
    {
        Quality = recommend;
    }

    #endregion

    #region 显示他人

    /// <summary>
    /// 整体设置.
    /// </summary>
    public static int Quality
    {
        get { return mQuality; }
        set 
        {
            // Unchanged values do nothing. Otherwise the integer is cast to ShadowQuality for the
            // shadow system, Unity's quality level is switched, and fog follows the new level.
            if (mQuality != value)
            {
                mQuality = value;
                if (shadowSystem != null)
                    shadowSystem.quality = (ShadowQuality)mQuality;
                if (QualitySettings.GetQualityLevel() != mQuality)
                {
                    // Passing false leaves out the expensive changes, such as anti-aliasing, when
                    // switching levels.
                    QualitySettings.SetQualityLevel(mQuality, false);
                }
                RenderSettings.fog = Fog;
            }
        }
    }

    /// <summary>
    /// 试探性的设置雾气状态（主要是从外部）
    /// </summary>
    public static bool Fog
    {
        // Fog is on for Simple and Good and off for Fast.
        get { return Quality > QualityLevel_Fast; }
    }

    #endregion

    #region 显示玩家名字
    /// <summary>
    /// 显示玩家名字
    /// </summary>
    public static bool ShowPlayerName
    {
        get { return mShowPlayerName; }
        set
        {
            if (mShowPlayerName != value)
            {
                mShowPlayerName = value;
                // The new flag is passed straight to IcBillboard.Hide.
                IcBillboard.Hide(value);
            }
        }
    }

    public static bool ShowPlayer
    {
        get { return mShowPlayer; }
        set
        {
            if (mShowPlayer != value)
            {
                mShowPlayer = value;

            }
        }
    }

    public static bool ShowQuanping
    {
        get { return mShowQuanping; }
        set
        {
            if (mShowQuanping != value)
            {
                mShowQuanping = value;
            }
        }
    }
    public static bool ShowPlayerVIP
    {
        get { return mShowPlayerVIP; }
        set
        {
            if (mShowPlayerVIP != value)
            {
                mShowPlayerVIP = value;
            }
        }
    }
    /// <summary>
    /// 他人出现控制
    /// </summary>
    public static eSurroundCount surround
    {
        get { return mSurround; }
        set
        {
            if (mSurround != value)
            {
                mSurround = value;
                // Low, Normal and High allow 50, 80 and 100 players and set bit 0x2 of the filter
                // mask; any other value, None included, allows 0 and clears that bit, so 0x3
                // becomes 0x1. The filter is then applied.
                switch (value)
                {
                    case eSurroundCount.Low:
                        {
                            IcSurroundProcessor.instance.playerCount = 50;
                            IcSurroundProcessor.instance.filterMask |= 0x2;
                            break;
                        }
                    case eSurroundCount.Normal:
                        {
                            IcSurroundProcessor.instance.playerCount = 80;
                            IcSurroundProcessor.instance.filterMask |= 0x2;

                            break;
                        }
                    case eSurroundCount.High:
                        {
                            IcSurroundProcessor.instance.playerCount = 100;
                            IcSurroundProcessor.instance.filterMask |= 0x2;
                            break;
                        }
                    default:
                        {
                            IcSurroundProcessor.instance.playerCount = 0;
                            IcSurroundProcessor.instance.filterMask &= ~0x2;
                            break;
                        }
                }
                IcSurroundProcessor.instance.PerformFilter();
            }
        }
    }

    #endregion

    #region 自动进行

    public static bool autoFight
    {
        get { return mAutoFight; }
        set
        {
            if (mAutoFight != value)
            {
                mAutoFight = value;
                // Persisted as soon as it changes, and also again by SavePlayerPref.
                PlayerPrefs.SetInt("autoFight", (mAutoFight ? 1 : 0));
            }
        }
    }

    public static int sceneSkillLog
    {
        get { return m_SceneSkillLog; }
        set
        {
            if( m_SceneSkillLog != value )
            {
                m_SceneSkillLog = value;
                PlayerPrefs.SetInt("sceneSkillLog", m_SceneSkillLog);
            }
        }
    }

    #endregion

    /// <summary>
    /// Keys are the role id, an underscore and the skill id, so role 5 skill 1203 reads "5_1203".
    /// Only skills with a stored key appear, and a stored 1 maps to true. A null list or an
    /// exception returns null, and duplicate skill ids overwrite the same entry.
    /// </summary>
    public static Dictionary<int, bool> LoadRoleSkill(int id,List<int> skill)
    {
        if (skill == null)
            return null;
        try
        {
           
            Dictionary<int, bool> cls = new Dictionary<int, bool>();
            int nCount = skill.Count;
            bool bNone = false;
            for (int i = 0; i < nCount; i++)
            {
                string str = id + "_" + skill[i];
                bNone = PlayerPrefs.HasKey(str);
                if (bNone)
                {
                    int nTmp = PlayerPrefs.GetInt(str);
                    cls[skill[i]] = (nTmp == 1);
                }
            }
            return cls;
        }
        catch (Exception e)
        {
            Type t = e.GetType();
            IcLog.LogError("Failed to load player preference roleskill data.");
            return null;
        }
    }

    /// <summary>
    /// Uses the same key format as LoadRoleSkill; a failure is only logged.
    /// </summary>
    public static void SaveRoleSkill(int id, int skillid , bool bOpen)
    {
        try
        {
            PlayerPrefs.SetInt(id + "_" + skillid,(bOpen ? 1 : 0));
        }
        catch (Exception e)
        {
            Type t = e.GetType();
            IcLog.LogError("Failed to save player preference roleskill data.");
        }
    }
}
