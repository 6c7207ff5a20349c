/*
 * Keeps the equipment state of one role across seven slots and turns requested show types and
 * effect indices into attached equipment objects and their effects. The public Update copies the
 * owner's requested values for unfiltered slots, then the private Update compares each slot
 * against the last applied values and calls SetEquip only for slots that changed. SetEquip looks
 * up equipment data and either equips it, through the sword controller for weapon slots of a
 * JianXian owner or through ChangeEquipment otherwise, or removes the slot, then rebuilds the
 * slot's effects. SetOwner must come before Initialize, because the sword controller and the
 * skinned body, foot and hair slots are only set up when an owner exists. The remaining methods
 * forward animation, highlight, alpha, fade and visibility calls to every filled slot and, for
 * most of them, to the sword controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcEquipManager
{
    /// <summary>
    /// Indexed by part 0 to 6; InitSkinnedMeshRenderer fills slots 2, 4 and 0 with skinned parts,
    /// and slot 5 holds a ride or spirit.
    /// </summary>
    public IcEquipment[] m_equipments = new IcEquipment[7];

    /// <summary>
    /// Only parts 0, 1, 5 and 6 have an attach node, so GetActorNode returns null for any other
    /// part and non-skinned equipment cannot be attached there.
    /// </summary>
    private static Dictionary<int, eActorNode> nodeNameDict;

    private IcRole m_owner;
    private IcActor m_actor;
    private IcEquipSwordController m_swordController;
    private IcRole m_followRide;

    /// <summary>
    /// The Old arrays hold the last applied values and start at zero, so a slot whose requested
    /// type and effect are both 0 is not applied on the first Update.
    /// </summary>
    private int[] m_showTypeOld = new int[7];
    private int[] m_showType = new int[7];

    private int[] m_showEffectOld = new int[7];
    private int[] m_showEffect = new int[7];

    static IcEquipManager()
    {
        nodeNameDict = new Dictionary<int, eActorNode>
        {
            {0, eActorNode.rhand},
            {1, eActorNode.lhand},
            {5, eActorNode.center},
            {6, eActorNode.blood}
        };
    }

    public IcRole GetFollowRide()
    {
        return m_followRide;
    }

    public bool Initialize(IcActor actor)
    {
        if (actor == null)
            return false;

        m_actor = actor;

        // The sword controller exists only if SetOwner ran before Initialize and the owner is
        // JianXian; without it the sword methods below return -1, false or defaults.
        if (m_owner != null && m_owner.IsJianXian())
        {
            m_swordController = m_owner.GetGameObject().AddComponent<IcEquipSwordController>();
            m_swordController.owner = m_owner;
        }

        // Needs m_actor, which is assigned just above.
        InitSkinnedMeshRenderer();

        return true;
    }

    public void Update(int[] showType, int[] showEffect, int filter)
    {
        // Both arrays must have exactly seven entries, one per slot, or nothing is copied or
        // applied.
        if (m_owner == null
            || showType == null || showEffect == null
            || showType.Length != 7 || showEffect.Length != 7)
            return;

        for (int i = 0; i < 7; ++i)
        {
            // Filtered slots keep their current requested value, such as one written by
            // ChangeDirectly.
            if (!m_owner.IsShowTypeFilter(i))
            {
                m_showType[i] = m_owner.m_showType[i];
                m_showEffect[i] = m_owner.m_showEffect[i];
            }
        }

        Update();
    }

    /// <summary>
    /// Writes only the requested arrays; the change is applied on the next Update call, and indices
    /// outside 0 to 6 are ignored.
    /// </summary>
    public void ChangeDirectly(int iIndex, int showType, int iEffectIndex)
    {
        if (iIndex >= 0 && iIndex < 7)
        {
            m_showType[iIndex] = showType;
            m_showEffect[iIndex] = iEffectIndex;
        }
    }

    private void Update()
    {
        if (m_owner == null)
            return;

        // Because the Old arrays are not updated while the owner is hidden, pending changes stay
        // pending and are applied by the first Update after the owner becomes visible.
        if (!m_owner.isVisible)
            return;

        for (int i = 0; i < 7; ++i)
        {
            // For example, slot 1 requested 3/0 with old 3/0 is skipped, but if the effect becomes
            // 2 the whole slot is re-applied, reloading the equipment as well as its effects.
            if (m_showType[i] != m_showTypeOld[i] || m_showEffect[i] != m_showEffectOld[i])
            {
                SetEquip(i, m_showType[i], m_showEffect[i]);
                // The Old values are recorded whatever SetEquip returns, so a failed slot is not
                // retried until its request changes again.
                m_showTypeOld[i] = m_showType[i];
                m_showEffectOld[i] = m_showEffect[i];
            }
        }

    }

    public GameObject GetActorNode(int part)
    {
        GameObject node = null;

        if (m_actor != null)
        {
            eActorNode actorNode;
            if (nodeNameDict.TryGetValue(part, out actorNode))
                node = m_actor.GetNode(actorNode);
        }

        return node;
    }

    private bool SetEquip(int iIndex, int showType, int iEffectIndex)
    {
        if (m_owner == null || iIndex < 0 || iIndex >= 7)
            return false;

        int followRideTypeId = -1;
        if (iIndex == 5 // middle part
            )
        {
            // For slot 5, a positive type is offset by owner attribute 26 minus one: type 10 with
            // attribute 3 becomes 12, while type 0 stays 0.
            if (showType > 0)
                showType += m_owner.GetAttr(26) - 1;

            // Slot 5 effect indices of 2 or below all collapse to 0; an index of 3 or more passes
            // through unchanged.
            if (iEffectIndex < 1)
                iEffectIndex = 0;
            else if (iEffectIndex == 1)
                iEffectIndex = 0;
            else if (iEffectIndex == 2)
                iEffectIndex = 0;
        }

        if (followRideTypeId >= 0)
            SetFollowRide(followRideTypeId);

        // Missing equipment data empties the slot; equipPart is set to the slot before OnEquip so
        // the data is routed by the slot being changed.
        TEquipNode equip = CGameWorld.GetEquipDataManager().GetEquip(showType);
        if (equip != null)
        {
            equip.equipPart = iIndex;
            OnEquip(equip);
        }
        else
        {
            RemoveEquipment(iIndex);
        }

        // clear old
        ClearEffect(iIndex);

        // For slot 5 this uses the adjusted type and effect index computed above.
        TEquipEffect effectEquip = CGameWorld.GetEquipDataManager().GetEffect(showType, iEffectIndex);
        if (effectEquip != null)
        {       
            for (int i = 0; i < effectEquip.effectCount; ++i)
            {                
                SetEffect(iIndex, effectEquip.effectId[i], effectEquip.node[i]);
            }
        }

        return true;
    }

    private bool OnEquip(TEquipNode equip)
    {
        if (m_owner == null || equip == null)
            return false;

        string assetPath = string.Format("{0}/{1}", equip.equipPath, equip.equipName);
        if (string.IsNullOrEmpty(assetPath))
            return false;

        // Both hands count as weapon parts; for a JianXian owner either one loads the same asset
        // into the sword controller.
        bool isWeaponPart = (equip.equipPart == 0
            || equip.equipPart == 1);

        bool ret = true;
        if (isWeaponPart && m_owner.IsJianXian())
            ret = SetSword(assetPath);
        else
            ret = ChangeEquipment(equip.equipTypeId, assetPath, equip.equipPart, equip.scale, equip.IsSkinned());

        return ret;
    }

    /// <summary>
    /// The non-skinned path builds a new GameObject named equip plus the part number; the skinned
    /// path reuses the IcSkinnedEquipment already in the slot. Returns true even when the skinned
    /// change fails.
    /// </summary>
    public bool ChangeEquipment(int equipTypeId, string assetPath, int part, float scale, bool bSkinned)
    {
        if (string.IsNullOrEmpty(assetPath))
            return false;

        if (!bSkinned)
        {
            // The previous occupant is removed first; for a ride this also dismounts the owner.
            RemoveEquipment(part);

            GameObject partNode = GetActorNode(part);
            // A part without a node returns false after the old equipment was removed, leaving the
            // slot empty.
            if (partNode == null)
                return false;

            string equipNodeName = string.Format("equip{0}", part);
            GameObject equipObj = new GameObject(equipNodeName);
            IcEquipment equipmentComponent = null;

            if(part == 5)
            {
                // At 25000 or above slot 5 becomes a spirit attached to the node; below that it is
                // a ride, which is not parented to the node.
                if (equipTypeId >= 25000)
                {
                    IcSpirit spirit = equipObj.AddComponent<IcSpirit>();
                    equipObj.name = m_owner.GetLogName();
                    equipmentComponent = spirit;
                    CUtil.AddChild(partNode.transform, equipObj.transform, false, false);
                }
                else
                {
                    IcRide ride = equipObj.AddComponent<IcRide>();
                    equipObj.name = m_owner.GetLogName();
                    equipmentComponent = ride;
                }
            }
            else
            {
                CUtil.AddChild(partNode.transform, equipObj.transform, false, false);
                equipmentComponent = equipObj.AddComponent<IcEquipment>();
            }
            if (equipmentComponent == null)
                return false;

            equipmentComponent.m_equipTypeId = equipTypeId;

            m_equipments[part] = equipmentComponent;

            equipmentComponent.owner = m_owner;
            equipmentComponent.m_ePart = part;
            equipmentComponent.m_lossyScale = scale;
            // The asset change comes last so the load sees owner, part and scale already set.
            equipmentComponent.ChangeAsset(assetPath);
        }
        else
        {
            // Effects are cleared only when the skinned asset change succeeded.
            if (ChangeSkinnedEquipment(assetPath, part, scale))
                ClearEffect(part);
        }

        return true;
    }

    public bool ChangeSkinnedEquipment(string assetPath, int part, float scale)
    {
        if (m_owner == null)
            return false;

        if (string.IsNullOrEmpty(assetPath))
            return false;

        // Only slots prepared by InitSkinnedMeshRenderer hold skinned equipment; any other slot
        // returns false.
        IcSkinnedEquipment skinnedEquip = GetEquipment(part) as IcSkinnedEquipment;

        if (skinnedEquip == null)
            return false;

        // The current skinned asset is destroyed before the new one is loaded.
        skinnedEquip.DestroyEquip();
        skinnedEquip.ChangeAsset(assetPath);

        return true;
    }

    public void RemoveEquipment(int part)
    {
        // For a JianXian owner, part 0 removes the swords and returns without touching the slot 0
        // entry.
        if (part == 0 && m_owner != null && m_owner.IsJianXian())
        {
            if (m_swordController != null)
                m_swordController.RemoveSwords();
            return;
        }

        IcEquipment equipmentComponent = GetEquipment(part);
        if (equipmentComponent != null)
        {
            // Skinned parts are only hidden and stay in the array, so ChangeSkinnedEquipment can
            // load into them again.
            if (equipmentComponent is IcSkinnedEquipment)
            {
                IcSkinnedEquipment skinnedEquip = equipmentComponent as IcSkinnedEquipment;

                skinnedEquip.EnableRenderer(false);
            }
            else
            {
                // Removing a ride, which is type below 25000, first moves the actor root back
                // under the move transform's parent at its position and rotation, then dismounts,
                // before the ride object is destroyed.
                if(part == 5 && m_owner != null && equipmentComponent.m_equipTypeId < 25000)
                {
                    // root
                    Transform root = m_owner.actorTransform;
                    Transform moveTrans = m_owner.moveTransform;
                    if (root != null && moveTrans != null)
                    {
                        root.parent = moveTrans.parent;
                        root.position = moveTrans.position;
                        root.rotation = moveTrans.rotation;
                    }
                    m_owner.Dismount();
                }

                CUtil.Destroy(equipmentComponent.gameObject);
                m_equipments[part] = null;
            }
        }
    }

    /// <summary>
    /// Unparents the equipment and empties the slot without destroying it, handing it to the
    /// caller; returns null for an empty or out-of-range slot.
    /// </summary>
    public IcEquipment DetachEquipment(int part)
    {
        IcEquipment equipmentComponent = GetEquipment(part);
        if (equipmentComponent != null)
        {
            equipmentComponent.transform.parent = null;
            m_equipments[part] = null;
        }
        return equipmentComponent;
    }

    /// <summary>
    /// Uses the equipment's own part, removes the current occupant, and leaves the slot empty and
    /// the equipment unparented if that part has no attach node.
    /// </summary>
    public void AttachEquipment(IcEquipment equip)
    {
        if (equip == null)
            return;

        int part = equip.m_ePart;

        RemoveEquipment(part);

        GameObject partNode = GetActorNode(part);
        if (partNode == null)
            return;

        CUtil.AddChild(partNode.transform, equip.transform, false, false);

        m_equipments[part] = equip;
    }

    public IcEquipment GetEquipment(int part)
    {
        if (part < 0 || part >= 7)
            return null;

        return m_equipments[part];
    }

    public bool IsEquipLoaded(int part)
    {
        // While a sword controller exists, part 0 reports the swords' load state instead of slot
        // 0.
        if (part == 0 && m_swordController != null)
            return m_swordController.SwordLoaded();

        IcEquipment equipment = GetEquipment(part);

        if (equipment == null || (equipment.loaded == false)) return false;

        return true;
    }

    public void SetEffect(int part, int effectId, int node)
    {
        // Part 0 effect calls go to the sword controller whenever one exists, here and in the
        // methods below.
        if (part == 0 && m_swordController != null)
        {
            m_swordController.SetEffect(effectId, node);
            return;
        }

        IcEquipment equipment = GetEquipment(part);

        if (equipment != null)
            equipment.SetEffect(effectId, node);
    }

    public void RemoveEffect(int part, int effectId)
    {
        if (part == 0 && m_swordController != null)
        {
            m_swordController.RemoveEffect(effectId);
            return;
        }

        IcEquipment equipment = GetEquipment(part);

        if (equipment != null)
            equipment.RemoveEffect(effectId);
    }

    public void HideEffect(bool hide)
    {
        for (int i = 0; i < 7; ++i)
            HideEffect(i, hide);
    }

    public void HideEffect(int part, bool hide)
    {
        if (part == 0 && m_swordController != null)
        {
            m_swordController.HideEffect(hide);
            return;
        }

        IcEquipment equipment = GetEquipment(part);

        if (equipment != null)
            equipment.HideEffect(hide);
    }

    public void ClearEffect(int part)
    {
        if (part == 0 && m_swordController != null)
        {
            m_swordController.ClearEffect();
            return;
        }

        IcEquipment equipment = GetEquipment(part);

        if (equipment != null)
            equipment.ClearEffect();
    }

    /// <summary>
    /// Type 0 deletes the follow ride, the same type keeps the current one, and a different type
    /// replaces it.
    /// </summary>
    private void SetFollowRide(int followRideTypeId)
    {
        if (followRideTypeId == 0)
        {
            DeleteFollowRide();
        }
        else
        {
            if (m_followRide != null)
            {
                if (m_followRide.GetTypeId() != followRideTypeId)
                {
                    DeleteFollowRide();
                    CreateFollowRide(followRideTypeId);
                }
            }
            else
            {
                CreateFollowRide(followRideTypeId);
            }
        }
    }

    private void CreateFollowRide(int iRoleType)
    {
        if (m_owner == null)
            return;

        // The new role is registered with the role manager and placed two units out from the owner
        // with the owner's rotation.
        m_followRide = CGameWorld.GetRoleManager().CreateRole(iRoleType, 0L);
        if (m_followRide == null)
            return;

        CGameWorld.GetRoleManager().AddRole(m_followRide);

        float followDistance = 2;

        m_followRide.m_initPosition = m_owner.CalcSummonPosition(followDistance);
        m_followRide.m_initRotation = m_owner.GetRotation();

        // load finish
        IcRole.OnLoaded onLoad = ((IcRole r) =>
        {
			r.SetFollowTarget(m_owner, followDistance);
        });

        // The handler is subscribed before CreateRole so the follow target is set once loading
        // finishes.
        m_followRide.OnRoleLoaded += onLoad;

        m_followRide.CreateRole();
    }

    private void DeleteFollowRide()
    {
        if (m_followRide == null)
            return;

        m_followRide.Delete();
        m_followRide = null;
    }

    public bool SetSword(string assetPath)
    {
        if (m_swordController != null)
            return m_swordController.SetSwords(assetPath);
        return false;
    }

    public long LaunchAttack(IcEquipSwordController.AttackStyle style, Vector3[] target, params float[] args)
    {
        if (m_swordController != null)
            return m_swordController.LaunchAttack(style, target, args);
        return -1;
    }

    public long LaunchAttack(IcEquipSwordController.AttackStyle style, Transform[] target, params float[] args)
    {
        if (m_swordController != null)
            return m_swordController.LaunchAttack(style, target, args);
        return -1;
    }

    /// <summary>
    /// Without a sword controller the status reads as no launches, finished, and an empty position
    /// list.
    /// </summary>
    public void GetSwordStatus(out long lauchCount, out bool finish, List<Vector3> position)
    {
        if (m_swordController != null)
            m_swordController.GetLaunchStatus(out lauchCount, out finish, position);
        else
        {
            lauchCount = -1;
            finish = true;
            if (position != null)
                position.Clear();
        }
    }

    public void ResetSwords()
    {
        if (m_swordController != null)
            m_swordController.ResetSwords();
    }

    public void RemoveSwordEffect(int effectId)
    {
        if (m_swordController != null)
            m_swordController.RemoveEffect(effectId);
    }

    public void ClearSwordEffect()
    {
        if (m_swordController != null)
            m_swordController.ClearEffect();
    }

    public void RotateTowards(Transform target, float time)
    {
        if (m_swordController != null)
            m_swordController.RotateTowards(target, time);
    }

    public void SetOwner(IcRole role)
    {
        m_owner = role;
    }

    /// <summary>
    /// Skinned renderers 0, 1 and 2 of the actor become slots 2, 4 and 0, each with shadow
    /// reception turned off.
    /// </summary>
    private void InitSkinnedMeshRenderer()
    {
        if (m_actor == null || m_owner == null)
            return;

        // parts of body
        SkinnedMeshRenderer bodyMesh = m_actor.m_skinnedMeshRenderer[0];
        if (bodyMesh != null)
        {
            // disable
            bodyMesh.receiveShadows = false;

            IcSkinnedEquipment equip = bodyMesh.gameObject.AddComponent<IcSkinnedEquipment>();
            if (equip != null)
            {
                m_equipments[2] = equip;

                equip.owner = m_owner;
                equip.SetActor(m_actor);

                equip.m_ePart = 2;
                equip.m_skinnedMeshRenderer = bodyMesh;
            }
        }

        // parts of foot
        SkinnedMeshRenderer footMesh = m_actor.m_skinnedMeshRenderer[1];
        if (footMesh != null)
        {
            // disable
            footMesh.receiveShadows = false;

            IcSkinnedEquipment equip = footMesh.gameObject.AddComponent<IcSkinnedEquipment>();
            if (equip != null)
            {
                m_equipments[4] = equip;

                equip.owner = m_owner;
                equip.SetActor(m_actor);

                equip.m_ePart = 4;
                equip.m_skinnedMeshRenderer = footMesh;
            }
        }

        //  parts of hair
        SkinnedMeshRenderer hairMesh = m_actor.m_skinnedMeshRenderer[2];
        if (hairMesh != null)
        {
            // disable
            hairMesh.receiveShadows = false;

            IcSkinnedEquipment equip = hairMesh.gameObject.AddComponent<IcSkinnedEquipment>();
            if (equip != null)
            {
                m_equipments[0] = equip;

                equip.owner = m_owner;
                equip.SetActor(m_actor);

                equip.m_ePart = 0;
                equip.m_skinnedMeshRenderer = hairMesh;
            }
        }
    }

    #region Animator State

    /// <summary>
    /// Animator calls go only to the slots, not to the sword controller.
    /// </summary>
    public void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.PlayAnimatorState(state, layer, normalizedTime);
        }
    }

    public void SetAnimatorState(eAnimatorState state, float transitionTime)
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.SetAnimatorState(state, transitionTime);
        }
    }

    public void StopAnimation()
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.StopAnimation();
        }
    }

    public void ResumeAnimation()
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.ResumeAnimation();
        }
    }

    public void SetAnimationSpeed(float speed)
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.SetAnimationSpeed(speed);
        }
    }
    #endregion

    public void SetHighLight(Color color, float time)
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.SetHighLight(color, time);
        }

        if(m_swordController != null)
            m_swordController.SetHighLight(color, time);
    }

    public void SetAlpha(float to, float time)
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.SetAlpha(to, time);
        }

        if (m_swordController != null)
            m_swordController.SetAlpha(to, time);
    }

    public void Fade(float from, float to, float time, bool restore)
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.Fade(from, to, time, restore);
        }

        if (m_swordController != null)
            m_swordController.Fade(from, to, time, restore);
    }

    public void RestoreRendererEffect()
    {
        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.RestoreRendererEffect();
        }

        if (m_swordController != null)
            m_swordController.RestoreRendererEffect();
    }

    public void Show(bool bShow)
    {
        for (int i = 0; i < 7; i++)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.Show(bShow);
        }

        if (m_swordController != null)
            m_swordController.Show(bShow);
    }

    /// <summary>
    /// Deletes the follow ride, destroys the ride object, calls DestroyEquip on every remaining
    /// slot and empties it, then removes the swords and drops the controller reference.
    /// </summary>
    public void Clear()
    {
        DeleteFollowRide();

        IcRide ride = GetEquipment(5) as IcRide;

        if (ride != null)
            CUtil.Destroy(ride.gameObject);

        for (int i = 0; i < 7; ++i)
        {
            IcEquipment equip = m_equipments[i];
            if (equip != null)
                equip.DestroyEquip();

            m_equipments[i] = null;
        }

        if (m_swordController != null)
        {
            m_swordController.RemoveSwords();
            m_swordController = null;
        }
    }
}
