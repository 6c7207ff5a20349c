/*
 * Manages one game map from creation to teardown: it loads the map's settings, entity list, path
 * grid, dynamic obstacles and height map, then loads the scene and waits for the roles before
 * entering the map. `CreateMap` starts the `Preload` coroutine, which calls `CreateMap_LoadScene`.
 * When the level arrives, `OnLevelWasLoadedCB` sets `m_bMapLoaded`, which the `Preload` loop
 * counts as progress. It then calls `Enter`, which creates the main fighter, spawns entities and
 * arms the one-shot `onTraceRoleLoaded` callback that `Update` fires through `LoopTrace`. NPCs,
 * drops, scene skills and wave positions live in per-instance collections that `DestroyMap` and
 * `ClearMapForReconnect` empty. Height maps are cached in a static dictionary shared by every map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// 地图基类
/// </summary>
public class CBaseMap
{
    #region Members
    // 地图id
    public int m_iId;
    // 配寻路图
    IcGridGraph m_gridGraph;
    // 配高度图
    IcHeightMapData m_heightMap;
    // 当前地图的gameObject
    GameObject m_gameObject;
    // 地图属性
    protected long m_StateAttr;
    /// <summary>
    /// Filled by `InitSetting` from the scene manager. Most readers check it for null, but
    /// `CanBeFly` dereferences it directly, so `Init` must have succeeded before that call.
    /// </summary>
    public IcMapSetting m_setting;
    // 地图实体数据
    IcEntityDataList m_entityData;
    // 主角出生点
    Vector3 m_bornpoint0;
    /// <summary>
    /// Recorded together with `m_bornpoint0` from the "bornpoint0" object. Only the offline branch
    /// of `InitMainFightHeroOnEnterMap` applies it.
    /// </summary>
    Quaternion m_bornpoint0Rotation;
    // 副将出生点
    Vector3 m_bornpoint1;
    // 是否触发追踪
    bool m_bStartTrace;
    /// <summary>
    /// Level loader component added to `m_gameObject` in `CreateMap_LoadScene`.
    /// `OnLevelWasLoadedCB` tells it to unload its asset bundle once the level has arrived.
    /// </summary>
    IcLoaderLevel m_loader;
    // 重连等待界面显示
    public bool m_bShowReconnectWaitingUI;
    // 用于判断地图是否已经加载完成和触发准备结束
    bool m_bMapLoaded;
    // 地图和Role完全Load，可以进入地图显示
    bool m_bEnterMap;
    // 指令触发器
    public IcRole m_triggerCommand;

    // 怪物列表
    List<long> m_MonsterList = new List<long>();
    // 下一个NPCid
    int m_iNextNpcId = 100;
    // CNpc列表
    Dictionary<int, IcRole> m_npcDict = new Dictionary<int, IcRole>();
    // 触发器
    IcTriggerSystem m_triggerSystem = new IcTriggerSystem();
    // 掉落
    Dictionary<long, CIsObject> m_dropItem = new Dictionary<long, CIsObject>();
    // 场景技能（目前只用于客户端播放CG）
    List<IcSkillScene> m_sceneSkill = new List<IcSkillScene>();
    // 怪物刷出波次
    Dictionary<int, Vector3> m_waveTriggerPos = new Dictionary<int, Vector3>();

    // 动态物件
    List<IcDynamicObstacle> m_dynamicObstacles;
    
    /// <summary>
    /// Distinct asset paths of role entities, gathered by `InitMapEntity`. `Preload` clears the
    /// list after the loading screen closes.
    /// </summary>
    public List<string> toPreload = new List<string>();

    /// <summary>
    /// Returned by reference from `GetTeleports`, so callers see and can change the same list.
    /// </summary>
    List<IcEntityData> mTeleports = new List<IcEntityData>();

    /// <summary>
    /// Ids of roles whose load is still pending. `AddTrace` adds an id and `RemoveTrace` drops it
    /// when the role reports it has loaded. An empty list means every traced role is ready.
    /// </summary>
    List<long> m_traceRole = new List<long>();
    public delegate void OnTraceRoleLoaded();
    /// <summary>
    /// One-shot callback. `LoopTrace` invokes it once `m_traceRole` is empty after `Enter`, then
    /// sets it to null, so subscribers must register again for the next map.
    /// </summary>
    public event OnTraceRoleLoaded onTraceRoleLoaded;

    //当前地图光照参数
    IcLightmap m_lm;

    #endregion

    #region Constant
    /// <summary>
    /// The entity JSON for a map is read from this folder plus "/{mapId}". The client-only CSV is
    /// read from the same folder plus "/{mapId}client".
    /// </summary>
    public static string EntityFilePath = "otherdata/scene/entity";
    public static string EntityFilePath_Editor   // 地图编辑器相关
        = "gameEditor/scene/entity";
    /// <summary>
    /// {0} is filled with a map id via `string.Format`.
    /// </summary>
    public static string PathConfigFile = "otherdata/scene/config/{0}";
    /// <summary>
    /// `LoadDynamicObstacles` formats {0} with `m_iId`, so each map has its own obstacle JSON.
    /// </summary>
    public static string PathDynamicObstacleFile = "otherdata/scene/dynamicObstacle/{0}";

    // 高度图数据cache（性能优化）
    static Dictionary<string, IcHeightMapData> m_oHeightMap = new Dictionary<string, IcHeightMapData>();
    #endregion

    /// <summary>
    /// 地图构造
    /// </summary>
    /// <param name="mapId">地图id</param>
    public CBaseMap(int mapId)
    {
        // Only the id is stored here. Settings and data are loaded by a separate call to `Init`.
        this.m_iId = mapId;
    }
    public IcGridGraph GetGridGraph()
    {
        return m_gridGraph;
    }
    #region Logic

    // 护送对象（路过NPC)
    public long escortRole { get; set; }
    public int maxWave{ get; set; }
    /// <summary>
    /// Has a private setter. `GetNextWavePositon` looks up `currentWave + 1`, and `AddEntity`
    /// tracks monsters only while this value is above zero.
    /// </summary>
    public int currentWave { get; private set; }

    public IcRole FindNpc(int iId)
    {
       IcRole npc = null;
       // Returns null both for an unknown id and for a missing entry, so callers cannot tell the
       // two apart.
       if (m_npcDict.TryGetValue(iId, out npc))
            return npc;
        return null;
    }

    public bool AddNpc(int iId,IcRole role)
    {
        if (role == null)
            return false;
        // Duplicate ids are rejected, so the first role registered under an id is kept.
        if (FindNpc(iId) != null)
        {
            return false;
        }
        m_npcDict.Add(iId, role);
        // Keeps the next suggested id above every id added so far. Starting from 100,
        // `AddNpc(150)` gives 151, and a later `AddNpc(50)` gives max(151, 50) + 1 = 152. Every
        // successful add therefore raises the counter by at least one.
        m_iNextNpcId = Mathf.Max(m_iNextNpcId, iId) + 1;
        return true;
    }

    public int GetNextNpcId()
    {
        return m_iNextNpcId;
    }

    public IcHeightMapData GetHeightMap()
    {
        return m_heightMap;
    }

    public string GetName()
    {
        if (m_setting != null)
        {
            return m_setting.name;
        }
        return string.Empty;
    }

    public eMapType GetMapType()
    {
        return eMapType.eMapType_city;
    }

    public IcTriggerSystem GetTriggerSystem()
    {
        return m_triggerSystem;
    }

    void AddWaveTriggerPos(int wave, Vector3 position)
    {
        // Wave numbers must be positive. For a repeated wave the first position recorded is kept.
        if (wave <= 0)
        {
            return;
        }
        if (m_waveTriggerPos.ContainsKey(wave))
        {
            return;
        }
        m_waveTriggerPos.Add(wave, position);
    }

    void ClearWaveTriggerPos()
    {
        m_waveTriggerPos.Clear();
    }

    public List<IcEntityData> GetTeleports()
    {
        return mTeleports;
    }
    /// <summary>
    /// 属性判断
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public bool IsStateAttr(long v)
    {
        // True when any bit of `v` is set in the map's attributes. With attributes 0b0110, `v` =
        // 0b0011 shares bit 0b0010 and returns true, while `v` = 0b1000 returns false.
        long ret = (v & m_StateAttr);
        return ret == 0 ? false : true;
    }

    /// <summary>
    /// 属性设置
    /// </summary>
    /// <param name="v"></param>
    /// <param name="bAdd"></param>
    public void SetStateAttr(long v, bool bAdd)
    {
        if (bAdd)
        {
            m_StateAttr |= v;
        }
        else
        {
            // Clearing masks with the complement. With attributes 0b0101 and `v` = 0b0100, `~v &
            // 0b0101` leaves 0b0001, and the other bits are untouched.
            v = ~v;
            m_StateAttr &= v;
        }
        return;
    }

    public void ClearStateAttr()
    {
        m_StateAttr = 0;
    }

    public long GetStateAttr()
    {
        return m_StateAttr;
    }
    
    /// <summary>
    /// 地图初始化
    /// </summary>
    /// <returns></returns>
    public bool Init()
    {
        // The order matters: settings supply `m_iId`-independent paths and `m_StateAttr`, and the
        // grid must exist before dynamic obstacles add their blocks to it. Only a missing setting
        // makes `Init` fail. Entity, grid, obstacle and height-map loading can fail without
        // changing the result.
        IcLog.Log("initmap 1", null);
        // 加载设置
        if (InitSetting() == false)
            return false;
        IcLog.Log("initmap 2", null);

        // 加载地图实体（npc，触发器等)
        InitMapEntity();
        IcLog.Log("initmap 3", null);

        // 加载寻路图和高度图
        LoadGridGraph();
        LoadDynamicObstacles();
        IcLog.Log("initmap 4", null);
        LoadHeightMap();
        IcLog.Log("initmap 5", null);

        return true;
    }

    public IcEntityData GetEntityData(int npcId)
    {
        if (m_entityData != null)
        {
            return m_entityData.GetEntityData(npcId);
        }
        return null;
    }

    /// <summary>
    /// 地图是否可以飞（使用飞行道具）
    /// </summary>
    /// <returns></returns>
    public bool CanBeFly()
    {
        // Flying is allowed only when the setting's value is exactly 0. Any other value forbids
        // it.
        bool canBeFly = m_setting.m_iflyandUseItem == 0 ? true : false;
        if (canBeFly == false)
        {
            return false;
        }
        return true;
    }
    public bool GetNextWavePositon(out Vector3 position)
    {
        // With `currentWave` at 2, this returns the position stored for wave 3, or false with a
        // default vector if no trigger recorded one.
        int nextWave = currentWave + 1;
        return m_waveTriggerPos.TryGetValue(nextWave, out position);
    }
  
    public void Update()
    {
        // Per-frame driver, called from outside. Scene skills advance first, then triggers, then
        // the trace check that may fire `onTraceRoleLoaded`.
        LoopSceneSkill();
        m_triggerSystem.Update();
        LoopTrace();
    }

    public void StartEnter()
    {
        Enter();
    }

    /// <summary>
    /// 当地图加载完成（场景Loaded,主角加载完成)
    /// </summary>
    /// <param name="sceneGo"></param>
    public void OnLevelWasLoadedCB(GameObject sceneGo)
    {
        // Set before anything else so the `Preload` loop counts the scene as loaded even when
        // `sceneGo` is null and the rest of the setup is skipped.
        m_bMapLoaded = true;
        if (m_loader != null)
            m_loader.UnloadAssetBundle(false);

        if (sceneGo == null)
            return;

        // The camera manager is pointed at the scene's own "Main Camera" before the rotation and
        // follow camera are adjusted below.
        GameObject goCamera = CUtil.FindInChildren(sceneGo, "Main Camera", false);
        CGameWorld.GetCameraManager().UpdateMainCamera(goCamera);

        // 重新导地图需要使用SetRenderSettings();
        m_lm = sceneGo.GetComponent<IcLightmap>();
        // The lightmap component's render settings are applied first. `RemoveSceneLights` and
        // `OverwriteRenderSettings` run afterwards, so their changes (lights removed, ambient from
        // `IcConfig`) take precedence.
        if(null != m_lm)
            m_lm.SetRenderSettings();

        // 移除光照，地形,天气
        RemoveSceneLights(sceneGo);
        // 配置渲染属性
        OverwriteRenderSettings();
        //相机角度设置
        float x = CGameWorld.GetCameraManager().relativeXAngle;
        float y = CGameWorld.GetCameraManager().relativeYAngle;
        float z = CGameWorld.GetCameraManager().relativeZAngle;
        CGameWorld.GetCameraManager().SetCameraRotation(x, y, z);


        // Must run before `StartEnter`, because `InitMainFightHeroOnEnterMap` reads the born point
        // offline.
        InitBornpoint(sceneGo);

        // 修改场景加载处理
        if (m_gameObject != null)
        {
            // Putting the scene under the map root means `DestroyMap` removes it when it destroys
            // `m_gameObject`.
            CUtil.AddChild(m_gameObject.transform, sceneGo.transform);
        }

        // 重新设置一个
        IcSystemConfig.OnSceneLoaded();

        // Reset first, so a missing setting leaves no weather from the previous map.
        IcWeather.instance.weather = eWeather.None;
        if (m_setting != null)
        {
            // 播放BGM
            IcAudioSystem.Instance.PlayBGMusic(m_setting.sceneMusic);
            // 设置天气
            eWeather weather = eWeather.None;
            // Values of 1 or less mean no weather. A single power-of-two flag is used directly.
            // Any other mask picks one flag at random from the range checked below.
            if (m_setting.weather > 1)
            {
                if (Mathf.IsPowerOfTwo(m_setting.weather))
                {
                    weather = (eWeather)m_setting.weather;
                }
                else
                {
                    List<int> weathers = new List<int>(4);
                    // Only flags from Rainy up to Snowy are checked. Example: mask 6 with
                    // Rainy = 2 and Snowy = 4 collects {2, 4} and picks one. Bits outside this
                    // range are ignored, and if no bit falls inside it the weather stays None.
                    for (int flag = (int)eWeather.Rainy; flag <= (int)eWeather.Snowy; flag <<= 1)
                    {
                        if ((m_setting.weather & flag) != 0)
                            weathers.Add(flag);
                    }
                    if (weathers.Count > 0)
                    {
                        var index = UnityEngine.Random.Range(0, weathers.Count);
                        weather = (eWeather)weathers[index];
                    }
                }
            }
            IcWeather.instance.weather = weather;

            // Spawn pools are created only when the map has a setting.
            CUtil.CreateSpawnPool("Damage");
            CUtil.CreateSpawnPool("UIText");
            CUtil.CreateSpawnPool("ScreenText");
        }

        // 刷新摄像机，以即时创建好需要的 DrawCameraAfter 组件
        CGameWorld.GetCameraManager().GetFollowCamera().RefreshValues();

        // 进入地图
        StartEnter();
        //释放没有使用的资源
        CGameWorld.GetResourceManager().UnloadUnusedAssetsImmediate(true);
        // Runs after `StartEnter` and the asset unload, so the main city UI refreshes with the
        // entered map.
        if (IcCommonUIManager.Instance.MainCityManage != null)
            IcCommonUIManager.Instance.MainCityManage.SetInfo();

    }
    /// <summary>
    /// Finds every `MeshCollider` in the loaded scenes that sits on the ground layer and carries
    /// `T4MObjSC`, and gives its `MeshRenderer` the mobile T4M shader. If the shader is missing, it
    /// logs an error and changes nothing.
    /// </summary>
    private static void ReplaceT4MShader()
    {
        const string szShader = "T4MShaders/ShaderModel2/MobileLM/T4M 4 Textures for Mobile";
        var shader = Shader.Find(szShader);
        if (shader == null)
        {
            IcLog.LogError("Shader <T4M 4 Textures for Mobile> not found.", null);
            return;
        }

        MeshCollider[] meshCollider = GameObject.FindObjectsOfType(typeof(MeshCollider)) as MeshCollider[];

        if (meshCollider != null && meshCollider.Length > 0)
        {
            for (int i = 0; i < meshCollider.Length; i++)
            {
                MeshCollider mc = meshCollider[i];
                if (mc != null && mc.gameObject.layer == CUtil.GroundLayer_0_31)
                {
                    T4MObjSC sc = mc.gameObject.GetComponent<T4MObjSC>();
                    if (sc != null)
                    {
                        ReplaceT4MShader(mc.gameObject, shader);
                    }
                }
            }
        }
    }

    private static void ReplaceT4MShader(GameObject go, Shader shader)
    {
        if (go == null)
            return;

        var mr = go.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            // Unity's `Renderer.material` returns a per-renderer material instance, so only this
            // renderer's copy gets the new shader, not the shared material.
            mr.material.shader = shader;
        }
    }

    void InitBornpoint(GameObject sceneGo)
    {
        if (sceneGo == null)
        {
            return;
        }
        // The born point object is found by its exact name. If it is absent, the born point fields
        // keep their previous values, which are zero/identity on a new map.
        GameObject go = CUtil.FindInChildren(sceneGo, "bornpoint0", true);
        if (go != null)
        {
            m_bornpoint0 = go.transform.position;
            m_bornpoint0Rotation = go.transform.rotation;
        }
        else
        {
            IcLog.LogError(string.Format("bornpoint0 not found in map {0}.", GetName()), null);
        }
  
    }

    void SetLightmap(IcLightmap lm)
    {
        if (lm == null)
            return;
        // The lightmap mode and maps are replaced only when the component supplies data. A null
        // result keeps the current global lightmap settings.
        LightmapData[] lmData = lm.GetLightmapData();
        if (lmData != null)
        {
            LightmapSettings.lightmapsMode = lm.mode;
            LightmapSettings.lightmaps = lmData;
        }
    }

    void RemoveLightmap()
    {
        LightmapSettings.lightmaps = null;
    }


    void RemoveSceneLights(GameObject go)
    {
        if (go == null)
            return;
        // Inactive lights are included. The whole GameObject holding each light is destroyed, not
        // only the `Light` component.
        Light[] lights = go.GetComponentsInChildren<Light>(true);
        if (lights == null)
            return;
        foreach (var light in lights)
        {
            CUtil.Destroy(light.gameObject);
        }
    }

    void OverwriteRenderSettings()
    {
        RenderSettings.ambientLight = IcConfig.AmbientLight;
    }


    public Vector3 GetBornPoint()
    {
        return m_bornpoint0;
    }
   
	/// <summary>
	/// 加载地图流程：
	/// 1.场景资源加载完成
	/// 2.加载所有的role
	/// 3.加载客户端专用的role
	/// 4.加载寻路和高度图，初始化UI，初始化摄像机
	/// 5.进入地图
	/// </summary>
    public void Enter()
    {
        // The joystick is re-enabled on every map entry, when one exists.
        if (IcJoystick.instance != null)
        {
            IcJoystick.instance.enable = true;
        }
        // Clears `m_traceRole` and adds the main fighter first. Entities spawned by
        // `LoadMapEntity` afterwards then join the same wait.
        InitFightHeroOnEnterMap();
        LoadMapEntity();

        // The client-only role CSV is read only in online games.
        if (CGameWorld.IsGameOnline())
            LoadToClientFirst();

        // 开始Role的AddTrace
        m_bStartTrace = true;

        // Set last, after roles and entities exist. `IsEnterMap` reports true from here on.
        IcCommonUIManager.Instance.UpdateMultiTouchOrNot();

        // 加载地图成功提示
        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
        m_bEnterMap = true;
    }

	/// <summary>
	/// 进入地图之前，调用这个函数初始化显示角色,创建主角
	/// </summary>
    private void InitFightHeroOnEnterMap()
    {
        // Clears roles left from a previous entry. Otherwise `IsAllEnterRoleLoaded` could wait
        // forever on ids that no longer load.
        m_traceRole.Clear();
        //创建主角
        InitMainFightHeroOnEnterMap();
    }

    private void OnLoaded(IcRole pRole)
    {

    }

    private void OnArenaRoleLoaded(IcRole pRole)
    {

    }

	/// 初始化主角
    void InitMainFightHeroOnEnterMap()
	{

        // Offline, the fighter starts at the scene's born point with its rotation. Online, only
        // the position is copied from the main role and the rotation is not set here.
        if (!CGameWorld.IsGameOnline())
        {
            CGameWorld.FightRole().m_initPosition = m_bornpoint0;
            CGameWorld.FightRole().m_initRotation = m_bornpoint0Rotation;
        }
        else
        {
            // 在线游戏主角出生点由服务器指定.
            CGameWorld.FightRole().m_initPosition = CGameWorld.MainRole().m_initPosition;

        }
        CGameWorld.MainRole().TransferToNewMap(this);

        // Registers the fighter so `LoopTrace` holds the one-shot callback until it has loaded.
        AddTrace(CGameWorld.FightRole());

    }

    int GetSpecialFightRoleId()
    {
        return CGameWorld.MainRole().GetTypeId();
    }

    bool IsAllEnterRoleLoaded()
    {
        if (m_traceRole.Count == 0)
            return true;
        return false;
    }

	/// <summary>
	/// 等待done函数调用后，启动触发器的update
	/// </summary>
    void LoopTrace()
    {
        // Nothing fires before `Enter` has set `m_bStartTrace` or while no one has subscribed. The
        // flag stays set until both conditions hold.
        if (m_bStartTrace == false || onTraceRoleLoaded == null)
            return;

        if (IsAllEnterRoleLoaded() == false)
            return;

        onTraceRoleLoaded();
        onTraceRoleLoaded = null;
        m_bStartTrace = false;
    }

    public void AddTrace(IcRole role)
    {
        if (role == null)
            return;

        // Roles are tracked by id. A second call for the same id neither duplicates the entry nor
        // subscribes again.
        if (m_traceRole.Contains(role.GetId()) == false)
        {
            m_traceRole.Add(role.GetId());

            // When the role reports it has loaded, `RemoveTrace` drops its id, which eventually
            // empties `m_traceRole`.
            role.OnRoleLoaded += RemoveTrace;
        }
    }

    public void RemoveTrace(IcRole role)
    {
        if (role == null)
            return;

        // `List.Remove` drops only the first matching id and does nothing if the id is absent.
        m_traceRole.Remove(role.GetId());
    }
    #endregion

    #region public function

    /// <summary>
    /// 创建地图
    /// </summary>
    public void CreateMap()
    {
        // Loading runs as a coroutine over several frames. `CreateMap` returns before the scene
        // exists.
        CGameWorld.GetCoroutineManager().StartCoroutine(Preload());

    }

    /// <summary>
    /// 创建Map，加载场景资源
    /// </summary>
    void CreateMap_LoadScene()
    {
        // The root object is named "id-name". Map 12 named "Town" becomes "12-Town".
        string strObjName = string.Format("{0}-{1}", m_iId, GetName());

        m_gameObject = new GameObject(strObjName);

        Transform sceneRoot = CGameWorld.GetSceneManager().GetSceneRoot();
        if (sceneRoot != null)
        {
            CUtil.AddChild(sceneRoot, m_gameObject.transform);
        }

        // The loader lives on the map root, so it is destroyed with the map. It loads the "unity"
        // asset found at the setting's path.
        m_loader = m_gameObject.AddComponent<IcLoaderLevel>();
        m_loader.SetAssetPath(GetRelativeResourcePath(), "unity", null);
        m_loader.StartLoad();

    }

    /// <summary>
    /// 销毁地图
    /// </summary>
    public void DestroyMap()
    {
        // Teardown notifies the subsystems first, then clears map-owned data, roles and effects.
        // Scene objects and the Unity scene go last, and every loaded resource is cleared at the
        // very end.
        m_bShowReconnectWaitingUI = false;

        IcSystemConfig.OnSceneDestroy();
        IcAudioSystem.Instance.OnSceneDestroy();
        IcSurroundProcessor.instance.OnSceneDestroy();

        #region

        // 地图销毁需要将触发器列表清空
        RemoveLightmap();
        // Triggers, wave positions and the command trigger are cleared so nothing from this map
        // fires on the next one.
        m_triggerCommand = null;
        m_triggerSystem.Clear();
        m_waveTriggerPos.Clear();

        CGameWorld.GetDebugGizmos().ClearAll();

        // 相机跟随置为true
        CGameWorld.GetCameraManager().SetCameraFollow(true);

        // 关闭AI
        CGameWorld.GetAutoSystem().StopAll();

        // 清理腰部旋转 Effect
        CGameWorld.GetEffectManager().RemoveSelectAreaEffect();

        CGameWorld.GetFightManager().ClearOnChangeMap();

        RemoveDynamicObstacles();
        #endregion

        // Reset so `IsLoaded` and `IsEnterMap` report false, and a new `Preload` loop waits again.
        m_bMapLoaded = false;
        m_bEnterMap = false;
        // 清空寻路图
        if (m_gridGraph != null)
        {
            // The grid is cleared before the reference is dropped. `IsPositionReachable` returns
            // false from here on.
            m_gridGraph.Clear();
            m_gridGraph = null;
        }

        if (m_heightMap != null)
        {
            m_heightMap = null;
        }

        // 清空Role
        ClearRole();

        CGameWorld.GetPreload().UnloadRoleForMap(this);

        // 清空特效
        CGameWorld.GetEffectManager().ClearEffects();

        // Detached from the scene root before destruction, so the root no longer lists it as a
        // child.
        if (m_gameObject != null)
            m_gameObject.transform.parent = null;

        CUtil.Destroy(m_gameObject);
        m_gameObject = null;

        // The scene is looked up by the setting's file name and unloaded only if Unity reports it
        // valid.
        UnloadScene();
        // 情况所有已加载的资源，地图上所有资源都将变成不可用的状态
        CGameWorld.GetResourceManager().ClearLoadedResource();

    }

    void UnloadScene()
    {
        if (m_setting == null)
            return;

        Scene scene = SceneManager.GetSceneByName(m_setting.fileName);

        if (scene.IsValid())
        {
            SceneManager.UnloadScene(scene);
        }
    }

    /// <summary>
    /// 用于重连清空地图上的数据
    /// </summary>
    public void ClearMapForReconnect()
    {
        // Reconnect removes server-driven roles, drops and scene skills but keeps the map, grid
        // and triggers.
        CGameWorld.GetRoleManager().RemoveRolesForReconnect();
        RemoveAllDropItem();
        RemoveAllSceneSkill();
    }

    /// <summary>
    /// 地图是否加载完成
    /// </summary>
    /// <returns></returns>
    public bool IsLoaded()
    {
        return m_bMapLoaded;
    }

    /// <summary>
    /// 地图资源加载完成，CG播放完成，可以进入地图显示了
    /// </summary>
    /// <returns></returns>
    public bool IsEnterMap()
    {
        return m_bEnterMap;
    }

    void ClearRole()
    {
        // The visible-role lists are cleared before the role manager destroys the roles
        // themselves.
        CGameWorld.GetGameHandler().ClearVisibleRoleList();
        CGameWorld.GetFightManager().ClearVisibleRoleList();

        CGameWorld.GetRoleManager().ClearRoleOnMapDestroy();
        CGameWorld.GetRoleManager().ClearTmpRole();

        // 错误的角色，如果引用计数为0，则自动销毁
        CGameWorld.GetRoleManager().DestroyErrorRoles();
    }
    #endregion



    #region 掉落

    public void AddDropItem(CIsObject item, bool bDungeon)
    {
        if (item == null)
            return;

        Vector3 startPt = Vector3.zero, targetPt = Vector3.zero;

        // Dungeon drops start within a sphere of radius 2 around the server drop point, snapped to
        // the ground, and fly towards that point. Other drops start at the drop point and fly
        // towards the host role, if that role can be found.
        if (bDungeon)
        {
            startPt = CGameWorld.GetSceneManager().GetPosition(item.m_dropServerX, item.m_dropServerZ, eMapHeightType.raycast);
            targetPt = startPt;

            startPt = startPt + (UnityEngine.Random.insideUnitSphere * 2.0f);
            startPt = CGameWorld.GetSceneManager().WorldToGroundPosition(startPt);
        }
        else
        {
            startPt = CGameWorld.GetSceneManager().GetPosition(item.m_dropServerX, item.m_dropServerZ, eMapHeightType.raycast);
            targetPt = startPt;

            // The delay id takes precedence when it is 1 or more. Otherwise the host data id is
            // used, and only values above 0 are looked up.
            long m_DropHostDataId = item.m_iDropDelayId;
            if (m_DropHostDataId < 1)
            {
                m_DropHostDataId = item.m_iHostDataID;
            }
            if (m_DropHostDataId > 0)
            {
                IcRole hostRole = CGameWorld.GetRoleManager().GetRoleByDataId(m_DropHostDataId);
                if (hostRole != null)
                {
                    targetPt = hostRole.GetPosition();
                }
            }
        }
        // The start point is moved to a spot the fighter can reach, so items do not spawn inside
        // blocked tiles.
        startPt = CGameWorld.FightRole().CalcPositionReachable(startPt);
        AddDropItem(item, targetPt, startPt);
        // For this one map id, the drop is handed straight to the game handler right after it is
        // added.
        if (m_iId == 10015)
        {
            CGameWorld.GetGameHandler().FetchDropItem(item);
        }
    }

    public void AddDropItem(CIsObject item, Vector3 startPt, Vector3 targetPt)
    {
        if (item == null)
            return;
        if (m_triggerSystem == null)
            return;

        // An item whose id is already present is ignored, so the first trigger registered for an
        // id is kept.
        if (m_dropItem.ContainsKey(item.m_oId))
        {
            return;
        }

        // The item is recorded only when the trigger system returns a positive id. A failed
        // registration leaves no entry.
        item.m_dropTriggerId = m_triggerSystem.AddTrigger(item, startPt, targetPt);
        if (item.m_dropTriggerId > 0)
        {
            m_dropItem.Add(item.m_oId, item);
        }
    }

    public CIsObject FindDropItem(long id)
    {
        CIsObject item = null;
        m_dropItem.TryGetValue(id, out item);
        return item;
    }

    /// <summary>
    /// Removes the item's trigger first, then the dictionary entry. An unknown id does nothing.
    /// </summary>
    public void RemoveDropItem(int itemId)
    {
        if (m_triggerSystem == null)
            return;
        CIsObject item = null;
        if (m_dropItem.TryGetValue(itemId, out item))
        {
            if (item != null)
            {
                m_triggerSystem.RemoveTrigger(item.m_dropTriggerId);
            }
            m_dropItem.Remove(itemId);
        }
    }

    void RemoveAllDropItem()
    {
        if (m_triggerSystem == null)
            return;

        // Every item's trigger is removed before the dictionary is emptied.
        foreach (var item in m_dropItem.Values)
        {
            if (item != null)
            {
                m_triggerSystem.RemoveTrigger(item.m_dropTriggerId);
            }
        }
        m_dropItem.Clear();
    }

    #endregion

    #region 场景技能（播放CG）

    void AddSceneSkill(IcSkillScene skill)
    {
        if (skill == null)
            return;
        // The skill is initialised before being added, so `LoopSceneSkill` never updates an
        // uninitialised skill.
        skill.Init();
        m_sceneSkill.Add(skill);
    }

    public void AddSceneSkill(long skillId, int skillType, int skillLvl, int serverX, int serverY)
    {
        // The skill is looked up by type. `skillId` is only the instance id, used in the warning
        // and for later removal.
        var skillInfo = CGameWorld.GetSkillManager().FindSkill(skillType);
        if (skillInfo == null)
        {
            IcLog.LogWarning(string.Format("SceneSkill {0} not found.", skillId), null);
            return;
        }

        var sceneSkill = CGameWorld.GetSkillManager().CreateSceneSkill(skillInfo, skillLvl);
        sceneSkill.m_oId = skillId;
        // The server coordinates are converted to a world position whose height comes from a
        // ground raycast.
        sceneSkill.mPosition = CGameWorld.GetSceneManager().GetPosition(serverX, serverY, eMapHeightType.raycast);

        AddSceneSkill(sceneSkill);
    }

    public void RemoveSceneSkill(long skillId)
    {
        // Only the first match found from the end is removed and cleared.
        for (int i = m_sceneSkill.Count - 1; i >= 0; i--)
        {
            var sceneSkill = m_sceneSkill[i];
            if (sceneSkill != null && sceneSkill.m_oId == skillId)
            {
                m_sceneSkill.RemoveAt(i);
                sceneSkill.Clear();
                break;
            }
        }
    }

    void RemoveAllSceneSkill()
    {
        for (int i = m_sceneSkill.Count - 1; i >= 0; i--)
        {
            var sceneSkill = m_sceneSkill[i];
            if (sceneSkill != null)
            {
                sceneSkill.Clear();
            }
        }
        m_sceneSkill.Clear();
    }

    public void LoopSceneSkill()
    {
        // Iterates backwards so `RemoveAt` does not skip the next element. Null entries are
        // dropped, deleted skills are cleared and dropped, and the rest are updated.
        for (int i = m_sceneSkill.Count - 1; i >= 0; i--)
        {
            var sceneSkill = m_sceneSkill[i];
            if (sceneSkill == null)
            {
                m_sceneSkill.RemoveAt(i);
            }
            else if (sceneSkill.IsDelete())
            {
                sceneSkill.Clear();
                m_sceneSkill.RemoveAt(i);
            }
            else
            {
                sceneSkill.Update();
            }
        }
    }
    #endregion
    #region 初始化地图数据
    bool InitSetting()
    {
        // A missing setting makes `Init` fail. Otherwise the map's state bits are reset to the
        // configured value.
        m_setting = CGameWorld.GetSceneManager().GetMapSetting(m_iId);
        if (m_setting == null)
        {
            IcLog.LogWarning(string.Format("map {0} setting not found.", m_iId), null);
            return false;
        }
        m_StateAttr = m_setting.stateAttr;
        return true;
    }

	/// <summary>
	/// 加载高度图
	/// </summary>
    private bool LoadHeightMap()
    {
        if (m_setting == null)
            return false;

        // The height-map file path is the setting's path plus "_hm". It also serves as the key of
        // the static cache shared across maps.
        string heightMap = m_setting.path + "_hm";

        IcHeightMapData heightMapData = null;
        // A cache hit skips reading the file entirely.
        if (m_oHeightMap.TryGetValue(heightMap, out heightMapData))
        {
            if (heightMapData != null)
            {
                m_heightMap = heightMapData;
                return true;
            }
            return false;
        }

        // A missing file or failed parse returns false and leaves `m_heightMap` null. Only
        // successful parses are cached.
        byte[] file = CGameWorld.GetResources().GetBinaryFile(heightMap);

        if (file != null)
        {
            m_heightMap = IcHeightMapUtil.LoadDataFromBytes(file);
            if (m_heightMap != null)
                m_oHeightMap[heightMap] = m_heightMap;
        }
        else
            return false;

        return m_heightMap != null;
    }

	/// <summary>
	/// 获得场景高度
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="eType"></param>
	/// <returns></returns>
    public float GetHeight(Vector3 pos, eMapHeightType eType)
    {
        float fHeight = 0.0f;
        // Raycast heights come from the scene manager. Height-map heights need `LoadHeightMap` to
        // have succeeded. Any other type, or a missing map, yields 0.
        if (eType == eMapHeightType.raycast)
        {
            fHeight = CGameWorld.GetSceneManager().WorldToGroundPosition(pos).y;
        }
        else if (eType == eMapHeightType.heightMap)
        {
            if (m_heightMap != null)
            {
                fHeight = m_heightMap.GetHeight(pos.x, pos.z);
            }
        }
        return fHeight;
    }

	/// <summary>
	/// 加载寻路图
	/// </summary>
    private bool LoadGridGraph()
    {
        // The graph is created before any check, so `m_gridGraph` is non-null even when loading
        // fails. `LoadDynamicObstacles` relies on that when it adds blocks.
        m_gridGraph = new IcGridGraph();

        if (m_setting == null)
            return false;

        int mapId = m_iId;
        // A positive `m_iBlockMap` makes this map reuse another map's block file. The grid is
        // still loaded under this map's own id.
        if (m_setting.m_iBlockMap > 0)
        {
            mapId = m_setting.m_iBlockMap;
        }
        String strTile = "otherdata/scene/block/" + mapId;

        // 增加二进制文件的支持
        byte[] file = CGameWorld.GetResources().GetBinaryFile(strTile);
        if (file == null)
            return false;

        return m_gridGraph.LoadGridGraph(file, null, m_iId);
    }
    #endregion

    IEnumerator Preload()
    {
        // Starts the role preloads and keeps their count for the progress total below.
        int preloadRoleNum = CGameWorld.GetPreload().PreloadRoleForMap(this);

        CGameWorld.GetUIManager().ShowLoading();

        // Waits up to about one second of frames for the loading screen to appear. Progress is
        // reported only if it does.
        if (IcLoading.Instance == null)
        {
            float elapse = 0.0f;
            while (elapse < 1.0f)
            {
                yield return null;
                if (IcLoading.Instance != null)
                    break;
                elapse += Time.deltaTime;
            }
        }

        var loading = IcLoading.Instance;
        if (loading != null)
            loading.SetProgress(0.0f);

        // Progress is only set while the loading screen exists.
        if (loading != null)
            loading.SetProgress(0.2f);

        yield return null;
        yield return null;


        // Waits for the end of frame so the loading screen can render before the scene load
        // starts.
        yield return new WaitForEndOfFrame();

        if (loading != null)
            loading.SetProgress(0.6f);

        // 加载场景
        CreateMap_LoadScene();

        // 强制等待1s
        yield return new WaitForSeconds(1f);

        // Total units are the preloaded roles plus 2, one for the scene and one for the main
        // fighter. With 3 roles, the loop ends when `loaded` reaches 5.
        float totalCount = preloadRoleNum + 2;
        loading = IcLoading.Instance;
        while (true)
        {
            int loaded = 0;

            if (IsLoaded()) // 场景资源
                loaded += 1;
            // The fighter counts only after the scene, because it is created in `Enter`, which
            // `OnLevelWasLoadedCB` triggers.
            if (IsLoaded() && CGameWorld.FightRole() != null && CGameWorld.FightRole().IsExist())  // 主角
                loaded += 1;

            loaded += CGameWorld.GetPreload().GetPreloadedRoleForMap(this);

            float progress = loaded / totalCount;
            if (loading != null)
            {
                // Reported progress is never below 0.9. The bar jumps to 90% and only rises past
                // it once most units are loaded.
                if (progress < 0.9f)
                    progress = 0.9f;
                loading.SetProgress(progress);
            }

            // Exact equality ends the loop. A `loaded` count that overshot `totalCount` would keep
            // it looping.
            if (loaded == (int)totalCount)
            {
                // 等主角显示完
                yield return null;
                break;
            }

            yield return null;
        }

        // The second argument to `SetProgress` is set only for this final call at 1.0.
        if (loading != null)
            loading.SetProgress(1.0f, true);

        yield return null;

        CGameWorld.GetUIManager().HideLoading();

        // The preload list is cleared once loading finishes, since it was only needed during
        // loading.
        toPreload.Clear();

        // Guide, city-hand and main-city UI are notified only after the loading screen is hidden.
        LoadResourceOk();

    }
    private void LoadResourceOk()
    {

        if (null != IcCommonUIManager.Instance.GetNewGuideFightUI)
        {
            IcCommonUIManager.Instance.GetNewGuideFightUI.InitGuideMap();
        }
        if (null != IcCommonUIManager.Instance.CityHandUIManage)
        {
            IcCommonUIManager.Instance.CityHandUIManage.HandleEventFromFightScence();
        }
        if (null != IcCommonUIManager.Instance.MainCityManage)
        {
            IcCommonUIManager.Instance.MainCityManage.ShowDaojishiOrNot(m_iId);
        }
    }


    #region 实体加载/卸载

    /// <summary>
    /// 初始化阶段创建一些需要预加载的模型
    /// </summary>
    private void InitMapEntity()
    {
        string json = null;

        // The path is the entity folder plus the map id, for example ".../entity/12".
        string path = string.Format(EntityFilePath + "/{0}", m_iId);
        json = CGameWorld.GetResources().GetJsonFile(path);

        if (string.IsNullOrEmpty(json))
        {
            IcLog.LogWarning(string.Format("mapEntity map={0} not found.", m_iId), null);
            return;
        }

        m_entityData = LitJson.JsonMapper.ToObject<IcEntityDataList>(json);
        // The list is cleared before it is refilled, so entries from an earlier map do not remain.
        toPreload.Clear();
        if (m_entityData != null)
        {
            List<IcEntityData> list = m_entityData.entitys;
            for (int i = 0; i < list.Count; i++)
            {
                IcEntityData data = list[i];

                if (data == null)
                    continue;

                if (data.entityType != eEntityType.role)
                    continue;

                // Each path is listed once, even when several entities share it.
                if (toPreload.Contains(data.path))
                    continue;

                toPreload.Add(data.path);
            }
        }
    }

   
    public bool LoadToClientFirst()
    {
        // The path adds a "client" suffix to the map id.
        string path = string.Format(EntityFilePath + "/{0}client", m_iId);
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(path);
        if (file == null)
        {
            return false;
        }
        // The CSV must contain the keyword "yinku" followed by a row count. Each of the following
        // lines starts with a role type id.
        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int rowCount = 0;
        // Any failure to read the count or a role id aborts the whole file and returns false.
        // Roles created before the failure remain.
        if (!file.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int roleId = 0;
        for (int index = 0; index < rowCount; index++)
        {
            if (!file.TextGetInt(out roleId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Only role ids below this bound are created. Each gets an instance id of 100000 plus
            // its row, so row 2 gets 100002.
            if (roleId < 5000)
            {
                // 注：创建的角色甚至可能不在这个地图Preload列表中
                IcRole role = CGameWorld.GetRoleManager().CreateRole(roleId, 100000 + index);
                if (role != null && role.GetNoSeetaskId() == 0)
                {
                    role.CreateRole();
                    // Temporary roles are parked at the preload position, and the matching server
                    // coordinates are stored on the role.
                    role.m_initPosition = CRoleDefine.ROLE_PRELOAD_INIT_POSITION;
                    CGameWorld.GetSceneManager().GetServerPosition(CRoleDefine.ROLE_PRELOAD_INIT_POSITION, out role.m_serverPositionX, out role.m_serverPositionZ);
                    CGameWorld.GetRoleManager().AddTmpRole(role);
                }
            }

            // Moves to the next line whether or not a role was created.
            file.NextLine();
        }

        return true;
    }

    void AddToNpcShowList(IcEntityData data)
    {

    }

    void LoadCommandTrigger()
{

    // Adds only command-type event triggers from the entity list and leaves other entities for
    // `LoadMapEntity`.
    if (m_entityData == null || m_entityData.entitys == null)
        return;

    List<IcEntityData> list = m_entityData.entitys;
    for (int i = 0; i < list.Count; i++)
    {
        IcEntityData data = list[i];

        // 指令触发器需要在加载最先初始化
        if (data.entityType == eEntityType.eventTrigger && data.eEventType == eTriggerEventType.eTriggerEventCommand)
        {
            AddEntity(data);
        }
    }
}

	/// <summary>
	/// 加载负载数据
	/// </summary>
    void LoadMapEntity()
    {
        // Adds every entity in list order and then drops the data. Afterwards `GetEntityData`
        // returns null and a second call does nothing.
        if (m_entityData == null || m_entityData.entitys == null)
            return;

        List<IcEntityData> list = m_entityData.entitys;
        for (int i = 0; i < list.Count; i++)
        {
            IcEntityData data = list[i];

            AddEntity(data);
        }

        m_entityData = null;
    }


    public bool HasMonster()
    {
        if (m_MonsterList.Count == 0)
        {
            return false;
        }

        // Ids whose role is gone or dead are skipped. The result is true only if some tracked
        // monster is alive.
        for (int i = 0, icount = m_MonsterList.Count; i < icount; i++)
        {
            IcRole role = CGameWorld.GetRoleManager().GetRole(m_MonsterList[i]);
            if (role != null && role.IsAlive())
                return true;
        }
        return false;
    }

	/// <summary>
	/// 延时地图加载实体，数据驱动的方式为服务器多点刷新提供客户端支持
	/// </summary>
    public IEnumerator AddEntityDelay(IcEntityData data, float delay)
    {
        if (data == null)
            yield break;

        // The entity is added after `delay` seconds. A null entity ends the coroutine at once.
        yield return new WaitForSeconds(delay);

        AddEntity(data);
    }



    /// <summary>
    /// 添加一个地图实体（npc，触发器，后面考虑添一个地图特效）
    /// </summary>
    /// <param name="data"></param>
    public void AddEntity(IcEntityData data)
    {
        if (data == null)
            return;

        if (data.entityType == eEntityType.role)
        {
            // In online games, roles come from the server, so only entities marked client-only are
            // spawned here.
            if (CGameWorld.IsGameOnline() == true && data.IsClientUseOnly() == false)
                return;

            if (data.roleTypeId > 0)
            {
                IcRole role = CGameWorld.GetRoleManager().CreateRole(data.roleTypeId, data.position, data.rotation, data.npcId); // 包括怪物
		        if(role == null)
		        {
			        return;
		        }
                // The camp attribute is set only when `useFlag` is 1.
                if (data.useFlag == 1)
                {
                    role.SetAttr((int)ERoleAttr.ERA_CAMP, data.zhengYin);
                }
                role.SetEntityData(data);
                if (role.IsMonster(true) || role.IsTrap()||role.IsPathNpc())
                {
                    // 注:刷出波次,暂时将index大于0的认为是采集物
                    // 3,4,5是改版后确定的波数
                    // 默认是0,后续加上了1,1应该在原编队的首位,这边将1,2视为同一波数,因此大于0
                    if (role.GetPlayerType() != ERoleType.EROLE_COLLECTION && data.GetInt("wave") == currentWave&&currentWave>0)
                    {
                        // A non-collection monster, trap or path NPC is tracked for `HasMonster`
                        // only when its "wave" value equals a positive `currentWave`.
                        m_MonsterList.Add(role.m_iId);
                    }
                    if (data.GetInt("slowMotion") > 0)
                    {

                    }
                }

                // Registered under the entity's npc id. If that id is already taken, the role is
                // still created but not stored in `m_npcDict`.
                AddNpc(data.npcId, role);
                role.CreateRole();
            }
        }
        else if (data.entityType == eEntityType.eventTrigger)
        {
            if (m_triggerSystem != null)
            {
                // Command triggers carrying the `MonsterWave` semantic are handled specially. Any
                // other trigger simply stays in the trigger system.
                long startTriggerId = m_triggerSystem.AddTrigger(data);
                if (startTriggerId > 0 && data.eEventType == eTriggerEventType.eTriggerEventCommand)
                {
                    var trigger = m_triggerSystem.GetTrigger(startTriggerId) as IcTrigger_Command;
                    if (trigger != null && trigger.semantic == IcStatement.Semantic.MonsterWave)
                    {
                        // In the game editor, the wave number from the first trigger parameter is
                        // mapped to the trigger's position. In the game itself, the trigger is
                        // removed straight after being added.
                        if (CGameWorld.GetApp().IsGameEditor())
                        {
                            AddWaveTriggerPos(CUtil.ParseInt(trigger.parameters[0]), data.position);
                        }
                        else
                        {
                            m_triggerSystem.RemoveTrigger(startTriggerId);
                        }

                    }
                }
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("EntityType {0} not implement.", data.entityType), null);
        }
    }

    public void RemoveEntity(IcEntity entity)
    {

    }
    #endregion

    /// <summary>
    /// 是否是本地专用的地下城
    /// </summary>
    /// <returns></returns>
    public bool IsClientDungeonMap()
    {
        return false;
    }

    public bool IsMainCityMap()
    {
        return true;
    }
	public bool IsFirstLoginShowMap()
	{
		return m_iId == 2001;
	}

    #region Path Search
    public bool IsPositionReachable(Vector3 worldPos, out Vector3 nearestPos)
    {
        nearestPos = worldPos;
        // Without a grid, this returns false and leaves `nearestPos` equal to `worldPos`.
        if (m_gridGraph == null)
        {
            return false;
        }
        int x, y;
        // The world position is converted to grid tile coordinates before the tile is tested.
        CGameWorld.GetSceneManager().GetServerPosition(worldPos, out x, out y);
        bool found = true;
        // A free tile returns true with the original position. A blocked tile searches for a
        // nearby free tile, and a failed search returns false with the original position.
        if (!m_gridGraph.FreeTile(x, y))
        {
            found = m_gridGraph.GetNonBlockRound(ref x, ref y);
            if (found)
            {
                nearestPos = CGameWorld.GetSceneManager().GetPosition(x, y);
            }
        }
        return found;
    }
    #endregion

    private string GetRelativeResourcePath()
    {
        string path = null;
        if (null != m_setting)
        {
            path = m_setting.path;
        }
        return path;
    }

    #region 动态物件

    void LoadDynamicObstacles()
    {
        // 读取动态配置文件
        string filePath = string.Format(PathDynamicObstacleFile, m_iId);
        string json = CGameWorld.GetResources().GetJsonFile(filePath);
        // A missing file is allowed, so a map can have no dynamic obstacles. Nothing is created
        // unless the scene manager provides a root.
        if (json == null)
        {
            return; // 不能失败，数据可以为空
        }
        Transform root = CGameWorld.GetSceneManager().GetDynamicObstaclesRoot();
        if (root == null)
        {
            return;
        }

        // 生成动态物件
        IcDynamicObstacleDataList list = LitJson.JsonMapper.ToObject<IcDynamicObstacleDataList>(json);
        if (list != null && list.entitys != null && list.entitys.Count > 0)
        {
            // The list is created only when there is at least one entry. A map without obstacles
            // leaves `m_dynamicObstacles` as it was.
            m_dynamicObstacles = new List<IcDynamicObstacle>();
            List<IcDynamicObstacleData> dataList = list.entitys;
            for (int i = 0; i < dataList.Count; ++i)
            {
                IcDynamicObstacleData data = dataList[i];
                if (data == null)
                {
                    continue;
                }

                GameObject go = new GameObject(data.GetGoName());
                IcDynamicObstacle obj = go.AddComponent<IcDynamicObstacle>();
                obj.LoadData(data);
                // Each obstacle writes its blocks into the grid. This is why `Init` loads the grid
                // before the obstacles.
                obj.AddDynamicBlock(m_gridGraph);
                m_dynamicObstacles.Add(obj);

                // 加到scene root上
                CUtil.AddChild(root, go.transform);
            }
        }
    }

    public void ClearDynamicObstacles(int group)
    {
        // Groups outside 1 to 6 inclusive are ignored. A valid group clears only that group's
        // blocks from the grid.
        if (group < 1 || group > 6)
        {
            return; // 动态配置有效范围 [1,6]
        }

        if (m_gridGraph != null)
        {
            m_gridGraph.ClearDynamicBlock(group);
        }
    }

    public void RemoveDynamicObstacles()
    {
        Transform root = CGameWorld.GetSceneManager().GetDynamicObstaclesRoot();
        // Removes every child of the shared obstacles root. Blocks already written to the grid are
        // left to `ClearDynamicObstacles` or to the grid's own clearing.
        CUtil.DeleteAllChildren(root);
    }


    #endregion

    public void RestoreRenderSettings()
    {
        // Re-applies the render settings of the lightmap component found when the level loaded.
        // This does nothing if none was found.
        if (m_lm != null)
            m_lm.SetRenderSettings();
    }
}
