/*
 * Runs the world map panel: an icon per map level, a marker on the player's current map, the fly
 * count and a child list of levels grouped by layer. Start loads the background and, if needed,
 * the world map config. It then builds the icons, wires the close buttons, turns off point drawing
 * on the regular map panel and shows the count and marker. A click opens a layer's child list or,
 * after a transfer check, asks for confirmation, and SureEvent then sends the player and closes
 * both map windows.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcWorldMapPanelManage : MonoBehaviour
{
    [SerializeField]
    private UILabel m_wanshendianName;  //宛神殿世界地图NPC名字
    [SerializeField]
    private UILabel m_remainTime;       //上次飞行时间   
    /// <summary>
    /// Copied in Awake and refreshed by RefreshWanShenDian; its guild name fills m_wanshendianName.
    /// </summary>
    private stGuildXinYangCityInfo m_xinYangCityInfo;

    private IcGuildDataManage m_guildData;
    public static IcWorldMapPanelManage Instance = null;

    void Awake()
    {
        Instance = this;
        m_xinYangCityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo; //获取宛神殿数据
    }

    /// <summary>
    /// Write-only; the setter skips the write when no label is assigned.
    /// </summary>
    private string RemainTime
    {
        set
        {
            if (this.m_remainTime != null)
            {
                m_remainTime.text = value;
            }
        }
    }

    void Start()
    {
        SetBg();

        int iCnt = CGameWorld.GetSceneManager().CountMapLevels();
        // InitColliders reads the scene manager's level list, so the config has to be loaded
        // before it runs.
        if (iCnt == 0)
        {
            CGameWorld.GetSceneManager().LoadWorldMapConfig();
        }

        InitColliders();
        InitButtons();
        if (IcCommonUIManager.Instance.MapPanelManage != null)
        {
            // Point drawing on the regular map panel is switched off while this panel exists and
            // switched back on in OnDestroy.
            IcCommonUIManager.Instance.MapPanelManage.bDrawPoint = false;
        }
        //显示剩余飞行时间
        RefreshTime();
        SetFlag();
    }

    public void RefreshTime()
    {
        // Public so the count can be redrawn after it changes; the value is the player's saved fly
        // count attribute.
        int iTime = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_FlyCount);
        RemainTime = string.Format(Language.Get("TextLastFlyTime") + ":     {0}", iTime);
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance.MapPanelManage != null)
        {
            IcCommonUIManager.Instance.MapPanelManage.bDrawPoint = true;
        }

        if (null != m_bg && null != m_bg.mainTexture)
        {
            // Textures are unloaded only when GetTmpPic returned false, and the reference is
            // cleared either way. m_bloadTex reflects only the last layer texture loaded by
            // ShowChidCeng.
            if (m_bloadingBgUpdate == false)
            {
                Resources.UnloadAsset(m_bg.mainTexture);
            }
            
            m_bg.mainTexture = null;
        }
        if (null != m_TopTex)
        {
            if (m_bloadTex == false)
            {
                Resources.UnloadAsset(m_TopTex.mainTexture);
            }
            m_TopTex.mainTexture = null;            
        }
    }

    [SerializeField]
    private GameObject m_levels;
    /// <summary>
    /// Same list object as the scene manager's m_mapLevels; icon indices and m_boxColliders slots
    /// match its positions.
    /// </summary>
    private List<stMapLevel> m_mapLevels;
    private BoxCollider[] m_boxColliders;

    private IcMapSetting ptempSetting;
    //================================================================================================
    //
    // 初始化碰撞体
    //
    //================================================================================================
    private void InitColliders()
    {
        if (m_levels == null)
        {
            return;
        }

        m_mapLevels = CGameWorld.GetSceneManager().m_mapLevels;
        if (m_mapLevels == null || m_mapLevels.Count == 0)
        {
            return;
        }

        //初始化碰撞体
        int iCnt = m_mapLevels.Count;
        // One slot per level, so the length matches the level count, which SetFlag checks. A slot
        // stays null when the level has no setting or its icon could not be created.
        m_boxColliders = new BoxCollider[iCnt];

        for (int i = 0; i < iCnt; i++)
        {
            //查看配置是否存在，存在的话，加载collider
            ptempSetting = m_mapLevels[i].GetIcMapByMapLevel(m_mapLevels[i].m_iId);
            if (ptempSetting == null)
            {
                continue;
            }
            //BUG #30943【宛神殿】【内网】世界地图多层宛神殿图标点击无反应不能前往 
            if (ptempSetting.m_iPanelCeng != 0)
            {
                int mainRoleBuers = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP);
                if (m_mapLevels[i].m_iPhyle == 0 || m_mapLevels[i].m_iPhyle == mainRoleBuers)
                {
                    if (m_ChidMapDic.ContainsKey(ptempSetting.m_iPanelCeng))
                    {
                        m_ChidMapDic[ptempSetting.m_iPanelCeng].Add(m_mapLevels[i]);
                    }
                    else
                    {
                        List<stMapLevel> list = new List<stMapLevel>();
                        list.Add(m_mapLevels[i]);
                        m_ChidMapDic[ptempSetting.m_iPanelCeng] = list;
                    }
                }
            }
            GameObject goTemp = CUtil.AddChild(m_levels);
            if (goTemp != null)
            {
                goTemp.name = m_mapLevels[i].m_strName;
                goTemp.transform.localPosition = new Vector3(m_mapLevels[i].m_iUIX, m_mapLevels[i].m_iUIY, 1.0f);

                //添加BoxCollider
                BoxCollider boxCol = goTemp.AddComponent<BoxCollider>();
                if (boxCol != null)
                {
                    boxCol.size = new Vector3(120, 80, 1);
                    // The level's index i is bound to the listener, so TriggerColEvent gets its
                    // position in m_mapLevels; the collider is 120 by 80 at the icon position.
                    UIEventListener.Get(goTemp, i).onClickIndex += TriggerColEvent;
                    m_boxColliders[i] = boxCol;
                }
                //添加widget
                UIWidget widget = goTemp.AddComponent<UIWidget>();
                if (widget != null)
                {
                    widget.depth = 6;
                }
            }
        }
    }

    private void TriggerColEvent(GameObject go, int iIndex)
    {
		// The index comes from the listener, so it is bounds-checked against the current list
		// before use.
		if (m_mapLevels == null || m_mapLevels.Count == 0)
        {
            return;
        }
		
        int iCnt = m_mapLevels.Count;
        if (iIndex < 0 || iIndex >= iCnt)
        {
            return;
        }
        stMapLevel mapLevel = m_mapLevels[iIndex];

        IcMapSetting setting = m_mapLevels[iIndex].GetIcMapByMapLevel(m_mapLevels[iIndex].m_iId);
        if (setting == null)
        {
            return;
        }
        //BUG #30943【宛神殿】【内网】世界地图多层宛神殿图标点击无反应不能前往 
        if (setting.m_iPanelCeng != 0)
        {
            ShowChidCeng(setting.m_iPanelCeng);
        }
        else
        {
            if (!CanDoChangeMap(mapLevel)) return;
            string str = string.Format(Language.Get("Tips_SureToEnter"), mapLevel.m_strName);
            IcMessageBox.ShowMessage(str, Language.Get("OK"), Language.Get("Cancel"), SureEvent, null, mapLevel);
        }
    }
    /// <summary>
    /// 判断是否可以进行地图切换
    /// </summary>
    /// <returns></returns>
    private bool CanDoChangeMap(stMapLevel mapLevel)
    {
        // Moving is refused with a message when the current map's m_iflyandUseItem is nonzero;
        // with no current map the check is skipped.
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            bool bFlag = map.m_setting.m_iflyandUseItem == 0 ? true : false;
            if (!bFlag)
            {
                IcMessageQueue.PushMessage(Language.Get("SocialityNoTransfer"));
                return false;
            }
        }

        if (mapLevel == null)
            return false;
        // Called with true here and with false in SureEvent; this result decides whether the
        // confirmation box opens at all.
        return CGameWorld.GetSceneManager().SendToMapServer(mapLevel, true);
    }

    private void SureEvent(object[] objs)
    {
        // Anything but exactly one argument is ignored.
        if (objs.Length != 1) return;

        stMapLevel mapLevel = objs[0] as stMapLevel;


        // The fly check is repeated because the answer to the box arrives after the first check.
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            bool bFlag = map.m_setting.m_iflyandUseItem == 0 ? true : false;
            if (!bFlag)
            {
                IcMessageQueue.PushMessage(Language.Get("SocialityNoTransfer"));
                return;
            }
        }

        if (CGameWorld.GetSceneManager().SendToMapServer(mapLevel, false))
        {
            // Both map windows close only when the send succeeds.
            IcCommonUIManager.Instance.DeleteWindow("worldmappanel", false);
            IcCommonUIManager.Instance.DeleteWindow("mappanel", true);
        }
    }

    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private UITexture m_bg;
    private bool m_bloadingBgUpdate = false;
    [SerializeField]
    private UISprite m_mapFlag;
    //================================================================================================
    //
    // 初始化按钮
    //
    //================================================================================================
    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            // onClick is assigned, not added, so each call replaces any earlier handler.
            UIEventListener.Get(m_closeButton, -1).onClick = TriggerCloseButton;
        }
        UIEventListener.Get(m_ChildCloseBtn, -1).onClick = ChildCloseClick;
    }

    private void TriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("worldmappanel", false);
        if (IcCommonUIManager.Instance.MapPanelManage != null)
        {
            // Only this panel closes; the regular map panel gets ShowTexia(true).
            IcCommonUIManager.Instance.MapPanelManage.ShowTexia(true);
        }
    }

    private void SetBg()
    {
        string fileName = "uipic/loading/map";

        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(fileName, m_bg);
    }
    //================================================================================================
    //
    // 设置当前主角地址
    //
    //================================================================================================
    private void SetFlag()
    {
        if (m_mapFlag == null)
        {
            return;
        }

        // m_boxColliders is null whenever InitColliders returned early, so this test also keeps a
        // null m_mapLevels from being read. A length mismatch means the list changed after the
        // icons were built.
        if (m_boxColliders == null || m_boxColliders.Length != m_mapLevels.Count)
        {
            return;
        }

        // When the current map is not in the list, the marker keeps whatever state the prefab gave
        // it.
        int iIndex = FindCurMapIndex();
        if (iIndex < 0 || iIndex >= m_mapLevels.Count)
        {
            return;
        }

        stMapLevel mapLevel = m_mapLevels[iIndex];
        if (mapLevel == null)
        {
            m_mapFlag.gameObject.SetActive(false);
            return;
        }
        m_mapFlag.gameObject.SetActive(true);
        m_mapFlag.cachedTransform.localPosition = new Vector3(mapLevel.m_iIconPosX, mapLevel.m_iIconPosY, 0);
        // The sprite name is the player's type id as text, so the atlas needs a sprite per id.
        // After MakePixelPerfect, the marker tweens to 0.3 scale over 0.3 seconds.
        m_mapFlag.spriteName = CGameWorld.MainRole().GetTypeId().ToString();
        m_mapFlag.MakePixelPerfect();
        TweenScale.Begin(m_mapFlag.gameObject, 0.3f, new Vector3(0.3f, 0.3f, 1.0f));
        //添加获取炫阳城信息
        m_guildData = CGameWorld.GetGuildDataManage();
        // Asks the guild data manager for the city info; RefreshWanShenDian reads XinYangCityInfo
        // again to put the guild name on the label.
        m_guildData.LookXinYangCityInfo();
    }

    /// <summary>
    /// 刷新宛神店
    /// </summary>
    public void RefreshWanShenDian()
    {
        m_xinYangCityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
        m_wanshendianName.text = m_xinYangCityInfo.m_iXinYangGuildName;
    }
    //================================================================================================
    //
    // 根据主角当前所在地图在容器中找到对应的索引
    //
    //================================================================================================
    private int FindCurMapIndex()
    {
        CBaseMap curMap = CGameWorld.GetSceneManager().GetCurrentMap();
        if (curMap == null)
        {
            return -1;
        }

        int iCnt = m_mapLevels.Count;
        // Linear search by map id; the first match wins, and -1 means the current map is not on
        // the world map.
        for (int i = 0; i < iCnt; i++)
        {
            if (curMap.m_iId == m_mapLevels[i].m_iId)
            {
                return i;
            }
        }

        return -1;
    }

    private void ChildCloseClick(GameObject go)
    {
        if(null == go)
        {
            return;
        }
        // Resets the spring panel target to zero and enables it, hides the child panel, marks no
        // open layer and removes the rows, so the next ShowChidCeng starts from an empty grid.
        m_SprPanel.target = Vector3.zero;
        m_SprPanel.enabled = true;
        m_childPanelObj.SetActive(false);
        m_iCengPanel = 0; //把当前层数的标示置为0，标示关闭当前层
        CUtil.DeleteAllChildren(m_grid.gameObject);
    }
    private bool m_bloadTex;
    public int m_iCengPanel;
    /// <summary>
    /// 显示宛神殿正在副本
    /// </summary>
    ///<param name="iPanelCeng">副本层数</param>
    private void ShowChidCeng(int iPanelCeng)
    {
        m_childPanelObj.SetActive(true);
        string fileName = string.Format("uipic/Others/{0}", iPanelCeng);
        // The layer number is also the texture file name under uipic/Others, e.g. layer 3 loads
        // uipic/Others/3.
        m_bloadTex = MyTxtResources.GetTmpPic(fileName, m_TopTex);
        
        // Set before the rows are built because TriggerChildEvent looks up the list by this layer;
        // with no list for the layer, the panel opens empty.
        m_iCengPanel = iPanelCeng;
        List<stMapLevel> list;
        m_ChidMapDic.TryGetValue(iPanelCeng, out list);
        if (list == null) return;

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = CUtil.AddChild(m_grid.gameObject, m_ChildModel, false);
            if (go != null)
            {
                go.SetActive(true);
                // Each row carries its position in the layer's list, in the order InitColliders
                // added the levels.
                UIEventListener.Get(go, i).onClickIndex += TriggerChildEvent;
                UILabel label = go.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = list[i].m_strName;
                }
            }
        }
        m_grid.enabled = true;
    }

    private void TriggerChildEvent(GameObject go, int index)
    {
        if (null == go)
        {
            return;
        }
        // Relies on the child panel being open: m_iCengPanel must be a key of m_ChidMapDic, and
        // index a position in its list.
        stMapLevel pmapLevel = m_ChidMapDic[m_iCengPanel][index];
        if (!CanDoChangeMap(pmapLevel)) return;
        string str = string.Format(Language.Get("Tips_SureToEnter"), pmapLevel.m_strName);
        IcMessageBox.ShowMessage(str, Language.Get("OK"), Language.Get("Cancel"), SureEvent, null, pmapLevel);
    }

    /// <summary>
    /// Filled in InitColliders and not cleared in this class; keys are layer numbers, and values
    /// keep m_mapLevels order.
    /// </summary>
    private Dictionary<int, List<stMapLevel>> m_ChidMapDic = new Dictionary<int, List<stMapLevel>>();//副本map，key是副本层数
    [SerializeField]
    private GameObject m_childPanelObj;
    [SerializeField]
    private GameObject m_ChildCloseBtn;
    [SerializeField]
    private SpringPanel m_SprPanel;
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private UITexture m_TopTex;
    [SerializeField]
    private GameObject m_ChildModel;
}
