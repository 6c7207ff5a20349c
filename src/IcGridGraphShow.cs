/*
 * Holds an IcGridGraph loaded from baked grid bytes; LoadGridGraph always replaces it and reports
 * true.
 */
using UnityEngine;

public class IcGridGraphShow : MonoBehaviour  
{
	IcGridGraph m_graph;

	public bool m_draw = true;

	public bool LoadGridGraph(byte[] bytes)
	{
		m_graph = new IcGridGraph ();
		m_graph.LoadGridGraph (bytes, null, 0);
		return true;
	}

	public void OnDrawGizmos()
	{
	}

	public IcGridGraph GetGraph() 
	{ 
		return m_graph; 
	}
}
