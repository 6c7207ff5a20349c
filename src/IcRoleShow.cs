/*
 * Displays a role model in UI, built from an IcRole that the role manager creates for a given role
 * type. Init creates the role, copies display data from an optional reference role and subscribes
 * OnLoaded. CreateRole then starts creation. When loading finishes, OnLoaded moves the model to
 * the UI layer, places and scales it, attaches any chosen effect, runs queued refresh callbacks
 * and applies the ride effect. Update is meant to be called every frame, and Destroy releases the
 * role and effect.
 */
using UnityEngine;

public class IcRoleShow
{
    public delegate void RefreshView(IcRoleShow roleShow);

    /// <summary>
    /// Callbacks queued by AddRefreshViewCB while the model is still loading; every run of OnLoaded
    /// invokes them all.
    /// </summary>
    public event RefreshView refreshViewCB;

    private IcRole m_role;
    private IcRole m_referenceRole;

    private Transform m_trans;
    private GameObject m_go;

    private TEquipEffect m_pEquipEffect;

    private IcEffectFixPosition m_effect;
    private int m_effectTypeId; 

    /// <summary>
    /// Copied into the created role during Init, so it must be set before Init is called.
    /// </summary>
    public int m_iInitType = -1;
    private bool m_bRideEffectShow = true;

    public bool Init(int iRoleType, IcRole referenceRole = null)
    {
        // Init returns false without subscribing when the manager cannot create a role of this
        // type.
        m_role = CGameWorld.GetRoleManager().CreateRole(iRoleType);
        if (m_role == null)
        {
            return false;
        }

        CopyData(referenceRole);
        m_referenceRole = referenceRole;

        // init
        m_role.m_roleInitType = m_iInitType;

        // OnLoaded needs this subscription; without it the model is never positioned and refresh
        // callbacks never run.
        m_role.OnRoleLoaded += OnLoaded;

        return true;
    }

    public void CreateRole()
    {
        if (m_role != null)
        {
            m_role.CreateRole();
        }
    }

    // 获得show中的Role
    public IcRole GetRole()
    {
        return m_role;
    }

    // 获得生成IcRole时参照的IcRole
    public IcRole GetReferenceRole()
    {
        return m_referenceRole;
    }

    public void SetShowType(int iIndex, int iShowType = 0, int iEffectIndex = 0)
    {
        if (m_role == null)
        {
            return;
        }
        m_role.SetShowType(iIndex, iShowType, iEffectIndex);
    }

    private void CopyData(IcRole referenceRole)
    {
        if (referenceRole == null || m_role == null)
        {
            return;
        }
        // Array.CopyTo throws if the new role's arrays are shorter than the reference role's.
        referenceRole.m_showType.CopyTo(m_role.m_showType, 0);
        referenceRole.m_showEffect.CopyTo(m_role.m_showEffect, 0);

        // hide weapon，显示武器可能会出问题
        m_role.SetShowTypeFilter(5, true); //(int)EquipSlot.WEAPON
    }

    public void Update()
    {
        if (m_role == null)
        {
            return;
        }

        // Skips the equipment and animator refresh until the role's model exists.
        if (!m_role.IsExist())
        {
            return;
        }

        // 此处用于 update ShowType 的变化
        m_role.UpdateRoleEquipAndEffect();

        // 此处用于 在Create的过程中出现了 animator=null 的情况下的补救
        m_role.UpdateAnimator();
    }

    public void Destroy()
    {
        if (m_role != null)
        {
            m_role.DestroyRole(false, true);
            m_role = null;
        }

        m_referenceRole = null;

        // Also resets the chosen effect id, so a later effect needs AttachEffect(int) again.
        RemoveEffect();
    }

    public Transform GetShowTrans()
    {
        return m_trans;
    }

    public GameObject GetShowGo()
    {
        return m_go;
    }
    
    // 加载好model之后调用
    public void OnLoaded(IcRole role)
    {
        if (role == null)
        {
            return;
        }

        IcRoleShowData roleShowData = role.GetRoleShowData();
        if (roleShowData == null)
        {
            return;
        }

        // GameObject
        m_go = role.GetGameObject();
        if (m_go == null)
        {
            return;
        }

        // Trans
        m_trans = m_go.transform;
        if (m_trans == null)
        {
            return;
        }

        // The model's layer is switched to the UI layer before it is placed.
        CUtil.SetLayerRecursivelyExceptParticles(m_go, CUtil.UILayer_0_31);

        // 调整位置大小
        m_trans.localPosition = Vector3.zero;
        // Uniform scale from show data, e.g. modelViewScale 2 gives (2,2,2); the same factor is
        // recorded on the role as its original scale.
        Vector3 scale = Vector3.one * roleShowData.modelViewScale;
        m_trans.localScale = scale;
        role.SetOrigiModelScale(roleShowData.modelViewScale);

        // 调试位置，位置的y属性忽略掉，直接用model的mode位置
        float y = roleShowData.modelTaskY;
        // Replaces the zero position set above, keeping only the show data's y offset.
        m_trans.localPosition = new Vector3(0, y, 0);

        // attach effect
        AttachEffect();

        if (refreshViewCB != null)
        {
            refreshViewCB(this);
        }

        UpdateRideEffect();
    }

    public void ShowRideEffectOnRideInfoUI(int iShowType, int iEffectIndex)
    {
        if (iShowType < 0 || iEffectIndex < 0)
            return;

        // Only stores the effect; UpdateRideEffect applies it, and OnLoaded calls that once the
        // model is ready.
        m_pEquipEffect = CGameWorld.GetEquipDataManager().GetEffect(iShowType, iEffectIndex);
    }

    public void UpdateRideEffect()
    {
        if (m_role != null && m_pEquipEffect != null)
            m_role.SetRiderEffect(m_pEquipEffect, m_bRideEffectShow);
    }

    public void UpdateRiderEffectScale()
    {
        if (m_role != null)
            m_role.SetRiderEffectScale();
    }

    public void SetRideEffect(bool bShow)
    {
        m_bRideEffectShow = bShow;
        if (m_role != null)
            m_role.HideRiderEffect(m_bRideEffectShow);
    }

    //如果此时已经加载完成，则回调，否则等到加载完成以后调用
    public void AddRefreshViewCB(RefreshView cb)
    {
        if (m_role == null || cb == null)
        {
            return;
        }

        // Runs the callback immediately when the model already exists; otherwise it waits for
        // OnLoaded.
        if (m_role.IsExist())
        {
            cb(this);
        }
        else
        {          
            refreshViewCB += cb;
        }
    }

    public void Show(bool bShow)
    {
        if (m_role == null)
        {
            return;
        }

        m_role.Hide(!bShow);

        ShowEffect(bShow);
    }

    /// <summary>
    /// Replaces the current effect; before the model has loaded, only the id is kept and OnLoaded
    /// attaches it later.
    /// </summary>
    public void AttachEffect(int effectId)
    {
        RemoveEffect();
        m_effectTypeId = effectId;

        AttachEffect();
    }

    private void RemoveEffect()
    {
        m_effectTypeId = 0;

        if (m_effect != null)
        {
            m_effect.Delete();
            m_effect = null;
        }
    }

    private void AttachEffect()
    {
        // Attaches only when the model transform exists, no effect is already attached, and an id
        // other than 0 is set.
        if (m_trans != null && m_effect == null && m_effectTypeId != 0)
        {
            m_effect = CGameWorld.GetEffectManager().AddEffectBase(m_effectTypeId);
            if (m_effect != null)
            {
                m_effect.localPosition = Vector3.zero;
                m_effect.CreateEffect();
                m_effect.SetCacheType(eEffectCacheType.none);
                m_effect.SetParant(m_trans, true, false);
                m_effect.PlayEffect();
            }
        }
    }

    private void ShowEffect(bool bShow)
    {
        if (m_effect != null)
        {
            m_effect.Show(bShow);
        }
    }
}
