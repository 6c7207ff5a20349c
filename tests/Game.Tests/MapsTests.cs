using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapsTests
{
    // The shipped map 1 (data/otherdata/map/mapList.txt): path scene/town/town, 20 x 20 units.
    static byte[] MapFile(string path)
    {
        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        Assert.NotNull(asset);
        return asset.bytes;
    }

    static IcGridGraph TownGrid()
    {
        IcGridGraph graph = new IcGridGraph();
        Assert.True(graph.LoadGridGraph(MapFile("otherdata/scene/block/1"), null, 1));
        return graph;
    }

    [Fact]
    public void HeightMap_ReadsHeaderAndHeightsOfTheMapFile()
    {
        EngineLoop.Reset();
        IcHeightMapData hm = IcHeightMapUtil.LoadDataFromBytes(MapFile("scene/town/town_hm"));

        Assert.NotNull(hm);
        Assert.Equal(21, hm.header.xRes);
        Assert.Equal(1f, hm.header.resScale);
        // Heights of the file are 0.5 x + 0.25 z: samples, then the blend between them.
        Assert.Equal(3.5f, hm.GetHeight(5f, 4f), 3);
        Assert.Equal(1.625f, hm.GetHeight(2.5f, 1.5f), 3);
        // Outside the grid the edge heights are given.
        Assert.Equal(0f, hm.GetHeight(-5f, -5f), 3);
        Assert.Equal(15f, hm.GetHeight(100f, 100f), 3);
    }

    [Fact]
    public void HeightMap_ShortOrMissingDataGivesNoMap()
    {
        EngineLoop.Reset();
        byte[] bytes = MapFile("scene/town/town_hm");
        Assert.Null(IcHeightMapUtil.LoadDataFromBytes(new byte[40]));
        Assert.Null(IcHeightMapUtil.LoadDataFromBytes(null));
        byte[] cut = new byte[bytes.Length - 8];
        System.Array.Copy(bytes, cut, cut.Length);
        Assert.Null(IcHeightMapUtil.LoadDataFromBytes(cut));
    }

    [Fact]
    public void GridGraph_BlocksTheWallAndFindsFreeCellsNearIt()
    {
        EngineLoop.Reset();
        IcGridGraph graph = TownGrid();
        // Map 1 has a wall at x = 20 from z = 0 to 29 and a blocked border.
        Assert.True(graph.FreeTile(10, 10));
        Assert.False(graph.FreeTile(20, 10));
        Assert.False(graph.FreeTile(0, 10));
        Assert.False(graph.FreeTile(40, 10));
        Assert.False(graph.LineOfSightTest(10, 10, 30, 10));
        Assert.True(graph.LineOfSightTest(10, 35, 30, 35));

        int x = 20, y = 10;
        Assert.True(graph.GetNonBlockRound(ref x, ref y));
        Assert.Equal(10, y);
        Assert.Equal(1, System.Math.Abs(x - 20));

        // Toward the start the first free cell is taken.
        x = 20; y = 10;
        Assert.True(graph.GetNonBlockDir(ref x, ref y, 10, 10));
        Assert.Equal(19, x);

        // A step into the wall slides along it.
        Vector3 target = graph.CalcSlideColliderTarget(new Vector3(9.6f, 0, 5f), new Vector3(0.6f, 0, 0.8f), 1f);
        Assert.Equal(9.6f, target.x, 3);
        Assert.Equal(5.8f, target.z, 3);
    }

    [Fact]
    public void GridGraph_RefusesAFileWhoseSizeDoesNotMatch()
    {
        EngineLoop.Reset();
        byte[] bytes = MapFile("otherdata/scene/block/1");
        byte[] cut = new byte[bytes.Length - 1];
        System.Array.Copy(bytes, cut, 4);
        System.Array.Copy(bytes, bytes.Length - 4, cut, cut.Length - 4, 4);
        IcGridGraph graph = new IcGridGraph();
        Assert.False(graph.LoadGridGraph(cut, null, 1));
        Assert.False(graph.FreeTile(10, 10));
        Assert.False(graph.LoadGridGraph(null, null, 1));
    }

    [Fact]
    public void DynamicObstacle_BlocksItsCellsUntilItsGroupIsCleared()
    {
        EngineLoop.Reset();
        IcGridGraph graph = TownGrid();
        IcDynamicObstacleData data = new IcDynamicObstacleData();
        data.group = 3;
        data.type = typeof(BoxCollider).ToString();
        data.position = new Vector3(5f, 0, 5f);
        data.size = new Vector3(2f, 1f, 1f);
        IcDynamicObstacle obstacle = new GameObject(data.GetGoName()).AddComponent<IcDynamicObstacle>();
        obstacle.LoadData(data);
        obstacle.AddDynamicBlock(graph);

        // The box covers x 4..6 and z 4.5..5.5: cells 8..12 by 9..11.
        Assert.False(graph.FreeTile(9, 10));
        Assert.False(graph.FreeTile(11, 10));
        Assert.True(graph.FreeTile(14, 10));
        Assert.True(graph.FreeTile(10, 13));

        graph.ClearDynamicBlock(2);
        Assert.False(graph.FreeTile(10, 10));
        graph.ClearDynamicBlock(3);
        Assert.True(graph.FreeTile(10, 10));
    }

    // One A* search of the game's own queue (IcAstarPath) run frame by frame, as CGameWorld's update does.
    class PathResult
    {
        public bool done, failed;
        public List<Vector2> path, smooth;
        public stDijPathTarget target;
        public void OnComplete(bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget t)
        {
            done = true; failed = bFailed; path = originalPath; smooth = smoothPath; target = t;
        }
    }

    static void RunSearches(params PathResult[] results)
    {
        for (int frame = 0; frame < 100; frame++)
        {
            if (System.Array.TrueForAll(results, r => r.done))
                return;
            IcAstarPath.Instance().ProcessPathCalculation(1f / 30f);
        }
    }

    [Fact]
    public void AStar_FindsAPathAroundTheWallAndSmoothsItToItsCorners()
    {
        EngineLoop.Reset();
        IcGridGraph graph = TownGrid();
        PathResult r = new PathResult();
        Assert.True(IcAstarPath.Instance().StartPath(10, 10, 30, 10, graph, r.OnComplete));
        RunSearches(r);

        Assert.True(r.done);
        Assert.False(r.failed);
        Assert.Equal(new Vector2(10, 10), r.path[0]);
        Assert.Equal(new Vector2(30, 10), r.path[r.path.Count - 1]);
        for (int i = 1; i < r.path.Count; i++)
        {
            Assert.True(graph.FreeTile((int)r.path[i].x, (int)r.path[i].y));
            Assert.True(Mathf.Abs(r.path[i].x - r.path[i - 1].x) <= 1 && Mathf.Abs(r.path[i].y - r.path[i - 1].y) <= 1);
        }
        // The wall ends below z 30, so the way goes over its end: 20 diagonal steps up and down.
        Assert.Contains(r.path, p => p.x == 20 && p.y >= 30);
        Assert.Equal(41, r.path.Count);

        Assert.True(r.smooth.Count < r.path.Count);
        Assert.Equal(r.path[0], r.smooth[0]);
        Assert.Equal(r.path[r.path.Count - 1], r.smooth[r.smooth.Count - 1]);
        for (int i = 1; i < r.smooth.Count; i++)
            Assert.True(graph.LineOfSightTest((int)r.smooth[i - 1].x, (int)r.smooth[i - 1].y, (int)r.smooth[i].x, (int)r.smooth[i].y));
    }

    [Fact]
    public void AStar_RefusesBadEndsAndReportsACutOffTarget()
    {
        EngineLoop.Reset();
        IcGridGraph graph = TownGrid();
        PathResult r = new PathResult();
        // Out of the grid, on a blocked cell, start equal to the end: no search, no callback.
        Assert.False(IcAstarPath.Instance().StartPath(10, 10, 50, 10, graph, r.OnComplete));
        Assert.False(IcAstarPath.Instance().StartPath(10, 10, 20, 10, graph, r.OnComplete));
        Assert.False(IcAstarPath.Instance().StartPath(10, 10, 10, 10, graph, r.OnComplete));
        Assert.False(IcAstarPath.Instance().StartPath(10, 10, 30, 10, graph, null));
        Assert.False(r.done);

        // A dynamic obstacle closes the gap above the wall: both sides are cut apart.
        IcDynamicObstacleData data = new IcDynamicObstacleData();
        data.group = 1;
        data.type = typeof(BoxCollider).ToString();
        data.position = new Vector3(10f, 0, 17.5f);
        data.size = new Vector3(0.6f, 1f, 5.5f);
        IcDynamicObstacle obstacle = new GameObject(data.GetGoName()).AddComponent<IcDynamicObstacle>();
        obstacle.LoadData(data);
        obstacle.AddDynamicBlock(graph);
        Assert.True(IcAstarPath.Instance().StartPath(10, 10, 30, 10, graph, r.OnComplete));
        RunSearches(r);
        Assert.True(r.done);
        Assert.True(r.failed);
        Assert.Null(r.path);
    }

    [Fact]
    public void Dijkstra_TakesTheTargetNearestByWayNotByLine()
    {
        EngineLoop.Reset();
        IcGridGraph graph = TownGrid();
        // Across the wall 4 cells away, or on the same side 12 cells away.
        stDijPathTarget across = new stDijPathTarget(graph.TileNum(22, 10), null);
        stDijPathTarget sameSide = new stDijPathTarget(graph.TileNum(6, 21), null);
        PathResult r = new PathResult();
        PathResult second = new PathResult();
        Assert.True(IcAstarPath.Instance().StartDijPath(18, 10, new List<stDijPathTarget> { across, sameSide }, graph, r.OnComplete));
        Assert.True(IcAstarPath.Instance().StartPath(18, 10, 22, 10, graph, second.OnComplete));
        RunSearches(r, second);

        Assert.False(r.failed);
        Assert.Same(sameSide, r.target);
        Assert.False(second.failed);
    }
}
