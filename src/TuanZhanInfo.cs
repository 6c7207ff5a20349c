/*
 * Holds boss and team-battle data. stTuanZhanInfo maps a level to one of four brackets and checks
 * the clock against an HHMM time window.
 */
using System;

public class CBigBossBaseInfo
{
    public int m_iId;

    public string m_name = string.Empty;

    public int m_iMapId;

    public EBigBossType m_iStyle;

    public int m_iFbLvl;
}

public class stTuanZhanInfo
{
    public int[] iBrithX = new int[2];

    public int[] iBrithY = new int[2];

    public int[] iMaxLvl = new int[4];

    public int[] iMinLvl = new int[4];

    public int iId;

    public string name;

    public bool bPk;

    public int iMaxRole;

    public int iBeginTime;

    public int iEndTime;

    public IcMapSetting[] mapSetting = new IcMapSetting[4];

    public stTuanZhanInfo()
    {
    }

    /// <summary>
    /// Returns the first bracket whose inclusive range holds iMyLvl, so overlapping brackets
    /// resolve to the lower index, or -1 when none match.
    /// </summary>
    public int GetIndex(int iMyLvl)
    {
        for (int i = 0; i < 4; i++)
        {
            if (iMyLvl >= this.iMinLvl[i] && iMyLvl <= this.iMaxLvl[i])
            {
                return i;
            }
        }
        return -1;
    }

    public bool CheckInTime()
    {
        DateTime now = DateTime.Now;
        // 14:05 gives 1405. Because both bounds must hold, a window that crosses midnight never
        // matches.
        int nowTime = now.Hour * 100 + now.Minute;
        return nowTime >= this.iBeginTime && nowTime <= this.iEndTime;
    }
}
