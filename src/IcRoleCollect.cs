/*
 * Base collecting behaviour for a role. StartCollect takes a target, the owner's enemy by default,
 * and either moves toward it through a move sub-state or drops the AI to idle when it cannot move.
 * UpdateCollect is called repeatedly: it stops collecting when the target has no HP or no longer
 * exists, and otherwise starts the collect animation and facing once. EndCollect resets the target
 * and timing, and virtual members let subclasses supply progress, validation and server replies.
 */
using UnityEngine;

public class IcRoleCollect
{
    /// <summary>
    /// Range at which chasing stops. ReachTarget adds MIN_DISTANCE_BIAS to it.
    /// </summary>
    protected const float COLLECT_DISTANCE = 2.0f;
    protected IcRole m_owner;
    protected IcRole m_mine;
    /// <summary>
    /// Time.time when the collect animation began. -1 means not started, which makes UpdateCollect
    /// start it exactly once.
    /// </summary>
    protected float m_startCollectTime = -1.0f;

    public IcRoleCollect(IcRole role)
    {
        m_owner = role;
    }

    public IcRole GetMine()
    {
        return m_mine;
    }

   
    public virtual IcRole GetNewMine()
    {
        if (null == m_owner)
        {
            return null;
        }

        return m_owner.GetEnemy();
    }

   
    public virtual float GetCollectStatus()
    {
        return -1.0f;
    }

    public virtual bool TryStartCollect(IcRole mine)
    {
        return true;
    }

   
    public virtual void StartCollect()
    {
        if (null == m_owner)
        {
            return;
        }

        m_mine = GetNewMine();
        m_startCollectTime = -1.0f;

        ReachTarget(m_mine);
    }

  
    public virtual void UpdateCollect()
    {
        if (null == m_owner || null == m_mine)
        {
            return;
        }

        if (m_mine.GetAttr((int)ERoleAttr.ERA_HP) <= 0 || !m_mine.IsExist())
        {
            m_owner.StopCollect();
            return;
        }

        if (m_startCollectTime < 0.0f)
        {
            StartCollect(m_mine);
        }
    }


    public virtual void EndCollect()
    {
        m_mine = null;
        m_startCollectTime = -1.0f;
    }

    
    public virtual bool RecvCollectCmd(int cmd, CG_CmdPacket pPacket)
    {
        return false;
    }

   
    protected void StartCollect(IcRole mine)
    {
        if (null == m_owner || null == mine)
        {
            return;
        }

        if (!m_owner.IsInAnimatorState(eAnimatorState.collect))
        {
            m_owner.ChangeAnimatorState(eAnimatorState.collect);
        }

        m_startCollectTime = Time.time;

        Vector3 direction = (mine.GetPosition() - m_owner.GetPosition()).normalized;
        m_owner.TurnToAttack(direction);
    }


    protected void ReachTarget(IcRole mine)
    {
        if (null == m_owner || null == mine)
        {
            return;
        }

        // A target that cannot be approached sends the main AI to idle.
        if (!ReachTarget(mine.GetPosition()))
        {
            m_owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
        }
    }


    /// <summary>
    /// Compares squared XZ distance against the squared chase distance, which avoids a square root.
    /// Example: with bias b, any target farther than (2 + b) squared gets a chase position 2 short
    /// of it, and the move sub-state is flagged to revert to its super state. Returns true when
    /// already in range or when movement started.
    /// </summary>
    private bool ReachTarget(Vector3 target)
    {
        if (null == m_owner)
        {
            return false;
        }

        IcRoleMove roleMove = m_owner.GetRoleMove();
        if (null == roleMove)
        {
            return false;
        }

        float dirLength = IcMathUtil.SqrMagnitudeXZ(target, m_owner.GetPosition());
        float chaseDist = COLLECT_DISTANCE + RoleDefine_Globe.MIN_DISTANCE_BIAS;

        if (dirLength > chaseDist * chaseDist)
        {
            Vector3 targetPosition = m_owner.CalcChaseToPosition(target, COLLECT_DISTANCE);
            roleMove.m_moveParam = new stMoveParam(targetPosition);
            if (roleMove.MoveTo())
            {
                IcStateContext_Move moveStateContext = CGameWorld.GetPool().NewStateContextMove();
                if (null != moveStateContext)
                {
                    moveStateContext.m_bRevertToSuperState = true;
                    m_owner.GetMainAI().ChangeToSubState(IcRoleAIState_Move.Instance(), moveStateContext);

                    return true;
                }
            }
        }
        else
        {
            return true;
        }

        return false;
    }
}
