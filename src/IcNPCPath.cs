/*
 * Groups a list of path nodes under a path id and map id, with a blue default color.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcNPCPath
{
	public int pathId;

	public int mapId;

	public List<IcNPCPathNode> nodes = new List<IcNPCPathNode>();

	public Color pathColor = Color.blue;
}
