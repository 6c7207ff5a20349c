/*
 * Holds a guide step and an optional BoxCollider that guide code can read. It exposes the object's
 * position in the common UI manager's local space, along with the collider's size and centre.
 */
using UnityEngine;

public class IcGuideUI : MonoBehaviour {
    private Transform m_centerTransform;
    [SerializeField]
    private EGuideStep m_guideStep = EGuideStep.EGS_NONE;
    [SerializeField]
    private BoxCollider m_guideCollider;
	void Start () 
    {
        // Start fills this from IcCommonUIManager. Calling GetWorldPos before Start has run would
        // use an unset transform.
        m_centerTransform = IcCommonUIManager.Instance.transform;
        SetGuild();
	}

    private void SetGuild()
    {
        // Targets with no step assigned do nothing.
        if (m_guideStep == EGuideStep.EGS_NONE)
        {
            return;
        }
        EGuideStep newGuide = CGameWorld.GetGuideManager().GuideStep;
        if (newGuide == m_guideStep)
        {
        }
    }

    public Vector3 GetWorldPos()
    {
        return m_centerTransform.InverseTransformPoint(transform.position);
    }

    public int GetGuideSetp
    {
        get
        {
            return (int)m_guideStep;
        }
    }

    public Vector3 GetGuildCollider
    {
        get
        {
            // Size and centre fall back to zero when no collider is assigned.
            if (m_guideCollider != null)
                return m_guideCollider.size;
            return Vector3.zero;
        }
    }

    public Vector3 GetGuildCenter
    {
        get
        {
            if (m_guideCollider != null)
                return m_guideCollider.center;
            return Vector3.zero;
        }
    }
}
