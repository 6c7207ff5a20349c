/*
 * Holds an actor's rig references: node objects and transforms indexed by eActorNode, up to three
 * animators and skinned meshes, and its renderers and collider. Init wraps each node transform
 * that is set in an IcFollowTransform, so GetNodeAsFollowTarget can hand it out, and collects the
 * renderers tagged as effect renderers so ShowEffect can toggle them together. Component enable
 * and disable are passed on through two events.
 */
using UnityEngine;

[System.Serializable]
public class IcActor : MonoBehaviour {
    public const int MAX_ANIMATOR_COUNT = 3;

    public RuntimeAnimatorController m_rideAniController;

    public float m_arunStepCentimeter = 200.0f;

    //角色节点
    public GameObject[] m_node = new GameObject[(int)eActorNode.max];
    public Transform[] m_nodeTrans = new Transform[(int)eActorNode.max];// 缓存m_node中的transform，节省系统调用。
    /// <summary>
    /// Filled by Init; entries stay null for missing transforms, and all of them stay null before
    /// Init.
    /// </summary>
    private IcFollowTransform[] m_followTrans = new IcFollowTransform[(int)eActorNode.max];

    //皮肤
    public SkinnedMeshRenderer[] m_skinnedMeshRenderer = new SkinnedMeshRenderer[MAX_ANIMATOR_COUNT];
    /// <summary>
    /// GetNodeName indexes this by eActorNode value, so entry order follows that enum.
    /// </summary>
    public static string[] sNodeName = new string[] {"m_center", "m_head", "m_blood", "m_rhand", "m_lhand" ,"m_missile",
        "m_damage", "m_chest", "m_waist", "m_tail", "m_rfoot", "m_lfoot", "effect", "m_sit", "m_wing"};
    public static string[] sSkinnedMeshRendererGoName = new string[] { "body", "head", "weapon" };//从成对的3部分

    public Animator[] m_animator = new Animator[MAX_ANIMATOR_COUNT];
    /// <summary>
    /// Maps animator slot to node: slot 0 body, 1 root, 2 missile; GetAnimator searches it and
    /// GetAnimatorNodeName reads it.
    /// </summary>
    private static int[] m_animatorNode = new int[]{ (int)eActorNode.actor_body, (int)eActorNode.actor_root, (int)eActorNode.actor_missile };


    /// <summary>
    /// eActorNode.max is the count of nodes, not a node, so it returns null.
    /// </summary>
    public GameObject GetNode(eActorNode eNode) {
        if (eNode != eActorNode.max) {
            return m_node[(int)eNode];
        }
        return null;
    }

    public Transform GetNodeTrans(eActorNode eNode) {
        if (eNode != eActorNode.max) {
            return m_nodeTrans[(int)eNode];
        }
        return null;
    }

    public IFollowTarget GetNodeAsFollowTarget(eActorNode eNode) {
        if (eNode != eActorNode.max) {
            return m_followTrans[(int)eNode];
        }
        return null;
    }

    /// <summary>
    /// Reads m_nodeTrans and m_renderer as they are at call time; changes made later are not picked
    /// up.
    /// </summary>
    public void Init() {
        for (int i = 0; i < ((int)eActorNode.max); ++i) {
            if (m_nodeTrans[i] != null) {
                m_followTrans[i] = new IcFollowTransform(m_nodeTrans[i]);
            }
        }

        InitEffectRenderer();
    }

    public void ShowEffect(bool bShow) {
        if (m_effectRenderer == null) {
            return;
        }

        for (int i = 0; i < m_effectRenderer.Count; i++) {
            if (m_effectRenderer[i] != null) {
                m_effectRenderer[i].enabled = bShow;
            }
        }
    }

    /// <summary>
    /// m_effectRenderer stays null when no renderer carries the tag, and ShowEffect then has
    /// nothing to toggle.
    /// </summary>
    private void InitEffectRenderer() {
        if (m_renderer == null) {
            return;
        }

        System.Collections.Generic.List<Renderer> effectRenderer = new System.Collections.Generic.List<Renderer>();
        for (int i = 0; i < m_renderer.Length; i++) {
            if (m_renderer[i] != null && m_renderer[i].tag == IcEffectManager.Effect_Renderer_Tag) {
                effectRenderer.Add(m_renderer[i]);
            }
        }
        if (effectRenderer.Count > 0) {
            m_effectRenderer = effectRenderer;
        }
    }

    public static string GetNodeName(int eNode) {
        if (eNode >= 0 && eNode < ((int)eActorNode.max)) {
            return sNodeName[eNode];
        }
        return null;
    }
    /// <summary>
    /// Returns null for nodes that have no animator slot.
    /// </summary>
    public Animator GetAnimator(eActorNode node) {
        int animatorIdx = -1;

        for (int i = 0; i < MAX_ANIMATOR_COUNT; i++) {
            if (m_animatorNode[i] == (int)node) {
                animatorIdx = i;
                break;
            }
        }
        if (animatorIdx < 0) {
            return null;
        }
        return m_animator[animatorIdx];
    }

    public static string GetAnimatorNodeName(int idx) {
        if (idx < 0 || idx >= MAX_ANIMATOR_COUNT) {
            return null;
        }
        return GetNodeName(m_animatorNode[idx]);
    }

    private System.Collections.Generic.List<Renderer> m_effectRenderer;
    public Renderer[] m_renderer; //skinned mesh renderer;
    public CapsuleCollider m_collider; 

    public event VoidDelegate OnRoleEnable;
    public event VoidDelegate OnRoleDisable;
    void OnEnable() {
        if (OnRoleEnable != null) {
            OnRoleEnable();
        }
    }

    void OnDisable() {
        if (OnRoleDisable != null) {
            OnRoleDisable();
        }
    }
}
