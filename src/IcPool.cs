/*
 * Holds one free-list pool per kind of state context, plus pools for state entries and fight data,
 * so the AI states can take and return these objects without allocating each time. Init must run
 * first: until then every pool field is null, each New method returns null and each Delete method
 * does nothing. After Init, a New call gets an object even when a pool runs dry, because the
 * underlying pool creates a fresh one, so the INIT_COUNT constants only set how many are
 * preallocated. Objects go back through the matching Delete method, which routes state contexts to
 * a pool by their runtime type.
 */
using UnityEngine;

public class IcPool
{
    //---------------------------------------------------------------------
    // states pool
    private IcSimplePool<IcStateContext> m_sc = null;
    /// <summary>
    /// Subtype pools: contexts for the Animator, Idle, Die, Move and Halt states are pooled apart
    /// from the plain IcStateContext pool in m_sc.
    /// </summary>
    private IcSimplePool<IcStateContext_Animator> m_scAni = null;
    private IcSimplePool<IcStateContext_Idle> m_scIdle = null;
    private IcSimplePool<IcStateContext_Die> m_scDie = null;
    private IcSimplePool<IcStateContext_Move> m_scMove = null;
    private IcSimplePool<IcStateContext_Halt> m_scHalt = null;

    
    //---------------------------------------------------------------------
    // state entry pool
    private IcSimplePool<IcStateEntry> m_se = null;

    //---------------------------------------------------------------------
    // fight data pool
    private IcSimplePool<IcFightData> m_fightData = null;
    private IcSimplePool<IcFightTargetData> m_fightTarget = null;

    //---------------------------------------------------------------------
    private const int SC_INIT_COUNT = 50;
    /// <summary>
    /// Preallocation sizes passed to InitPool in Init. Going past them makes a pool allocate new
    /// objects rather than fail.
    /// </summary>
    private const int SC_ANI_INIT_COUNT = 100;
    private const int SC_IDEL_INIT_COUNT = 50;
    private const int SC_DIE_INIT_COUNT = 10;
    private const int SC_MOVE_INIT_COUNT = 20;
    private const int SC_HALT_INIT_COUNT = 20;
    private const int SE_INIT_COUNT = 100;
    private const int FIGHT_DATA_INIT_COUNT = 100;
    private const int FIGHT_TARGET_INIT_COUNT = 100;

    public IcPool()
    {
        
    }

    // StateContext_Ani
    public IcStateContext_Animator NewStateContextAni()
    {
        // Stays null if Init has not run. The AI states pass such results straight to ChangeState,
        // so Init has to come before any state change.
        IcStateContext_Animator newObj = null;
        if (m_scAni != null)
        {
            newObj = m_scAni.GetNewNode();
        }
        return newObj;
    }

    // StateContext_Idle
    public IcStateContext_Idle NewStateContextIdle()
    {
        IcStateContext_Idle newObj = null;
        if (m_scIdle != null)
        {
            newObj = m_scIdle.GetNewNode();
        }
        return newObj;
    }

    // StateContext_Die
    public IcStateContext_Die NewStateContextDie()
    {
        IcStateContext_Die newObj = null;
        if (m_scDie != null)
        {
            newObj = m_scDie.GetNewNode();
        }
        return newObj;
    }

    // StateContext_Move
    public IcStateContext_Move NewStateContextMove()
    {
        IcStateContext_Move newObj = null;
        if (m_scMove != null)
        {
            newObj = m_scMove.GetNewNode();
        }
        return newObj;
    }

    // StateContext_Halt
    public IcStateContext_Halt NewStateContextHalt()
    {
        IcStateContext_Halt newObj = null;
        if (m_scHalt != null)
        {
            newObj = m_scHalt.GetNewNode();
        }
        return newObj;
    }

    // StateContext
    public IcStateContext NewStateContext()
    {
        IcStateContext newObj = null;
        if (m_sc != null)
        {
            newObj = m_sc.GetNewNode();
        }
        return newObj;
    }

    public void DeleteStateContext(IcStateContext node)
    {
        // The runtime type picks the pool, so a context goes back to the pool of its own subtype.
        // An object that matches none of the listed subtypes goes to the base pool.
        if (node is IcStateContext_Animator)
        {
            if (m_scAni != null)
            {
                m_scAni.DeleteNode(node as IcStateContext_Animator);
            }
        }
        else if (node is IcStateContext_Idle)
        {
            if (m_scIdle != null)
            {
                m_scIdle.DeleteNode(node as IcStateContext_Idle);
            }
        }
        else if (node is IcStateContext_Die)
        {
            if (m_scDie != null)
            {
                m_scDie.DeleteNode(node as IcStateContext_Die);
            }
        }
        else if (node is IcStateContext_Move)
        {
            if (m_scMove != null)
            {
                m_scMove.DeleteNode(node as IcStateContext_Move);
            }
        }
        else if (node is IcStateContext_Halt)
        {
            if (m_scHalt != null)
            {
                m_scHalt.DeleteNode(node as IcStateContext_Halt);
            }
        }
        else
        {
            // Fallback for plain IcStateContext objects, as handed out by NewStateContext.
            if (m_sc != null)
            {
                m_sc.DeleteNode(node);
            }
        }
    }

    // stState entry
    public IcStateEntry NewStateEntry()
    {
        IcStateEntry newObj = null;
        if (m_se != null)
        {
            newObj = m_se.GetNewNode();
        }
        return newObj;
    }

    // delete a state entry to the pool
    public void DeleteStateEntry(IcStateEntry node)
    {
        if (m_se != null)
        {
            m_se.DeleteNode(node);
        }
    }

    public IcFightData NewFightData()
    {
        IcFightData newObj = null;
        if (m_fightData != null)
        {
            newObj = m_fightData.GetNewNode();
        }
        return newObj;
    }

    public void DeleteFightData(IcFightData node)
    {
        if (m_fightData != null)
        {
            m_fightData.DeleteNode(node);
        }
    }

    public IcFightTargetData NewFightTargetData()
    {
        IcFightTargetData newObj = null;
        if (m_fightTarget != null)
        {
            newObj = m_fightTarget.GetNewNode();
        }
        return newObj;
    }

    public void DeleteFightTargetData(IcFightTargetData node)
    {
        if (m_fightTarget != null)
        {
            m_fightTarget.DeleteNode(node);
        }
    }

    public bool Init()
    {
        // Each pool is replaced by a fresh one, so calling Init again drops whatever was pooled
        // before.
        m_sc = new IcSimplePool<IcStateContext>();
        m_sc.InitPool(SC_INIT_COUNT);

        m_scAni = new IcSimplePool<IcStateContext_Animator>();
        m_scAni.InitPool(SC_ANI_INIT_COUNT);

        m_scIdle = new IcSimplePool<IcStateContext_Idle>();
        m_scIdle.InitPool(SC_IDEL_INIT_COUNT);

        m_scDie = new IcSimplePool<IcStateContext_Die>();
        m_scDie.InitPool(SC_DIE_INIT_COUNT);

        m_scMove = new IcSimplePool<IcStateContext_Move>();
        m_scMove.InitPool(SC_MOVE_INIT_COUNT);

        m_scHalt = new IcSimplePool<IcStateContext_Halt>();
        m_scHalt.InitPool(SC_HALT_INIT_COUNT);

        m_se = new IcSimplePool<IcStateEntry>();
        m_se.InitPool(SE_INIT_COUNT);

        m_fightData = new IcSimplePool<IcFightData>();
        m_fightData.InitPool(FIGHT_DATA_INIT_COUNT);

        m_fightTarget = new IcSimplePool<IcFightTargetData>();
        m_fightTarget.InitPool(FIGHT_TARGET_INIT_COUNT);

        // Always reports success; nothing here returns a failure.
        return true;
    }
}
