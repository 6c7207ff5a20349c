/*
 * Bakes a walkability grid for a scene using physics queries. Build sizes the grid from its
 * arguments or from ground mesh colliders and finds the seed cell under the map's born point. It
 * then drops a sphere cast onto each 0.5-unit cell to find the ground height. From the seed it
 * floods outward, marking a neighbour walkable when the climb stays within m_maxClimb and a
 * horizontal sphere cast meets no obstacle. The result is one byte per cell followed by the two
 * dimensions.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class IcGridGraphBuilder
{
	float m_maxClimb = 0.7f;
	float m_radius = 0.6f;
	float m_height = 2.0f;
	int m_maxX = 100;
	int m_maxZ = 100;
	Queue<IcGridGraphBuilderNode> m_openQueue = new Queue<IcGridGraphBuilderNode> ();
	IcGridGraphBuilderNode[,] m_nodes;

	int m_seedX;
	int m_seedZ;

	string m_sceneName;

	public byte[] Build (int maxX, int maxZ, string sceneName)
	{
		m_sceneName = sceneName;
		// A size is computed only when either dimension is zero or negative, and CalcGraphSize
		// then overwrites both values.
		bool bCalcSize = true;
		if (maxX > 0 && maxZ > 0) {
			bCalcSize = false;
		}
		m_maxX = maxX;
		m_maxZ = maxZ;
		
		if (!this.PreBuild (bCalcSize)) {
			return null;
		}

		m_nodes = new IcGridGraphBuilderNode[m_maxX, m_maxZ];
		
		for (int z = 0; z < m_maxZ; z ++) {
			for (int x = 0; x < m_maxX; x ++) {
				IcGridGraphBuilderNode node = new IcGridGraphBuilderNode();
				m_nodes[x,z] = node;
				node.x = x;
				node.z = z;
				node.position.x = x * 0.5f;
				node.position.z = z * 0.5f;
				node.position.y = 100f;	
				RaycastHit hit;
				// Rays start at height 100 and reach 200 units down, so ground roughly between 100
				// and -100 is sampled; cells with no hit keep rayCastHit false and are written as
				// blocked.
				float samplingRange = 200f;
				Ray ray = new Ray(node.position, -Vector3.up);
				if (Physics.SphereCast(ray, m_radius, out hit, samplingRange, CUtil.GroundLayer)) {	
					node.position.y = hit.point.y;
					node.rayCastHit = true;
				} else {
					node.rayCastHit = false;
				}
			}	
		}
		// base search at the seed node
		m_nodes [m_seedX, m_seedZ].walkable = true;
		// Breadth-first flood: each dequeued node tries its eight neighbours, and CheckNeighbor
		// returns for enqueuing only those it marks walkable.
		Enqueue (m_nodes [m_seedX, m_seedZ]);
		while (true) {
			IcGridGraphBuilderNode node = Dequeue ();
			if (node == null)
				break;
			FilterByMaxClimb (node);
		}
		
		MemoryStream stream = new MemoryStream ();
		BinaryWriter writer = new BinaryWriter (stream);
		// Cells are written z-major with x varying fastest, 1 for blocked and 0 for walkable, then
		// the two Int16 sizes in BinaryWriter's little-endian form, so a 100 by 80 grid yields
		// 8000 + 4 bytes.
		for (int z = 0; z < m_maxZ; z ++) {
			for (int x = 0; x < m_maxX; x ++) {
				IcGridGraphBuilderNode myNode = m_nodes [x, z];				
				if (myNode == null || !myNode.rayCastHit || !myNode.walkable) {
					writer.Write ((Byte)1);
				} else {
					writer.Write ((Byte)0);
                }
			}
		}

		writer.Write ((Int16)m_maxX);
		writer.Write ((Int16)m_maxZ);

		writer.Close ();
		byte[] bytes = stream.ToArray ();

		return bytes;
	}
	void Enqueue (IcGridGraphBuilderNode node)
	{
		if (node == null || node.inOpen)
			return;		
		m_openQueue.Enqueue (node);
		node.inOpen = true;
	}
	
	IcGridGraphBuilderNode Dequeue ()
	{
		if (m_openQueue == null || m_openQueue.Count < 1)
			return null;
		IcGridGraphBuilderNode node = m_openQueue.Dequeue ();
		node.inOpen = false;
		return node;
	}

    IcGridGraphBuilderNode CheckNeighbor(IcGridGraphBuilderNode myNode, int x, int y)
    {		
        if (x < 0 || x >= m_maxX || y < 0 || y >= m_maxZ)
            return null;
		IcGridGraphBuilderNode node = m_nodes[x, y];
		
		// isChecked is set on the first test whatever its outcome, so each cell is judged once,
		// from whichever walkable neighbour reaches it first.
		if (node.isChecked)
		{
			return null;
		}
		node.isChecked = true;

		// Only climbing is limited; a drop of any height passes this test.
		if (node.position.y - myNode.position.y > m_maxClimb){
			return null;
		}
		
		Vector3 from = myNode.position;
		// With the default fields the obstacle cast runs at max(1.0, 0.7) = 1.0 units above the
		// current cell.
		from.y += Math.Max (m_height / 2f, m_maxClimb);
		Vector3 to = node.position;
		to.y = from.y;
		Vector3 dir = to - from;
		float hitDis = dir.magnitude;
		Ray ray = new Ray (from, dir);
		if (!Physics.SphereCast (ray, m_radius, hitDis, CUtil.ObstaclesLayer)) {
			node.walkable = true;
			return node;
		}else{
			return null;
		}
    }
    void FilterByMaxClimb(IcGridGraphBuilderNode node)
    {
		int x = node.x;
		int z = node.z;
		
		int nx, nz;
		int diff = 1;

        // With diff 1 each loop visits two cells: (x-1,z-1),(x,z-1), then (x+1,z-1),(x+1,z), then
        // (x+1,z+1),(x,z+1), then (x-1,z+1),(x-1,z), covering all eight neighbours.
        nz = z - diff;
		for (nx = x - diff; nx < x + diff; nx ++)
        {			
			IcGridGraphBuilderNode emplaceNode = CheckNeighbor(node, nx, nz);
			if (emplaceNode != null)
				Enqueue (emplaceNode);
        }

		nx = x + diff;
        for (nz = z - diff; nz < z + diff; nz ++)
        {
			IcGridGraphBuilderNode emplaceNode = CheckNeighbor(node, nx, nz);
			if (emplaceNode != null)
				Enqueue (emplaceNode);
        }

        nz = z + diff;
		for (nx = x + diff; nx > x - diff; nx --)
        {
			IcGridGraphBuilderNode emplaceNode = CheckNeighbor(node, nx, nz);
			if (emplaceNode != null)
				Enqueue (emplaceNode);
        }

		nx = x - diff;
        for (nz = z + diff; nz > z - diff; nz --)
        {
			IcGridGraphBuilderNode emplaceNode = CheckNeighbor(node, nx, nz);
			if (emplaceNode != null)
				Enqueue (emplaceNode);
        }
    }

	private void GetGridPosition(Vector3 position, out Int32 serverX, out Int32 serverZ)
	{
		// Cells are 0.5 units wide, so a position maps to an index by doubling and truncating: x
		// 12.3 gives 24.
		serverX = (Int32)(position.x*2f);
		serverZ = (Int32)(position.z*2f);
	}
	
	private bool PreBuild (bool bCalcGraphSize)
	{
		if (bCalcGraphSize && !CalcGraphSize()) {
			return false;
		}
		if(!InitBornpoint()){
			return false;
		}
		return true;
	}
	
	private bool InitBornpoint()
	{
		if (CGameWorld.GetMap () == null) {
			return false;
		}
		Vector3 seedPos = CGameWorld.GetMap ().GetBornPoint ();
		GetGridPosition (seedPos, out m_seedX, out m_seedZ);
		return true;
	}
	
	private bool CalcGraphSize ()
	{	
		m_maxX = 0;
		m_maxZ = 0;
		int serverX = 0;
		int serverZ = 0;

		MeshCollider[] groundColliders = UnityEngine.Object.FindObjectsOfType (typeof(MeshCollider)) as MeshCollider[];
		if (groundColliders != null && groundColliders.Length > 0) {
			for (int i = 0; i < groundColliders.Length; i++) {
				MeshCollider collider = groundColliders [i];
				if (collider != null && collider.gameObject.layer == CUtil.GroundLayer_0_31) {
					// Each ground collider's far corner sets the extent, rounded up in half units:
					// bounds.max.x 49.8 gives ceil(99.6) = 100, since the grid always starts at
					// world origin.
					serverX = Mathf.CeilToInt (collider.bounds.max.x * 2f);
					serverZ = Mathf.CeilToInt (collider.bounds.max.z * 2f);
					if (serverX > m_maxX) {
						m_maxX = serverX;
					}
					if (serverZ > m_maxZ) {
						m_maxZ = serverZ;
					}
				}
			}
		}
		
		if (m_maxX == 0 || m_maxZ == 0) {
			IcLog.LogError (string.Format ("CalcGraphSize {0} failed.", m_sceneName));
			return false;
		}
		return true;
	}
};
