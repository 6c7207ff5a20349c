/*
 * Mount equipment that a role sits on. When its asset loads, the ride copies the actor's capsule
 * collider, builds an animator if the model has one and finds its center and sit nodes. It then
 * moves itself under the scene's role root and the role under the sit node, keeping the role's
 * world position and rotation, and finally mounts the owner. Animation calls go to the ride's
 * animator when there is one, and destroying the ride adjusts the owner's HUD height before base
 * cleanup.
 */
using System;
using UnityEngine;


public class IcRide : IcEquipment
{
    IcAnimator m_animator;
    IcRuntimeAnimatorControllerInfo m_controllerInfo;

    public Transform center { get; private set; }
    public Transform sit { get; private set; }

    //----------------------------------------------------------------
    public override void ChangeAsset(string assetPath)
    {
        base.ChangeAsset(assetPath);
    }

    //----------------------------------------------------------------
    void OnDestroy()
    {
        // OnDestroy runs the same cleanup as an explicit DestroyEquip call.
        DestroyEquip();
    }

    //--------------------------------------------------------------------
    public override void DestroyEquip()
    {
        if (owner != null)
        {
            owner.AdjustHudHeight(true);
        }

        base.DestroyEquip();
    }

    //---------------------------------------------------------------
    void InitCollider()
    {
        if (m_actor == null || m_actor.m_collider == null)
        {
            return;
        }

        // The capsule takes its center, radius and height from the actor's capsule collider.
        // The actor's own collider is destroyed so only this one remains.
        CapsuleCollider col = gameObject.AddComponent(typeof(CapsuleCollider)) as CapsuleCollider;
        CapsuleCollider src = m_actor.m_collider;
        if (src != null)
        {
            col.center = src.center;
            col.radius = src.radius;
            col.height = src.height;
        }

        CUtil.Destroy(m_actor.m_collider);
        m_actor.m_collider = null;
    }

    //--------------------------------------------------------------
    protected override void Loaded(UnityEngine.Object asset, string assetPath)
    {
        // A failed load is only logged, so collider, animator and mounting are all skipped.
        if (asset == null)
        {
            IcLog.LogError("Load " + assetPath + " failed.");
            return;
        }

        base.Loaded(asset, assetPath);

        InitCollider();
        InitAnimator(mLoadedEquip);

        if (owner != null && owner.actorTransform != null)
        {
            if (m_actor != null)
            {
                center = m_actor.GetNodeTrans(eActorNode.center);
                sit = m_actor.GetNodeTrans(eActorNode.sit);
            }

            //for: seat transform in ride actor and root transform calculation
            Vector3 pos = owner.actorTransform.position;
            Quaternion rot = owner.actorTransform.rotation;

            // Zeroing the local placement puts the role exactly on the seat node once it is
            // reparented; the saved world position and rotation are reapplied afterwards.
            owner.actorTransform.localPosition = Vector3.zero;
            owner.actorTransform.localRotation = Quaternion.identity;

            // The scale is clamped to at least 0.1, so 0.05 becomes 0.1. The ride's local scale is
            // multiplied by it and the role's local scale is divided by it after the move under
            // the seat, so a scale of 2 doubles the ride and halves the role's local scale.
            if (m_lossyScale < 0.1f)
            {
                m_lossyScale = 0.1f;
            }

            cachedTransform.localScale *= m_lossyScale;

            Transform roleRoot = CGameWorld.GetSceneManager().GetRoleRoot();

            CUtil.AddChild(roleRoot, cachedTransform, true, false);
            CUtil.AddChild(this.sit, owner.actorTransform, true, false);

            owner.actorTransform.localScale /= m_lossyScale;

            owner.SetPosition(pos);
            owner.SetRotation(rot);

            //for: role mount finally
            Mount();
        }
    }

    //--------------------------------------------------------------
    void Mount()
    {
        if (owner != null)
        {
            owner.Mount();
        }
    }

    //---------------------------------------------------------------
    public float GetOneStepDistance()
    {
        // Divides m_arunStepCentimeter by 100 and multiplies by the ride scale, with a floor of
        // 0.1, or returns 1 when there is no actor: 80 at scale 1.5 gives 0.8 × 1.5 = 1.2.
        float distance = 1f;
        if (m_actor != null)
        {
            distance = m_actor.m_arunStepCentimeter / 100f;
            distance *= m_lossyScale;

            if (distance < 0.1f)
            {
                distance = 0.1f;
            }
        }

        return distance;
    }

    //-----------------------------------------------------------
    void InitAnimator(GameObject go)
    {
        // Without an Animator on the loaded object m_animator stays null, and all the animation
        // overrides below do nothing.
        Animator animator = go.GetComponent<Animator>();
        if (animator == null)
        {
            return;
        }

        m_animator = new IcAnimator();
        m_animator.InitAnimator(this.owner, animator);
    }

    //-----------------------------------------------------------
    public bool GetAnimationLength(eAnimatorState eState, out float animationLength)
    {
        animationLength = 0f;

        // Returns false with length 0 when no controller info is set; otherwise the length comes
        // from transitionsTo for the given state.
        if (m_controllerInfo == null)
        {
            return false;
        }

        return m_controllerInfo.transitionsTo.TryGetValue(eState, out animationLength);
    }

    //------------------------------------------------------------
    public override void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = Single.NegativeInfinity)
    {
        if (m_animator != null)
        {
            m_animator.PlayAnimatorState(state, layer, normalizedTime);
        }
    }

    //-------------------------------------------------------------
    public override void SetAnimatorState(eAnimatorState state, float transitionTime)
    {
        if (m_animator != null)
        {
            m_animator.SetState(state, transitionTime);
        }
    }

    //-------------------------------------------------------------
    public override void StopAnimation()
    {
        if (m_animator != null)
        {
            m_animator.StopAnimation();
        }
    }

    //-------------------------------------------------------------
    public override void ResumeAnimation()
    {
        if (m_animator != null)
        {
            m_animator.ResumeAnimation();
        }
    }
    public override void SetAnimationSpeed(float speed)
    {
        if (m_animator != null)
        {
            m_animator.SetAnimationSpeed(speed);
        }
    }

    public void ChangeGoName()
    {
    }
}
