/*
 * Per-cell state used while IcGridGraphBuilder samples ground height and floods walkable cells.
 */
using UnityEngine;

public class IcGridGraphBuilderNode  
{
	public int           x;
	public int           z; 
	public Vector3       position;
	public bool          rayCastHit = false;	
	public bool          walkable = false;
	public bool          inOpen = false;
	public bool          isChecked = false;
};
