/*
 * Turns saved obstacle records into positioned colliders and registers them as blocked areas of a
 * grid graph, grouped by number. LoadData rebuilds the transform and collider from an
 * IcDynamicObstacleData, after which AddDynamicBlock passes that collider to IcGridGraph.
 */
using UnityEngine;

//不可移动障碍物。
public class IcDynamicObstacle : MonoBehaviour
{
	[Range(1, 6)]
	public int m_group = 1;

	public void AddDynamicBlock(IcGridGraph gridGraph)
	{
		if(gridGraph == null)
		{
			IcLog.LogError( "GridGraph is null." );
			return;
		}

		var worldToLocal = this.transform.worldToLocalMatrix;
		var collider = this.GetComponent<Collider>();
		// GetComponent returns null when LoadData added no collider, and that null is passed on as
		// is; the world-to-local matrix travels with it.
		gridGraph.AddDynamicBlock(m_group, collider, worldToLocal);
	}

	public void LoadData(IcDynamicObstacleData data)
	{
		if(data==null) return;

		m_group = data.group;
		Transform trans = this.transform;
		trans.position = data.position;
		trans.rotation = data.rotation;
		trans.localScale = data.scale;

		// type must equal the full type name, such as "UnityEngine.BoxCollider"; any other value
		// adds no collider. Each call adds a new collider component.
		if(data.type == typeof(BoxCollider).ToString())
		{
			var collider = this.gameObject.AddComponent<BoxCollider>();
			collider.center = data.center;
			collider.size = data.size;
		}
		else if(data.type == typeof(SphereCollider).ToString())
		{
			var collider = this.gameObject.AddComponent<SphereCollider>();
			collider.center = data.center;
			// Spheres reuse size.x as their radius; capsules take radius from size.x and height
			// from size.y.
			collider.radius = data.size.x;
		}
		else if(data.type == typeof(CapsuleCollider).ToString())
		{
			var collider = this.gameObject.AddComponent<CapsuleCollider>();
			collider.center = data.center;
			collider.radius = data.size.x;
			collider.height = data.size.y;
		}
	}
}

public class IcDynamicObstacleData
{
	public int group;
	public string type; //name the type of collider.
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 scale = Vector3.one;
	public Vector3 center;
	public Vector3 size;

	/// <summary>
	/// Example: a box in group 3 gives "box_3", while an unknown type gives "do_" without the
	/// group.
	/// </summary>
	public string GetGoName()
	{
		if(type == typeof(BoxCollider).ToString())
		{
			return "box_" + this.group;
		}
		else if(type == typeof(SphereCollider).ToString())
		{
			return "sphere_" + this.group;
		}
		else if(type == typeof(CapsuleCollider).ToString())
		{
			return "capsule_" + this.group;
		}
		return "do_";
	}
}

public class IcDynamicObstacleDataList
{
	public System.Collections.Generic.List<IcDynamicObstacleData> entitys;
}
