/*
 * Shows a role model under this object and lets the user spin it by dragging. RefreshView
 * registers a callback with IcRoleShow; that callback parents the model here, sets its initial
 * facing and may raise it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class IcModelView : MonoBehaviour 
{
	
	public float m_initRotation;

	public float m_rotateSpeed = -5.0f;
	
	public float m_addPosY;
	
	private Transform m_showTrans;
	
	private IcRole m_role;
	
	public bool bIsClick;

	private int[] m_roleIDs = {1001,1002,1003,1004,1207};

	public void RefreshView(IcRoleShow roleShow)
	{
		m_showTrans = null;
		if(roleShow == null)
		{
			return;
		}
		roleShow.AddRefreshViewCB(RefreshViewCB);
	}
	private void RefreshViewCB(IcRoleShow roleShow)
	{
		m_showTrans = roleShow.GetShowTrans();
		if(m_showTrans == null)
		{
			return;
		}
		CUtil.AddChild(transform,m_showTrans);
		
		Vector3 vInitDir;
		// Rotates the back direction by m_initRotation degrees about Y, so a value of 0 leaves the
		// model facing -Z.
		Quaternion rotation = Quaternion.Euler(0, m_initRotation, 0);
		vInitDir = rotation * -Vector3.forward;
		m_showTrans.forward = vInitDir;
		
		int iOccupationID = roleShow.GetRole().GetTypeId() ;
		// The height offset applies only to role types listed in m_roleIDs, and only once for the
		// same role.
		if(m_role == roleShow.GetRole() || !IsFourMainRoleID(iOccupationID))
		{
			return;
		}
		if(m_addPosY != 0.0f)
		{
			m_role = roleShow.GetRole();
			Vector3 pos = m_showTrans.localPosition;
			pos.y += m_addPosY;
			m_showTrans.localPosition = pos;
		}
	}
	private bool IsFourMainRoleID(int roleID)
	{
		if(m_roleIDs.Length == 0)
		{
			return false;
		}
		for(int i = 0;i < m_roleIDs.Length; i++)
		{
			if(roleID == m_roleIDs[i])
			{
				return true;
			}
		}
		return false;
	}
	void Start()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
            box.gameObject.layer = CUtil.UILayer_0_31;
    }

    void OnDrag(Vector2 delta)
    {
        if (bIsClick)
            return;

        if ( m_showTrans != null )
        {
            // Turns the model about its own Y axis by the horizontal drag times the speed. With
            // the default of -5, a drag of 10 turns it -50 degrees.
            m_showTrans.Rotate(new Vector3(0, delta.x * m_rotateSpeed, 0), Space.Self);
        }
    }
    void OnClick()
    {
        if (bIsClick)
        {
           
        }
    }
}
