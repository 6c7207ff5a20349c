using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortens grid paths by string pulling: from each kept point the walk goes straight to the
/// farthest later point that the grid lets it see, so only the corners stay. Points are grid
/// cells, first to last.
/// </summary>
public static class IcPathModifier
{
	/// <summary>
	/// Smooths the cell-by-cell path of IcGridPath.
	/// </summary>
	public static List<Vector2> SmoothMy(List<Vector2> path, IcGridGraph gridGraph)
	{
		return Smooth(path, gridGraph);
	}

	/// <summary>
	/// Smooths the jump points of IcJPSPlus, whose straight runs may still hide a shortcut.
	/// </summary>
	public static List<Vector2> SmoothJps(List<Vector2> path, IcGridGraph gridGraph)
	{
		return Smooth(path, gridGraph);
	}

	static List<Vector2> Smooth(List<Vector2> path, IcGridGraph gridGraph)
	{
		if (path == null || path.Count < 3 || gridGraph == null)
		{
			return path;
		}
		List<Vector2> smooth = new List<Vector2>();
		int anchor = 0;
		smooth.Add(path[0]);
		while (anchor < path.Count - 1)
		{
			int next = anchor + 1;
			for (int i = path.Count - 1; i > anchor + 1; i--)
			{
				if (gridGraph.LineOfSightTest((int)path[anchor].x, (int)path[anchor].y, (int)path[i].x, (int)path[i].y))
				{
					next = i;
					break;
				}
			}
			smooth.Add(path[next]);
			anchor = next;
		}
		return smooth;
	}
}
