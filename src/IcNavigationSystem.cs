/*
 * Walks the main role to a map position, crossing maps when needed. SetTarget gets a map route
 * from CMapNodeSearchManage, queues each link position plus the final point in mNavList, and
 * MoveToNext moves to them one at a time. Only the last move carries OnReached, which runs the
 * target NPC's Lua action, clears the route and starts the automatic task. Stop clears the route
 * and turns the auto-route UI state off.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcNavigationSystem
{
    private IcRole m_owner;
    private int m_targetNpc;
    LinkedList<stTransPos> mNavList = new LinkedList<stTransPos>();

    private bool m_pathfindingEnd = false;

    public IcNavigationSystem(IcRole owner)
    {
        m_owner = owner;
    }

    public void Init()
    {
        mNavList.Clear();
        m_targetNpc = 0;
    }
    public void Stop()
    {
        Init();
        IcCommonUIManager.Instance.SetTaskStateUIAutoRout(false);
    }

    public bool SetTarget(int npcId)
    {
        NpcPosInfoData takePosData = CGameWorld.GetRoleManager().GetTaskNpcPos();
        if (takePosData != null)
        {
            NPCPOSINFO stPosData;
            if (takePosData.Get(npcId, out stPosData) && stPosData != null)
            {
                // Chooses which of the NPC's two stored positions to use from the role attribute
                // minus one; any result outside 0 to 1 uses 0. For example, 2 gives index 1, while
                // 0 or 5 give index 0.
                int iRoleChgId = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_HUANID) - 1;
                if (iRoleChgId < 0 || iRoleChgId > 1)
                {
                    iRoleChgId = 0;
                }
                return SetTarget(stPosData.m_iMapId[iRoleChgId], stPosData.m_iX[iRoleChgId], stPosData.m_iZ[iRoleChgId], npcId);
            }
        }
        return false;
    }
    public void SetTarNpc(int inpcId, Vector3 pos)
    {
        m_targetNpc = inpcId;
        MoveTo(pos);
    }

    public bool SetTarget(int mapId, float posX, float posZ, int npcId)
    {
        stMapLevel mapInfo = new stMapLevel();
        mapInfo.m_iId = mapId;
        // The cast comes before the doubling, so 10.7 becomes 20 in the UI target.
        mapInfo.m_iPosX = (int)posX * 2;
        mapInfo.m_iPosY = (int)posZ * 2;
        mapInfo.m_iTargetId = npcId;
        mapInfo.m_iPhyle = 0;               //map 001.csv不填写阵营
        IcCommonUIManager.Instance.TaskMapTarget = mapInfo;

        if (mNavList == null)
            return false;
        mNavList.Clear();
        m_targetNpc = npcId;


        int iLocalCurMapID = CGameWorld.GetMapId();
        // On the current map, the role goes straight to the point without a route search.
        if (iLocalCurMapID == mapId)
        {
            return MoveTo(new Vector3(posX, 0, posZ));
        }

        CMapNodeSearchManage oSearchManage = CGameWorld.GetSceneManager().GetMapPath();
        if (oSearchManage != null)
        {
            bool bFlag = oSearchManage.Search(iLocalCurMapID, mapId);
            if (bFlag)
            {
                oSearchManage.CalculateFinalInfo(mNavList);
                stTransPos oFinalPos = new stTransPos(mapId, posX, posZ);
                // The destination point goes after the link positions, so the route ends at the
                // target itself.
                mNavList.AddLast(oFinalPos);
                return MoveToNext();
            }
        }

        return false;
    }

    private bool MoveTo(Vector3 pos)
    {
        if (m_owner == null) return false;

        bool bval = m_owner.MoveTo(pos, true, false, OnReached, true);
        if (bval)
        {
            IcCommonUIManager.Instance.SetTaskStateUIAutoRout(true);
        }
        return bval;
    }

    public bool MoveToNext()
    {
        if (m_owner == null) return false;
        if (mNavList == null) return false;
        if (mNavList.Count < 1) return false;

        stTransPos oCurPos = mNavList.First.Value;

        mNavList.RemoveFirst();
        IcRoleMove.OnTargetReachedCallBack callBack = null;
        // Intermediate points pass no callback, so moving past them needs another MoveToNext call.
        // A failed move stops and clears the route.
        if (mNavList.Count < 1)
        {
            //last one
            callBack = OnReached;
        }
        // m_iY holds the Z coordinate of the ground position.
        bool bVal = m_owner.MoveTo(new Vector3(oCurPos.m_iX, 0, oCurPos.m_iY), true, false, callBack, true);
        if (bVal)
        {
            IcCommonUIManager.Instance.SetTaskStateUIAutoRout(true);
        }
        else
        {
            Stop();
        }
        return bVal;
    }

    private void OnReached()
    {
        // Stays true until InitPathfindingEnd resets it.
        m_pathfindingEnd = true;
        if (m_targetNpc != 0)
        {
            IcCommonUIManager.Instance.ExecLua(m_targetNpc);
        }
        /* <!--Lua任务寻路完成到达目标地点自动任务 -->*/
        Stop();
        CGameWorld.MainRole().StartAutoTask();
    }

    public bool GetPathfindingEnd()
    {
        return m_pathfindingEnd;
    }

    public void InitPathfindingEnd()
    {
        m_pathfindingEnd = false;
    }

}
