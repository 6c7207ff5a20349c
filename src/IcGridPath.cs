/*
 * Runs one incremental grid search over an IcGridGraph: either A* to a single tile, or a
 * Dijkstra-style search for the first of several targets reached. Nodes and stack cells come from
 * IcAstarPath.Instance(). Calls go Init, InitAstarTileMap, StartPath or StartDijPath, then
 * PorcessCalculation until it returns true, which fires the callback; FreePath passes the OPEN and
 * CLOSED nodes to IcAstarPath.DeleteNode. OPEN is a linked list sorted by f behind a sentinel head
 * and CLOSED an unsorted list behind another, and each node records up to eight children so
 * improved costs can be pushed down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcGridPath
{
	public const int TILESIZE = 1;
	
	private NODE            m_OPEN      = null;
	private NODE            m_CLOSED    = null;
	private NODE            m_PATH      = null;
	private STACK           m_Stack     = null;
	private bool            m_isPath    = false;
	private IcGridGraph     m_gridGraph  = null;

	public IcGridPath       m_next;
	public IcGridPath       m_prev;

	private int             m_sx;
	private int             m_sy;
	private int             m_dx;
	private int             m_dy;
	private int             m_TileNumDest;

	private stDijPathTarget m_foundTarget;

	public IcPathStatus     m_status;
	private IcAstarPath.OnPathComplete m_onPathComplete;

	private eAstarPathType  m_pathType;
	private List<stDijPathTarget> m_targets;

	/// <summary>
	/// Takes a fresh stack sentinel and clears per-search state; m_gridGraph and m_targets are left
	/// as they are.
	/// </summary>
	public void Init()
	{
		m_OPEN = null;
		m_CLOSED = null;
		m_PATH = null;
		m_Stack = IcAstarPath.Instance().GetNewStack();
		m_isPath = false;
		m_next = null;
		m_onPathComplete = null;
		m_status = IcPathStatus.init;
		m_foundTarget = null;
	}

	public Boolean InitAstarTileMap(IcGridGraph gridGraph)
	{
		if(gridGraph == null){
			return false;
		}
		m_gridGraph = gridGraph;
		return true;
	}

	/// <summary>
	/// True when no path was found or the cursor sits on a node whose Parent is null; PathNextNode
	/// must only be called while this returns false.
	/// </summary>
	public Boolean ReachedGoal()
	{
		if (!m_isPath || m_PATH == null)
			return true;
		return m_PATH.Parent == null;
	}
	
	public void PathNextNode()
	{
		m_PATH = m_PATH.Parent;
	}
	
	public Int32 NodeGetX()
	{
		return m_PATH.x;
	}
	
	public Int32 NodeGetY()
	{
		return m_PATH.y;
	}
	
	private Int32 TileNum(Int32 x, Int32 y)
	{
		return m_gridGraph.TileNum(x,y);
	}
	
	private Boolean FreeTile(Int32 x, Int32 y)
	{
		return m_gridGraph.FreeTile(x,y);
	}
	
	public void FreePath()
	{		
		FreeNodes();		
        m_targets = null;
    }

	private void FreeNodes()
	{
		FreeNodes(m_OPEN);
		m_OPEN = null;
		FreeNodes(m_CLOSED);
		m_CLOSED = null;
	}

	private void FreeNodes(NODE list)
	{
		if (list == null)
		{
			return;
		}

		// The sentinel head is part of the list, so it is handed to DeleteNode too.
		NODE curNode = list;
		NODE tempNode = null;
		while(curNode != null)
		{
			tempNode = curNode;
			curNode = tempNode.NextNode;
			IcAstarPath.Instance().DeleteNode(tempNode);
		}
	}

	
	/// <summary>
	/// OPEN is sorted by ascending f, so its first real node is the best; it is unlinked and pushed
	/// onto the front of CLOSED.
	/// </summary>
	private NODE ReturnBestNode()
	{
		if (m_OPEN.NextNode == null)
			return null;
		
		NODE BestNode = m_OPEN.NextNode;
		m_OPEN.NextNode = BestNode.NextNode;
		BestNode.NextNode = m_CLOSED.NextNode;
		m_CLOSED.NextNode = BestNode;
		return BestNode;
	}
	
	private void GenerateSuccessors(NODE BestNode, Int32 dx, Int32 dy)
	{
		// Each of the eight moves, diagonals included, is tried only when the target tile is free,
		// and each costs 1 in GenerateSucc.
		Int32 nx, ny;
		
		nx = BestNode.x-1;
		ny = BestNode.y-1;
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
		
		nx = BestNode.x;
		ny = BestNode.y-1;
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
		
		nx = BestNode.x+1;
		ny = BestNode.y-1;
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
		
		nx = BestNode.x+1;
		ny = BestNode.y;
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
		
		nx = BestNode.x+1;
		ny = BestNode.y+1;
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
		
		nx = BestNode.x;
		ny = BestNode.y+1;
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
		
		nx = BestNode.x-1;
		ny = BestNode.y+1;		
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
		
		nx = BestNode.x-1;
		ny = BestNode.y;
		if (FreeTile(nx, ny))
		{
			GenerateSucc(BestNode,nx,ny,dx,dy);
		}
	}
	
	private void GenerateSucc(NODE BestNode, Int32 x, Int32 y, Int32 dx, Int32 dy)
	{
		int g;
		int tilenum;
		
		Int32 Childnum = 0;
		
		g = BestNode.g + 1;
		tilenum = TileNum(x,y);
        		
		NODE node;
		// A tile already on OPEN or CLOSED is reused and re-parented only if this route gives it a
		// smaller g; otherwise a new node is made. In all three cases it is linked as a child of
		// BestNode, so later improvements can reach it.
		if ((node = CheckOPEN(tilenum)) != null)		
		{			
			Childnum = 0;
			for (Childnum = 0; Childnum < 8; Childnum++)
			{
				if (BestNode.Child[Childnum] == null)
					break;
			}			
			BestNode.Child[Childnum] = node;
			
			if (g < node.g)			//node is already present on the OPEN list with a larger g and is a bad way to reach this node
			{
				node.Parent = BestNode;
				node.g = g;
				node.f = g + node.h;
			}
		}
		else if ((node = CheckCLOSED(tilenum)) != null)		//node is already present on the CLOSED list with a larger g and bad way to reach 
		{
			Childnum = 0;
			for (Childnum = 0; Childnum < 8; Childnum++)
			{
				if (BestNode.Child[Childnum] == null)
					break;
			}			
			BestNode.Child[Childnum] = node;
			
			if (g < node.g)			//node is already present on the OPEN list with a larger g and is a bad way to reach this node
			{
				node.Parent = BestNode;
				node.g = g;
				node.f = g + node.h;
				
				//because we have changed the g of a node on the CLOSED list
				//we need to propagate this down the tree checking to see if changing the g of a childs parent changes its g
				//and so on
				PropagateDown(node);
			}
			
		}
		else	
		{
			//enough it is not on the OPEN OR CLOSED list we have a brand new baby
			NODE Successor = IcAstarPath.Instance().GetNewNode();
			Successor.Parent = BestNode;
			Successor.g = g;
			Successor.h = CalcH(x,y,dx,dy);
			Successor.f = g + Successor.h;
			Successor.x = x;
			Successor.y = y;
			Successor.NodeNum = tilenum;
			Insert(Successor);
			
			Childnum = 0;
			for (Childnum = 0; Childnum < 8; Childnum++)
			{
				if (BestNode.Child[Childnum] == null)
					break;
			}			
			BestNode.Child[Childnum] = Successor;	
		}	
	}
	
	private NODE CheckOPEN(Int32 tilenum)
	{
		NODE tempNode = m_OPEN.NextNode;
		while (tempNode != null)
		{
			if(tempNode.NodeNum == tilenum)
				return tempNode;
			tempNode = tempNode.NextNode;
		}
		
		return null;
	}
	
	private NODE CheckCLOSED(Int32 tilenum)
	{
		NODE tempNode = m_CLOSED.NextNode;
		while (tempNode != null)
		{
			if (tempNode.NodeNum == tilenum)
				return tempNode;
			tempNode = tempNode.NextNode;
		}
		return null;
	}	
	
	private void Insert(NODE Successor)
	{	
		// New nodes go before the first node whose f is not smaller, so among equal f the newest
		// is tried first: inserting f=5 into 3,5,7 gives 3,5(new),5,7.
		if (m_OPEN.NextNode == null)
		{
			m_OPEN.NextNode = Successor;
			return;
		}
		
		NODE curNode  = m_OPEN.NextNode;
		NODE prevNode = m_OPEN;
		Int32 f = Successor.f;

		while (curNode != null && curNode.f < f)
		{
			prevNode = curNode;
			curNode = curNode.NextNode;
		}

		Successor.NextNode = curNode;
		prevNode.NextNode = Successor;
	}
	
	/// <summary>
	/// Improves direct children first, then uses m_Stack as an explicit stack so the update spreads
	/// through grandchildren without recursion; each improved node sets its child's g to its own g
	/// plus 1.
	/// </summary>
	private void PropagateDown(NODE Old)
	{
		Int32 Childnum = 0;
		Int32 g = Old.g;
		NODE NewChild;
		
		for (Childnum = 0;Childnum < 8;Childnum++)	
		{
			if ((NewChild = Old.Child[Childnum])==null)
				break;
			if (g + 1 < NewChild.g)		//we have improved the cost for a child!
			{
				NewChild.g = g + 1;
				NewChild.f = NewChild.g + NewChild.h;
				NewChild.Parent = Old;
				Push(NewChild);			//the neighbours in the open list need updating
			}
		}
		
		while (m_Stack.NextStackPtr != null)
		{
			NODE Temp = Pop();
			for (Childnum = 0;Childnum < 8;Childnum++)	
			{
				if ((NewChild = Temp.Child[Childnum]) == null)
					break;
				if (Temp.g + 1 < NewChild.g)		//we have improved the cost for a child!
				{
					NewChild.g = Temp.g + 1;
					NewChild.f = NewChild.g + NewChild.h;
					NewChild.Parent = Temp;
					Push(NewChild);			//the neighbours in the open list need updating
				}
			}
		}
	}
	
	private void Push(NODE Node)
	{
		STACK Temp = IcAstarPath.Instance().GetNewStack();
		Temp.NodePtr = Node;
		Temp.NextStackPtr = m_Stack.NextStackPtr;
		m_Stack.NextStackPtr = Temp;
	}
	
	private NODE Pop()
	{
		// Assumes the stack is non-empty; PropagateDown checks NextStackPtr before each call.
		STACK Temp = m_Stack.NextStackPtr;
		NODE ReturnNode = Temp.NodePtr;
		m_Stack.NextStackPtr = Temp.NextStackPtr;
		IcAstarPath.Instance().DeleteStack(Temp);
		return ReturnNode;
	}	
	
	// the public function to use
	public List<Vector2> GetPathList()
	{
		// Follows Parent links from the found node; because the A* search grows from the
		// destination back to the start, the list begins at the start and runs toward the
		// destination.
		List<Vector2> pathList = new List<Vector2>();
		NODE Temp = m_PATH;
		while (Temp != null)
		{
			int nx = Temp.x;
			int ny = Temp.y;
			pathList.Add(new Vector2(nx, ny));
			Temp = Temp.Parent;
		}
		return pathList;
	}

	public Boolean StartPath(Int32 sx, Int32 sy, Int32 dx, Int32 dy, IcAstarPath.OnPathComplete callback)
	{		
		if(callback == null){
			return false;
		}
		if (!m_gridGraph.IsInBound(sx, sy) || !m_gridGraph.IsInBound(dx, dy)) {
			return false;
		}
		
		// Start and destination on the same tile, an out-of-bounds or blocked end, or a null
		// callback all return false without starting the search or calling back.
		if(TileNum(sx, sy) == TileNum(dx, dy)){
			return false;
		}
		
		if(!m_gridGraph.FreeTile(sx, sy) || !m_gridGraph.FreeTile(dx, dy)){
			return false;
		}

		m_pathType = eAstarPathType.Astar;
		m_sx = sx;
		m_sy = sy;
		m_dx = dx;
		m_dy = dy;
		m_onPathComplete = callback;
		StartFindPath();
		return true;
	}

	private int CalcH(int sx, int sy, int dx, int dy)
	{
		if (m_pathType == eAstarPathType.Dijkstra)
		{
			return 0;
		}
		// Manhattan distance: from (2,3) to (5,7) gives 3 + 4 = 7. Dijkstra mode returns 0, so f
		// equals g.
		return Math.Abs(sx - dx) + Math.Abs(sy - dy);
	}

	private void StartFindPath()
	{
		// 设置为正在计算
		m_status = IcPathStatus.processing;
		
		// The search runs in reverse: the goal tile is the start (m_sx, m_sy), the first OPEN node
		// is the destination, and GenerateSuccessors aims its heuristic back at the start.
		m_TileNumDest = TileNum(m_sx, m_sy);
		
		m_OPEN = IcAstarPath.Instance().GetNewNode();
		m_CLOSED = IcAstarPath.Instance().GetNewNode(); 
		
		NODE StartNode = IcAstarPath.Instance().GetNewNode();
		StartNode.g = 0;
		StartNode.h = CalcH(m_sx, m_sy, m_dx, m_dy);
		StartNode.f = StartNode.g + StartNode.h;
		StartNode.NodeNum = TileNum(m_dx, m_dy);
		StartNode.x = m_dx;
		StartNode.y = m_dy;
		m_OPEN.NextNode = StartNode;
	}

	private bool IsTargetSatisfied(NODE node)
	{

        if (m_pathType == eAstarPathType.Astar)
        {
			return node.NodeNum == m_TileNumDest;
        } else if (m_pathType == eAstarPathType.Dijkstra)
        {
            // The first target in list order whose tile matches wins and is kept for the callback.
            for (Int32 i = 0; i < m_targets.Count; i++)
            {
                if (node.NodeNum == m_targets[i].nodeNum)
                {
                    m_foundTarget = m_targets[i];
                    return true;
                }
            }
        }
        return false;
	}

	public Boolean PorcessCalculation()
	{
		NODE BestNode = null;
		// At most 1000 expansions per call; returning false means the search is still running, and
		// its state stays on OPEN and CLOSED for the next call.
		for (int i = 0; i < 1000; i++)
		{
			BestNode = ReturnBestNode();
			
			if (BestNode == null)
			{
                // 设置计算失败
                m_status = IcPathStatus.failed;
                OnPathComplete();
				return true;
			}

			if (IsTargetSatisfied(BestNode))
			{
                // 设置正常
                m_status = IcPathStatus.OK;
                m_PATH = BestNode;					
                OnPathComplete();	
                return true;
			}
			
			GenerateSuccessors(BestNode,m_sx,m_sy);
		}
		return false;
	}

	private void OnPathComplete()
	{
		// The callback's first argument is true on failure; a failed Dijkstra search still passes
		// the first target.
		if (m_status == IcPathStatus.failed) {
			if (m_pathType == eAstarPathType.Astar)
            {
				m_onPathComplete(true, null, null, null);
			} else if (m_pathType == eAstarPathType.Dijkstra)
            {
				m_onPathComplete(true, null, null, m_targets[0]);
			}
		} else {
			if (m_pathType == eAstarPathType.Astar)
            {
				List<Vector2> path = GetPathList ();			
				// Both the raw path and a smoothed copy from IcPathModifier are passed on.
				List<Vector2> smoothPath = IcPathModifier.SmoothMy (path, m_gridGraph);
				m_onPathComplete (false, path, smoothPath, null);
			} else if (m_pathType == eAstarPathType.Dijkstra) {
				m_onPathComplete (false, null, null, m_foundTarget);
			}
		}
	}

	public Boolean StartDijPath(Int32 sx, Int32 sy, List<stDijPathTarget> targets, IcAstarPath.OnPathComplete callback)
	{
		if (callback == null || targets == null || targets.Count < 1) {
			return false;
		}
		if (!m_gridGraph.IsInBound(sx, sy)) {
			return false;
		}
		
		if(!m_gridGraph.FreeTile(sx, sy)){
			return false;
		}
		
		m_pathType = eAstarPathType.Dijkstra;
		m_sx = sx;
		m_sy = sy;
		m_dx = 0;
		m_dy = 0;
		m_onPathComplete = callback;
		m_targets = targets;
		StartFindDijPath();
		return true;
	}

	private void StartFindDijPath()
	{
		// 设置为正在计算
		m_status = IcPathStatus.processing;
		m_OPEN = IcAstarPath.Instance().GetNewNode();
		m_CLOSED = IcAstarPath.Instance().GetNewNode(); 
		
		NODE StartNode = IcAstarPath.Instance().GetNewNode();
		StartNode.g = 0;
		StartNode.h = CalcH(m_sx, m_sy, m_dx, m_dy);
		StartNode.f = StartNode.g + StartNode.h;
		// Unlike StartFindPath, this search starts from the start tile itself, and its result is
		// the matched target rather than a path list.
		StartNode.NodeNum = TileNum(m_sx, m_sy);
		StartNode.x = m_sx;
		StartNode.y = m_sy;
		m_OPEN.NextNode = StartNode;
	}
}
