using System.Collections.Generic;

/// <summary>
/// The daily activity points (huoyue) and the achievements (chengjiu): the tables of both, and the
/// player's progress as the server sends it (net_r2c_chengjiu).
/// Tables: otherdata/attrres/huoyue (index, type, name, text, count, open level, track, item,
/// money), otherdata/attrres/huoyueaward (the points each box needs, EHuoYueBox.END rows) and
/// otherdata/attrres/chengjiu (id, name, text, count, two awards of id and number, six stage names,
/// six stage values, panel), each after the keyword "yinku" and its row count.
/// </summary>
public class IcHuoYueDataManage
{
    public List<stAchievementInfo> m_oAchievementInfo = new List<stAchievementInfo>();
    public Dictionary<int, stGetAchievementInfo> m_GetAchievementDic = new Dictionary<int, stGetAchievementInfo>();

    // Progress the player has already seen (the new-stage dots compare with it).
    private Dictionary<int, stGetAchievementInfo> m_OldAchievementDic = new Dictionary<int, stGetAchievementInfo>();

    private List<stHuoYueInfo> m_oHuoYueInfo = new List<stHuoYueInfo>();
    private Dictionary<int, int> m_oMyHuoYue = new Dictionary<int, int>();
    private int[] m_iAwardNeedFen = new int[(int)EHuoYueBox.END];
    private int m_iHuoYueFen = 0;
    private int m_iAwardState = 0;

    public bool Load()
    {
        return LoadHuoYue() && LoadAward() && LoadAchievement();
    }

    private static bool ReadHeader(IcCSVFile file, out int iCount)
    {
        iCount = 0;
        if (file == null || !file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        return file.TextGetInt(out iCount, IcCSVFile.NEXTLINE);
    }

    private bool LoadHuoYue()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/huoyue");
        int iCount;
        if (!ReadHeader(file, out iCount))
            return false;

        m_oHuoYueInfo.Clear();
        for (int i = 0; i < iCount; i++)
        {
            stHuoYueInfo info = new stHuoYueInfo();
            if (!file.TextGetInt(out info.m_iIndex, IcCSVFile.NEXTWORD)
                || !file.TextGetInt(out info.m_eType, IcCSVFile.NEXTWORD)
                || !file.TextGetString(out info.m_strName, IcCSVFile.NEXTWORD)
                || !file.TextGetString(out info.m_strInfo, IcCSVFile.NEXTWORD)
                || !file.TextGetInt(out info.m_iMax, IcCSVFile.NEXTWORD)
                || !file.TextGetInt(out info.m_iOpenLvl, IcCSVFile.NEXTWORD)
                || !file.TextGetInt(out info.m_iTrack, IcCSVFile.NEXTWORD)
                || !file.TextGetInt(out info.m_iItemId, IcCSVFile.NEXTWORD)
                || !file.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_oHuoYueInfo.Add(info);
            file.NextLine();
        }
        return true;
    }

    private bool LoadAward()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/huoyueaward");
        int iCount;
        if (!ReadHeader(file, out iCount) || iCount != m_iAwardNeedFen.Length)
            return false;

        for (int i = 0; i < iCount; i++)
        {
            if (!file.TextGetInt(out m_iAwardNeedFen[i], IcCSVFile.NEXTWORD))
                return false;
            file.NextLine();
        }
        return true;
    }

    private bool LoadAchievement()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/chengjiu");
        int iCount;
        if (!ReadHeader(file, out iCount))
            return false;

        m_oAchievementInfo.Clear();
        for (int i = 0; i < iCount; i++)
        {
            stAchievementInfo info = new stAchievementInfo();
            if (!file.TextGetInt(out info.m_iCountId, IcCSVFile.NEXTWORD)
                || !file.TextGetString(out info.m_strName, IcCSVFile.NEXTWORD)
                || !file.TextGetString(out info.m_discribe, IcCSVFile.NEXTWORD)
                || !file.TextGetInt(out info.m_iTimeNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < stAchievementInfo.MAX_AWARD_NUM; j++)
            {
                if (!file.TextGetInt(out info.m_AwardId[j], IcCSVFile.NEXTWORD)
                    || !file.TextGetInt(out info.m_AwardNum[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            for (int j = 0; j < stAchievementInfo.MAX_TYPE_NUM; j++)
            {
                if (!file.TextGetString(out info.m_TypeName[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            for (int j = 0; j < stAchievementInfo.MAX_TYPE_NUM; j++)
            {
                if (!file.TextGetInt(out info.m_additionInfo[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            if (!file.TextGetInt(out info.m_GotoPanelId, IcCSVFile.NEXTWORD))
                return false;
            m_oAchievementInfo.Add(info);
            file.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Forgets the player's activity progress, and the achievement progress too with bAll.
    /// </summary>
    public void ClearData(bool bAll)
    {
        m_oMyHuoYue.Clear();
        m_iHuoYueFen = 0;
        m_iAwardState = 0;
        if (bAll)
        {
            m_GetAchievementDic.Clear();
            m_OldAchievementDic.Clear();
        }
    }

    //---------------------------------------------------------------- achievements
    public stAchievementInfo FindAchievement(int id)
    {
        for (int i = 0; i < m_oAchievementInfo.Count; i++)
        {
            if (m_oAchievementInfo[i].m_iCountId == id)
                return m_oAchievementInfo[i];
        }
        return null;
    }

    public stGetAchievementInfo FindGetAchievement(int id)
    {
        stGetAchievementInfo info = null;
        m_GetAchievementDic.TryGetValue(id, out info);
        return info;
    }

    public stGetAchievementInfo FindOldCj(int id)
    {
        stGetAchievementInfo info = null;
        m_OldAchievementDic.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Sets the progress of an achievement. With bNotify (the server reports a condition met) the
    /// progress before it is kept for the stage notice and the achievement joins the queue of the
    /// completed-achievement popup.
    /// </summary>
    public void GetNewChengjiu(int id, int iFinishedNum, int iState, bool bNotify)
    {
        stGetAchievementInfo info = FindGetAchievement(id);
        if (info == null)
        {
            info = new stGetAchievementInfo();
            info.m_iid = id;
            m_GetAchievementDic.Add(id, info);
        }
        int iOldNum = info.m_iFinishedNum;
        info.m_iFinishedNum = iFinishedNum;
        info.m_istate = iState;

        if (bNotify && IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.m_iOldFinishedNum = iOldNum;
            IcCommonUIManager.Instance.m_FinishedCjList.Add(info);
        }
    }

    public void GetOldChengjiuDic(int id, int iFinishedNum, int iState)
    {
        stGetAchievementInfo info = new stGetAchievementInfo();
        info.m_iid = id;
        info.m_iFinishedNum = iFinishedNum;
        info.m_istate = iState;
        m_OldAchievementDic[id] = info;
    }

    /// <summary>
    /// The player has seen the stage bits of an achievement.
    /// </summary>
    public void GetOldToNew(int id, int iFinishedBits)
    {
        stGetAchievementInfo info = FindOldCj(id);
        if (info == null)
        {
            info = new stGetAchievementInfo();
            info.m_iid = id;
            m_OldAchievementDic.Add(id, info);
        }
        info.m_iFinishedNum |= iFinishedBits;
    }

    /// <summary>
    /// Asks the server for the award of an achievement; the answer comes back through GetAwardOk.
    /// </summary>
    public void GetCjAward(int id)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
            return;
        CG_CmdPacket packet = net.BeginWrite();
        if (packet == null)
            return;
        packet.WriteShort(CmdDefine.c2r_chengjiu);
        packet.WriteByte((sbyte)EToClientMsg.Msg_Huoyue_ChengjiuFinishDegree_OK);
        packet.WriteShort((short)id);
        net.SendNew(packet, EWaitType.EWaitTypeGetItem);
    }

    /// <summary>
    /// The award of an achievement was given (an activity box index when no achievement has it).
    /// </summary>
    public void GetAwardOk(int id)
    {
        stGetAchievementInfo info = FindGetAchievement(id);
        if (info != null)
            info.m_istate = 1;
        else if (id >= 0 && id < m_iAwardNeedFen.Length)
            m_iAwardState |= 1 << id;
    }

    //---------------------------------------------------------------- activity points
    public int GetHuoYueFen()
    {
        return m_iHuoYueFen;
    }

    // The points of the last box.
    public int GetHuoYueMaxFen()
    {
        return m_iAwardNeedFen[m_iAwardNeedFen.Length - 1];
    }

    public int GetAwardNeedFen(int index)
    {
        if (index < 0 || index >= m_iAwardNeedFen.Length)
            return 0;
        return m_iAwardNeedFen[index];
    }

    public bool IsHuoYueAward(int index)
    {
        return (m_iAwardState & (1 << index)) != 0;
    }

    // A box has its points and is not taken.
    public bool IsHasNoTakeHuoYue()
    {
        for (int i = 0; i < m_iAwardNeedFen.Length; i++)
        {
            if (!IsHuoYueAward(i) && m_iHuoYueFen >= m_iAwardNeedFen[i])
                return true;
        }
        return false;
    }

    public int FindMyHuoYue(int iType)
    {
        int iNum = 0;
        m_oMyHuoYue.TryGetValue(iType, out iNum);
        return iNum;
    }

    private stHuoYueInfo FindHuoYue(int iType)
    {
        for (int i = 0; i < m_oHuoYueInfo.Count; i++)
        {
            if (m_oHuoYueInfo[i].m_eType == iType)
                return m_oHuoYueInfo[i];
        }
        return null;
    }

    public bool IsComplete(int iType)
    {
        stHuoYueInfo info = FindHuoYue(iType);
        return info != null && FindMyHuoYue(iType) >= info.m_iMax;
    }

    /// <summary>
    /// The first activity of the table that is open at the main role's level and not complete.
    /// </summary>
    public stHuoYueInfo GetNowHuoYue(out int iMyNum)
    {
        iMyNum = 0;
        int iLevel = CGameWorld.MainRole().GetLevel();
        for (int i = 0; i < m_oHuoYueInfo.Count; i++)
        {
            stHuoYueInfo info = m_oHuoYueInfo[i];
            if (info.m_iOpenLvl <= iLevel && !IsComplete(info.m_eType))
            {
                iMyNum = FindMyHuoYue(info.m_eType);
                return info;
            }
        }
        return null;
    }

    // Goes to the npc the activity tracks.
    public void HuoYueTrace(stHuoYueInfo info)
    {
        if (info != null && info.m_iTrack > 0)
            CGameWorld.GetApp().MyGoToNpc(info.m_iTrack);
    }

    //---------------------------------------------------------------- server data
    /// <summary>
    /// Points (int), taken boxes (int, a bit each), then the count (short) of activities with
    /// their type (short) and times done (int).
    /// </summary>
    public void ReadAllHuoYueInfo(CG_CmdPacket packet)
    {
        m_oMyHuoYue.Clear();
        m_iHuoYueFen = packet.ReadInt();
        m_iAwardState = packet.ReadInt();
        int iCount = packet.ReadShort();
        for (int i = 0; i < iCount; i++)
        {
            int iType = packet.ReadShort();
            m_oMyHuoYue[iType] = packet.ReadInt();
        }
    }

    /// <summary>
    /// One activity: its type (short), times done (int), and the points now (int).
    /// </summary>
    public void UpdateHuoYueInfo(CG_CmdPacket packet)
    {
        int iType = packet.ReadShort();
        m_oMyHuoYue[iType] = packet.ReadInt();
        m_iHuoYueFen = packet.ReadInt();
    }

    // The taken boxes (int, a bit each).
    public void UpdateState(CG_CmdPacket packet)
    {
        m_iAwardState = packet.ReadInt();
    }
}
