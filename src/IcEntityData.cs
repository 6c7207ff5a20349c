/*
 * Holds one placed entity's type, transform, trigger settings and a string key-value table, with
 * typed readers that fall back to defaults. IcEntityDataList searches a list of these records by
 * npc id.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcEntityData
{
	public eEntityType entityType;
	public int useFlag;
	public int serverDir;
    public int zhengYin;
	public string name;
	public string path;
	public int roleTypeId;
    public int npcId;

	public eTriggerEventType eEventType;
	public eTriggerRegionType eRegionType;

	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public float scale = 1f;
	public Vector3 size = Vector3.one * 2f;
    /// <summary>
    /// Values are stored as text, and GetInt, GetFloat and GetBool parse them again on every read.
    /// </summary>
    public Dictionary<string, string> datas = new Dictionary<string, string>();

    public bool HasData(string key)
    {
        string value = null;
        return datas.TryGetValue(key, out value);
    }

	public void SetData(string key, string value)
	{
        // Removing first makes SetData overwrite an existing key instead of throwing on a
        // duplicate.
        datas.Remove(key);
		datas.Add( key, value );
	}

	public string GetData(string key)
	{
		string data = null;
        datas.TryGetValue(key, out data);
		return data;
	}

	public int GetInt(string key)
	{
		int val = 0;
		string data = null;
        // A missing key returns 0. A value that fails to parse also returns 0 after logging the
        // exception as a warning; for example, "abc" gives 0.
        if (datas.TryGetValue(key, out data))
        {
			try
			{
				val = int.Parse(data);
			}
			catch(System.Exception e)
			{
				IcLog.LogWarning(e);
			}
		    
        }
		return val;
	}

	public float GetFloat(string key)
	{
		float val = 0f;
		var data = null as string;
        if (datas.TryGetValue(key, out data))
        {
			try
			{
				val = float.Parse(data);
			}
			catch(System.Exception e)
			{
				IcLog.LogWarning(e);
			}
		    
        }
		return val;
	}

	public bool GetBool(string key)
	{
		bool val = false;
		var data = null as string;
        if (datas.TryGetValue(key, out data))
        {
			try
			{
				// bool.Parse accepts only "true" or "false" in any letter case, so a stored "1"
				// logs a warning and yields false.
				val = bool.Parse(data);
			}
			catch(System.Exception e)
			{
				IcLog.LogWarning(e);
			}
		    
        }
		return val;
	}

	public void Copy( IcEntityData data )
	{
		if(data == null) return;

		this.entityType = data.entityType;
		this.name = data.name;
		this.path = data.path;
		this.position = data.position;
		this.rotation = data.rotation;
		this.scale = data.scale;
		this.serverDir = data.serverDir;
		this.roleTypeId = data.roleTypeId;
		this.eEventType = data.eEventType;
		this.eRegionType = data.eRegionType;
        this.size = data.size;

		// The dictionary is copied so that later SetData calls on either object don't affect the
		// other, while prefab and role remain shared references. Copy leaves useFlag, zhengYin and
		// npcId as they were.
		this.datas = new Dictionary<string, string>(data.datas);

		this.prefab = data.prefab;
		this.role = data.role;
	}

	public void ClearEditorHelperData()
	{
		this.prefab = null;
		this.role = null;
	}

	public bool IsClientUseOnly()
	{
		return CUtil.IsBitSet(useFlag, 1);
	}

	public UnityEngine.Object prefab;
	public IcRoleInfo role;
}

public class IcEntityDataList
{
	public System.Collections.Generic.List<IcEntityData> entitys;

    public IcEntityData GetEntityData(int npcId)
    {
        // Ids below 100 return null without searching. Otherwise the first entry with a matching
        // npcId wins, and null entries are skipped.
        if(npcId < 100 || entitys == null || entitys.Count == 0 )
        {
            return null;
        }
        
        for (int i = 0, imax = entitys.Count; i < imax; i++)
        {
            var entityData = entitys[i];
            if(entityData != null && entityData.npcId == npcId)
            {
                return entityData;
            }
        }
        return null;
    }
};
