/*
 * Finds a route between game maps. InitMapInfo reads a table of maps and their links into
 * m_mapGameMaps; each link holds a destination map and a position. Search grows a tree of
 * stSearchNode from the source one level per round and closes each map when it is first reached,
 * so the first route found has the fewest map changes. CalculateFinalInfo turns consecutive map
 * ids of that route into link entries. InitMapInfo must run before Search, because Search uses the
 * collections that InitMapInfo creates.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// One link out of a map. m_iMapID is the map the link leads to, and m_iX and m_iY are the position
/// read with it.
/// </summary>
public struct stTransPos
{
    public int m_iMapID;
    public float m_iX;
    public float m_iY;

    public stTransPos(int iMapID, float iX, float iY)
    {
        m_iMapID = iMapID;
        m_iX = iX;
        m_iY = iY;
    }
}
struct stMapNode
{
    public int m_iMapID;
    public Dictionary<int, stTransPos> m_mapLinkMapsInfo;

    public stMapNode(int iMapID)
    {
        m_iMapID = iMapID;
        m_mapLinkMapsInfo = new Dictionary<int, stTransPos>();
    }
    /// <summary>
    /// Returns the link to iDestID, or a value with map id 0 at position 0,0 when there is no such
    /// link.
    /// </summary>
    public stTransPos GetTransPos(int iDestID)
    {
        stTransPos oPos = new stTransPos(0, 0.0f, 0.0f);
        m_mapLinkMapsInfo.TryGetValue(iDestID, out oPos);
        return oPos;
    }
    /// <summary>
    /// A repeated destination is ignored, so the first link read for it is kept.
    /// </summary>
    public void AddTransPos(int iDesMapId, float iStationX, float iStationY)
    {
        if (!m_mapLinkMapsInfo.ContainsKey(iDesMapId))
        {
            stTransPos oTransPos = new stTransPos(iDesMapId, iStationX, iStationY);
            m_mapLinkMapsInfo.Add(iDesMapId, oTransPos);
        }
    }

}
class stSearchNode
{
    public int m_iMapID;
    public int m_iLevel;
    public List<int> m_vPath;
    public List<stSearchNode> m_vNodes;

    /// <summary>
    /// Copies the parent's path and appends its own id, so each node holds the full route from the
    /// source. For example, parent path [3, 7] with id 9 gives [3, 7, 9].
    /// </summary>
    public stSearchNode(int iID, int iLevel, List<int> vOldPath)
    {
        m_iMapID = iID;
        m_iLevel = iLevel;

        m_vPath = new List<int>();
        if (vOldPath != null)
        {
            m_vPath.AddRange(vOldPath);
        }
        m_vPath.Add(iID);
        m_vNodes = new List<stSearchNode>();
    }
}
public class CMapNodeSearchManage
{
    const int MAX_MAP_FIND_LEVEL = 12;
    
    private int m_iDestMapID;
    private int m_iTopLevel;
    private Dictionary<int, stMapNode> m_mapGameMaps;
    private List<int> m_lstClose;
    private List<int> m_vFinalPath;
    public CMapNodeSearchManage()
    {
    }
    /// <summary>
    /// After the keyword it reads a row count, then for each row a map id, a link count and that
    /// many triples of destination id, x and y. Any failed read returns false and leaves the maps
    /// read so far in place.
    /// </summary>
    public bool InitMapInfo()
    {
        m_mapGameMaps = new Dictionary<int, stMapNode>();
        m_lstClose = new List<int>();
        m_vFinalPath = new List<int>();
        string tabFile = "otherdata/attrres/mapfind";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(tabFile);
        if (csvFile == null)
        {
            return false;
        }
        string keyword = "yinku";
        if (!csvFile.SkipToKeyWord(keyword))
        {
            return false;
        }
        int iLineNum = 0;
        if (!csvFile.TextGetInt(out iLineNum, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iLoop = 0;
        for (iLoop = 0; iLoop < iLineNum; ++iLoop)
        {
            int iMapID = 0;
            int iLinkMapNum = 0;
            if (!csvFile.TextGetInt(out iMapID, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csvFile.TextGetInt(out iLinkMapNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            stMapNode oGameMapData = new stMapNode(iMapID);
            for (int iLreadMax = 0; iLreadMax < iLinkMapNum; ++iLreadMax)
            {
                int iDesMapId = 0;
                float iStationX = 0.0f;
                float iStationY = 0.0f;
                if (!csvFile.TextGetInt(out iDesMapId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!csvFile.TextGetFloat(out iStationX, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!csvFile.TextGetFloat(out iStationY, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                oGameMapData.AddTransPos(iDesMapId, iStationX, iStationY);
            }
            // A map id repeated in the table makes Dictionary.Add throw an ArgumentException.
            m_mapGameMaps.Add(iMapID, oGameMapData);

            csvFile.NextLine();
        }
        // This is true whenever the loop runs to its end, including for a count of 0. A negative
        // count skips the loop and yields false.
        return (iLoop == iLineNum) ? true : false;
    }
    /// <summary>
    /// Returns false when the two maps are equal or either one is not in the table. A one-hop route
    /// is found in round 1, and the search gives up after round 13 fails, so routes of up to 13
    /// hops are found.
    /// </summary>
    public bool Search(int iSrcID, int iDestID)
    {
        m_lstClose.Clear();
        m_vFinalPath.Clear();
        if (iSrcID == iDestID || !NodeIsValid(iSrcID) || !NodeIsValid(iDestID))
            return false;
        m_iTopLevel = 0;
        m_iDestMapID = iDestID;
        stSearchNode oRootNode = new stSearchNode(iSrcID, 1, null);
        // Closing the source at once keeps any branch from leading back to it.
        m_lstClose.Add(iSrcID);
        while (true)
        {
            bool bTmp = FindNextMap(oRootNode);
            m_iTopLevel++;
            if (bTmp)
            {               
                break;
            }
            else
            {
                if (m_iTopLevel > MAX_MAP_FIND_LEVEL)
                    return false;
            }
        }
        return true;
    }

    public void CalculateFinalInfo(LinkedList<stTransPos> lstTransPos)
    {
        if (lstTransPos == null)
            return;
        lstTransPos.Clear();
        // A route [a, b, c] gives two entries: the a-to-b link and the b-to-c link. After a failed
        // search the path is empty, so the list is only cleared.
        for (int iPos = 0; iPos < m_vFinalPath.Count - 1; ++iPos)
        {
            int iMapSrcId = m_vFinalPath[iPos];
            int iMapDestId = m_vFinalPath[iPos + 1];
            stTransPos oTransPos = GetTransPos(iMapSrcId, iMapDestId);
            lstTransPos.AddLast(oTransPos);
        }
    }

    /// <summary>
    /// Descends to the leaves and expands each one into its unclosed neighbours, so every call adds
    /// one level. When a leaf reaches the destination, that leaf's path plus the destination go
    /// into m_vFinalPath and the whole search stops.
    /// </summary>
    private bool FindNextMap(stSearchNode node)
    {

        int iCurNodeMapId = node.m_iMapID;
        if (node.m_vNodes.Count != 0)
        {
            for (int i = 0; i < node.m_vNodes.Count; i++)
            {
                bool bTmp = FindNextMap(node.m_vNodes[i]);
                if (bTmp)
                {
                    return true;
                }
            }
        }
        else
        {
            //记录
            stMapNode oCurMapData;
            if (m_mapGameMaps.TryGetValue(iCurNodeMapId, out oCurMapData))
            {
                foreach (stTransPos oTrans in oCurMapData.m_mapLinkMapsInfo.Values)
                {
                    int iNextID = oTrans.m_iMapID;

                    //查找路径片段
                    if (!IsClose(iNextID))
                    {
                        //找到终点

                        if (iNextID == m_iDestMapID)
                        {
                            m_vFinalPath.AddRange(node.m_vPath);
                            m_vFinalPath.Add(iNextID);
                            return true;
                        }
                        else
                        {
                            //记录
                            stSearchNode vNewNode = new stSearchNode(iNextID, node.m_iLevel+1, node.m_vPath);

                            node.m_vNodes.Add(vNewNode);                         

                            // Closing a map when it is first added means it appears only once in
                            // the tree.
                            m_lstClose.Add(iNextID);
                        }
                    }
                }
            }
        }

        return false;
    }

    public bool NodeIsValid(int iID)
    {
        return m_mapGameMaps.ContainsKey(iID);
    }

    private bool IsClose(int iID)
    {
        return m_lstClose.Contains(iID);
    }

    private stTransPos GetTransPos(int iSrcID, int iDestID)
    {

        stTransPos oTransPosNone = new stTransPos(0, 0.0f, 0.0f);
        stMapNode oCurMapData;
        if (m_mapGameMaps.TryGetValue(iSrcID, out oCurMapData))
        {
            oTransPosNone = oCurMapData.GetTransPos(iDestID);
        }
        return oTransPosNone;
    }
}
