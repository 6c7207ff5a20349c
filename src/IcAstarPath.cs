using System.Collections.Generic;
using UnityEngine;

public enum IcPathStatus
{
	init,
	processing,
	OK,
	failed,
}

public enum eAstarPathType
{
	Astar,
	Dijkstra,
}

/// <summary>
/// A search node of IcGridPath: costs, grid cell, parent link, the children it reached (eight
/// neighbours at most) and the link to the next node of the OPEN or CLOSED list.
/// </summary>
public class NODE
{
	public int f;
	public int h;
	public int g;
	public int x;
	public int y;
	public int NodeNum;
	public NODE Parent;
	public NODE[] Child = new NODE[8];
	public NODE NextNode;

	public void Reset()
	{
		f = h = g = x = y = NodeNum = 0;
		Parent = null;
		NextNode = null;
		for (int i = 0; i < Child.Length; i++)
		{
			Child[i] = null;
		}
	}
}

/// <summary>
/// One cell of the stack that IcGridPath.PropagateDown uses; the head cell holds no node.
/// </summary>
public class STACK
{
	public NODE NodePtr;
	public STACK NextStackPtr;
}

/// <summary>
/// Runs the grid path searches: StartPath and StartDijPath queue an IcGridPath, and
/// ProcessPathCalculation, called once a frame, lets the first queued search expand its nodes and
/// frees it once its callback has run. Nodes and stack cells are pooled.
/// </summary>
public class IcAstarPath
{
	public delegate void OnPathComplete(bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget target);

	static IcAstarPath s_instance;

	public static IcAstarPath Instance()
	{
		if (s_instance == null)
		{
			s_instance = new IcAstarPath();
		}
		return s_instance;
	}

	Stack<NODE> m_freeNodes = new Stack<NODE>();
	Stack<STACK> m_freeStacks = new Stack<STACK>();
	Stack<IcGridPath> m_freePaths = new Stack<IcGridPath>();

	// Queued searches, first to last, linked through m_next and m_prev.
	IcGridPath m_first;
	IcGridPath m_last;

	public NODE GetNewNode()
	{
		if (m_freeNodes.Count > 0)
		{
			return m_freeNodes.Pop();
		}
		return new NODE();
	}

	public void DeleteNode(NODE node)
	{
		if (node == null)
			return;
		node.Reset();
		m_freeNodes.Push(node);
	}

	public STACK GetNewStack()
	{
		if (m_freeStacks.Count > 0)
		{
			return m_freeStacks.Pop();
		}
		return new STACK();
	}

	public void DeleteStack(STACK stack)
	{
		if (stack == null)
			return;
		stack.NodePtr = null;
		stack.NextStackPtr = null;
		m_freeStacks.Push(stack);
	}

	IcGridPath GetNewPath(IcGridGraph gridGraph)
	{
		IcGridPath path = m_freePaths.Count > 0 ? m_freePaths.Pop() : new IcGridPath();
		path.Init();
		path.InitAstarTileMap(gridGraph);
		return path;
	}

	void DeletePath(IcGridPath path)
	{
		path.FreePath();
		path.m_next = null;
		path.m_prev = null;
		m_freePaths.Push(path);
	}

	public bool StartPath(int sx, int sy, int dx, int dy, IcGridGraph gridGraph, OnPathComplete callback)
	{
		if (gridGraph == null)
			return false;
		IcGridPath path = GetNewPath(gridGraph);
		if (!path.StartPath(sx, sy, dx, dy, callback))
		{
			DeletePath(path);
			return false;
		}
		Enqueue(path);
		return true;
	}

	public bool StartDijPath(int sx, int sy, List<stDijPathTarget> targets, IcGridGraph gridGraph, OnPathComplete callback)
	{
		if (gridGraph == null)
			return false;
		IcGridPath path = GetNewPath(gridGraph);
		if (!path.StartDijPath(sx, sy, targets, callback))
		{
			DeletePath(path);
			return false;
		}
		Enqueue(path);
		return true;
	}

	void Enqueue(IcGridPath path)
	{
		path.m_next = null;
		path.m_prev = m_last;
		if (m_last != null)
			m_last.m_next = path;
		else
			m_first = path;
		m_last = path;
	}

	void Dequeue(IcGridPath path)
	{
		if (path.m_prev != null)
			path.m_prev.m_next = path.m_next;
		else
			m_first = path.m_next;
		if (path.m_next != null)
			path.m_next.m_prev = path.m_prev;
		else
			m_last = path.m_prev;
	}

	/// <summary>
	/// Searches run one after another: each frame the first queued search expands up to its per-call
	/// limit, and the next one starts only when it has finished.
	/// </summary>
	public void ProcessPathCalculation(float deltaTime)
	{
		IcGridPath path = m_first;
		if (path == null)
			return;
		if (path.PorcessCalculation())
		{
			Dequeue(path);
			DeletePath(path);
		}
	}
}
