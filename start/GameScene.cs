// The host's part: the objects that Unity's scene holds for this program, made in code (no scene
// file is written). The game world's and the weather's objects are built inactive and woken once
// their components are on them, as a scene wakes, so that CGameWorld.Awake finds its sibling
// components and IcWeather.Awake its rain and snow.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameScene
{
    public static CGameWorld Build()
    {
        GameObject world = new GameObject("GameWorld");
        world.SetActive(false);
        CGameWorld gameWorld = world.AddComponent<CGameWorld>();
        world.AddComponent<IcCoroutineManager>();
        world.AddComponent<IcResources>();
        world.AddComponent<IcAssetBundleManager>();
        world.AddComponent<IcPreload>();
        IcCameraManager cameras = world.AddComponent<IcCameraManager>();
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        cameras.mainCamera = mainCamera.AddComponent<Camera>();
        GameObject uiCamera = new GameObject("UICamera");
        cameras.uiCamera = uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
        world.AddComponent<IcGestureHandler>();
        world.AddComponent<IcGameHandler>();
        gameWorld.m_debugGizmos = world.AddComponent<IcDebugGizmos>();
        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.AddComponent<UIRoot>();
        gameWorld.m_uiManager = uiRoot.AddComponent<IcUIManager>();
        gameWorld.m_uiManager.m_souAnchorCenter = Child("sou_anchor_center", uiRoot).transform;
        IcSceneManager scene = new GameObject("SceneManager").AddComponent<IcSceneManager>();
        scene.m_roleRoot = Root(scene, "Roles");
        scene.m_sceneRoot = Root(scene, "Scene");
        scene.m_audioRoot = Root(scene, "Audio");
        scene.m_effectRoot = Root(scene, "Effects");
        scene.m_entityRoot = Root(scene, "Entities");
        scene.m_eventRoot = Root(scene, "Events");
        scene.m_hudRoot = Root(scene, "Hud");
        scene.m_shadowRoot = Root(scene, "Shadows");
        scene.m_damageRoot = Root(scene, "Damage");
        scene.m_debugRoot = Root(scene, "Debug");
        scene.m_editorRoot = Root(scene, "Editor");
        scene.m_dynamicObstaclesRoot = Root(scene, "DynamicObstacles");
        scene.m_hideRoot = Root(scene, "Hide");
        scene.m_mainLight = Root(scene, "MainLight").gameObject.AddComponent<Light>();
        gameWorld.m_sceneManager = scene;
        scene.m_hudRoot.gameObject.AddComponent<IcHudRoot>();
        new GameObject("CmdParser").AddComponent<IcCmdParser>();
        new GameObject("AudioSystem").AddComponent<IcAudioSystem>();
        GameObject weatherObject = new GameObject("Weather");
        weatherObject.SetActive(false);
        IcWeather weather = weatherObject.AddComponent<IcWeather>();
        weather.rain = new GameObject("Rain");
        weather.rain.transform.SetParent(weather.transform);
        weather.snow = new GameObject("Snow");
        weather.snow.transform.SetParent(weather.transform);
        weatherObject.SetActive(true);
        SceneManager.sceneLoaded += OnSceneLoaded;
        world.SetActive(true);
        return gameWorld;
    }

    // What the windows' prefabs would add once the boot has asked for them (no prefab is shipped,
    // so each loads as a blank placeholder): the main UI's message queue, with its node template,
    // under the UI root; the pre-message window's message box; and the resource-update window's
    // IcUpdateAssistant, whose update check ends in DoStartGame, which runs CGameWorld.Init; then
    // the main UI's common UI manager, with its task-state template, and the loading window's script.
    public static bool StartGame(CGameWorld world)
    {
        if (!EngineLoop.RunUntil(() => CGameWorld.GetUIManager() != null && CGameWorld.GetUIManager().PreMesPanel != null
            && CGameWorld.GetUIManager().GetWindow("resourceUpdatePanel") != null
            && CGameWorld.GetUIManager().GetWindow("resourceUpdatePanel").IsLoaded(), 300))
            return false;
        // The prefabs that the scripts copy, kept out of the running scene.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject taskState = Child("TaskState", prefabs);
        IcTaskStateUI taskStateUI = taskState.AddComponent<IcTaskStateUI>();
        SetField(taskStateUI, "m_moveObjs", new Transform[] { Child("Step", taskState).transform });
        SetField(taskStateUI, "m_ZiDongZhanDou", Child("ZiDongZhanDou", taskState));
        GameObject node = Child("MessageNode", prefabs);
        node.AddComponent<IcMessageQueueNode>().richtext = Child("Text", node).AddComponent<IcRichText>();

        GameObject commonUI = Child("CommonUI", world.m_uiManager.gameObject);
        Child("MessageQueue", commonUI).AddComponent<IcMessageQueue>().nodeTemplate = node;

        GameObject update = CGameWorld.GetUIManager().GetWindow("resourceUpdatePanel").transform.GetChild(0).gameObject;
        IcUpdateAssistant assistant = update.AddComponent<IcUpdateAssistant>();
        SetField(assistant, "detail", Child("detail", update).AddComponent<UILabel>());
        SetField(assistant, "tip", Child("tip", update).AddComponent<UILabel>());
        SetField(assistant, "progress", Child("progress", update).AddComponent<UISlider>());
        // The pre-message window's message box, with the text, labels and buttons it reads.
        GameObject box = Child("messagebox", CGameWorld.GetUIManager().PreMesPanel.transform.GetChild(0).gameObject);
        box.SetActive(false);
        IcMessageBox messageBox = box.AddComponent<IcMessageBox>();
        messageBox.m_content = Child("text", box).AddComponent<UILabel>();
        messageBox.m_okLabel = Child("okText", box).AddComponent<UILabel>();
        messageBox.m_cancelLabel = Child("cancelText", box).AddComponent<UILabel>();
        messageBox.m_okButton = Child("ok", box);
        messageBox.m_cancelButton = Child("cancel", box);
        messageBox.m_closeButton = Child("close", box);
        box.SetActive(true);
        // The player answers the update's question (OK or cancel) with OK, once.
        bool answered = false;
        if (!EngineLoop.RunUntil(() =>
        {
            if (!answered && box.activeSelf && messageBox.m_cancelButton.activeSelf)
            {
                answered = true;
                messageBox.m_okButton.SendMessage("OnClick");
            }
            return world.init && CGameWorld.GetUIManager().MessageQueue != null;
        }, 300))
        {
            // An unanswered box (a failed update's retry) is what the player is left with.
            if (box.activeSelf)
                IcLog.Log("start: " + messageBox.m_content.text);
            return false;
        }
        // The main UI's common UI comes in once Init has made the main role, which its one-second
        // tick reads.
        SetField(commonUI.AddComponent<IcCommonUIManager>(), "m_taskStateTemp", taskState);
        // The loading window that Init added, with its script and the labels it reads (its title,
        // and the tip that a tip script hands it): a map's preload shows it, and it wakes the script.
        GameObject loading = ((IcWindow)typeof(IcUIManager).GetField("m_loading", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(world.m_uiManager)).gameObject;
        Child("Label", Child("center", loading)).AddComponent<UILabel>();
        SetField(loading.AddComponent<IcLoading>(), "m_text", Child("tip", loading).AddComponent<UILabel>());
        // The launcher scene's script starts the platform (its Java side and the store); no API key is known here.
        PlatformScript.Instance.Init(string.Empty);
        return true;
    }

    // The hero is loaded once the main role exists (its model is in) and stands on the map's grid.
    public static bool HeroLoaded()
    {
        IcPlayer hero = CGameWorld.MainRole();
        CBaseMap map = CGameWorld.GetMap();
        if (hero == null || !hero.IsExist() || map == null || map.GetGridGraph() == null)
            return false;
        int x, z;
        CGameWorld.GetSceneManager().GetServerPosition(hero.GetPosition(), out x, out z);
        return map.GetGridGraph().IsInBound(x, z);
    }

    // A script's field, as the prefab's inspector sets it.
    public static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static Transform Root(IcSceneManager scene, string name)
    {
        Transform root = new GameObject(name).transform;
        root.SetParent(scene.transform);
        return root;
    }

    // Each of the game's scenes has a root script that hands the scene's root object to the scene
    // manager once it is loaded; with no scene files, the host does that for it.
    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        IcSceneManager sceneManager = CGameWorld.GetSceneManager();
        if (sceneManager == null)
            return;
        GameObject root = new GameObject(scene.name);
        if (scene.name == System.IO.Path.GetFileName(IcConfig.PathLoginShow))
            sceneManager.OnLoginShowLoadedCB(root);
        else if (scene.name == System.IO.Path.GetFileName(IcConfig.PathWorldMap))
            sceneManager.OnWorldMapLoadedCB(root);
        else
            sceneManager.OnNormalLevelWasLoadedCB(root);
    }
}
