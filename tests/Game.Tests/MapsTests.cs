using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestWorld;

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

    // The scene as start/ builds it (GameScene.Build, then StartGame as the end of the resource
    // update does), with the loading window's IcLoading (and its "center/Label") that the UI prefab
    // would hold: CBaseMap.Preload needs it.
    static CGameWorld World()
    {
        return TestWorld.Start("maps_home");
    }

    static CBaseMap EnterMap(int mapId)
    {
        CGameWorld.GetSceneManager().ChangeToMap(mapId);
        CBaseMap map = CGameWorld.GetMap();
        Assert.True(EngineLoop.RunUntil(() => map.IsEnterMap(), 300));
        return map;
    }

    [Fact]
    public void Map_EnteredWithItsSettingGridAndHeights()
    {
        World();
        CBaseMap map = EnterMap(1);
        IcSceneManager scenes = CGameWorld.GetSceneManager();

        Assert.Equal(1, CGameWorld.GetMapId());
        Assert.Equal("Town", map.GetName());
        // The first character of the table's path is dropped before the file name is added.
        Assert.Equal("scene/town/town", map.m_setting.path);
        Assert.True(map.m_setting.m_bCanOpen);
        Assert.True(map.GetGridGraph().FreeTile(10, 10));
        Assert.False(map.GetGridGraph().FreeTile(20, 10));
        Assert.Equal(3.5f, map.GetHeight(new Vector3(5f, 0, 4f), eMapHeightType.heightMap), 3);
        Vector3 pos = scenes.GetPosition(10, 8, eMapHeightType.heightMap);
        Assert.Equal(new Vector3(5f, 0, 4f), new Vector3(pos.x, 0, pos.z));
        Assert.Equal(3.5f, pos.y, 3);
        int x, z;
        scenes.GetServerPosition(new Vector3(5.9f, 7f, 4.2f), out x, out z);
        Assert.Equal(11, x);
        Assert.Equal(8, z);
        // The loaded scene is kept under the map's object, so destroying the map removes it.
        Assert.Equal("1-Town", GameObject.Find("town").transform.parent.name);
    }

    [Fact]
    public void Map_ChangeReplacesTheMapBorrowsItsBlockMapAndRollsItsWeather()
    {
        World();
        EnterMap(1);
        IcSceneManager scenes = CGameWorld.GetSceneManager();
        CBaseMap field = EnterMap(2);

        Assert.Null(GameObject.Find("1-Town"));
        // Map 2 walks on map 1's block file and has no height map of its own.
        Assert.False(field.GetGridGraph().FreeTile(20, 10));
        Assert.Null(field.GetHeightMap());
        Assert.Equal(0f, field.GetHeight(new Vector3(5f, 0, 4f), eMapHeightType.heightMap));
        // Its weather mask 6 is rain or snow, picked when it loads.
        eWeather weather = IcWeather.instance.weather;
        Assert.True(weather == eWeather.Rainy || weather == eWeather.Snowy);
        Assert.Equal(weather == eWeather.Rainy, IcWeather.instance.rain.activeSelf);
        Assert.Equal(weather == eWeather.Snowy, IcWeather.instance.snow.activeSelf);

        // The same map again, or a map the table does not hold, changes nothing.
        scenes.ChangeToMap(2);
        Assert.Same(field, CGameWorld.GetMap());
        scenes.ChangeToMap(9);
        Assert.Same(field, CGameWorld.GetMap());

        EnterMap(1);
        Assert.Equal(eWeather.None, IcWeather.instance.weather);
        Assert.False(IcWeather.instance.rain.activeSelf || IcWeather.instance.snow.activeSelf);
    }

    [Fact]
    public void MapPath_GoesThroughTheFewestMapsAndReadsTheWorldMapTable()
    {
        World();
        IcSceneManager scenes = CGameWorld.GetSceneManager();
        CMapNodeSearchManage search = scenes.GetMapPath();
        LinkedList<stTransPos> stations = new LinkedList<stTransPos>();

        // 1 -> 2 -> 3: the station of map 1 toward 2, then the one of map 2 toward 3.
        Assert.True(search.Search(1, 3));
        search.CalculateFinalInfo(stations);
        Assert.Equal(new[] { 2, 3 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(stations, s => s.m_iMapID)));
        Assert.Equal(30f, stations.First.Value.m_iX);
        Assert.Equal(18f, stations.Last.Value.m_iX);
        Assert.Equal(2f, stations.Last.Value.m_iY);

        Assert.True(search.Search(3, 1));
        search.CalculateFinalInfo(stations);
        Assert.Equal(new[] { 2, 1 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(stations, s => s.m_iMapID)));

        Assert.False(search.Search(1, 1));
        Assert.False(search.Search(1, 9));

        Assert.Equal(3, scenes.CountMapLevels());
        Assert.Equal("Field", scenes.FindMapLevel(2).m_strName);
        Assert.Equal(4, scenes.FindMapLevel(2).m_iPosX);
        Assert.Null(scenes.FindMapLevel(7));
    }

    [Fact]
    public void Trigger_CommandRunsOnceWhenTheFightRoleWalksIn()
    {
        World();
        CBaseMap map = EnterMap(1);
        Camera camera = CGameWorld.GetCameraManager().mainCamera;

        // A camera shake statement in a region around the fight role (it stands at the origin), and
        // one far away.
        foreach (float at in new[] { 0f, 10f })
        {
            IcEntityData data = new IcEntityData();
            data.entityType = eEntityType.eventTrigger;
            data.eEventType = eTriggerEventType.eTriggerEventCommand;
            data.position = new Vector3(at, 0, at);
            data.SetData("semantic", ((int)IcStatement.Semantic.CameraShake).ToString());
            data.SetData("param0", at == 0f ? "0.6" : "5");
            data.SetData("param1", "0");
            data.SetData("param2", "0");
            data.SetData("param3", "0.3");
            map.AddEntity(data);
        }

        EngineLoop.RunFrames(2);
        Assert.NotNull(camera.GetComponent<IcCameraShake>());
        // The shake ends after 0.3 s; the role stays inside, so the trigger does not run again.
        EngineLoop.RunFrames(30);
        Assert.Null(camera.GetComponent<IcCameraShake>());
        Assert.True(camera.transform.position.magnitude < 1f);
    }

    [Fact]
    public void Camera_ShakesForItsTimeThenRemovesItself()
    {
        World();
        IcCameraManager cameras = CGameWorld.GetCameraManager();
        Transform cam = cameras.mainCamTrans;
        int done = 0;
        cameras.ShakeCamera(Vector3.forward * 0.6f, 0.3f, () => done++);

        EngineLoop.RunFrames(3);
        Assert.NotEqual(Vector3.zero, cam.position);
        Assert.Equal(0, done);
        EngineLoop.RunFrames(10);
        Assert.Equal(1, done);
        Assert.Null(cam.GetComponent<IcCameraShake>());
        // Offsets alternate in sign and fade, so the camera ends near where it began.
        Assert.True(cam.position.magnitude < 0.7f);

        // A new shake gets a new component.
        cameras.ShakeCamera(Vector3.forward * 0.6f, 0.3f, () => done++);
        EngineLoop.RunFrames(1);
        Assert.NotNull(cam.GetComponent<IcCameraShake>());
    }

    [Fact]
    public void Camera_ScriptedMoveEasesToItsTargetAndKeepsFollowOffUntilReset()
    {
        World();
        IcCameraManager cameras = CGameWorld.GetCameraManager();
        Transform cam = cameras.mainCamTrans;

        cameras.MoveCamera(CameraMoveStyle.MoveTo, 12f, 6f, 12f, 1f, 0.5f, 0f);
        EngineLoop.RunFrames(16);
        Assert.Equal(6f, cam.position.x, 0);
        Assert.False(cameras.IsCameraFollow());
        // While a move runs, follow cannot be turned back on.
        cameras.SetCameraFollow(true);
        Assert.False(cameras.IsCameraFollow());
        EngineLoop.RunFrames(20);
        Assert.Equal(new Vector3(12f, 6f, 12f), cam.position);

        cameras.MoveCamera(CameraMoveStyle.Reset, 0f);
        EngineLoop.RunFrames(1);
        Assert.True(cameras.IsCameraFollow());

        // Arguments of the wrong form reset the camera at once.
        cameras.MoveCamera(CameraMoveStyle.MoveTo, 12f, 6f, 12f, 1f, 0.5f, 0f);
        Assert.False(cameras.IsCameraFollow());
        cameras.MoveCamera(CameraMoveStyle.MoveTo, 1f);
        Assert.True(cameras.IsCameraFollow());
    }

    [Fact]
    public void Effect_PlaysForItsTimeThenWaitsInThePoolForReuse()
    {
        World();
        IcEffectManager effects = CGameWorld.GetEffectManager();
        // The effect table row: scale, asset path, duration and actor node.
        IcEffectParam param = effects.GetEffectParam(1);
        Assert.Equal("effects/common/hit.prefab", param.m_assetPath);
        Assert.Equal(eActorNode.center, param.m_node);
        Assert.Equal(1f, effects.AddEffectPosition(1, Vector3.zero).duration);
        Assert.Null(effects.AddEffectPosition(99, Vector3.zero));

        GameObject prefab = new GameObject("fx");
        IcEffectFixPosition fx = effects.AddEffectPosition(prefab, new Vector3(3f, 0, 4f), 0.5f, Quaternion.identity);
        fx.CreateEffect();
        fx.SetCacheType(eEffectCacheType.always);
        fx.PlayEffect();
        Assert.True(fx.IsAlive());
        Assert.Equal(new Vector3(3f, 0, 4f), GameObject.Find("effect_fx").transform.position);

        EngineLoop.RunFrames(20);
        Assert.True(fx.terminated);
        Assert.False(GameObject.Find("effect_fx") != null);

        IcEffectFixPosition again = effects.AddEffectPosition(prefab, new Vector3(6f, 0, 8f), 0.5f, Quaternion.identity);
        Assert.Same(fx, again);
        again.PlayEffect();
        Assert.True(again.IsAlive());
        Assert.Equal(new Vector3(6f, 0, 8f), GameObject.Find("effect_fx").transform.position);
    }

    [Fact]
    public void WorldMap_FlyingNeedsAFlyLeftAndSomeDistance()
    {
        World();
        EnterMap(1);
        IcSceneManager scenes = CGameWorld.GetSceneManager();
        IcPlayer main = CGameWorld.MainRole();
        stMapLevel field = scenes.FindMapLevel(2);

        main.SetSaveAttr((int)EPlayerSaveAttr.EPSA_FlyCount, 0);
        Assert.False(scenes.SendToMapServer(field, true));
        main.SetSaveAttr((int)EPlayerSaveAttr.EPSA_FlyCount, 2);
        Assert.True(scenes.SendToMapServer(field, true));
        // The town's point (10, 10) is within 20 cells of the role, who stands at (0, 0).
        Assert.False(scenes.SendToMapServer(scenes.FindMapLevel(1), true));
        Assert.True(scenes.SendToMapServer(field, false));
    }

    [Fact]
    public void Audio_PoolsFinishedSourcesAndMutedSoundsPlayNothing()
    {
        World();
        IcAudioSystem audio = IcAudioSystem.Instance;
        // A source counts as busy while its clip loads (up to 2 s), so two sounds need two sources.
        audio.PlaySound("a.wav");
        audio.PlaySound("b.wav");
        Assert.Equal(2, audio.transform.childCount);
        // Once they are done both are taken again; looping music keeps its source busy.
        EngineLoop.RunFrames(70);
        audio.PlayMusic("m.mp3", 1f, true);
        audio.PlaySound("c.wav");
        Assert.Equal(2, audio.transform.childCount);

        // Muting sounds stops the playing sound, whose source is free again; muted sounds play
        // nothing.
        audio.SetMute(eAudioType.Sound, true);
        Assert.True(audio.GetMute(eAudioType.Sound));
        audio.PlayMusic("n.mp3", 1f, true);
        audio.PlaySound("d.wav");
        Assert.Equal(2, audio.transform.childCount);
    }

    [Fact]
    public void Camera_FollowsTheFightRoleWalkingAroundTheWall()
    {
        World();
        // The offline main role (role row 1001) enters map 1; the map counts as loaded once the
        // scene and the fight role are in, and the loading window closes.
        CGameWorld.MainRole().InitOfflineMainRole(0);
        CGameWorld.GetSceneManager().ChangeToMap(1);
        IcRole role = CGameWorld.FightRole();
        Assert.True(EngineLoop.RunUntil(() => role.IsExist(), 300));
        Assert.True(EngineLoop.RunUntil(() => !CGameWorld.GetUIManager().IsShowLoading(), 300));

        Transform cam = CGameWorld.GetCameraManager().mainCamTrans;
        Vector3 offset = cam.position - role.GetPosition();
        Assert.True(offset.y > 5f);
        role.SetAttr((int)ERoleAttr.ERA_SPEED, 300);
        role.SetPosition(new Vector3(5f, 0, 5f));
        Vector3 target = new Vector3(15f, 0, 5f);
        Assert.True(role.MoveTo(target, false, false));

        // The wall stands between: the walk goes up over its end (z 15) and down again.
        float maxZ = 0f;
        Assert.True(EngineLoop.RunUntil(() =>
        {
            maxZ = Mathf.Max(maxZ, role.GetPosition().z);
            Vector3 d = role.GetPosition() - target;
            return new Vector2(d.x, d.z).magnitude < 0.3f;
        }, 900));
        Assert.True(maxZ > 12f);
        EngineLoop.RunFrames(15);
        Assert.True((cam.position - role.GetPosition() - offset).magnitude < 0.1f);
    }

    // The hero (role row 1001) standing on the town, whose ground spans 20 x 20 units: the scene's
    // ground renderers are not shipped, so one stands at each corner (the engine stand-in gives a
    // renderer the bounds of the point where it stands).
    static IcRole HeroInTown()
    {
        World();
        CGameWorld.MainRole().InitOfflineMainRole(0);
        EnterMap(1);
        IcRole hero = CGameWorld.FightRole();
        Assert.True(EngineLoop.RunUntil(() => hero.IsExist(), 300));
        foreach (Vector3 corner in new[] { Vector3.zero, new Vector3(20f, 0, 20f) })
        {
            GameObject ground = new GameObject("ground");
            ground.layer = CUtil.GroundLayer_0_31;
            ground.transform.position = corner;
            ground.AddComponent<MeshFilter>();
            ground.AddComponent<MeshRenderer>();
        }
        return hero;
    }

    // The map window as its prefab wires it: a 400 x 400 map picture, the NPC list, the icon layer
    // with its atlas and font, and the hero's marker.
    static IcMapPanelManager MapPanel()
    {
        GameObject go = new GameObject("mappanel");
        go.SetActive(false);
        IcMapPanelManager panel = go.AddComponent<IcMapPanelManager>();
        UISprite flag = Widget<UISprite>("flag", go);
        flag.atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        SetField(panel, "m_roleFlag", flag);
        SetField(panel, "m_texiao", Child("texiao", go));
        UITexture picture = Widget<UITexture>("map", go);
        picture.gameObject.AddComponent<BoxCollider>().size = new Vector3(400f, 400f, 1f);
        SetField(panel, "m_mapTexture", picture);
        SetField(panel, "m_assetPath", "ui/window/mappanel/npcitem");
        SetField(panel, "m_listParent", Widget<UIGrid>("list", go).gameObject);
        SetField(panel, "m_miniIcons", Child("icons", go));
        SetField(panel, "m_canZhao", Child("canzhao", go).transform);
        SetField(panel, "m_miniPlayer", Child("me", Child("players", go)).transform);
        UILabel remain = Widget<UILabel>("remain", go);
        remain.bitmapFont = new GameObject("font").AddComponent<UIFont>();
        SetField(panel, "m_remainTime", remain);
        SetField(panel, "m_mapName", Widget<UILabel>("name", go));
        GameObject[] buttons = { Child("cur", go), Child("world", go), Child("close", go), Child("collider", go) };
        Widget<UILabel>("Label", buttons[1]);
        SetField(panel, "m_allButtons", buttons);
        Widget<UILabel>("num", Child("infos", go));
        go.SetActive(true);
        return panel;
    }

    [Fact]
    public void MiniMap_ShowsTheTownsNpcsFromTheTableAndWhereTheHeroStands()
    {
        IcRole hero = HeroInTown();
        IcMapPanelManager panel = MapPanel();
        Transform list = Field<GameObject>(panel, "m_listParent").transform;
        Assert.True(EngineLoop.RunUntil(() => list.childCount > 0, 30));

        Assert.Equal("Town", Field<UILabel>(panel, "m_mapName").text);
        // data/otherdata/attrres/task/tasknpc: of the town's five, the list takes those shown
        // everywhere or on the right (the elder, the two guards); the map those shown everywhere or
        // on the left (the elder, the wolf), 20 picture pixels a unit, a name 20 pixels above each.
        Assert.Equal(3, list.childCount);
        Transform icons = Field<GameObject>(panel, "m_miniIcons").transform;
        Assert.Equal(4, icons.childCount);
        UISprite elder = icons.GetChild(0).GetComponent<UISprite>();
        Assert.Equal("2001", elder.spriteName);
        Assert.Equal(new Vector3(120f, 80f, 0f), elder.transform.localPosition);
        UILabel elderName = icons.GetChild(1).GetComponent<UILabel>();
        Assert.Equal("长老", elderName.text);
        Assert.Equal(new Vector3(120f, 100f, 0f), elderName.transform.localPosition);
        Assert.Equal(new Vector3(320f, 200f, 0f), icons.GetChild(2).localPosition);
        // The wolf's row has no name of its own: a monster's comes from the role table.
        UILabel wolf = icons.GetChild(3).GetComponent<UILabel>();
        Assert.Equal("Wolf", wolf.text);
        Assert.Equal(Color.red, wolf.color);

        hero.SetPosition(new Vector3(5f, 0, 4f));
        EngineLoop.RunFrames(1);
        Transform me = Field<Transform>(panel, "m_miniPlayer");
        Assert.Equal(new Vector3(100f, 80f, 0f), me.localPosition);
    }

    [Fact]
    public void MapNpcItem_NamesTheNpcAndAClickWalksTheHeroThere()
    {
        IcRole hero = HeroInTown();
        IcMapPanelManager panel = MapPanel();
        hero.SetAttr((int)ERoleAttr.ERA_SPEED, 300);
        hero.SetPosition(new Vector3(3f, 0, 3f));
        // A row of the map window's NPC list, as its item prefab holds it.
        GameObject go = Child("npcitem", Field<GameObject>(panel, "m_listParent"));
        go.SetActive(false);
        IcMapNpcItemUI item = go.AddComponent<IcMapNpcItemUI>();
        UILabel name = Widget<UILabel>("name", go);
        SetField(item, "m_name", name);
        go.SetActive(true);
        NPCPOSINFO wolf;
        Assert.True(CGameWorld.GetRoleManager().GetTaskNpcPos().Get(2001, out wolf));
        item.SetPosInfo(wolf);
        Assert.Equal("Wolf", name.text);
        NPCPOSINFO elder;
        Assert.True(CGameWorld.GetRoleManager().GetTaskNpcPos().Get(3001, out elder));
        item.SetPosInfo(elder);
        Assert.Equal("长老", name.text);

        EngineLoop.RunFrames(1);
        go.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() =>
        {
            Vector3 d = hero.GetPosition() - new Vector3(6f, 0, 4f);
            return new Vector2(d.x, d.z).magnitude < 0.5f;
        }, 300));
    }

    [Fact]
    public void WorldMap_EachLevelOfTheTableIsAClickAreaAndTheFlagMarksTheHerosMap()
    {
        HeroInTown();
        CGameWorld.MainRole().SetSaveAttr((int)EPlayerSaveAttr.EPSA_FlyCount, 2);
        IcMessageBox box = MessageBox();
        GameObject go = new GameObject("worldmappanel");
        go.SetActive(false);
        IcWorldMapPanelManage panel = go.AddComponent<IcWorldMapPanelManage>();
        GameObject levels = Child("levels", go);
        SetField(panel, "m_levels", levels);
        UISprite flag = Widget<UISprite>("flag", go);
        SetField(panel, "m_mapFlag", flag);
        SetField(panel, "m_ChildCloseBtn", Child("childClose", go));
        go.SetActive(true);
        EngineLoop.RunFrames(1);

        // data/otherdata/map/maplevel: one area a level, at its place on the picture.
        Assert.Equal(3, levels.transform.childCount);
        Transform field = levels.transform.GetChild(1);
        Assert.Equal("Field", field.name);
        Assert.Equal(new Vector3(200f, 80f, 1f), field.localPosition);
        Assert.Equal(new Vector3(120f, 80f, 1f), field.GetComponent<BoxCollider>().size);
        Assert.Equal(new Vector3(100f, 80f, 0f), flag.transform.localPosition);
        Assert.Equal("1001", flag.spriteName);

        // A click on the field asks before going there.
        UIEventListener.Get(field.gameObject, 1).onClickIndex(field.gameObject, 1);
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal("确定进入Field吗？", box.m_content.text);
    }
}
