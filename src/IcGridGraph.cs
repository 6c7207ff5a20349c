using System;
using UnityEngine;

/// <summary>
/// The walk grid of a map, as IcGridGraphBuilder writes it: one byte per half-unit cell in rows
/// along x (z outer), 1 blocked and 0 free, then the width and the height as 16-bit values.
/// Dynamic obstacles block cells by group (1 to 6) on top of it. Cell (x, z) lies at world
/// (x * 0.5, z * 0.5).
/// </summary>
public class IcGridGraph
{
	int m_width;
	int m_height;
	byte[] m_tiles;
	// One bit per dynamic obstacle group: bit 0 is group 1.
	byte[] m_dynamicBlocks;
	IcJPSPlus m_jps;

	public bool LoadGridGraph(byte[] bytes, byte[] preData, int mapId)
	{
		Clear();
		if (bytes == null || bytes.Length < 4)
		{
			IcLog.LogError(string.Format("GridGraph of map {0} is empty.", mapId));
			return false;
		}
		int width = BitConverter.ToInt16(bytes, bytes.Length - 4);
		int height = BitConverter.ToInt16(bytes, bytes.Length - 2);
		if (width <= 0 || height <= 0 || width * height != bytes.Length - 4)
		{
			IcLog.LogError(string.Format("GridGraph of map {0} has a wrong size {1}x{2}.", mapId, width, height));
			return false;
		}
		m_width = width;
		m_height = height;
		m_tiles = new byte[width * height];
		Array.Copy(bytes, m_tiles, m_tiles.Length);
		m_dynamicBlocks = new byte[width * height];

		// The native jump point search is used when its library is there; otherwise paths go
		// through IcAstarPath.
		IcJPSPlus jps = new IcJPSPlus();
		if (jps.Init(m_tiles, preData, width, height))
		{
			m_jps = jps;
		}
		return true;
	}

	public void Clear()
	{
		if (m_jps != null)
		{
			m_jps.Free();
			m_jps = null;
		}
		m_tiles = null;
		m_dynamicBlocks = null;
		m_width = 0;
		m_height = 0;
	}

	public IcJPSPlus GetJPSPlus()
	{
		return m_jps;
	}

	public bool IsInBound(int x, int y)
	{
		return m_tiles != null && x >= 0 && y >= 0 && x < m_width && y < m_height;
	}

	public int TileNum(int x, int y)
	{
		return y * m_width + x;
	}

	public bool FreeTile(int x, int y)
	{
		if (!IsInBound(x, y))
			return false;
		int tile = TileNum(x, y);
		return m_tiles[tile] == 0 && m_dynamicBlocks[tile] == 0;
	}

	/// <summary>
	/// Walks the cells on the line from (x0, y0) to (x1, y1); true when every one is free.
	/// </summary>
	public bool LineOfSightTest(int x0, int y0, int x1, int y1)
	{
		int dx = Math.Abs(x1 - x0);
		int dy = Math.Abs(y1 - y0);
		int sx = x0 < x1 ? 1 : -1;
		int sy = y0 < y1 ? 1 : -1;
		int err = dx - dy;
		while (true)
		{
			if (!FreeTile(x0, y0))
				return false;
			if (x0 == x1 && y0 == y1)
				return true;
			int e2 = 2 * err;
			if (e2 > -dy)
			{
				err -= dy;
				x0 += sx;
			}
			if (e2 < dx)
			{
				err += dx;
				y0 += sy;
			}
		}
	}

	public bool LineOfSightTestFotSensory(int x0, int y0, int x1, int y1)
	{
		return LineOfSightTest(x0, y0, x1, y1);
	}

	/// <summary>
	/// Moves (x, y) to the nearest free cell, searching square rings of growing radius; false when
	/// the grid has none.
	/// </summary>
	public bool GetNonBlockRound(ref int x, ref int y)
	{
		if (m_tiles == null)
			return false;
		if (FreeTile(x, y))
			return true;
		int maxRadius = Math.Max(m_width, m_height);
		for (int r = 1; r <= maxRadius; r++)
		{
			int bestX = 0, bestY = 0, bestDist = int.MaxValue;
			for (int i = -r; i <= r; i++)
			{
				for (int j = -r; j <= r; j++)
				{
					if (Math.Abs(i) != r && Math.Abs(j) != r)
						continue;
					int nx = x + i, ny = y + j;
					int dist = i * i + j * j;
					if (dist < bestDist && FreeTile(nx, ny))
					{
						bestX = nx;
						bestY = ny;
						bestDist = dist;
					}
				}
			}
			if (bestDist != int.MaxValue)
			{
				x = bestX;
				y = bestY;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves (x, y) along the line toward (fromX, fromY) to the first free cell.
	/// </summary>
	public bool GetNonBlockDir(ref int x, ref int y, int fromX, int fromY)
	{
		int cx = x, cy = y;
		int dx = Math.Abs(fromX - cx);
		int dy = Math.Abs(fromY - cy);
		int sx = cx < fromX ? 1 : -1;
		int sy = cy < fromY ? 1 : -1;
		int err = dx - dy;
		while (true)
		{
			if (FreeTile(cx, cy))
			{
				x = cx;
				y = cy;
				return true;
			}
			if (cx == fromX && cy == fromY)
				return false;
			int e2 = 2 * err;
			if (e2 > -dy)
			{
				err -= dy;
				cx += sx;
			}
			if (e2 < dx)
			{
				err += dx;
				cy += sy;
			}
		}
	}

	/// <summary>
	/// The point one step along dir; where that cell is blocked, the step slides along the x or z
	/// part of dir, and with both blocked the role stays where it is.
	/// </summary>
	public Vector3 CalcSlideColliderTarget(Vector3 position, Vector3 dir, float step)
	{
		dir.y = 0;
		Vector3 target = position + dir * step;
		if (IsWorldFree(target))
			return target;
		Vector3 alongX = position + new Vector3(dir.x, 0, 0) * step;
		Vector3 alongZ = position + new Vector3(0, 0, dir.z) * step;
		bool bFirstX = Mathf.Abs(dir.x) >= Mathf.Abs(dir.z);
		if (IsWorldFree(bFirstX ? alongX : alongZ))
			return bFirstX ? alongX : alongZ;
		if (IsWorldFree(bFirstX ? alongZ : alongX))
			return bFirstX ? alongZ : alongX;
		return position;
	}

	bool IsWorldFree(Vector3 pos)
	{
		return FreeTile((int)(pos.x / 0.5f), (int)(pos.z / 0.5f));
	}

	/// <summary>
	/// Blocks, for the group, every cell whose centre lies inside the collider seen from above.
	/// </summary>
	public void AddDynamicBlock(int group, Collider collider, Matrix4x4 worldToLocal)
	{
		if (m_tiles == null || collider == null || group < 1 || group > 6)
			return;
		byte bit = (byte)(1 << (group - 1));
		for (int y = 0; y < m_height; y++)
		{
			for (int x = 0; x < m_width; x++)
			{
				Vector3 local = worldToLocal.MultiplyPoint3x4(new Vector3(x * 0.5f, 0, y * 0.5f));
				if (InsideXZ(collider, local))
				{
					m_dynamicBlocks[TileNum(x, y)] |= bit;
				}
			}
		}
	}

	static bool InsideXZ(Collider collider, Vector3 local)
	{
		BoxCollider box = collider as BoxCollider;
		if (box != null)
		{
			return Mathf.Abs(local.x - box.center.x) <= box.size.x * 0.5f
				&& Mathf.Abs(local.z - box.center.z) <= box.size.z * 0.5f;
		}
		SphereCollider sphere = collider as SphereCollider;
		if (sphere != null)
		{
			float ddx = local.x - sphere.center.x, ddz = local.z - sphere.center.z;
			return ddx * ddx + ddz * ddz <= sphere.radius * sphere.radius;
		}
		CapsuleCollider capsule = collider as CapsuleCollider;
		if (capsule != null)
		{
			float ddx = local.x - capsule.center.x, ddz = local.z - capsule.center.z;
			return ddx * ddx + ddz * ddz <= capsule.radius * capsule.radius;
		}
		return false;
	}

	public void ClearDynamicBlock(int group)
	{
		if (m_dynamicBlocks == null || group < 1 || group > 6)
			return;
		byte mask = (byte)~(1 << (group - 1));
		for (int i = 0; i < m_dynamicBlocks.Length; i++)
		{
			m_dynamicBlocks[i] &= mask;
		}
	}
}
