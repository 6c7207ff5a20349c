/*
 * Manages the single active scene map and the game-status transitions around it. Init caches the
 * main and UI cameras, loads the map table, the team-fight table and the path finder, and stops at
 * the first failure. OnUpdate applies the UI, audio and joystick changes for a status change once,
 * then commits the new status. ChangeToMap and the other loaders always destroy m_currentMap
 * before building a new one, and the height and position helpers read that map. Coroutines change
 * the global Time.timeScale and the isSlowMotion flag, while SendToMapServer checks a flight
 * request and sends it over MapNet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcSceneManager : MonoBehaviour
{
    /// <summary>
    /// Parsed from the JSON point file by GetMapPointFile, which runs on every GetMapPoints call;
    /// when the file is missing the previous value is kept.
    /// </summary>
    private NPCVector m_npc;
    /// <summary>
    /// Set to true by both time-scale coroutines while they run, and set back to false when either
    /// one finishes.
    /// </summary>
    public bool isSlowMotion;
    /// <summary>
    /// Created in Init, so it stays null until Init gets past the map list and team-fight steps.
    /// </summary>
    private CMapNodeSearchManage m_mapPathFind;
    public const float DEFAULT_GROUND_PLANE_Y = 0.0f;
    /// <summary>
    /// Horizontal plane at y = 0 with an upward normal; the screen and world ground helpers
    /// intersect with it when the physics ray hits no ground collider.
    /// </summary>
    public Plane m_defaultGroundPlane = new Plane(Vector3.up, new Vector3(0, DEFAULT_GROUND_PLANE_Y, 0));

    /// <summary>
    /// Signature shared by the three scene-loaded forwarders; the argument is the loaded scene's
    /// root object.
    /// </summary>
    public delegate void OnLevelWasLoadedCB(GameObject sceneGo);

    /// <summary>
    /// No code in this class assigns these parent transforms, so they must be set from outside (for
    /// example as serialized fields) before the getters and GetRoot are useful.
    /// </summary>
    public Transform m_roleRoot;
    public Transform m_sceneRoot;
    public Transform m_audioRoot;
    public Transform m_effectRoot;
    public Transform m_entityRoot;
    public Transform m_eventRoot;
    public Transform m_hudRoot;
    public Transform m_shadowRoot;
    public Transform m_damageRoot;
    public Transform m_debugRoot;
    public Transform m_editorRoot;
    public Transform m_dynamicObstaclesRoot;
    public Transform m_hideRoot;

    public Light m_mainLight;

    /// <summary>
    /// Map settings keyed by map id, filled once by InitMapList; a repeated id aborts loading.
    /// </summary>
    private Dictionary<int, IcMapSetting> m_oAllMap = new Dictionary<int, IcMapSetting>();
    /// <summary>
    /// Read by FindTuanZhanInfo, which returns null for an id with no entry.
    /// </summary>
    private Dictionary<int, stTuanZhanInfo> m_oTuanZhanInfo = new Dictionary<int, stTuanZhanInfo>();

    /// <summary>
    /// World-map level rows; loaded on demand by CountMapLevels when empty and cleared by
    /// LoadWorldMapConfig before it reloads them.
    /// </summary>
    public List<stMapLevel> m_mapLevels = new List<stMapLevel>();
    /// <summary>
    /// Raised only through OnLoginShowLoadedCB and OnWorldMapLoadedCB; with no subscriber those
    /// methods log an error and return.
    /// </summary>
    public event OnLevelWasLoadedCB m_loginShowLoadedCB;
    public event OnLevelWasLoadedCB m_worldMapLoadedCB;

    /// <summary>
    /// Both cameras are cached once in Init; the getters return null before Init succeeds.
    /// </summary>
    private Camera m_mainCamera;
    private Camera m_uiCamera;
    public static string PathPointFile = "otherdata/map/mapPoint";

    /// <summary>
    /// The only live map. It is destroyed before any replacement is built, and it is null after
    /// ClearMap or after a failed Init of a new map.
    /// </summary>
    private CBaseMap m_currentMap;
    private const int EV_HOME_PT_DIY_ROUND = 20; // 回城导航半径 20 x 20米以内不能传送

    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    public bool Init()
    {
        // The steps run in a fixed order and the first failure shows a message box and returns
        // false, so later steps do not run; for example, a bad map list leaves m_mapPathFind null.
        m_mainCamera = CGameWorld.GetCameraManager().mainCamera;
        if(!m_mainCamera)
        {
            IcMessageBox.ShowMessage("MainCamera not found.", Language.Get("OK"), string.Empty);
            return false;
        }

        m_uiCamera = CGameWorld.GetCameraManager().uiCamera;
        if (!m_uiCamera)
        {
            IcMessageBox.ShowMessage("UICamera not found.", Language.Get("OK"), string.Empty);
            return false;
        }

        if (!InitMapList())
        {
            IcMessageBox.ShowMessage("MapList init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        if (!InitTuanZhanInfo())
        {
            IcMessageBox.ShowMessage("TuanZhanInfo init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        m_mapPathFind = new CMapNodeSearchManage();
        if(!m_mapPathFind.InitMapInfo())
        {
            IcMessageBox.ShowMessage("MapPathFind init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The name is not a Unity message, so status changes are applied only when an outside caller
    /// invokes this method.
    /// </summary>
    public void OnUpdate()
    {
        UpdateGameStatus();
    }

    void UpdateGameStatus()
    {
        EGameStatusType currentStatus = CGameWorld.GetApp().CurrentGameStatus;
        EGameStatusType nextStatus = CGameWorld.GetApp().NextGameStatus;

        // Returning early here means each transition's side effects run once: the last line sets
        // the current status to the next one, so later updates see them as equal.
        if(nextStatus == currentStatus)
            return;

        // When the previous status is Loading, ShowLoading and HideLoading are both skipped;
        // otherwise the login UI switch is wrapped in a show and a hide keyed "loginAccountInput".
        if (nextStatus == EGameStatusType.EGameStatusAccountInput)
        {
            if (currentStatus != EGameStatusType.EGameStatusLoading)
            {
                CGameWorld.GetUIManager().ShowLoading();
            }
            CGameWorld.GetUIManager().ChangeToLogin();
            if (currentStatus != EGameStatusType.EGameStatusLoading)
            {
                CGameWorld.GetUIManager().HideLoading("loginAccountInput");
            }
            if (null != IcLoginShow.instance)
            {
                IcLoginShow.instance.Open();
            }
            IcAudioSystem.Instance.PlayBGMusic(IcAudioSystem.Instance.m_loginClip);
            if (null != IcJoystick.instance)
            {
                IcJoystick.instance.enable = false;
            }
        }

        if(nextStatus == EGameStatusType.EGameStatusSelectRole)
        {
            CGameWorld.GetUIManager().ChangeToSelectRole();
        }

        if(nextStatus == EGameStatusType.EGameStatusCreateRole)
        {
            // The login show scene's animation runs only when its instance exists and is open; the
            // UI and music switch happen either way.
            if (null != IcLoginShow.instance && IcLoginShow.instance.IsOpen())
            {
                IcLoginShow.instance.HideRenWu(true);
                IcLoginShow.instance.PlayAnim();
            }
            CGameWorld.GetUIManager().ChangeToCreateRole();
            IcAudioSystem.Instance.PlayBGMusic(IcAudioSystem.Instance.m_createRoleClip);
            if (null != IcJoystick.instance)
            {
                IcJoystick.instance.enable = false;
            }
        }

        // Only the Play status enables the joystick, and every other target status hides
        // billboards; the select-role transition leaves the joystick as it was.
        if (nextStatus == EGameStatusType.EGameStatusPlay)
        {
            if (null != IcJoystick.instance)
            {
                IcJoystick.instance.enable = true;
            }
        }
        else
        {
            IcBillboard.Hide(true);
        }

        // If any call above throws, this line is not reached, so the status stays unchanged and
        // the same transition is tried again on the next update.
        CGameWorld.GetApp().CurrentGameStatus = nextStatus;
    }

    /// <summary>
    /// 得到主摄像机
    /// </summary>
    /// <returns></returns>
    public Camera GetMainCamera()
    {
        return m_mainCamera;
    }

    /// <summary>
    /// 得到gui摄像机
    /// </summary>
    /// <returns></returns>
    public Camera GetUICamera()
    {
        return m_uiCamera;
    }

    /// <summary>
    /// 得到当前场景地图
    /// </summary>
    /// <returns></returns>
    public CBaseMap GetCurrentMap()
    {
        return m_currentMap;
    }

    /// <summary>
    /// 是否是客户端地图（客户端测试地图）
    /// </summary>
    /// <returns></returns>
    public bool IsClientMap()
    {
        return true;
    }

    /// <summary>
    /// 切换到mapID对应服务器地图
    /// </summary>
    /// <param name="mapId"></param>
    /// <returns></returns>
    public bool ChangeToMapServer(int mapId)
    {
        return false;
    }


    private bool NeedBackPackFullCheck(IcMapSetting setting)
    {
        return false;
    }

    /// <summary>
    /// 进入团战
    /// </summary>
    /// <param name="tuanzhanId"></param>
    public bool IntoTuanZhan(int tuanzhanId)
    {
        // Checks first and then writes a packet of a short command, a byte subtype and the id as a
        // short; ids above 32767 wrap when cast. Returns true only once the packet is sent.
        if (CheckIntoTuanZhan(tuanzhanId) == false)
        {
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2r_dungeon);
                packet.WriteByte(CmdDefine.DUNGEON_TUANZHAN);
                packet.WriteShort((short)tuanzhanId);
                net.Send(packet);
                return true;
            }
        }

        return false;
    }

    private bool CheckIntoTuanZhan(int tuanzhanId)
    {
        // A missing entry logs a warning. Otherwise the role's level picks an index, and only
        // indices 0 to 3 pass; for example, a level that gives -1 shows the level error message.
        stTuanZhanInfo info = FindTuanZhanInfo(tuanzhanId);
        if (info == null)
        {
            IcLog.LogWarning(string.Format("TuanZhanInfo not found, id={0}.", tuanzhanId));
            return false;
        }

        int role_level = CGameWorld.MainRole().GetLevel();
        int tuanzhanIndex = info.GetIndex(role_level);
        if (tuanzhanIndex < 0 || tuanzhanIndex >= 4)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return false;
        }
        return true;
    }

    public void ChangeMapCloseAuto()
    {
        // Auto-fight is turned off when the current map id is above 10000 or the map has state bit
        // 24 (value 16777216) set; with no current map nothing changes.
        if (m_currentMap != null)
        {
            if (m_currentMap.m_iId > 10000 ||m_currentMap.IsStateAttr(16777216L))
            {
                CGameWorld.MainRole().SetAutoFight(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the map for mapId even when it is already loaded, and without the setting lookup,
    /// UI switch or asset purge that ChangeToMap does; on an Init failure no map is left loaded.
    /// </summary>
    public void LvlUpdateReload(int mapId)
    {
        if (m_currentMap != null)
        {
            m_currentMap.DestroyMap();
            m_currentMap = null;
        }

        m_currentMap = new CBaseMap(mapId);

        if (!m_currentMap.Init())
        {
            m_currentMap = null;
            IcLog.LogError(string.Format("map {0} init failed.", mapId));
            return;
        }

        m_currentMap.CreateMap();
    }

    /// <summary>
    /// 切换到mapID地图
    /// </summary>
    /// <param name="mapId"></param>
    public void ChangeToMap(int mapId, bool ignoreCheck = false,bool bClient = false)
    {
        // Unless ignoreCheck is true, asking for the map that is already loaded does nothing; for
        // example, ChangeToMap(101) while on 101 returns at once.
        if (!ignoreCheck && !TryChangeToMap(mapId))
        {
            return;
        }

        // The setting is looked up before any teardown, so an unknown id returns and leaves the
        // current map in place.
        IcMapSetting setting = GetMapSetting(mapId);
        if (null == setting)
        {
            IcLog.LogWarning(string.Format("MapSetting id={0} not found.", mapId));
            return;
        }

        //检测是否地图资源热更新
        MyTxtResources.CheckDownLvlUpdate(setting, true);

        if (null != IcLoginShow.instance)
        {
            IcLoginShow.instance.Close();
        }

        // The old map is destroyed before the new one is constructed, so two maps are never alive
        // together.
        if (m_currentMap != null)
        {
            m_currentMap.DestroyMap();
            m_currentMap = null;
        }

        m_currentMap = new CBaseMap(mapId);

        // The old map is already gone, so an Init failure leaves no map loaded and skips the UI
        // switch and cleanup below.
        if (!m_currentMap.Init())
        {
            m_currentMap = null;
            IcLog.LogError(string.Format("map {0} init failed.", mapId));
            return;
        }

        m_currentMap.CreateMap();
        CGameWorld.GetRoleManager().DestroyErrorRoles();
        IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
        CGameWorld.GetUIManager().ChangeToMain(bClient);
        // Unity's UnloadUnusedAssets runs asynchronously, and the operation it returns is not
        // waited on here.
        CGameWorld.GetAssetManager().PurgeAsset();
        Resources.UnloadUnusedAssets();

        // The "guozhanlog" window is added only on map 1538, and it is removed when any other map
        // loads while it exists.
        if(mapId == 1538)
        {
            CGameWorld.GetUIManager().AddWindow("guozhanlog");
        }
        else if(CGameWorld.GetUIManager().GetWindow("guozhanlog"))
        {
            CGameWorld.GetUIManager().RemoveWindow("guozhanlog");
        }
        if (CGameWorld.MainRole() != null && CGameWorld.MainRole().GetRoleFight() != null)
        {
            // 场景切换强行结束战斗
            CGameWorld.MainRole().GetRoleFight().EndFight();
        }
    }

    /// <summary>
    /// Returns false only when the current map already has this id, which is the case ChangeToMap
    /// skips.
    /// </summary>
    private bool TryChangeToMap(int mapId)
    {
        if(m_currentMap != null && m_currentMap.m_iId == mapId)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Does nothing when no map is loaded; otherwise the immediate asset unload runs after the map
    /// is destroyed.
    /// </summary>
    public void ClearMap()
    {
        if (m_currentMap != null)
        {
            m_currentMap.DestroyMap();
            m_currentMap = null;
            CGameWorld.GetResourceManager().UnloadUnusedAssetsImmediate(true);
        }
    }

    public void RecvDungeonClear(CG_CmdPacket pPacket)
    {

    }
    public void TeamFightEnd(CG_CmdPacket pPacket)
    {
    }
    /// <summary>
    /// 收到副本信息(可以显示副本面板)
    /// </summary>
    /// <param name="pPacket"></param>
    public void RecvDungeonCard(CG_CmdPacket pPacket)
    {

    }

    /// <summary>
    /// 返回城镇
    /// </summary>
    public void ReturnToCity()
    {
        // Map 101 is requested through CGameWorld.GetSceneManager(); the online path goes through
        // the server call and the offline path through a local ChangeToMap.
        int mapId = 101;
        if (CGameWorld.IsGameOnline())
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(mapId);
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMap(mapId);
        }

    }

    public Transform GetSceneRoot() { return m_sceneRoot; }
    public Transform GetRoleRoot() { return m_roleRoot; }
    public Transform GetAudioRoot() { return m_audioRoot; }
    public Transform GetEffectRoot() { return m_effectRoot; }
    public Transform GetEntityRoot() { return m_entityRoot; }
    public Transform GetEventRoot() { return m_eventRoot; }
    public Transform GetHudRoot() { return m_hudRoot; }
    public Transform GetShadowRoot() { return m_shadowRoot; }
    public Transform GetDamageRoot() { return m_damageRoot; }
    public Transform GetDebugRoot() { return m_debugRoot; }
    public Transform GetEditorRoot() { return m_editorRoot; }
    public Transform GetDynamicObstaclesRoot() { return m_dynamicObstaclesRoot; }
    public Transform GetHideRoot() { return m_hideRoot; }

    /// <summary>
    /// Only role and eventTrigger have their own roots; none and any other entity type go under the
    /// entity root.
    /// </summary>
    public Transform GetRoot(eEntityType eEntity)
    {
        switch (eEntity)
        {
            case eEntityType.none:
                return m_entityRoot;
            case eEntityType.role:
                return m_roleRoot;
            case eEntityType.eventTrigger:
                return m_eventRoot;
            default:
                return m_entityRoot;
        }
    }

    /// <summary>
    /// If the map was cleared or replaced with nothing while the scene loaded, the callback is
    /// logged and dropped instead of forwarded.
    /// </summary>
    public void OnNormalLevelWasLoadedCB(GameObject sceneGo)
    {
        if (sceneGo == null || GetCurrentMap() == null)
        {
            IcLog.LogError("OnLevelWasLoadedCB, sceneGo == null || GetCurrentMap() == null");
            return;
        }
        GetCurrentMap().OnLevelWasLoadedCB(sceneGo);
    }

    public void OnLoginShowLoadedCB(GameObject sceneGo)
    {
        if (sceneGo == null || m_loginShowLoadedCB == null)
        {
            IcLog.LogError("OnLoginShowLoadedCB, sceneGo == null || loginShowLoadedCB == null");
            return;
        }
        // A multicast event calls every subscriber in the order they subscribed.
        m_loginShowLoadedCB(sceneGo);
    }

    public void OnWorldMapLoadedCB(GameObject sceneGo)
    {
        if (sceneGo == null || m_worldMapLoadedCB == null)
        {
            IcLog.LogError("OnWorldMapLoadedCB, sceneGo == null || worldMapLoadedCB == null");
            return;
        }
        m_worldMapLoadedCB(sceneGo);
    }

    /// <summary>
    /// 加载地图列表
    /// </summary>
    /// <returns></returns>
    private bool InitMapList()
    {
        // 读取地图列表
        string path = "otherdata/map/mapList";
        // The file is expected to hold a keyword marker, a row count and then that many rows of
        // fields in the fixed order below. Any read failure returns false and leaves the rows
        // already added in m_oAllMap.
        IcCSVFile fileCSV = CGameWorld.GetResources().GetCSVFile(path, false);
        if (fileCSV == null)
            return false;

        if (!fileCSV.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int giSum = 0;
        // The count is read with NEXTLINE, while every field of a row is read with NEXTWORD and
        // NextLine is called after each row.
        if (!fileCSV.TextGetInt(out giSum, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int di = 0;
        int gi = 0;

        for (di = 0; di < giSum; di++)
        {
            IcMapSetting mapSetting = new IcMapSetting();

            int giTemp = 0;
            string getString = null;

            // 地图ID
            if( !fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD) )
            {
                return false;
            }
            mapSetting.id = giTemp;

            // 地图名
            if (!fileCSV.TextGetString(out getString, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.name = getString;

            // 场景属性
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.stateAttr = giTemp;

            // 场景路径
            string path_s = null;
            if (!fileCSV.TextGetString(out path_s, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The first character is dropped only from a non-empty path, because Remove(0, 1)
            // throws on an empty string; for example, "/scene/town/" becomes "scene/town/".
            if (!string.IsNullOrEmpty(path_s))
            {
                path_s = path_s.Remove(0, 1);
            }

            // 场景文件名
            if (!fileCSV.TextGetString(out getString, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.fileName = getString;
            // For example, folder "scene/" and file "town" give path "scene/town" and streamedPath
            // "scene/town_streamed"; a null folder concatenates as empty.
            mapSetting.path = path_s + mapSetting.fileName;
            mapSetting.streamedPath = path_s + mapSetting.fileName + "_streamed";

            // 场景服务端路径
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // 地图文本
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // 场景音乐名
            if (!fileCSV.TextGetString(out getString, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.sceneMusic = getString;

            // 天气
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.weather = giTemp;

            // 小地图资源
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.m_iSmallMap = giTemp;

            // 大地图资源
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.m_iBlockMap = giTemp;

            // 进入前置关卡id
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.m_iPreTaskSectId = giTemp;

            // The repeat check comes after the pre-task column and before the remaining columns,
            // and a repeated id aborts the whole load with a warning.
            IcMapSetting oldSetting = GetMapSetting(mapSetting.id);
            if (oldSetting != null)
            {
                IcLog.LogWarning(string.Format("map duplicate, id = {0}", mapSetting.id));
                return false;
            }

            // 是否复活点
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.m_iSurrect = giTemp;

            // 死亡是否可以使用传送道具
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.m_iflyandUseItem = giTemp;

            // 是否禁止被动飞行传送目标点
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The stored flag is the inverse of the column: 0 gives true and any other value gives
            // false.
            mapSetting.m_bCanOpen = (giTemp == 0);

            // 地图是否在野外分线地图里面
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.m_iPanelCeng = giTemp;

            // 地图是否支持热更新
            if (!fileCSV.TextGetInt(out giTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapSetting.m_iLvlUpdate = giTemp;

            // Add cannot throw on a repeated key here, because repeats were rejected above.
            m_oAllMap.Add(mapSetting.id, mapSetting);

            fileCSV.NextLine();
        }

        return di == giSum ? true : false;
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public IcMapSetting GetMapSetting(int mapId)
    {
        IcMapSetting map = null;
        m_oAllMap.TryGetValue(mapId, out map);
        return map;
    }

    public IcMapSetting GetMapSettingByDungeonId(int mapDungeonId)
    {
        return null;
    }

    public Dictionary<int, IcMapSetting> GetAllMap()
    {
        // The live dictionary is returned, so changes a caller makes alter this manager's map
        // table.
        return m_oAllMap;
    }
    private bool InitTuanZhanInfo()
    {
        return true;
    }


    /// <summary>
    /// 查找团战信息
    /// </summary>
    /// <param name="iId">团战ID</param>
    /// <returns></returns>
    public stTuanZhanInfo FindTuanZhanInfo(int iId)
    {
        stTuanZhanInfo pInfo = null;
        m_oTuanZhanInfo.TryGetValue(iId, out pInfo);
        return pInfo;
    }



    public void GetMapPointFile()
    {
        // string.Format with no arguments returns the path text unchanged, but it would throw if
        // the path contained braces.
        string path = string.Format(PathPointFile);
        string jsonFile = CGameWorld.GetResources().GetJsonFile(path);
        if (jsonFile == null)
        {
            IcLog.LogWarning(string.Format("{0} not found.", path));
            return;
        }
        // The file is read and parsed again on every call, so m_npc always reflects the latest
        // successful parse.
        m_npc = LitJson.JsonMapper.ToObject<NPCVector>(jsonFile);
    }

    /// <summary>
    /// Returns Vector3.zero when no point matches; if ids repeat, the last match wins. GetMapPoints
    /// can return null, which also gives Vector3.zero; TryGetMapPoint can be used to tell a
    /// miss apart.
    /// </summary>
    public Vector3 GetPointVector(int mapId, int mapPointId)
    {
        List<PointDate> points = GetMapPoints(mapId);
        Vector3 pointV3 = Vector3.zero;
        if (points == null)
        {
            return pointV3;
        }
        foreach (var point in points)
        {
            if (point.pointId == mapPointId)
            {
                pointV3 = point.pointV3;
            }
        }
        return pointV3;
    }

    /// <summary>
    /// Unlike GetPointVector, this stops at the first matching id, and it reports a miss through
    /// its bool result instead of a zero vector.
    /// </summary>
    public bool TryGetMapPoint(int mapId, int mapPointId, out Vector3 point)
    {
        List<PointDate> points = GetMapPoints(mapId);
        if (points == null)
        {
            point = Vector3.zero;
            return false;
        }
        foreach (var pd in points)
        {
            if (pd.pointId == mapPointId)
            {
                point = pd.pointV3;
                return true;
            }
        }

        point = Vector3.zero;
        return false;
    }

    public List<PointDate> GetMapPoints(int mapId)
    {
        // GetMapPoints reloads the point file on every call, so each point query pays for a JSON
        // parse.
        GetMapPointFile();

        if (m_npc == null)
        {
            return null;
        }
        // The list starts empty, so when no entry has this map id the caller gets an empty list,
        // not null. When several entries have the key, the last one's list replaces the earlier
        // ones.
        List<PointDate> pointList = new List<PointDate>();
        foreach (PDate pDate in m_npc.vector)
        {
            // Map ids are stored as string keys, so the id is converted with ToString for the
            // lookup.
            if (pDate.point.ContainsKey(mapId.ToString()))
            {
                pDate.point.TryGetValue(mapId.ToString(), out pointList);
            }
        }
        if (pointList != null)
        { return pointList; }
        return null;
    }

    /// <summary>
    /// 屏幕坐标 -> 地面位置
    /// </summary>
    /// <param name="screenPos">屏幕位置</param>
    /// <returns></returns>
    public Vector3 ScreenToGroundPosition(Vector3 screenPos)
    {
        // Returns Vector3.zero when there is no main camera. Otherwise a camera ray hits the
        // ground layer, or it falls back to the y = 0 plane. Unity's Plane.Raycast reports a
        // negative or zero distance when the ray does not reach the plane forward, so an upward
        // ray gives a point behind or at the ray origin.
        Vector3 worldPos = Vector3.zero;
        if (m_mainCamera != null)
        {
            Ray ray = m_mainCamera.ScreenPointToRay(screenPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, CUtil.GroundLayer))
            {
                worldPos = hit.point;
            }
            else
            {
                float viewDist = 0f;
                m_defaultGroundPlane.Raycast(ray, out viewDist);
                worldPos = ray.GetPoint(viewDist);
            }
        }
        return worldPos;
    }

    /// <summary>
    /// 世界坐标 -> 地表位置
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public Vector3 WorldToGroundPosition(Vector3 worldPos)
    {
        Vector3 groundPos = Vector3.zero;

        // 先取得世界坐标的地图高度
        float height = GetHeight(worldPos, eMapHeightType.heightMap);
        // 再修改世界坐标的高度，以便从更高处射线
        worldPos.y = height + 50.0f;
        // 射线向下，确定高度
        Ray ray = new Ray(worldPos, -Vector3.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, CUtil.GroundLayer))
        {
            groundPos = hit.point;
        }
        else
        {
            float viewDist = 0f;
            m_defaultGroundPlane.Raycast(ray, out viewDist);
            groundPos = ray.GetPoint(viewDist);
        }

        return groundPos;
    }

    public bool ScreenMoveToRoleDir(Vector3 start, Vector3 end, out Vector3 normalizedDir)
    {
        // The method always returns true. The forward default is always overwritten, and two
        // screen points that land on the same ground point give a zero vector, because Unity
        // normalizes tiny vectors to zero.
        normalizedDir = Vector3.forward;

        Vector3 startPoint = ScreenToGroundPosition(start);
        Vector3 endPoint = ScreenToGroundPosition(end);

        Vector3 deltaPos = endPoint - startPoint;
        deltaPos.y = 0.0f;
        normalizedDir = deltaPos.normalized;

        return true;
    }

    /// <summary>
    /// 取得实际坐标
    /// </summary>
    /// <param name="serverX"></param>
    /// <param name="serverZ"></param>
    /// <returns></returns>
    public Vector3 GetPosition(int serverX, int serverZ)
    {
        return GetPosition(serverX, serverZ, eMapHeightType.none);
    }

    /// <summary>
    /// 取得实际坐标
    /// </summary>
    /// <param name="serverX"></param>
    /// <param name="serverZ"></param>
    /// <returns></returns>
    public Vector3 GetPosition(int serverX, int serverZ, eMapHeightType eType)
    {
        // Each server unit is 0.5 world units; for example, server (40, 10) gives world (20, y,
        // 5), and y stays 0 when eType is none or no map is loaded.
        Vector3 gridPosition = Vector3.zero;
        gridPosition.x = serverX * 0.5f;
        gridPosition.z = serverZ * 0.5f;

        if(eMapHeightType.none != eType && m_currentMap != null)
        {
            gridPosition.y = m_currentMap.GetHeight(gridPosition, eType);
        }
        return gridPosition;
    }

    public float GetHeight(Vector3 pos, eMapHeightType eType)
    {
        // Returns 0 when no height type is asked for or no map is loaded, which matches
        // GetPosition's default y.
        if (eMapHeightType.none != eType && m_currentMap != null)
        {
            return m_currentMap.GetHeight(pos, eType);
        }
        else
            return 0f;

    }

    /// <summary>
    /// 取得服务器坐标
    /// </summary>
    /// <param name="position"></param>
    /// <param name="serverX"></param>
    /// <param name="serverZ"></param>
    public void GetServerPosition(Vector2 position, out int serverX, out int serverZ)
    {
        // The 2D overload takes position.y as the server Z. The int cast truncates toward zero;
        // for example, x = 3.7 gives 7, and x = -0.3 gives 0.
        serverX = (int)(position.x / 0.5f);
        serverZ = (int)(position.y / 0.5f);
    }

    /// <summary>
    /// 取得服务器坐标
    /// </summary>
    /// <param name="position"></param>
    /// <param name="serverX"></param>
    /// <param name="serverZ"></param>
    public void GetServerPosition(Vector3 position, out int serverX, out int serverZ)
    {
        // This is the inverse of GetPosition except for truncation; for example, world x = 20
        // gives server 40, which maps back to 20.
        serverX = (int)(position.x / 0.5f);
        serverZ = (int)(position.z / 0.5f);
    }

    /// <summary>
    /// 游戏全局慢动作
    /// </summary>
    public void SlowMotion(float seconds, float timeScale)
    {
        // The coroutine belongs to this component, so deactivating or destroying its GameObject
        // stops it before Time.timeScale is restored.
        StartCoroutine(SlowMotionCorout(seconds, timeScale));
    }

    private IEnumerator SlowMotionCorout(float seconds, float timeScale)
    {
        // A zero scale is replaced with 0.001, because the loop below divides by Time.timeScale
        // and a scaled wait would never end at 0.
        if (timeScale == 0)
        {
            timeScale = 1e-3f;
        }
        Time.timeScale = timeScale;
        isSlowMotion = true;

        float halfTime = 0.5f * seconds;
        // WaitForSeconds counts scaled time, so waiting halfTime * timeScale takes halfTime real
        // seconds; for example, seconds = 2 and timeScale = 0.2 wait 0.2 scaled seconds, which is
        // 1 real second.
        yield return new WaitForSeconds(halfTime * timeScale);

        float acTime = 0f;
        // Dividing deltaTime by the scale gives roughly unscaled frame time, so the scale rises
        // linearly back to 1 over halfTime real seconds; halfway through, a 0.2 start is at 0.6.
        while(acTime < halfTime)
        {
            yield return null;
            acTime += Time.deltaTime / Time.timeScale;
            Time.timeScale = Mathf.Lerp(timeScale, 1f, acTime / halfTime);
        }

        // Time.timeScale is global, so when calls overlap the first to finish resets the scale to
        // 1 for all of them.
        Time.timeScale = 1f;
        isSlowMotion = false;
    }

    public void CameraFocus(IcRole role, float timeScale, float followDist, float moveTime, float delayTime, float returnTime)
    {
        StartCoroutine(CameraFocusCor(role, timeScale, followDist, moveTime, delayTime, returnTime));
    }

    /// <summary>
    /// Slows time, stops camera following, and moves the camera in front of the role over moveTime
    /// real seconds. It then holds for delayTime and returns toward the fight role over returnTime
    /// while the scale rises to 1. timeScale must be above 0, because elapsed time divides by
    /// Time.timeScale.
    /// </summary>
    private IEnumerator CameraFocusCor(IcRole role, float timeScale, float followDist, float moveTime, float delayTime, float returnTime)
    {
        if (role == null)
        {
            yield break;
        }
        IcCameraManager camManager = CGameWorld.GetCameraManager();
        Transform camTrans = camManager.mainCamTrans;
        if (camTrans == null)
        {
            yield break;
        }

        Time.timeScale = timeScale;
        isSlowMotion = true;

        Vector3 oldPt = camTrans.position;
        // Aims at the role's mid-height and backs off along the camera forward; for example, a
        // role at (10, 0, 5) with height 2, forward (0, 0, 1) and followDist 4 gives (10, 1, 1).
        Vector3 targetPt = role.GetPosition() + role.GetHeight() * 0.5f * Vector3.up - camTrans.forward * followDist;

        camManager.SetCameraFollow(false);

        float acTime = 0f;
        while(acTime < moveTime)
        {
            yield return null;
            acTime += Time.deltaTime / Time.timeScale;
            camTrans.position = Vector3.Lerp(oldPt, targetPt, acTime / moveTime);
        }
        // Snaps to the exact target, because the last frame's ratio can stop short of or go past
        // 1.
        camTrans.position = targetPt;

        // The scale has not changed yet, so this scaled wait equals delayTime real seconds.
        yield return new WaitForSeconds(delayTime * Time.timeScale);

        acTime = 0f;

        IcRole fightRole = CGameWorld.FightRole();
        oldPt = camTrans.position;
        while (acTime < returnTime)
        {
            yield return null;
            acTime += Time.deltaTime / Time.timeScale;
            // The fight role and the camera manager's followDistance are read again each frame, so
            // the camera tracks a moving role and ends at the normal follow framing.
            fightRole = CGameWorld.FightRole();
            targetPt = fightRole.GetPosition() + fightRole.GetHeight() * 0.5f * Vector3.up - camTrans.forward * camManager.followDistance;
            float ratio = acTime / returnTime;
            Time.timeScale = Mathf.Lerp(timeScale, 1f, ratio);
            camTrans.position = Vector3.Lerp(oldPt, targetPt, ratio);
        }
        CGameWorld.GetCameraManager().SetCameraFollow(true);
        Time.timeScale = 1f;
        isSlowMotion = false;
    }

    public CMapNodeSearchManage GetMapPath()
    {
        return m_mapPathFind;
    }

    public bool LoadWorldMapConfig()
    {
        string maplevelPath = "otherdata/map/maplevel";
        // The file layout matches the map list: a keyword marker, a count, then fixed-order rows.
        // The list is cleared only after the header is read, so a missing file keeps the old
        // levels, while a bad row leaves a partial list.
        IcCSVFile fileCSV = CGameWorld.GetResources().GetCSVFile(maplevelPath, false);

        if (fileCSV == null)
        { return false; }

        if (!fileCSV.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int giSum = 0;
        if (!fileCSV.TextGetInt(out giSum, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        m_mapLevels.Clear();

        string gcsString = null;
        for (int i = 0; i < giSum; i++)
        {
            int gitemp = 0;
            stMapLevel mapLevel = new stMapLevel();

            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iId = gitemp;
            if (!fileCSV.TextGetString(out gcsString, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_strName = gcsString;
            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iUIX = gitemp;
            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iUIY = gitemp;
            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iPosX = gitemp;
            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iPosY = gitemp;
            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iPhyle = gitemp;
            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iIconPosX = gitemp;
            if (!fileCSV.TextGetInt(out gitemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            mapLevel.m_iIconPosY = gitemp;
            m_mapLevels.Add(mapLevel);

            fileCSV.NextLine();
        }

        return true;
    }

    public int CountMapLevels()
    {
        // Loads the file on demand when the list is empty; if loading fails, the count stays 0 and
        // each later call tries the load again.
        if (m_mapLevels.Count < 1)
        {
            LoadWorldMapConfig();
        }

        return m_mapLevels.Count;
    }

    public stMapLevel FindMapLevel(int imapLvl)
    {
        // Negative ids are rejected before any load; other ids are found by a linear scan that
        // returns the first match or null.
        if (imapLvl < 0)
        {
            return null;
        }
        for (int i = 0; i < CountMapLevels(); i++)
        {
            if (m_mapLevels[i].m_iId == imapLvl)
            {
                return m_mapLevels[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 飞行到地图
    /// </summary>
    /// <param name="stMap"></param>
    /// <returns></returns>
    public bool SendToMapServer(stMapLevel stMap, bool bCheck = false)
    {
        if (stMap == null)
        {
            return false;
        }
        // The level row supplies the map id, target position and phyle restriction, which are
        // passed on unchanged.
        return SendToMapServer(stMap.m_iId, stMap.m_iPosX, stMap.m_iPosY, stMap.m_iPhyle, bCheck);
    }
    /// <summary>
    /// 飞行到地图
    /// </summary>
    /// <param name="iMapId"></param>
    /// <param name="iPosX"></param>
    /// <param name="iPosY"></param>
    /// <param name="iPhyle"></param>
    /// <returns></returns>
    public bool SendToMapServer(int iMapId, int iPosX, int iPosY, int iPhyle, bool bCheck = false)
    {
        //主角性别
        int iSex = CGameWorld.MainRole().GetAttr(24);

        // Values outside 1 to 2 are treated as 1. A phyle of 0 allows any role, and any other
        // value must match; for example, phyle 2 with a value of 1 is rejected.
        if (iSex < 1 || iSex > 2)
        {
            iSex = 1;
        }
        //地图限制性别
        if (iPhyle != 0 && iPhyle != iSex)
        {
            IcMessageQueue.PushMessage(Language.Get("MapCanNotDelivery"));
            return false;
        }


        //飞行次数
        int iFlyCount = CGameWorld.MainRole().GetSaveAttr(11);
        // With no count left, the quick-buy panel opens for item 20053 with quantity 1 when its
        // manager exists, and the request is refused.
        if (iFlyCount < 1)
        {
            if (null != IcCommonUIManager.Instance)
            {
                IcCommonUIManager.Instance.BuyQuick(20053, 1);
            }
            IcMessageQueue.PushMessage(Language.Get("DeliveryTimeNotEnough"));
            return false;
        }

        int iCurrMapId = CGameWorld.GetMapId();
        // A fixed current-map id of 1001 refuses any flight with its own message.
        if (iCurrMapId == 1001)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_CantFlyInPrison"));
            return false;
        }

        //和当前地图相同
        if (iMapId == iCurrMapId &&
            CUtil.CheckRoundIn(CGameWorld.MainRole().m_serverPositionX, CGameWorld.MainRole().m_serverPositionZ,
                                iPosX, iPosY, EV_HOME_PT_DIY_ROUND))
        {
            IcMessageQueue.PushMessage(Language.Get("MapCanNotDeliveryShortDistance"));
            return false;
        }

        // 地图是否先前置任务
        IcMapSetting setting = GetMapSetting(iMapId);
        if (null == setting)
        {
            IcLog.LogWarning(string.Format("MapSetting id={0} not found.", iMapId));
            return false;
        }
        int iNeedTaskId = setting.m_iPreTaskSectId;
        // A pre-task id of 0 or less means no requirement. When the task is missing from history,
        // the message shows the task's name, or its id when the task is not found.
        if (iNeedTaskId > 0 && !CGameWorld.GetTaskManager().IsTaskHistory(iNeedTaskId))
        {
            string strTaskName = iNeedTaskId.ToString();
            IcTask task = CGameWorld.GetTaskManager().FindTask(iNeedTaskId);
            if (task != null)
            {
                strTaskName = task.m_name;
            }
            IcMessageQueue.PushMessage(string.Format(Language.Get("MapIntoCondition"), strTaskName));
            return false;
        }
        //检测是否地图资源热更新
        if (MyTxtResources.CheckDownLvlUpdate(setting, false))
        {
            return false;
        }

        // With bCheck set, the method returns after every check passes and sends nothing.
        if (bCheck)
        {
            return true;
        }

        CNet net = CGameWorld.GetApp().MapNet;

        if (null != net)
        {
            // The packet holds a short command, bytes 19 and 0, then the map id, x and y as
            // shorts. After sending, movement stops, the AI control state and auto task are saved
            // on the fight manager, and auto-fight is turned off.
            CG_CmdPacket a_pkt = net.BeginWrite();
            a_pkt.WriteShort(CmdDefine.c2r_even);
            a_pkt.WriteByte(19);
            a_pkt.WriteByte(0);
            a_pkt.WriteShort((short)iMapId);
            a_pkt.WriteShort((short)iPosX);
            a_pkt.WriteShort((short)iPosY);
            net.Send(a_pkt);
            CGameWorld.FightRole().StopMoveForce();
            CGameWorld.GetFightManager().m_bFlyFight = CGameWorld.MainRole().IsControlledByAI();
            CGameWorld.GetFightManager().m_pFlyAutoTask = CGameWorld.MainRole().GetAutoTask();
            CGameWorld.MainRole().SetAutoFight(false);
            return true;
        }

        return false;
    }
}
