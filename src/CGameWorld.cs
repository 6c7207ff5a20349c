#define ProfileGame

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using System.Net.Sockets;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class CGameWorld : MonoBehaviour {
    private CGameWorld() { }

    public bool                 m_gameEditorMode = true;

    private const long g_cStartId = 0x100000000;

    public IcSceneManager       m_sceneManager;
    public IcUIManager          m_uiManager;
    public IcDebugGizmos        m_debugGizmos;
    public bool                 m_showScreenLog;
    public bool                 m_updateRoleAI = true;
    public IcMotionBinder       motionBinder;
    public bool                 m_showServerList = false;   // 是否显示服务器表
    public bool                 m_showCheastPanel = false;  // 是否显示密室面板

    public static string        m_Minisite;                 // 活动的名字
    public static string        m_strForum;
    public static string        m_gonggao;
    public static string        m_zuce;
    public static string        m_TuijianServerlistWeb;

    [HideInInspector] public bool m_bReconnect = false; // 自动重连标识
    [HideInInspector]
    public bool m_bKoreaReconnect = false;  // 同服美国重连标识
    [HideInInspector] public int m_cachedSelectedRoleIndex; // 被缓存的玩家选择的角色的索引
    [HideInInspector] public string m_cachedLoginIP = null;     // 被缓存的Login IP，用于断线重连
    [HideInInspector] public int m_cachedLoginPort = 0;         // 被缓存的Login Port，用于断线重连

    public static IcRole        g_ScriptRole;
    public static string        g_ScriptParams;

    public static int           g_iShangGuoFightTime;
    public static int           g_iMinShangGuoLvl;

    public static int           m_FangjuLvlMax = 20;            // 防具上限等级
    public static int           m_FujiangShengpin = 0;          // 扶匠生成品质
    public static int           m_ZengjiaKong = 0;              // 追加孔

    public static int           m_iGuildYule = 0;               // 游乐开启

    public static int           m_GrowUpWeaponOpenLvl = 0;
    public static bool          m_bRiderBaiShi = false;
    public static int           m_iDaojishiTime = 0;

    private int                 m_secondsSinceStartUp = 0;   // 用于计算服务器相对时间变化的计时器
    private int                 m_iClearNoewTick = 0;
    public int                  m_iClearTick = 9000;

    private IcWaitConnect       m_waitConnect;
    private EWaitType           m_iNowWaitType = EWaitType.EWaitTypeNone;

    private static SDKManager   g_SDKManager = null;
    private static SDKCallback  g_SDKCallback = null;
    private static IOSIAPCallback g_IOSIAPCallback = null;

    public static bool          m_bSDKReview = false;  // True if under app-store reviewing, disable sdk samples for ios.

    public static bool          m_bNewBundle = false;

    public static SDKManager GetSDKManager()
    {
        return g_SDKManager;
    }

    public eFightMode fightMode
    {
        get;
        set;
    }

    public eIosAllBundleIdStr m_NowIosBundleId;

    private string[] m_BundIdall = new string[] {
        "com.bravinex.fmz2",
        "com.bravinex.fmz2yhqj",
        "com.bravinex.fmz2ahmy"
    };

    void Awake()
    {
        IcLog.Log("gameworld-Awake-1");

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        g_ResourceManager = new IcResourceManager();

        g_coroutineManager = this.GetComponent<IcCoroutineManager>();
        if (g_coroutineManager == null)
            IcLog.LogWarning("IcCoroutineManager not found.");
        //---------------------------------------
        g_AssetManager = new IcAssetManager();
        g_AssetManager.Start();
        //-------------
        g_Resources = this.GetComponent<IcResources>();
        if (g_Resources == null)
            IcLog.LogWarning("IcResources not found.");
        g_AssetBundleManager = this.GetComponent<IcAssetBundleManager>();
        if (g_AssetBundleManager == null)
            IcLog.LogWarning("IcAssetBundleManager not found.");
        g_Preload = this.GetComponent<IcPreload>();
        if (g_Preload == null)
            IcLog.LogWarning("IcPreload not found.");
        //-------------------------------
        g_CameraManager = this.GetComponent<IcCameraManager>();
        if (g_CameraManager == null)
            IcLog.LogWarning("IcCameraManager not found.");
        g_GestureHandler = this.GetComponent<IcGestureHandler>();
        if (g_GestureHandler == null)
            IcLog.LogWarning("IcGestureHandler not found.");

        IcSurroundProcessor.Initialize();

        g_gameWorld = this;

        // gameConfig
        if (!g_gameConfig.Load())
            IcLog.LogWarning("g_gameConfig Load found.");

        InitSDKMgr();
        InitSystemSeting();

        IcLog.Log("gameworld-Awake-14");
    }

	void OnJPushInit ()
	{
	}

    private IEnumerator Start()
    {
        IcLog.Log("gbh-start");
        //---------------------------------------
        if (!Language.InitAllTips())
        { IcLog.LogError("Init InitAllTips error"); }
        //---------------------------------------
        yield return StartCoroutine(Preload_Start());
        //---------------------------------------
        g_UIManager = m_uiManager;
        if (g_UIManager == null)
        {
            IcLog.LogWarning("UIManager not found.");
        }
        if (!g_UIManager.Init())
            IcLog.LogError("UIManager init error.");

        SetResUpdateAtor();

        IcLog.Log("gbh-end");
    }

    void SetResUpdateAtor()
    {
        GetUIManager().AddWindow("preMessagePanel", 0, false);
        GetUIManager().AddWindow("resourceUpdatePanel", 0, false);
    }

    IEnumerator Preload_Start()
    {
        IcLog.Log("Persistent DataPath = " + Application.persistentDataPath);
        if (GetResources() == null || GetAssetBundleManager() == null)
            yield break;
        yield return StartCoroutine(GetResources().InitResourcePath());

        yield return StartCoroutine(InitTxtResource());
    }

    IEnumerator InitTxtResource()
    {
        if (GetResources().IsLoadAssetBundle())
        {
            // Initialize AssetBundleManifest, which loads broadcast AssetBundle
            yield return StartCoroutine(GetAssetBundleManager().Init());
            // load txt file from AssetBundle
            yield return StartCoroutine(GetResources().LoadNormalTxt());
        }
    }

    public IEnumerator ReInitResourcePath()
    {
        yield return StartCoroutine(GetResources().ConstructResourcePathMap());
        yield return StartCoroutine(InitTxtResource());
    }

    //=========================================请于下面进行SDK相关操作===========================
    public void InitSDKMgr()
    {
        GameObject gb = new GameObject("SDK");
        g_SDKManager = gb.AddComponent<SDKManager>();
        g_SDKCallback = gb.AddComponent<SDKCallback>();
        g_IOSIAPCallback = gb.AddComponent<IOSIAPCallback>();
    }


    //-------------------------------------------------------------------------
    void Update()
    {
        m_iClearNoewTick++;
        if (m_iClearNoewTick >= m_iClearTick)
        {
            Int64 tRealMemSize = GC.GetTotalMemory(true);
            m_iClearNoewTick = 0;
        }

        // game logic update
        GetApp().UpdateGameWorld(Time.deltaTime);

        // update server time
        float realtime = Time.realtimeSinceStartup;
        float elapse = realtime - m_secondsSinceStartUp;
        if (elapse >= 1.0f) // 服务器的时间每隔一秒钟进行一次变化
        {
            int deltaTime = Mathf.FloorToInt(elapse);
            m_secondsSinceStartUp += deltaTime;
            UpdateServerTimeRelative(deltaTime);
            HandleReconnect(elapse);

            if (WaitConnect != null)
                WaitConnect.UpdateTiming();
			if (IcCommonUIManager.Instance != null)
				IcCommonUIManager.Instance.TimeOneSecondGo();
        }

        if (Application.platform == RuntimePlatform.Android)
            if (Input.GetKeyDown(KeyCode.Escape))
                GetSDKManager().doExit();
    }


    //处理重连等待框
    private IcWaitConnect WaitConnect
    {
        get
        {
            if (m_waitConnect == null && GetUIManager() != null && GetUIManager().GetReconnectPanel() != null)
                m_waitConnect = GetUIManager().GetReconnectPanel().gameObject.GetComponentInChildren<IcWaitConnect>();
            return m_waitConnect;
        }
    }

    public bool IsWaitUIOpen()
    {
        return EWaitType.EWaitTypeNone != m_iNowWaitType;
    }

    public void WaitStart(EWaitType iType, IcWaitConnect.EndWait pEndWait = null)
    {
        if (IsWaitUIOpen() || iType == EWaitType.EWaitTypeNone) return;

        GetUIManager().ShowWaiting(true);//添加菊花
        if (WaitConnect != null)
        {
            WaitConnect.SetStart(iType, pEndWait);
            m_iNowWaitType = iType;
        }
    }

    public void WaitClose(EWaitType iType)
    {
        if (iType == m_iNowWaitType)
        {
            if (iType == EWaitType.EWaitTypeAgainLogin)
            {
                GetUIManager().RemoveAllWindowsExceptMain(true);
            }
            m_iNowWaitType = EWaitType.EWaitTypeNone;
            if (WaitConnect != null)
                WaitConnect.CloseUiConnect();
        }
    }
    public void WaitCloseNow()
    {
        WaitClose(m_iNowWaitType);
    }

    private void OnDestroy()
    {
        GetPreload().UnloadMainRole();
        OnGameQuit();
    }

	private long m_iStartId = 0x100000000;

    // Network, Client to Server
    public string serverlistUrl { get; set; }      // Web URL for downloading serverlist
    public string remoteUrl { get; set; }      // Remote server url, fetch serverlist from web.
    public string appVersion { get; set; }     // http post params : app version.
    public string updateUrl { get; set; }      // Url for downloading app.
    public string bundleUrl { get; set; }      // Url for downloading app.

    // Server time information
	public int serverTime { get; set; }

    public DateTime GetServerTime()
    {
        DateTime NowTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(serverTime + 25200);
        return NowTime;
    }

    private static float m_iOldClickTime = 0f;
    public static bool CanClick
    {
        get
        {
            float fTimeNow = Time.time;
            if (m_iOldClickTime > fTimeNow - 0.5f)
            {
                return false;
            }
            m_iOldClickTime = fTimeNow;
            return true;
        }
    }
    
    public static bool CanLongerClick
    {
        get
        {
            if (GetApp().m_gameEditorMode)
            {
                return true;
            }

            float fTimeNow = Time.time;
            if (m_iOldClickTime > fTimeNow - 1.0f)
            {
                return false;
            }
            m_iOldClickTime = fTimeNow;
            return true;
        }
    }

    public void NewBundle()
    {
        m_bNewBundle = true;
        IcMessageBox.ShowMessage(Language.Get("NewBundle"), Language.Get("OK"),
            null,
            DownloadApp,
            ApplicationQuit,
            bundleUrl, null
            );
    }

    public string GetBundId()
    {
        if ((int)m_NowIosBundleId > m_BundIdall.Length || (int)m_NowIosBundleId < 0)
        {
            return m_BundIdall[0];
        }
        return m_BundIdall[(int)m_NowIosBundleId];
    }

    private void DownloadApp(params object[] ps)
    {
        CUtil.OpenURL(IcUpdateAssistant.m_strDownUrl);
        Application.Quit();
    }

    public void ApplicationQuit(params object[] ps)
    {
        Application.Quit();
    }

    // Other managers
    //EGameStatusType
    private EGameStatusType m_eCurGameStatus = EGameStatusType.EGameStatusLoading;
    private EGameStatusType m_eNextGameStatus = EGameStatusType.EGameStatusAccountInput;

    // Note: All managers MUST init here, NEVER init in the new operator !!.
    public bool Init()
    {
        IcLog.Log(GetApp().GetBundId());
        
        IcLog.Log("gameworld init 1");
        //----------------------------------------
        g_pool = new IcPool();
        if (!g_pool.Init())
        {
            IcMessageBox.ShowMessage("pool init error.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 2");
        //-------------------------
        RegisterCmdFunction();
        IcLog.Log("gameworld init 3");
        g_MessageDispatcher = new IcMessageDispatcher();
        IcLog.Log("gameworld init 4");

        //-------------------------以下初始化是从PreLoad移过来的
        IcLuaEngine.InitLuaEngine();
        IcLog.Log("gameworld init 5");
        if (!CForbidName.InitAll())
        {
            IcMessageBox.ShowMessage("ForbidName init error..", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 6");

        if (!CForbidChat.InitAll())
        {
            IcMessageBox.ShowMessage("ForbidChat init error..", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 7");

        g_SkillManage = new CSkillManager();
        if (!g_SkillManage.InitAll())
        {
            IcMessageBox.ShowMessage("SkillManage init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        IcLog.Log("gameworld init 8");
        g_ItemManage = new CItemManager();
        if (!g_ItemManage.InitAll())
        {
            IcMessageBox.ShowMessage("ItemManager init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        IcLog.Log("gameworld init 9");
        g_RoleManager = new CRoleManager();
        if (!g_RoleManager.InitAll())
        {
            IcMessageBox.ShowMessage("CreatureManager init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        IcLog.Log("gameworld init 10");
        if (!g_ItemManage.InitAward())
        {
            IcMessageBox.ShowMessage("ItemManager init award error.", Language.Get("OK"), string.Empty);
            return false;
        }

        IcLog.Log("gameworld init 11");
        g_TaskManage = new IcTaskManager();
        if (!g_TaskManage.Initialize())
        {
            IcMessageBox.ShowMessage("TaskManager init error..", Language.Get("OK"), string.Empty);
            return false;
        }

        IcLog.Log("gameworld init 12");
        g_equipDataManage = new IcEquipDataManage();
        if (!g_equipDataManage.Initialize())
        {
            IcMessageBox.ShowMessage("EquipDataManage init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        IcLog.Log("gameworld init 13");
        g_HuoYueData = new IcHuoYueDataManage();
        if (!g_HuoYueData.Load())
        {
            IcMessageBox.ShowMessage("HuoYueDataManage init error.", Language.Get("OK"), string.Empty);
            return false;
        }

        IcLog.Log("gameworld init 15");

        g_guideManager = new IcGuideManager();
        g_showManager = new IcShowManager();
        IcLog.Log("gameworld init 16");


        IcLog.Log("gameworld init 17");

        g_ActiveDataManage = new IcActiiveDateManage();
        IcLog.Log("gameworld init 18");
        g_GuildDataManage = new IcGuildDataManage();
        if (!g_GuildDataManage.Load())
        {
            IcMessageBox.ShowMessage("GuildConfig init error", Language.Get("OK"), string.Empty);
            return false;
        }

        if (!IcConsignmentline.ClassifyData())
        {
            IcLog.LogError("consignmentitemtype.txt read error");
        }
        IcLog.Log("gameworld init 19");

        g_MailDataManage = new IcMailDataManage();
        g_ItemCollection = new CItemCollection();
        g_LookPlayerData = new IcLookPlayerData();
        g_yzShopDataManage = new IcYuanZhengShopDataManager();
        g_uiData = new IcUIDataManager();
        IcLog.Log("gameworld init 20");

        //----------------------------------
        if (!g_CameraManager.Init())
        {
            IcMessageBox.ShowMessage("CameraManager init error.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 21");
        //------------------------------
        // unity scene manager
        g_SceneManager = m_sceneManager;
        if (g_SceneManager == null)
        {
            IcMessageBox.ShowMessage("SceneManager not found.", Language.Get("OK"), string.Empty);
            return false;
        }
        if (!g_SceneManager.Init())
        {
            IcLog.LogError("SceneManager init error.");
            return false;
        }
        IcLog.Log("gameworld init 22");

        GameObject sceneRoot = g_SceneManager.GetSceneRoot().gameObject;

        GameObject uiRoot = GameObject.Find("UIRoot");
        uiRoot.AddComponent<IcToloadTX>();

        //自己new几个new几个根节点好存放东西
        g_poolRoot = CUtil.AddChild(gameObject);
        g_poolRoot.name = "Pools";
        IcLog.Log("gameworld init 24");
        //---------------------
        g_debugGizmos = m_debugGizmos;
        if (g_debugGizmos == null)
        {
            IcMessageBox.ShowMessage("DebugGizmos not found.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 25");
        //-------------------------
        g_GameHandler = this.GetComponent<IcGameHandler>();
        if (g_GameHandler == null)
        {
            IcMessageBox.ShowMessage("GameHandler not found.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 26");
        if (!g_GameHandler.Init())
        {
            IcMessageBox.ShowMessage("GameHandler init error..", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 27");
        //--------------------
        g_EffectManager = new IcEffectManager();
        if (!g_EffectManager.InitAll())
        {
            IcMessageBox.ShowMessage("EffectManager init error.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 28");
        //------------------------
        g_AnimatorManager = new IcAnimatorManager();
        if (!g_AnimatorManager.InitAll())
        {
            IcMessageBox.ShowMessage("AnimatorManager init error.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 29");
        //----------------------------------
        g_fightManager = new IcFightManager();
        if (!g_fightManager.InitAll())
        {
            IcMessageBox.ShowMessage("FightManager init error.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 30");
        //-------------------------------
        // init teamManager
        g_teamManager = new IcTeamManager();
        if (!g_teamManager.InitAll())
        {
            IcMessageBox.ShowMessage("TeamManager init error.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 31");

        //--------------------------------
        if (!InitMainRole())
        {
            IcMessageBox.ShowMessage("InitMainRole error.", Language.Get("OK"), string.Empty);
            return false;
        }
        IcLog.Log("gameworld init 32");

        // Read system configuration form PlayerPrefs.
        IcSystemConfig.Initialize();
        IcLog.Log("gameworld init 33");
        IcProfiler.InitializeFastProfile();
        IcLog.Log("gameworld init 34");
        g_autoSystem = new IcAutoSystem();
        IcLog.Log("gameworld init 35");

        //uiroot 初始化完了再说
        g_UIManager.InitLoading();

        IcLog.Log("gameworld init 36");
        InitEditor();
        IcLog.Log("gameworld init 37");

        //加载各地图场景的等级需求
        MyTxtResources.InitMapLvlUpdate();

        return true;
    }

    public void ClearData()
    {
        g_MailDataManage.ClearAll();
        g_HuoYueData.ClearData(true);
        g_ItemCollection.Clear();
        g_LookPlayerData.Clear();
        g_GuildDataManage.Clear();
    }

    public bool InitMainRole(long iId = 0)
    {
        if (iId == 0)
        {
            iId = CreateId();
        }

        g_Player = new IcPlayer();

        g_Player.m_iId = iId;

        g_Player.InitContainer(true);
        g_FightRole = g_Player;
        g_ScriptRole = g_Player;

        //初始化伤害统计
        g_Player.InitHitCounter();

        return true;
    }

    //-如果按下退出游戏.调用这个函数
    private void OnGameQuit()
    {
        GetApp().MapNet.Close();
        GetApp().LoginNet.Close();
    }

    /****************************************************
     编辑器--场景中使用的命令
     *****************************************************/
    //服务器处理的命令
    private static string[] serverCmd = new string[]{
        "additem",
        "changescene"
    };

    public bool OnConsoleCmd(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        return true;
    }

    public bool OnSeverCmd(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        foreach (string severCmd in serverCmd)
        {
            if (string.Compare(text, 0, severCmd, 0, severCmd.Length, false) == 0)
            {
                return true;//处理内容
            }
        }
        return false;
    }

    /******************************************************
     处理发送出去的聊天内容.并不做add中的分发
     *******************************************************/
    public void HandleSendChatMsg(String text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        int type = ParseText(text);
        switch (type)
        {
            //-1 表示GM命令.不需要申服务器的处理
            //有申请服务器的聊天
            case -1:
                {
                    //Nothing
                }
                break;
            //0表示服务器处理
            case 0:
                {
                    CNet pNet = GetApp().MapNet;
                    if (null != pNet)
                    {
                        CG_CmdPacket packet = pNet.BeginWrite();
                        if (null != packet)
                        {
                            packet.WriteByte(5);
                            packet.WriteByte(0);
                            packet.WriteString(MainRole().GetName());
                            packet.WriteString(text);
                            if (!pNet.Send(packet))
                            {

                            }
                        }
                    }
                }
                break;
            case 1:
                {
                    //給服務器參數.通知服務器處理
                }
                break;
            default:
                break;
        }
    }

    public int ParseText(string text)
    {
        //空内容不作處理
        if (string.IsNullOrEmpty(text)) return -1;//表示非命令輸入
        //執行的是客戶端的控制台函數
        if (OnConsoleCmd(text))
        {
            return -1;
        }
        //執行的函數需要申請服務器.判斷是否是服務器處理函數
        if (text[0] != '/') return -1;

        text = text.Substring(1, text.Length - 1);
        if (OnSeverCmd(text))
        {
            return 0;
        }
        return -1;
    }

    public void UpdateGameWorld(float fTime)
    {
        IcProfiler.StartProfile("UpdateGameWorld");
        IcProfiler.StartProfile("ResourceManagerUpdate");
        GetResourceManager().Update();
        IcProfiler.EndProfile("ResourceManagerUpdate");
        if (init)
        {
            GetFightManager().Update();

            IcProfiler.StartProfile("RoleManagerUpdate");
            GetRoleManager().Update();
            IcProfiler.EndProfile("RoleManagerUpdate");

            GetShowManager().Update();
            if (g_Player != null)
                g_Player.UpdateHitCounter();

            IcAstarPath.Instance().ProcessPathCalculation(fTime);
            GetEffectManager().Update();
            GetCameraManager().Update();
            GetUIManager().OnUpdate();
            GetSceneManager().OnUpdate();
            Processs();
            GetGameHandler().UpdateGameHander();

            if (GetMap() != null)
            {
                IcProfiler.StartProfile("MapUpdate");
                GetMap().Update();
                IcProfiler.EndProfile("MapUpdate");
            }
            g_autoSystem.Update();
        }
        IcProfiler.EndProfile("UpdateGameWorld");
    }

    public void UpdateServerTimeRelative(int iDeltaTime)
    {
        serverTime += iDeltaTime;
    }

    public void Processs()
    {
        try
        {
            m_loginNet.Process();
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
        }
        try
        {
            m_mapNet.Process();
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
        }
    }

    public bool ConnectLoginServer(string strHostIP, int iPort)
    {
        if (!CanClick)
            return false;

        m_loginNet.OnClose(false);
        if (m_loginNet.Connect(strHostIP, iPort))
        {
            m_cachedLoginIP = strHostIP;
            m_cachedLoginPort = iPort;
            if (m_iNowWaitType == EWaitType.EWaitTypeAgainLogin)
            {
                GetApp().WaitClose(m_iNowWaitType);
            }
            return true;
        }
        return false;
    }

    public bool ConnectSceneServer(string strHostIP, int iPort)
    {
        m_mapNet.OnClose(false);
        if (m_mapNet.Connect(strHostIP, iPort))
        {
            CBaseMap pMap = GetMap();
            if (pMap != null)
            {
                pMap.ClearMapForReconnect();
            }
            return true;
        }
        return false;
    }

    public void RegisterCmdFunction()
    {
        m_mapNet.RegisterCmdFunction();
        m_loginNet.RegisterCmdFunction();
    }

    //有了这个类就可以把静态的东西都暴露出来了
    private static CGameWorld g_gameWorld = null; // 其他所有东西都在这里拿

    // 玩家
    private static IcPlayer g_Player = null;

    private static IcRole g_FightRole = null;

    private static IcResourceManager g_ResourceManager = null;
    private static IcAssetManager g_AssetManager = null;

    private static CItemManager g_ItemManage = null;
    private static CRoleManager g_RoleManager = null;
    private static CSkillManager g_SkillManage = null;
    private static IcTaskManager g_TaskManage = null;
    private static IcEquipDataManage g_equipDataManage = null;
    private static IcActiiveDateManage g_ActiveDataManage = null;
    private static IcSocialityData g_SocialityData = new IcSocialityData();
    
    private static IcFuMoPKDataManager g_FuMoPKDataManager = new IcFuMoPKDataManager();

    private static IcHuoYueDataManage g_HuoYueData = null;
    private static IcMailDataManage g_MailDataManage = null;
    private static CItemCollection g_ItemCollection = null;
    private static IcAutoSystem g_autoSystem = null;
    private static IcLookPlayerData g_LookPlayerData = null;
    private static IcGuildDataManage g_GuildDataManage = null;
    private static IcYuanZhengShopDataManager g_yzShopDataManage = null;

    private static GameObject g_poolRoot = null;

    private static IcPool g_pool = null;

    // player, fight caemra and ui
    private static IcGestureHandler g_GestureHandler = null;
    public static IcGestureHandler GetGestureHandler()
    { return g_GestureHandler; }

    private static IcCameraManager g_CameraManager = null;
    public static IcCameraManager GetCameraManager()
    { return g_CameraManager; }

    private static IcSceneManager g_SceneManager = null;
    public static IcSceneManager GetSceneManager()
    { return g_SceneManager; }
    
    private static IcUIManager g_UIManager = null;
    public static IcUIManager GetUIManager()
    { return g_UIManager; }

    private static IcEffectManager g_EffectManager = null;

    private static IcResources g_Resources = null;

    private static IcAssetBundleManager g_AssetBundleManager = null;

    private static IcPreload g_Preload = null;
    
    private static IcGameHandler g_GameHandler = null;

    private static IcAnimatorManager g_AnimatorManager = null;

    private static IcMessageDispatcher g_MessageDispatcher = null;

    private static IcDebugGizmos g_debugGizmos = null;

    private static IcFightManager g_fightManager = null;

    private static IcTeamManager g_teamManager = null;

    private static IcCoroutineManager g_coroutineManager = null;

    private static IcUIDataManager g_uiData = new IcUIDataManager();

    private static IcGuideManager g_guideManager = null;

    private static IcShowManager g_showManager = null;

    private static IcGameConfig g_gameConfig = new IcGameConfig();

    private static IcItemUiMoveManage g_ItemUiMoveManage = new IcItemUiMoveManage();

    public void LookPaiHang(int iIndex)  //请求查看排行榜
    {
        if (iIndex < 0 || iIndex >= 8)
            return;
        CNet pLoginNet = GetApp().LoginNet;
        if (null != pLoginNet)
        {
            CG_CmdPacket packet = pLoginNet.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(CmdDefine.c2l_even);    // look rank
                packet.WriteByte(CmdDefine.CSL_EVENT_PAIHANG);      // rank dialog
                packet.WriteByte((sbyte)iIndex);
                pLoginNet.Send(packet);
                GetApp().WaitStart(EWaitType.EWaitTypePaiHang);
            }
        }
    }

    private static IcRenderManager g_renderManager = null;
    private static IcRenderManager g_uiRenderManager = null;

    public static void SetRenderManager(IcRenderManager rm)
    {
        g_renderManager = rm;
    }

   public static void SetUIRenderManager(IcRenderManager rm)
    {
        g_uiRenderManager = rm;
    }

    public void RecePaiHang(CG_CmdPacket pPacket) //处理排行榜
    {
        GetApp().WaitClose(EWaitType.EWaitTypePaiHang);

        sbyte iRankType = pPacket.ReadSByte();
        sbyte iNum = pPacket.ReadSByte();
        List<CRankData> pList = new List<CRankData>();
        CRankData pData = null;
        for (int i = 0; i < iNum; ++i)
        {
            pData = new CRankData();
            pData.ReadInfo(pPacket);
            pList.Add(pData);
        }
        int iHistoryRank = pPacket.ReadInt();
        if (IcCommonUIManager.Instance.RankingPanelManage)
        {
            IcCommonUIManager.Instance.RankingPanelManage.UpdateRank(iRankType, iHistoryRank, pList);
        }
    }

    // id
    private bool m_bInit = false;
    public bool init
    {
        get { return m_bInit; }
        set { m_bInit = value; }
    }

    private CMapNet m_mapNet = new CMapNet();
    private CLoginNet m_loginNet = new CLoginNet();

    private string m_strUserName = "demo_user";
    private string m_ShowName = string.Empty;
    private string m_strUserPwd = "PASSWORD_PLACEHOLDER";
    private sbyte m_loginType = 1;

    public string UserName
    {
        get { return m_strUserName; }
        set { m_strUserName = value; }
    }

    public string ShowName
    {
        get { return m_ShowName; }
        set { m_ShowName = value; }
    }

    public string UserPwd
    {
        get { return m_strUserPwd; }
        set { m_strUserPwd = value; }
    }

    public sbyte LoginType
    {
        get { return m_loginType; }
        set { m_loginType = value; }
    }

    public string serverName { get; set; }
    public int ServerId { get; set; }
    public string ServerIp { get; set; }
    public int ServerPort { get; set; }


    public long CreateId()
    {
        return m_iStartId++;
    }

    public long GetStartId()
    {
        return g_cStartId;
    }

    public CMapNet MapNet { get { return m_mapNet; } }
    public CLoginNet LoginNet { get { return m_loginNet; } }
    public int GMPower { get; set; }

    public EGameStatusType CurrentGameStatus
    {
        get { return m_eCurGameStatus; }
        set { m_eCurGameStatus = value; }
    }

    public EGameStatusType NextGameStatus
    {
        get { return m_eNextGameStatus; }
        set { m_eNextGameStatus = value; }
    }

    public void SetGameStatus(EGameStatusType eGameStatus)
    {
        m_eCurGameStatus = eGameStatus;
        m_eNextGameStatus = eGameStatus;
    }

    private static bool m_gameOnline = false;
    public static bool IsGameOnline()
    {
        return m_gameOnline;
    }

    public static void SetGameOnline(bool bOnline)
    {
        m_gameOnline = bOnline;
    }

    public void ResetGameWorld()
    {
        // Reset data
        GetTaskManager().NowSelectNpc = null;
        g_ScriptRole = null;
    }

    public void LeaveGame() // online
    {
        ResetGameWorld();

        CG_CmdPacket packet = GetApp().MapNet.BeginWrite();
        packet.WriteShort(CmdDefine.c2r_leave_game);    // ClientReqGameOp
        packet.WriteByte(CmdDefine.LEAVEGAME_ALL);        // quit game
        GetApp().MapNet.Send(packet);
        GetApp().LoginNet.OnClose(false); //关闭登录服务器
    }

    private void LoginAgain() // online
    {
        ResetGameWorld();

        CG_CmdPacket packet = GetApp().MapNet.BeginWrite();
        packet.WriteShort(CmdDefine.c2r_leave_game);    // ClientReqGameOp
        packet.WriteByte(CmdDefine.LEAVEGAME_PWD);        // login game
        GetApp().MapNet.Send(packet);
        GetApp().LoginNet.OnClose(false); //关闭登录服务器

        GetApp().SetGameStatus(EGameStatusType.EGameStatusAccountInput);
    }

    private void LoginSelectAgain() // online
    {
        ResetGameWorld();

        CG_CmdPacket packet = GetApp().MapNet.BeginWrite();
        packet.WriteShort(CmdDefine.c2r_leave_game);    // ClientReqGameOp
        packet.WriteByte(CmdDefine.LEAVEGAME_SELECT);        // login select controller
        GetApp().MapNet.Send(packet);
    }

    public bool LoginAllOk { get; set; } // Login, Map都连接后，服务器是否可以开始新一轮交互的标志。
    public bool CreateRoleOk { get; set; } // Login, Map都连接后，角色是否生成的标志。
    public bool InitDataEndOk { get; set; }
    private float m_fHandleReconnectInterval = 0.0f;

    void HandleReconnect(float fElapse)
    {
        if (!LoginAllOk)
        {
            return;
        }
        if (!m_gameOnline)
        {
            return;
        }

        if (m_fHandleReconnectInterval < 3.0f)
        {
            m_fHandleReconnectInterval += fElapse;
        }
        else
        {
            m_fHandleReconnectInterval = 0.0f;
            if (GetGameHandler() != null)
            {
                GetGameHandler().ConnectLoginAgain();
            }
        }
    }

    public bool IsGameEditor()
    {
        return false;
    }

    public bool IsDrama()
    {
        return IcCmdParser.instance.running || IcCmdParser.instance.pause;
    }

    [HideInInspector]
    public bool enableProcessTouch = true;
    public bool ShouldProcessTouch()
    {
        return !IsDrama() && enableProcessTouch;
    }

    public void ClickOnDrama()
    {
        if (IcCmdParser.instance.pause)
        {
            IcDemoPanel currentDemoPanel = IcCommonUIManager.Instance != null ? IcCommonUIManager.Instance.DemoPanel : null;
            if(currentDemoPanel != null && !currentDemoPanel.typeFinish)
            {
                return;
            }
            IcStatement statement = IcCmdParser.instance.currentStatement;
            if (statement == null || statement.next == null || statement.next.semantic != default(IcStatement.Semantic))
            {
                IcDemoUIManage.Instance.Close();
            }
            IcCmdParser.instance.pause = false;
            if(!IsDrama())
            {
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
            }
        }
    }

    public bool IsUpdateRoleAI()
    {
        if (IsGameOnline() && GetMap() != null && !GetMap().IsClientDungeonMap())
        {
            return true;
        }

        return m_updateRoleAI;
    }

    void LateUpdate()
    {
        if (!init)
            return;
        GetEffectManager().LateUpdate();

        IcHudRoot.GetInstance().OnLateUpdate();

        GetCameraManager().OnLateUpdate();
    }
    private void InitEditor()
    { }

	////////////////////////////////////////
	public static CGameWorld GetApp()
	{
		return g_gameWorld;
	}

	public static IcPlayer MainRole()
	{
		return g_Player;
	}

	public static IcRole FightRole()
	{
		return g_FightRole;
	}

    public static bool TrySetFightRole(IcRole role)
    {
        if (role == null || role == g_FightRole)
            return false;

        if (!role.IsAlive())
            return false;

        return true;
    }

    public IcEffectFixPosition AddbuttonEffect(IcEffectFixPosition pBtnEffect, GameObject Parent, float Sacle = 1.0f)
    {
        if (pBtnEffect == null)
        {
            pBtnEffect = GetEffectManager().AddEffectPosition(5015, Parent.transform.position, 0.0f, Quaternion.identity);
            if (pBtnEffect != null)
            {
                pBtnEffect.SetPosition(Vector3.zero);
                pBtnEffect.CreateEffect();
                pBtnEffect.SetParant(Parent.transform);
                pBtnEffect.SetScale(Sacle);
                pBtnEffect.PlayEffect();
            }
        }
        else
        {
            pBtnEffect.Delete();
            pBtnEffect.PlayEffect();
        }
        return pBtnEffect;
    }


    public static int GetStrengthMaxlvl()
    {
        return 20;
    }

    public static void SetFightRole(IcRole role, bool bDisableOld = true)
    {
        if (role != null && role != g_FightRole)
        {
            if (g_FightRole != null)
            {
                Vector3 position = g_FightRole.GetPosition();
                Quaternion rotation = g_FightRole.GetRotation();
                if (bDisableOld)
                {
                    g_FightRole.DestroyRole();
                }

                role.m_initPosition = position;
                role.m_initRotation = rotation;
            }

            g_FightRole = role;
            g_FightRole.CreateRole();
            g_ScriptRole = g_FightRole;
        }
    }

    public static CBaseMap GetMap()
    {
        return GetSceneManager().GetCurrentMap();
    }

    public static int GetMapId()
    {
        int iMapId = 0;
        CBaseMap pMap = GetSceneManager().GetCurrentMap();
        if (pMap != null)
        {
            iMapId = pMap.m_iId;
        }
        return iMapId;
    }

    public static IcTriggerSystem GetTriggerSystem()
    {
        if (GetMap() != null)
        {
            return GetMap().GetTriggerSystem();
        }
        return null;
    }

    public static IcResourceManager GetResourceManager()
    {
        return g_ResourceManager;
    }

    public static IcAssetManager GetAssetManager()
    {
        return g_AssetManager;
    }

    public static CItemManager GetItemManager()
    {
        return g_ItemManage;
    }
    public static CRoleManager GetRoleManager()
    {
        return g_RoleManager;
    }
    public static CSkillManager GetSkillManager()
    {
        return g_SkillManage;
    }
    public static IcTaskManager GetTaskManager()
    {
        return g_TaskManage;
    }
    public static IcEquipDataManage GetEquipDataManager()
    {
        return g_equipDataManage;
    }
    public static IcActiiveDateManage GetActiveDataManage()
    {
        return g_ActiveDataManage;
    }
    public static IcSocialityData GetSocialityData()
    {
        return g_SocialityData;
    }
    public static IcFuMoPKDataManager GetFuMoPKDataManager()
    {
        return g_FuMoPKDataManager;
    }
    public static IcHuoYueDataManage GetHuoYueData()
    {
        return g_HuoYueData;
    }

    public static IcMailDataManage GetMailDataManage()
    {
        return g_MailDataManage;
    }

    public static CItemCollection GetItemCollection()
    {
        return g_ItemCollection;
    }
    public static IcAutoSystem GetAutoSystem()
    {
        return g_autoSystem;
    }
    public static IcLookPlayerData GetLookPlayerData()
    {
        return g_LookPlayerData;
    }
    public static IcGuildDataManage GetGuildDataManage()
    {
        return g_GuildDataManage;
    }
    public static IcYuanZhengShopDataManager GetYZShopDataManage()
    {
        return g_yzShopDataManage;
    }

    public static GameObject GetPoolRoot()
    {
        return g_poolRoot;
    }

	public static IcEffectManager GetEffectManager()
	{
		return g_EffectManager;
	}

	public static IcResources GetResources()
	{
		return g_Resources;
	}

	public static IcAssetBundleManager GetAssetBundleManager()
	{
		return g_AssetBundleManager;
	}

	public static IcPreload GetPreload()
	{
		return g_Preload;
	}

	public static IcGameHandler GetGameHandler()
	{
		return g_GameHandler;
	}

	public static IcAnimatorManager GetAnimatorManager()
	{
		return g_AnimatorManager;
	}

	public static IcMessageDispatcher GetMessageDispatcher()
	{
		return g_MessageDispatcher;
	}

    public static IcDebugGizmos GetDebugGizmos()
    {
        return g_debugGizmos;
    }

    public static IcFightManager GetFightManager()
    {
        return g_fightManager;
    }
    public static IcTeamManager GetTeamManager()
    {
        return g_teamManager;
    }
    public static IcCoroutineManager GetCoroutineManager()
    {
        return g_coroutineManager;
    }
    public static IcUIDataManager GetUIDataManager()
    {
        return g_uiData;
    }
    public static IcGuideManager GetGuideManager()
    {
        return g_guideManager;
    }
    public static IcShowManager GetShowManager()
    {
        return g_showManager;
    }
    public static IcGameConfig GetGameConfig()
    {
        return g_gameConfig;
    }
    public static IcItemUiMoveManage GetItemUiMoveManage()
    {
        return g_ItemUiMoveManage;
    }
    public static IcRenderManager GetRenderManager()
    {
        return g_renderManager;
    }
    public static IcRenderManager GetUIRenderManager()
    {
        return g_uiRenderManager;
    }
    public static IcPool GetPool()
    {
        return g_pool;
    }

    private static void InitSystemSeting()
    {
        if (!PlayerPrefs.HasKey("SystemSetingData"))
        {
            PlayerPrefs.SetInt("SystemSetingData", 1);
        }

    }

    public static bool IsSystemSeting(eSystemSeting iType)
    {
        int iSet = (PlayerPrefs.GetInt("SystemSetingData"));
        int iMask = (int)iType;
        return (iSet & (iMask)) != 0;
    }

    public static void SetSystemSeting(eSystemSeting iType, bool bSetTrue)
    {
        int iSetOld = PlayerPrefs.GetInt("SystemSetingData");
        int iSetNew = iSetOld;

        int iMask = (int)iType;
        if (!bSetTrue)
        {
            int iMask2 = ~iMask;
            iSetNew = iSetNew & iMask2;
        }
        else
        {
            iSetNew = iSetNew | iMask;
        }

        if (iSetOld != iSetNew)
        {
            PlayerPrefs.SetInt("SystemSetingData", iSetNew);
        }
    }

    private UdpClient g_UdpServer;
    private AsyncCallback sendCallback;
    public static string IP = "203.0.113.10";
    private void SendMsgAsync(string commandstr)
    {
        if (null == sendCallback)
        {
            return;
        }

        Byte[] sendBytes = Encoding.UTF8.GetBytes(commandstr);
        g_UdpServer.BeginSend(sendBytes, sendBytes.Length, sendCallback, null);
    }

    private void SendCallback(IAsyncResult iar)
    {
        int bytes = g_UdpServer.EndSend(iar);
    }


    //上报进入登录界面的信息
    public void GatherUserDataLoginUi()
    {
        if (null == g_UdpServer)
        {
            try
            {
                g_UdpServer = new UdpClient(IP, 8001);
                sendCallback = new AsyncCallback(SendCallback);
            }
            catch (System.Exception e)
            {
                e.GetType();
                return;
            }
        }
        CConfig curConfig = g_gameConfig.GetCurConfig();
        if (curConfig == null)
            return;

        string UserName = PlayerPrefs.GetString("username");
        if (string.IsNullOrEmpty(UserName))
            UserName = IcLoginPanelManager.GetDeviceID();
        //area
        string area = curConfig.m_strUrlArea;
        string DeviceID = IcLoginPanelManager.GetDeviceID();
        string copyRight = g_gameConfig.GetCopyRight();
        string GameInfo = "fgame={0}&areaid=0&username={1}&name=0&level=0&icon=0&remark=&dotype=1&uid={2}&mac={3}&ver={4}&playerId={5}&deviceModel={6}";
        GameInfo = string.Format(GameInfo, area, UserName, DeviceID, DeviceID, copyRight, 0, SystemInfo.deviceModel);
        SendMsgAsync(GameInfo);
    }
    //获得Npc仙友说的一段话
    static public string GetNpcSay(int iTypeId, short iSayIndex)
    {
        //根据一个值.找到这个NPC的这个值的index的内容
        string strPath = string.Format("otherdata/attrres/npcsay/{0}", iTypeId);
        string strContent = string.Empty;
        IcCSVFile pDataFile = GetResources().GetCSVFile(strPath, false);
        if (pDataFile == null)
            return strContent;
        if (!pDataFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))//跳过第一行
            return strContent;
        int iNum = 0;
        if (!pDataFile.TextGetInt(out iNum, IcCSVFile.NEXTLINE))
            return strContent;
        int iReallyIndex = 0;
        for (int i = 0; i < iNum; ++i)
        {
            if (!pDataFile.TextGetInt(out iReallyIndex, IcCSVFile.NEXTWORD))
                return strContent;
            if (iReallyIndex == iSayIndex)
            {
                pDataFile.TextGetString(out strContent, IcCSVFile.NEXTWORD);
                return strContent;
            }
            pDataFile.NextLine();
        }

        return strContent;
    }

    //上报进入游戏的信息
    public void GatherUserDataEnterGame()
    {
        if (null == g_UdpServer)
        {
            return;
        }

        CConfig curConfig = g_gameConfig.GetCurConfig();
        if (curConfig == null)
            return;

        string name = UserName;
        int id = ServerId;
        string roleName = MainRole().GetName();
        int iLvl = MainRole().GetLevel();
        int iTypeId = MainRole().GetTypeId();
        //area
        string area = curConfig.m_strUrlArea;
        string DeviceID = IcLoginPanelManager.GetDeviceID();
        string copyRight = g_gameConfig.GetCopyRight();

        string GameInfo = "fgame={0}&areaid={1}&username={2}&name={3}&level={4}&icon={5}&remark=&dotype=0&uid={6}&mac={7}&ver={8}&playerId={9}&deviceModel={10}";
        GameInfo = string.Format(GameInfo, area, id, name, roleName, iLvl, iTypeId, DeviceID, DeviceID, copyRight, MainRole().m_iDataId, SystemInfo.deviceModel);
        SendMsgAsync(GameInfo);
    }

    public void RegisterUser(string strUsername, string strPassword)
    {
        GetApp().UserPwd = strPassword;

        // double md5
        strPassword = CUtil.Md5(strPassword);
        strPassword = CUtil.Md5(strPassword);
        strPassword = strPassword.ToUpper();

        GetApp().ShowName = strUsername;

        CNet pLoginNet = GetApp().LoginNet;
        if (null != pLoginNet)
        {
            CG_CmdPacket packet = pLoginNet.BeginWrite();

            packet.WriteShort(1001);// the register logon type

            packet.WriteString(strUsername);
            packet.WriteString(strPassword);
            packet.WriteByte(10);   // os=10 if editor mode, os=11 if ios

            pLoginNet.Send(packet);
        }
    }

#region 我去玩跳动的妖魔
    public void MyGoToNpc(int iNpcId)
    {
        if (MainRole().IsControlledByAI())
        {
            MainRole().SetAutoFight(false);
            MainRole().SetNpcOkId(iNpcId);
        }
        else
        {
            FightRole().StartNavigation(iNpcId);
        }
    }
#endregion

    public void LoginGame(string name, string password, string ip, int port, int id)
    {

        string tempname = name;
        GetApp().UserName = tempname;
        GetApp().ServerIp = ip;
        GetApp().ServerPort = port;
        GetApp().ServerId = id;
        GetApp().serverName = null;
        GetApp().LoginType = m_loginType;

        if (GetApp().ConnectLoginServer(GetApp().ServerIp, port))
        {
        }
    }
}
