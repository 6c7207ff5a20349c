/*
 * Equipment whose loaded mesh is bound onto the owner's skeleton. On load it instantiates the
 * asset temporarily, rebinds its bones by name to the owner's hierarchy, copies mesh, bones and
 * materials onto m_skinnedMeshRenderer and notifies the owner. It then sets up as many as two
 * extra-bone animators from the prefab's actor and destroys the temporary instance. Animation
 * calls fan out to those animators, and DestroyEquip clears effects, disables the extra animators
 * and unloads the asset bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcSkinnedEquipment : IcEquipment
{
    const int MAX_ANIMATOR_COUNT = 2;
    IcAnimator[] m_animators = new IcAnimator[MAX_ANIMATOR_COUNT];
    public SkinnedMeshRenderer m_skinnedMeshRenderer;

    //----------------------------------------------
    static List<Transform> m_boneList = new List<Transform>(50);

    //----------------------------------------------
    protected override void Loaded(UnityEngine.Object asset, string assetPath)
    {
        if (asset == null)
	    {
            IcLog.LogError("Load " + assetPath + " failed.");
            return;
	    }

        // Without an owner there is no skeleton to bind to, so loading stops before mLoaded is
        // set.
        if (owner == null)
        {
            return;
        }

        GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
	    if (go != null)
	    {
		    SkinnedMeshRenderer skinnedMeshRenderer = go.GetComponentInChildren<SkinnedMeshRenderer>();
            // The copy happens only when this component already has a target renderer assigned;
            // the prefab's own renderer serves only as a source.
            if (skinnedMeshRenderer != null && m_skinnedMeshRenderer != null)
            {
                Transform[] bones = skinnedMeshRenderer.bones;

                //find new bones
                m_boneList.Clear();
                // m_boneList is static and shared by every instance, so it is cleared before and
                // after each use to keep stale bones from carrying over.
                for (int i = 0; i < bones.Length; i++)
                {
                    Transform t = bones[i];
                    Transform boneTrans = null;
                    if (t != null)
                    {
                        // Bones are matched by name anywhere under the owner's hierarchy; an
                        // unmatched name leaves a null entry.
                        GameObject boneGo = CUtil.FindInChildren(owner.GetGameObject(), t.name, true);
                        boneTrans = (boneGo == null) ? null : boneGo.transform;
                    }
                    // Keep one entry per source bone so indices stay aligned with the mesh
                    // bindposes.
                    m_boneList.Add(boneTrans);
                }

                // Mesh, remapped bones and materials move onto the persistent renderer, after
                // which the instantiated prefab is no longer needed.
                m_skinnedMeshRenderer.sharedMesh = skinnedMeshRenderer.sharedMesh;
                m_skinnedMeshRenderer.bones = m_boneList.ToArray();
                m_skinnedMeshRenderer.sharedMaterials = skinnedMeshRenderer.sharedMaterials;

                owner.OnChangeSkinnedEquip(m_skinnedMeshRenderer);

                m_boneList.Clear();

                InitExtraBoneAnimator(go.GetComponent<IcActor>());
            }
	    }
	    else
	    {
		    IcLog.LogWarning(string.Format("instantiate asset(path = {0}) failed.", mAssetPath));
	    }

        // mLoaded is set even when instantiation failed; the temporary instance is destroyed at
        // the end either way.
        mLoaded = true;

        AddEffect();
        EnableRenderer(true);
        CUtil.Destroy(go);
    }

    //-------------------------
    void OnDestroy()
    {
        DestroyEquip();
    }

    //---------------------------------------------------------------------
    public override void DestroyEquip()
    {
        ClearEffect();
        RemoveExtraBoneAnimator();

        // Nulling the path after unloading makes a later call, such as OnDestroy after an explicit
        // DestroyEquip, skip the unload.
        if (m_loaderPath != null)
        {
            CGameWorld.GetAssetBundleManager().UnloadAssetBundle(m_loaderPath, true);
            m_loaderPath = null;
        }
    }

    //--------------------------------------
    public void EnableRenderer(bool enabled)
    {
        if (m_skinnedMeshRenderer != null)
        {
            m_skinnedMeshRenderer.enabled = enabled;
        }
    }

    //-----------------------------------------------------------------------------------------
    void InitExtraBoneAnimator(IcActor newActor)
    {
        if (newActor == null || owner == null)
        {
            return;
        }

        Animator newAnimator = null;
        // Part value 2 drives extra chest and waist bones in slots 0 and 1, part value 4 drives
        // the head bone in slot 0, and other parts get none.
        if (m_ePart == 2)
        {
            newAnimator = newActor.GetAnimator(eActorNode.chest);
            if (newAnimator != null)
            {
                InitExtraBoneAnimator(owner.GetNode(eActorNode.chest), newAnimator, 0);
            }

            newAnimator = newActor.GetAnimator(eActorNode.waist);
            if (newAnimator != null)
            {
                InitExtraBoneAnimator(owner.GetNode(eActorNode.waist), newAnimator, 1);
            }
        }
        else if (m_ePart == 4)
        {
            newAnimator = newActor.GetAnimator(eActorNode.head);
            if (newAnimator != null)
            {
                InitExtraBoneAnimator(owner.GetNode(eActorNode.head), newAnimator, 0);
            }
        }
    }

    //-------------------------------------------------------
    IcAnimator InitExtraBoneAnimator(GameObject targetGo, Animator oldAnimator, int idx)
    {
        // Rejects null inputs and any slot index outside 0 to 1.
        if (targetGo == null || oldAnimator == null || idx < 0 || idx >= MAX_ANIMATOR_COUNT )
        {
            return null;
        }

        IcAnimator oldIcAnimator = m_animators[idx];
        Animator newAnimator = null;

        // The first use of a slot adds an Animator to the target node; later uses re-enable the
        // slot and reuse its Animator, so the component is not added twice. The controller is then
        // copied from the prefab's animator.
        if (oldIcAnimator == null)
        {
            oldIcAnimator = new IcAnimator();
            m_animators[idx] = oldIcAnimator;

            newAnimator = targetGo.AddComponent<Animator>();
        }
        else
        {
            oldIcAnimator.Enable(true);
            newAnimator = oldIcAnimator.GetAnimator();
        }

        if (newAnimator != null)
        {
            newAnimator.runtimeAnimatorController = oldAnimator.runtimeAnimatorController;
            oldIcAnimator.InitAnimator(owner, newAnimator);
        }

        return oldIcAnimator;
    }

    //------------------------------------------------------
    void RemoveExtraBoneAnimator()
    {
        // Slots are cleared and disabled but kept, so the next load reuses them.
        for (int i = 0; i < MAX_ANIMATOR_COUNT; i++)
        {
            if (m_animators[i] != null)
            {
                m_animators[i].ClearAnimatorController();
                m_animators[i].Enable(false);
            }
        }
    }


    //------------------------------------------------------
    public override void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = Single.NegativeInfinity)
    {
        // Each animation override forwards to every filled slot and skips empty ones.
        for (int i = 0; i < MAX_ANIMATOR_COUNT; i++)
        {
            if (m_animators[i] != null)
            {
                m_animators[i].PlayAnimatorState(state, layer, normalizedTime);
            }
        }
    }

    //-------------------------------------------------------------
    public override void SetAnimatorState(eAnimatorState state, float transitionTime)
    {
        for (int i = 0; i < MAX_ANIMATOR_COUNT; i++)
        {
            if (m_animators[i] != null)
            {
                m_animators[i].SetState(state, transitionTime);
            }
        }
    }

    //-------------------------------------------------------------
    public override void StopAnimation()
    {
        for (int i = 0; i < MAX_ANIMATOR_COUNT; i++)
        {
            if (m_animators[i] != null)
            {
                m_animators[i].StopAnimation();
            }
        }
    }

    //-------------------------------------------------------------
    public override void ResumeAnimation()
    {
        for (int i = 0; i < MAX_ANIMATOR_COUNT; i++)
        {
            if (m_animators[i] != null)
            {
                m_animators[i].ResumeAnimation();
            }
        }
    }

    //-------------------------------------------------------------
    public override void SetAnimationSpeed(float speed)
    {
        for (int i = 0; i < MAX_ANIMATOR_COUNT; i++)
        {
            if (m_animators[i] != null)
            {
                m_animators[i].SetAnimationSpeed(speed);
            }
        }
    }
}
