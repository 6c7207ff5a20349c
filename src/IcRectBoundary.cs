/*
 * Axis-aligned rectangle stored as a center and a full size. Each bound lies half the size from
 * the center; center (0,0) with size (10,4) spans x −5..5 and y −2..2. Contains includes the
 * edges, and Clamp pulls a point onto the nearest edge, so (7,1) becomes (5,1).
 */
using UnityEngine;

public class IcRectBoundary
{
	public IcRectBoundary()
	{
		center = Vector2.zero;
		size = Vector2.zero;
	}
	
	public IcRectBoundary(Vector2 cen, Vector2 sz)
	{
		center = cen;
		size = sz;
	}
	
	public Vector2 center;
	public Vector2 size;
	
	public float minX {
		get {
			return center.x - size.x * 0.5f;	
		}
	}
	
	public float maxX {
		get {
			return center.x + size.x * 0.5f;	
		}
	}
	
	public float minY {
		get {
			return center.y - size.y * 0.5f;
		}
	}
	
	public float maxY {
		get {
			return center.y + size.y * 0.5f;
		}
	}
	
	public bool Contains(Vector2 point) {
		return point.x >= minX && point.x <= maxX && point.y >= minY && point.y <= maxY;	
	}
	
	public Vector2 Clamp(Vector2 point)	{
		Vector2 newPoint;
		newPoint.x = Mathf.Clamp(point.x, minX, maxX);
		newPoint.y = Mathf.Clamp(point.y, minY, maxY);
		return newPoint;
	}
}
