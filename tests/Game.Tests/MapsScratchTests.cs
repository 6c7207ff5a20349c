using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class MapsScratchTests
{
    ITestOutputHelper m_out;
    public MapsScratchTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void Scratch_EnterMap()
    {
        EngineLoop.Reset();
        System.Environment.SetEnvironmentVariable("GAME_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "maps_home"));
        GameObject go = new GameObject("GameWorld");
        go.SetActive(false);
        CGameWorld world = go.AddComponent<CGameWorld>();
        go.AddComponent<IcCoroutineManager>();
        go.AddComponent<IcResources>();
        go.AddComponent<IcAssetBundleManager>();
        go.AddComponent<IcPreload>();
        IcCameraManager cam = go.AddComponent<IcCameraManager>();
        cam.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        cam.uiCamera = new GameObject("UICamera").AddComponent<Camera>();
        go.AddComponent<IcGestureHandler>();
        world.m_uiManager = new GameObject("UIRoot").AddComponent<IcUIManager>();
        IcSceneManager sm = new GameObject("SceneManager").AddComponent<IcSceneManager>();
        world.m_sceneManager = sm;
        foreach (var f in typeof(IcSceneManager).GetFields())
            if (f.FieldType == typeof(Transform)) f.SetValue(sm, new GameObject(f.Name).transform);
        new GameObject("UIRoot");
        world.m_debugGizmos = new GameObject("Gizmos").AddComponent<IcDebugGizmos>();
        go.AddComponent<IcGameHandler>();
        new GameObject("AudioSystem").AddComponent<IcAudioSystem>();
        new GameObject("Weather").AddComponent<IcWeather>();
        go.SetActive(true);
        EngineLoop.RunUntil(() => CGameWorld.GetUIManager() != null, 300);
        bool ok = world.Init();
        m_out.WriteLine("init " + ok);
        new GameObject("CommonUI").AddComponent<IcCommonUIManager>();
        GameObject loadingGo = new GameObject("loadingui");
        GameObject center = new GameObject("center"); center.transform.parent = loadingGo.transform;
        GameObject label = new GameObject("Label"); label.transform.parent = center.transform; label.AddComponent<UILabel>();
        loadingGo.AddComponent<IcLoading>();
        SceneManager.sceneLoaded += (s, m) => { m_out.WriteLine("loaded " + s.name); CGameWorld.GetSceneManager().OnNormalLevelWasLoadedCB(new GameObject(s.name)); };
        CGameWorld.MainRole().CreateRole();
        EngineLoop.RunFrames(3);
        m_out.WriteLine("main exist " + CGameWorld.MainRole().IsExist() + " fight==main " + (CGameWorld.FightRole() == CGameWorld.MainRole()));
        CGameWorld.GetSceneManager().ChangeToMap(1);
        CBaseMap map = CGameWorld.GetMap();
        m_out.WriteLine("map " + (map != null));
        bool entered = EngineLoop.RunUntil(() => map.IsEnterMap(), 300);
        m_out.WriteLine("entered " + entered + " loaded " + map.IsLoaded() + " frames " + Time.frameCount);
        IcRole fr = CGameWorld.FightRole();
        m_out.WriteLine("fight " + (fr != null) + " exist " + (fr != null && fr.IsExist()) + " pos " + (fr != null ? fr.GetPosition().ToString() : "") + " cmdparser " + (IcCmdParser.instance != null) + " follow " + CGameWorld.GetCameraManager().IsCameraFollow());
        EngineLoop.RunFrames(60);
        m_out.WriteLine("after60 exist " + (fr != null && fr.IsExist()) + " cam " + CGameWorld.GetCameraManager().mainCamera.transform.position + " fr " + (fr != null ? fr.GetPosition().ToString() : ""));
        m_out.WriteLine("weather " + IcWeather.instance.weather + " graph " + (map.GetGridGraph() != null) + " hm " + (map.GetHeightMap() != null));
    }
}
