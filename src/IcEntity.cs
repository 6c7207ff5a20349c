using UnityEngine;

/// <summary>
/// Links a placed object to the role or trigger it represents and converts it back to saved data.
/// </summary>
public class IcEntity : MonoBehaviour
{
    public void SetRole( IcRole role ) { m_role = role; }
    public IcRole GetRole() { return m_role; }

    public void SetTrigger( IcTrigger trigger ) { m_trigger = trigger; }
    public IcTrigger GetTrigger() { return m_trigger; }

	//Ajust visibility.
	public void Show(bool bEnable)
	{
		if(m_role != null)
		{
			m_role.Hide(!bEnable);
		}
	}

	//From entity runtime to entity data, bProcessForSave is indicating process for save or not.
	public IcEntityData GetData( bool bProcessForSave )
	{
		IcEntityData data = null;
		if(m_role != null) 
		{
			// Only roles supply data; a trigger-only entity yields null, and so does one with
			// neither.
			data = m_role.GetEntityData();
		}
		else if(m_trigger != null)
		{
		}

		//preprocess data for save.
		if( bProcessForSave )
		{
			if(data != null)
			{
				data.position = this.transform.position;
				data.rotation = this.transform.rotation;
				// Only the x scale is kept, so non-uniform scaling is lost on save.
				data.scale = this.transform.localScale.x;
				// Truncates the yaw, for example 359.7 degrees becomes 359.
				data.serverDir= (int)(data.rotation.eulerAngles.y);
			}
		}

		return data;
	}

    private IcRole m_role;
    private IcTrigger m_trigger;
}
