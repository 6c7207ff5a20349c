/*
 * Loads the game configuration table, one CConfig per row keyed by its id, and picks the active
 * row by a platform number. The platform comes from the first row, becomes 7 when the saved user
 * name is in m_UseName, and is replaced by the Android channel id when the activity supplies one.
 * GetCurConfig resolves and caches that row, and GetCopyRight builds the version text from it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One configuration row, filled in file column order by IcGameConfig.Load.
/// </summary>
public class CConfig
{
	public int m_iId;
	public string m_strUrlHead = string.Empty;
	public int m_iTxtCopy;
	public int m_iPicCopy;
	public int m_iActorsCopy;
	public int m_iGamePackCopy;
	public string m_strUrlArea = string.Empty;
	public int m_iNoticeId;
	public int m_iPayType;
	public string m_strDesc = string.Empty;
    public int m_iInnerCopy = 1;
}

public class IcGameConfig
{
	CConfig m_pCurConfig;
    /// <summary>
    /// Saved user names that make Load choose platform 7.
    /// </summary>
    string[] m_UseName = { "dalratro666", "dalratro777", "dalratro888", "dalratro999" };
    int m_iGamePlatform = 1;
	Dictionary<int, CConfig> m_oGameConfig = new Dictionary<int, CConfig>();

    /// <summary>
    /// Calls GetChannelID on the current Unity Android activity through JNI; any exception yields
    /// -1, which GetCurConfig treats as no channel.
    /// </summary>
    int GetChannelID()
    {
        try
        {
            using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject playerActivityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    int ChannelID = playerActivityContext.Call<int>("GetChannelID");
                    return ChannelID;
                }
            }
        }
        catch (System.Exception)
        {
        }
        return -1;
    }

	/// <summary>
	/// Each row reads, in order: id, platform, URL head, then text, picture, actors and game pack
	/// copy numbers, then area URL, notice id, pay type, description and inner copy. A missing
	/// field returns false, and a later row with the same id overwrites an earlier one.
	/// </summary>
	public bool Load()
	{
		string strFilePath = @"otherdata/config/gameConfig";
		IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(strFilePath);
		if (pFile == null)
			return false;

		if (!pFile.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
			return false;

		int iCount = 0;
		if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
			return false;

		CConfig pConfig = null;
        int i = 0;
        for (; i < iCount; ++i)
        {
            pConfig = new CConfig();
            if (!pFile.TextGetInt(out pConfig.m_iId, IcCSVFile.NEXTWORD))
                return false;

            int patform = 0;
            if (!pFile.TextGetInt(out patform, IcCSVFile.NEXTWORD))
                return false;
            // Only the first row's platform column decides the platform.
            if (i == 0)
            {
                bool check = PlayerPrefs.HasKey("userName");
                string curName = string.Empty;
                if (check)
                {
                    curName = PlayerPrefs.GetString("userName");
                }
                if (System.Array.IndexOf(m_UseName, curName) != -1)
                {
                    m_iGamePlatform = 7;
                }
                else
                {
                    m_iGamePlatform = patform;
                }
            }

            if (!pFile.TextGetString(out pConfig.m_strUrlHead, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out pConfig.m_iTxtCopy, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out pConfig.m_iPicCopy, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out pConfig.m_iActorsCopy, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out pConfig.m_iGamePackCopy, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out pConfig.m_strUrlArea, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out pConfig.m_iNoticeId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out pConfig.m_iPayType, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out pConfig.m_strDesc, IcCSVFile.NEXTWORD))
                return false;

            if (!pFile.TextGetInt(out pConfig.m_iInnerCopy, IcCSVFile.NEXTWORD))
                return false;

            m_oGameConfig[pConfig.m_iId] = pConfig;

            pFile.NextLine();
        }

		return i == iCount ? true : false;
	}

	/// <summary>
	/// Returns null when no row has this id.
	/// </summary>
	CConfig GetGameConfig( int iId )
	{
		CConfig pConfig = null;
		m_oGameConfig.TryGetValue( iId, out pConfig );
		return pConfig;
	}

	/// <summary>
	/// Resolved lazily. A channel id overrides the platform and is also stored for SDK callbacks.
	/// When no row matches, nothing is cached and the lookup repeats on the next call.
	/// </summary>
	public CConfig GetCurConfig()
	{
		if( m_pCurConfig == null )
		{
			int iChannelID = GetChannelID();
			if (iChannelID != -1)
			{
				SDKCallback.ChannelID = iChannelID;
				m_iGamePlatform = iChannelID;
			}
			IcLog.Log("GetCurConfig@IcGameConfig m_iGamePlatform = " + m_iGamePlatform);
			m_pCurConfig = GetGameConfig(m_iGamePlatform);
		}
		return m_pCurConfig;
	}

	public string GetCopyRight()
	{
		CConfig pConfig = GetCurConfig();
		// Fixed fallback text when no config row was found.
		if( pConfig == null )
			return  "V 1.1.1";

		int iResourceVer = CGameWorld.GetResources().GetRunningResourceVer();
		// Game pack copy 23 with resource version 5 and text copy 7 gives V 2.3.5.7.
		int iMajor = pConfig.m_iGamePackCopy / 10;
		int iMinor = pConfig.m_iGamePackCopy % 10;
		return "V " + iMajor + "." + iMinor + "." + iResourceVer + "." + MyTxtResources.m_iNowTxtCopright;
	}
}
