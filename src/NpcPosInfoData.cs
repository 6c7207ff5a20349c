/*
 * Keeps NPC position records keyed by id and lists the NPCs on a given map. Each record holds a
 * map and position for each of two phyle indices. GetPosInfoList picks the main role's index, then
 * tries the other index if nothing matches.
 */
using System.Collections.Generic;

public class NPCPOSINFO
{
    public int m_iId;

    public string m_strName = string.Empty;

    public int m_iIcon;

    /// <summary>
    /// Index 0 and 1 match the phyle chosen in GetPosInfoList. The same holds for m_iX and m_iZ.
    /// </summary>
    public int[] m_iMapId = new int[2];

    public int[] m_iX = new int[2];

    public int[] m_iZ = new int[2];

    public int m_iPos;
}

public class NpcPosInfoData
{
    public Dictionary<int, NPCPOSINFO> npcPosInfoDict = new Dictionary<int, NPCPOSINFO>();

    public void Clear()
    {
        this.npcPosInfoDict.Clear();
    }

    /// <summary>
    /// With replace false, an existing id keeps its record and the new one is dropped.
    /// </summary>
    public void Add(NPCPOSINFO info, bool replace)
    {
        NPCPOSINFO nPCPOSINFO;
        if (!replace && this.npcPosInfoDict.TryGetValue(info.m_iId, out nPCPOSINFO))
        {
            return;
        }
        this.npcPosInfoDict[info.m_iId] = info;
    }

    public void Remove(int id)
    {
        this.npcPosInfoDict.Remove(id);
    }

    public bool Get(int id, out NPCPOSINFO info)
    {
        return this.npcPosInfoDict.TryGetValue(id, out info);
    }

    public bool GetPosInfoList(int iMapId, List<NPCPOSINFO> roleList, out int iPhyle)
    {
        if (roleList == null)
        {
            roleList = new List<NPCPOSINFO>();
        }
        // The list is cleared first, so the caller gets only this map's NPCs.
        roleList.Clear();
        iPhyle = CGameWorld.MainRole().GetAttr(24) - 1;
        if (iPhyle < 0 || iPhyle > 1)
        {
            iPhyle = 0;
        }
        foreach (KeyValuePair<int, NPCPOSINFO> current in this.npcPosInfoDict)
        {
            if (current.Value.m_iMapId[iPhyle] == iMapId)
            {
                roleList.Add(current.Value);
            }
        }
        if (roleList.Count == 0)
        {
            // If no record matches the main role's phyle, the search runs once with the other
            // index and iPhyle reports the index that was used. The method always returns true,
            // even when both searches find nothing.
            iPhyle = ((iPhyle != 0) ? 0 : 1);
            foreach (KeyValuePair<int, NPCPOSINFO> current2 in this.npcPosInfoDict)
            {
                if (current2.Value.m_iMapId[iPhyle] == iMapId)
                {
                    roleList.Add(current2.Value);
                }
            }
        }
        return true;
    }
}
