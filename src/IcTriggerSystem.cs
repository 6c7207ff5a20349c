using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A region of the map that acts when the fight role walks into it.
/// </summary>
public class IcTrigger
{
	public long m_id;
	public Vector3 m_position;
	public eTriggerRegionType m_regionType = eTriggerRegionType.eTriggerRegionSphere;
	// Full size of the region; a sphere uses half of x as its radius.
	public Vector3 m_size = Vector3.one * 2f;
	// Whether the fight role stood inside at the last update, so that entering acts once.
	public bool m_bInside;

	public bool Contains(Vector3 pos)
	{
		float dx = pos.x - m_position.x;
		float dz = pos.z - m_position.z;
		if (m_regionType == eTriggerRegionType.eTriggerRegionSphere)
		{
			float r = m_size.x * 0.5f;
			return dx * dx + dz * dz <= r * r;
		}
		return Mathf.Abs(dx) <= m_size.x * 0.5f && Mathf.Abs(dz) <= m_size.z * 0.5f;
	}

	public virtual void OnEnter()
	{
	}

	public virtual void Clear()
	{
	}
}

/// <summary>
/// A map trigger that runs one scene statement (IcCmdParser.Excecute) when the fight role enters.
/// The entity data holds the statement as "semantic" and up to seven "param0".."param6".
/// </summary>
public class IcTrigger_Command : IcTrigger
{
	public IcStatement.Semantic semantic;
	public string[] parameters;

	public IcTrigger_Command(IcEntityData data)
	{
		semantic = (IcStatement.Semantic)data.GetInt("semantic");
		parameters = new string[IcStatement.MAX_PARAM_COUNT];
		for (int i = 0; i < parameters.Length; i++)
		{
			parameters[i] = data.GetData("param" + i);
		}
	}

	public override void OnEnter()
	{
		if (IcCmdParser.instance != null)
		{
			IcCmdParser.instance.Excecute(semantic, parameters);
		}
	}
}

/// <summary>
/// A dropped item shown on the ground (IcDropItem); the fight role picks it up by walking onto it
/// once it has landed.
/// </summary>
public class IcTrigger_DropItem : IcTrigger
{
	public const float PICKUP_DISTANCE = 1f;

	CIsObject m_item;
	IcDropItem m_dropItem;

	public IcTrigger_DropItem(CIsObject item, Vector3 startPt, Vector3 targetPt)
	{
		m_item = item;
		m_position = targetPt;
		m_size = Vector3.one * PICKUP_DISTANCE * 2f;
		m_dropItem = CGameWorld.GetEffectManager().AddDropItem(item, startPt, targetPt);
		if (m_dropItem != null)
		{
			m_dropItem.Show();
		}
	}

	public override void OnEnter()
	{
		if (m_dropItem != null && !m_dropItem.IsDroped())
		{
			// Not landed yet: the role has to step onto it again.
			m_bInside = false;
			return;
		}
		CGameWorld.GetGameHandler().FetchDropItem(m_item);
	}

	public override void Clear()
	{
		if (m_dropItem != null)
		{
			m_dropItem.Clear();
			CUtil.Destroy(m_dropItem.gameObject);
			m_dropItem = null;
		}
	}
}

/// <summary>
/// The triggers of the current map, by id (ids start at 1; 0 means none was added).
/// </summary>
public class IcTriggerSystem
{
	Dictionary<long, IcTrigger> m_triggers = new Dictionary<long, IcTrigger>();
	List<IcTrigger> m_updateList = new List<IcTrigger>();
	long m_nextId = 1;

	long Add(IcTrigger trigger)
	{
		trigger.m_id = m_nextId++;
		m_triggers.Add(trigger.m_id, trigger);
		return trigger.m_id;
	}

	/// <summary>
	/// Adds the trigger of a map entity; only command triggers are known, other kinds give 0.
	/// </summary>
	public long AddTrigger(IcEntityData data)
	{
		if (data == null)
			return 0;
		if (data.eEventType != eTriggerEventType.eTriggerEventCommand)
		{
			IcLog.LogWarning(string.Format("Trigger event {0} not implement.", data.eEventType));
			return 0;
		}
		IcTrigger_Command trigger = new IcTrigger_Command(data);
		trigger.m_position = data.position;
		trigger.m_regionType = data.eRegionType;
		trigger.m_size = data.size * data.scale;
		return Add(trigger);
	}

	public long AddTrigger(CIsObject item, Vector3 startPt, Vector3 targetPt)
	{
		if (item == null)
			return 0;
		return Add(new IcTrigger_DropItem(item, startPt, targetPt));
	}

	public IcTrigger GetTrigger(long id)
	{
		IcTrigger trigger = null;
		m_triggers.TryGetValue(id, out trigger);
		return trigger;
	}

	public void RemoveTrigger(long id)
	{
		IcTrigger trigger = GetTrigger(id);
		if (trigger == null)
			return;
		m_triggers.Remove(id);
		trigger.Clear();
	}

	/// <summary>
	/// Acts each trigger that the fight role has just walked into.
	/// </summary>
	public void Update()
	{
		IcRole role = CGameWorld.FightRole();
		if (role == null || m_triggers.Count == 0)
			return;
		Vector3 pos = role.GetPosition();
		// A trigger may add or remove triggers while it acts, so the walk goes over a copy.
		m_updateList.Clear();
		m_updateList.AddRange(m_triggers.Values);
		for (int i = 0; i < m_updateList.Count; i++)
		{
			IcTrigger trigger = m_updateList[i];
			if (!m_triggers.ContainsKey(trigger.m_id))
				continue;
			bool bInside = trigger.Contains(pos);
			if (bInside && !trigger.m_bInside)
			{
				trigger.m_bInside = true;
				trigger.OnEnter();
			}
			else if (!bInside)
			{
				trigger.m_bInside = false;
			}
		}
	}

	public void Clear()
	{
		foreach (IcTrigger trigger in m_triggers.Values)
		{
			trigger.Clear();
		}
		m_triggers.Clear();
	}
}
