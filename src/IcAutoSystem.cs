/*
 * Tracks which roles are under automatic control and switches each role's AI flag on and back.
 * Start queues an AutoData entry with needSet, Update applies it on a later tick by saving the
 * role's previous AI flag and enabling AI, and Stop restores that flag only if Update got that
 * far. SetCurrentServant keeps the current servant in curServant, and Pause and Update also write
 * the application-wide m_updateRoleAI flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Per-role record kept in IcAutoSystem's list; updateAI holds the role's AI flag from before
/// automatic control so Restore can put it back.
/// </summary>
public class AutoData
{
    public IcRole role;
    public int sightRange;   // 视野范围 
    public bool updateAI;
    public float fov;
    public int sightAngle;   //视野角度 是以前方为0度。
    public bool losCheck;	//视线检查 
    public bool isMoving;
    public Vector3 moveTarget;
    public float moveThreshold;
    /// <summary>
    /// True from Start until Update calls Set; while true, Restore leaves the role's AI flag
    /// untouched because nothing has been saved yet.
    /// </summary>
    public bool needSet;

}

/// <summary>
/// 自动系统。
/// 
/// AI存储在system.current~
/// 
/// Attentions： 使用者站立的地图最好是非安全地图，客户端最好但不强制取消掉了该系统前使用者的tab选中状态。
/// </summary>
public class IcAutoSystem
{
    //自动战斗/自动寻路/自动回复均使用此系统。
    private bool mPause;
    /// <summary>
    /// Entries are looked up by role id; Start removes any existing entry for the role before
    /// adding, so each id appears at most once through Start.
    /// </summary>
    private LinkedList<AutoData> m_data = new LinkedList<AutoData>();

    /// <summary>
    /// Compared by reference in Stop, while list entries are matched by role id.
    /// </summary>
    private IcRole curServant;

    /// <summary>
    /// 根据role的id查找数据。
    /// 返回查找到的数据，查询不到则返回null。
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public AutoData GetData(IcRole role)
    {
        // Returns the first entry whose role id matches, scanning from the head; a null role or an
        // empty list gives null.
        if (null == role || 0 == m_data.Count)
        {
            return null;
        }

        for (LinkedListNode<AutoData> pNode = m_data.First; null != pNode; pNode = pNode.Next)
        {
            AutoData pData = pNode.Value;
            if (null != pData && null != pData.role && pData.role.m_iId == role.m_iId)
            {
                return pData;
            }
        }
        return null;
    }

    public bool IsEmpty()
    {
        return 0 == m_data.Count;
    }

    /// <summary>
    /// 开始自动状态
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public bool Start(IcRole role)
    {
        //先停止
        Stop(role);

        //now we set it
        AutoData pData = new AutoData();
        pData.role = role;
        pData.needSet = true;

        // Calling Start again for the same role first restores and drops the old entry, so the new
        // entry starts over with needSet true.
        m_data.AddLast(pData);

        return true;
    }

    /// <summary>
    /// 停止自动状态
    /// </summary>
    /// <param name="role"></param>
    public void Stop(IcRole role)
    {
        AutoData pData = GetData(role);

        if (null != pData)
        {
            // Restore runs before removal and before StopMove and SetAutoFight(false); a role with
            // no entry is left untouched.
            Restore(pData);
            m_data.Remove(pData);
            if (role == curServant)
            {
                curServant = null;
            }

            role.StopMove();
            role.SetAutoFight(false);
        }
    }

    /// <summary>
    /// 临时暂停与继续自动状态更新
    /// </summary>
    public bool Pause
    {
        get
        {
            return this.mPause;
        }
        set
        {
            // Only a change writes m_updateRoleAI, so pausing turns role AI updates off and
            // resuming turns them on.
            if (mPause != value)
            {
                //主角受AI影响(同时控制寻路-自动战斗)
                CGameWorld.GetApp().m_updateRoleAI = !value;


                mPause = value;
            }
        }
    }

    /// <summary>
    /// 停止所有自动
    /// </summary>
    public void StopAll()
    {
        // Clears the current servant through Stop first, so curServant is null before the loop.
        this.SetCurrentServant(null);//人物必须在sevant容器里
        LinkedListNode<AutoData> pNode = m_data.First;
        while (null != pNode)
        {
            // The next node is taken before Stop, because Stop removes the current node from the
            // list.
            LinkedListNode<AutoData> pNext = pNode.Next;
            AutoData pData = pNode.Value;
            if (null != pData)
            {
                Stop(pData.role);
            }
            pNode = pNext;
        }

        m_data.Clear();
    }

    /// <summary>
    /// 修改Current数据为自动状态。
    /// </summary>
    /// <param name="data"></param>
    private void Set(AutoData data)
    {
        if (null == data || null == data.role)
        {
            return;
        }

        IcRole pRole = data.role;

        // Saves the role's own AI flag before forcing it on; moveThreshold starts at 25 for each
        // newly set entry.
        data.updateAI = pRole.IsControlledByAI();

        data.isMoving = false;
        data.moveTarget = Vector3.zero;
        data.moveThreshold = 25f;
        pRole.SetControlledByAI(true);
    }

    /// <summary>
    /// 改回data到情况
    /// </summary>
    /// <param name="data"></param>
    private void Restore(AutoData data)
    {
        if (null != data && !data.needSet)
        {
            IcRole role = data.role;
            if (null != role)
            {
                role.SetControlledByAI(data.updateAI);
            }
        }
    }

    /// <summary>
    /// 是否允许自动
    /// </summary>
    /// <returns></returns>
    private bool AutoStatusCheck()
    {
        return true;
    }

    /// <summary>
    /// 对于系统，影响全局变量到，影响人物的更新顺序。
    /// </summary>
    public void Update()
    {
        if (m_data.Count > 0 && !this.Pause)
        {
            CBaseMap pMap = CGameWorld.GetMap();

            // Nothing runs without a map or on the main city map, and the AI flag is left as it
            // was.
            if (null == pMap || pMap.IsMainCityMap())
            {
                return;
            }


            CGameWorld.GetApp().m_updateRoleAI = true;

            //剧情权限
            if (CGameWorld.GetApp().IsDrama())
            {
                // During a drama, role AI updates are switched off and no entry is set up this
                // tick.
                CGameWorld.GetApp().m_updateRoleAI = false;
                return;
            }
            CGameWorld.GetApp().m_updateRoleAI = true;

            // Client dungeon maps skip the servant refresh, which reads CGameWorld.FightRole.
            if (!pMap.IsClientDungeonMap())
            {
                this.UpdateCurrentServant();
            }


            for (LinkedListNode<AutoData> pNode = m_data.First; null != pNode; pNode = pNode.Next)
            {
                AutoData pData = pNode.Value;

                if (null != pData)
                {
                    IcRole pRole = pData.role;
                    if (null == pRole || !pRole.IsExist())
                    {
                        continue;
                    }
                    // Set runs once per entry, on the first tick its role exists; roles that are
                    // missing or gone wait for a later tick.
                    if (pData.needSet)
                    {
                        Set(pData);
                        pData.needSet = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 告诉系统人物跟随的是谁。宠物/人物都有可能。
    /// </summary>
    /// <param name="servant"></param>
    public bool SetCurrentServant(IcRole servant, bool sendMsg = false)
    {
        if (null == servant)
        {
            // Passing null stops whatever servant is current and returns false.
            this.Stop(this.curServant);
            return false;
        }
        if (!AutoStatusCheck())
        {
            return false;
        }
        //人物必须在sevant容器里
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (null != pPlayer)
        {
            int index = -1;
            // A servant is accepted only if the main player lists it as a fight servant; otherwise
            // nothing changes and false is returned.
            if (pPlayer.GetFightServantIndex(servant, out index))
            {
                this.Stop(this.curServant);

                // The old servant is stopped before the new one starts, so its saved AI flag is
                // restored first.
                this.Start(servant);
                this.curServant = servant;
                if (index >= 0 && sendMsg)//MSG
                {
				    // 发消息，现在不维护
					return true;
                }
				return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取当前跟随容器中的某人
    /// 目前还有很多游离不在集合内的人。
    /// </summary>
    /// <param name="searchBegin"></param>
    /// <returns></returns>
    private IcRole GetServant(int searchBegin)
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (null == pPlayer)
        {
            return null;
        }

        IcRole pRole = CGameWorld.FightRole();
        int servantCnt = pPlayer.GetFightServantCount();
        
        if (servantCnt < 1 ||  searchBegin < 0 || searchBegin >= servantCnt)
        {
            return pRole;
        }

        return pRole;
    }

    /// <summary>
    /// 每tick都设置当前跟随对象
    /// </summary>
    /// <returns></returns>
    private IcRole UpdateCurrentServant()
    {
        IcRole pRole = CGameWorld.FightRole();
        return pRole;
    }
}
