/*
 * Drives the map panel. It shows the current map picture, an NPC list, minimap icons for NPCs and
 * monsters, the player marker, teammates and the remaining route line, and turns clicks on the map
 * into movement. Start connects the buttons and computes the world-to-panel scale in InitMapInfo.
 * It then simulates a click on the current-map button, which loads the list prefab and builds the
 * NPC items and icons, and finally registers itself with IcCommonUIManager and places monster
 * markers. The scale fields m_scaleWdith and m_scaleHeight convert world x/z into panel
 * coordinates for every marker, and PathFinding uses them in reverse. Update moves the player
 * marker every frame, refreshes teammates every half second and redraws the route when the
 * regulator allows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcMapPanelManager : MonoBehaviour
{
    [SerializeField]
    UISprite m_roleFlag;

    [SerializeField]
    private GameObject m_texiao;
    IcEffectFixPosition peffect = null;
    /// <summary>
    /// Holds the result of MyTxtResources.GetTmpPic; when true, OnDestroy does not call
    /// Resources.UnloadAsset on the map texture.
    /// </summary>
    bool m_bloadingBgUpdate = false;

    private Texture2D m_mapPic = null;
    [SerializeField]
    UITexture m_mapTexture = null;    // 当前地图图片

	GameObject m_posInfoPrefab = null;      // 取出地图NPC相关预制
	[SerializeField]
	string m_assetPath;     // 地图上NPC地址
	[SerializeField]
	GameObject m_listParent;    // UIGrid
	/// <summary>
	/// Filled through GetPosInfoList's out parameter and later clamped to 0 or 1 to choose which
	/// entry of each NPC's coordinate arrays is used.
	/// </summary>
	int m_iPhyle;               // 地图上的阵营

    [SerializeField]
    GameObject m_miniIcons = null;

	public UISprite m_sprite = null;
	/// <summary>
	/// Created in Start with 0.1f; Update redraws the route line only when it reports ready.
	/// </summary>
	IcRegulator m_regulator;
	/// <summary>
	/// Accumulates frame time so that UpdateTeamShow does its work only once more than 0.5 seconds
	/// have passed.
	/// </summary>
	float m_iUpdateTeamTime = 0.0f;
	/// <summary>
	/// Fetched from the team manager on each refresh until a team exists, then kept.
	/// </summary>
	IcTeam m_pTeam = null;

    /// <summary>
    /// Values of NPCPOSINFO.m_iPos. The list panel gets items for AllShow and ShowRight entries,
    /// and the minimap gets icons for AllShow and ShowLeft entries, so AllNot entries appear in
    /// neither.
    /// </summary>
    private enum ENpcPos
    {
        ENP_AllShow = 0,    // all show
        ENP_AllNot,         // all hide
        ENP_ShowLeft,       // left show
        ENP_ShowRight       // right show
    }

    // Temp
    [SerializeField]
    GameObject m_pointParent = null;
    [SerializeField]
    GameObject m_point = null;
    /// <summary>
    /// When false, Update turns off the line renderer at the regulator rate instead of drawing the
    /// route.
    /// </summary>
    public bool bDrawPoint = true;
    private IcRoleMove m_roleMove;
    /// <summary>
    /// Created on first use in DrawLines as a component on m_pointParent and reused afterwards.
    /// </summary>
    private LineRenderer m_lineRenderer;

    /// <summary>
    /// Spacing, in world units before scaling, between the route points that GenerateDetailPath
    /// inserts.
    /// </summary>
    private const float PATH_SEGMENT_LENGTH = 5f;

    /// <summary>
    /// 坐标基准
    /// </summary>
    [SerializeField]
    private Vector3 m_referenceVector = new Vector3(-386.0f, -283.0f, 0.0f);

    [SerializeField]
    Transform m_canZhao = null;
    [SerializeField]
    Transform m_miniPlayer = null;
    BoxCollider m_mapCollider = null;


    [SerializeField]
    UILabel m_remainTime = null;
    [SerializeField]
    UILabel m_mapName = null;

    LayerMask m_mask;
    Bounds m_bound;
    Vector3 m_mapSize;
    /// <summary>
    /// Panel units per world unit, for x (width) and for z (height). Both stay zero until
    /// UpdateMapInfo runs, and GoToSelPosition does nothing while either is zero.
    /// </summary>
    private float m_scaleWdith;
    private float m_scaleHeight;

    /// <summary>
    /// Built once by GetRoleList, which returns early whenever the list already holds entries.
    /// </summary>
    private List<NPCPOSINFO> m_roleList = new List<NPCPOSINFO>();           // 该地图下的NPC以及position信息
	/// <summary>
	/// Indexed 0..2 in step with the first three avatar slots of the team.
	/// </summary>
	[SerializeField]
	UISprite[] m_oTeamIcon = new UISprite[MAX_UP_BUTTON_NUM + 1] ;           // 自己队伍中其他队友的图标
    #region Button
    private const int MAX_BUTTON_NUM = 4;
    private const int MAX_UP_BUTTON_NUM = 2;
    /// <summary>
    /// A button's index in m_allButtons is also its Button_Type, because InitButtons registers each
    /// button with its index and TriggerButtonEvent casts that index back.
    /// </summary>
    private enum Button_Type
    {
        EBT_Cur_Map = 0,
        EBT_World_Map,
        EBT_Close,
        EBT_MapCollider,
        EBT_MaxNum
    };

    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    UISprite[] m_allButtonSprites = new UISprite[MAX_UP_BUTTON_NUM];

    /// <summary>
    /// Each listener is registered with the button's array index so it comes back as iIndex.
    /// OnDestroy removes the same handlers, which keeps the two loops symmetric.
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }
    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        if (iIndex < MAX_UP_BUTTON_NUM)         // 设置上方按钮属性
        {
            for (int i = 0; i < MAX_UP_BUTTON_NUM; i++)
            {
                if (m_allButtonSprites[i] != null)
                {
                }
            }
        }

        // Index 3 (the map collider) starts click-to-move; index 0 builds the current-map list.
        Button_Type eType = (Button_Type)iIndex;

        switch (eType)
        {
            case Button_Type.EBT_Cur_Map:
                {
                    // current map
                    TriggerCurMapEvent();
                }
                break;
            case Button_Type.EBT_World_Map:
                {
                    // world map
                    IcCommonUIManager.Instance.OpenWindow("worldmappanel", false, true);
                    // The effect object is hidden while the world map window is opened.
                    this.ShowTexia(false);
                }
                break;
            case Button_Type.EBT_Close:
                IcCommonUIManager.Instance.DeleteWindow("mappanel", true);
                break;
            case Button_Type.EBT_MapCollider:
                GoToSelPosition();
                break;
            default:
                break;
        }
    }
    #endregion

    void Awake()
    {
        // Runs before Start, so the role flag and the effect are set before any button handling.
        this.SetMainRoleFlag();
    }
    private string RoleFlag
    {
        set
        {
            if (m_roleFlag != null)
            {
                m_roleFlag.spriteName = value;
            }
        }
    }
    private void SetMainRoleFlag()
    {
        int iFactionId = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP);

        // Camps outside 1..4 fall back to 1: camp 3 gives "role_03", and camp 0 gives "role_01".
        if (iFactionId < 1 || iFactionId > 4)
        {
            iFactionId = 1;
        }
        this.RoleFlag = string.Format("role_0{0}", iFactionId);
        this.ShowTexia(true);
    }

    public void ShowTexia(bool bshow)
    {
        m_texiao.SetActive(bshow);
    }

    // Use this for initialization
    void Start()
    {
        // Button 1 must have a child named "Label" with a UILabel.
        m_allButtons[1].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextWorldMap");
		this.transform.FindChild("infos/num").GetComponent<UILabel>().text = Language.Get("TextLastFlyTime") + ":";

        InitButtons();
        // InitMapInfo has to run before InitTrigger, because the simulated click places minimap
        // icons using the scale values it computes.
        InitMapInfo();

        // A simulated click on button 0 loads the current-map list as soon as the panel opens.
        InitTrigger();
        InitMapPic();

        m_regulator = new IcRegulator(0.1f);

        // The registration lets other code reach this panel; OnDestroy clears it again.
        IcCommonUIManager.Instance.MapPanelManage = this;

        //显示地图上的全部怪物
        SetMapMon();
    }
    private void InitTrigger()
    {
        int iIndex = 0;
        GameObject go = m_allButtons[iIndex];
        if(go != null)
        {
            TriggerButtonEvent(go, iIndex);
        }
    }
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }

        #region cleanup
        // The map texture is unloaded on destroy unless GetTmpPic reported the background-loading
        // case.
        if (m_mapTexture != null)
        {
            if (!m_bloadingBgUpdate)
                Resources.UnloadAsset(m_mapTexture.mainTexture);

            m_mapTexture = null;
        }
        #endregion

        IcCommonUIManager.Instance.MapPanelManage = null;
    }
    private void InitMapPic()
    {
        CBaseMap currentMap = CGameWorld.GetSceneManager().GetCurrentMap();
        if (currentMap == null) { 
            return; 
        }

        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(currentMap.m_iId);
        if (setting == null) { 
            return; 
        }

        // The path is built from the map setting's small-map id, e.g. id 12 gives "uipic/map/12".
        string strPicName = string.Format("uipic/map/{0}", setting.m_iSmallMap);

        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(strPicName, m_mapTexture);
    }

    /// <summary>
    /// Assigns a loaded Texture2D to the map UITexture and resizes it to its pixel size; an asset
    /// that is not a texture leaves everything unchanged.
    /// </summary>
    private void OnPicCallBack(Object asset)
    {
        m_mapPic = asset as Texture2D;
        if (m_mapPic == null) { return; }
        if (m_mapTexture != null)
        {
            m_mapTexture.mainTexture = m_mapPic;
            m_mapTexture.MakePixelPerfect();
        }
    }
    private void TriggerCurMapEvent()
    {
        LoadAsset();
    }

    private void LoadAsset()
    {
        // The prefab is requested asynchronously only once. GetRoleList below returns at once
        // while the prefab is still null, and OnCallBack calls it again after loading.
        if (m_posInfoPrefab == null)
        {
		    // 异步加载
		    IcAsyncAssetUI asyncAsset = m_listParent.AddComponent<IcAsyncAssetUI>();
		    if(asyncAsset != null)
		    {
			    asyncAsset.AddCallBack(OnCallBack);
			    asyncAsset.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
		    }
        }
        GetRoleList();
    }

    private void OnCallBack(Object asset)
    {
        m_posInfoPrefab = asset as GameObject;
        GetRoleList();
    }

    /// <summary>
    /// Needs the current map, m_listParent and the loaded prefab. It fills m_roleList and m_iPhyle,
    /// adds a list item for each AllShow or ShowRight entry, enables the grid and then places
    /// minimap icons. An empty result leaves the list empty, so a later call tries again.
    /// </summary>
    private void GetRoleList()
    {
	    if(m_roleList.Count != 0)
	    {
		    return;
	    }
        CBaseMap curMap = CGameWorld.GetSceneManager().GetCurrentMap();
        if (curMap == null) { return; }

	    if(m_listParent == null || m_posInfoPrefab == null)
	    {
		    return;
	    }
        NpcPosInfoData oData = CGameWorld.GetRoleManager().GetTaskNpcPos();
        if (oData == null) { return; }
        oData.GetPosInfoList(curMap.m_iId, m_roleList, out m_iPhyle);

        for(int i = 0, iMax = m_roleList.Count; i < iMax; i++)
        {
	        if(m_roleList[i].m_iPos == (int)ENpcPos.ENP_AllShow || m_roleList[i].m_iPos == (int)ENpcPos.ENP_ShowRight)
	        {
		        GameObject go = CUtil.AddChild(m_listParent, m_posInfoPrefab, false);
		        if(go != null)
		        {
			        IcMapNpcItemUI oUI = go.GetComponent<IcMapNpcItemUI>();
			        if(oUI != null)
			        {
				        oUI.SetPosInfo(m_roleList[i]);
			        }
		        }
	        }
        }
        UIGrid oGrid = m_listParent.GetComponent<UIGrid>();
        if(oGrid != null)
        {
	        // Enabling the UIGrid lets it arrange the newly added items.
	        oGrid.enabled = true;
        }
        SetMapMiniIcon();
    }

    /// <summary>
    /// Orders null entries after non-null ones and the rest by ascending m_iId: ids 5 and 9 return
    /// -1, and two nulls return 0. Its signature fits Comparison&lt;NPCPOSINFO&gt; for List.Sort.
    /// </summary>
    public int Compare(NPCPOSINFO pInfoX, NPCPOSINFO pInfoY)
    {
        if (pInfoX == null)
        {
            if (pInfoY == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (pInfoY == null)
            {
                return -1;
            }
            int iX = 0;
            int iY = 0;
                iX = pInfoX.m_iId;
                iY = pInfoY.m_iId;
            if (iX < iY)
            {
                return -1;
            }
            else if (iX > iY)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

	/// <summary>
	/// 地图迷你图标显示
	/// </summary>
    private void SetMapMiniIcon()
    {
        if (m_roleFlag == null || m_miniIcons == null || m_remainTime == null) { return; }
        UIAtlas atlas = m_roleFlag.atlas;
        if (atlas == null) { return; }
        UIFont font = m_remainTime.bitmapFont;
        if (font == null) { return; }

        int iInedI = m_iPhyle;

        // The value indexes m_iX and m_iZ, so anything but 0 or 1 falls back to 0.
        if(iInedI < 0 || iInedI > 1)
        {
	        iInedI = 0;
        }

        // The depth rises by one for each added widget, so each label sits above its icon and
        // later pairs sit above earlier ones: first sprite 1, label 2, next sprite 3.
        int iDep = 0;
        for (int i = 0, imax = m_roleList.Count; i < imax; i++)
        {
	        if(m_roleList[i].m_iPos == (int)ENpcPos.ENP_AllNot || m_roleList[i].m_iPos == (int)ENpcPos.ENP_ShowRight)
	        {
		        continue;
	        }
            // The sprite name is the entry's numeric icon id written as a string.
            string strname = m_roleList[i].m_iIcon.ToString();

            UISprite sp = NGUITools.AddSprite(m_miniIcons, atlas, strname);
            if (sp != null)
            {
                iDep += 1;
                sp.depth = iDep;
                sp.height = 28;
                sp.width = 28;
                sp.cachedTransform.localPosition = new Vector3(m_roleList[i].m_iX[iInedI] * m_scaleWdith, m_roleList[i].m_iZ[iInedI] * m_scaleHeight, 0);
            }

            UILabel tName = NGUITools.AddUILabel(m_miniIcons, font);
            if (tName != null)
            {
                iDep += 1;
                tName.depth = iDep;
                tName.text = string.Empty;

                // 根据名称来区分
                string sName = m_roleList[i].m_strName;
                // An empty name or "0" means the name comes from the creature template for m_iId,
                // and it is shown only for monster types; otherwise the label stays blank.
                if (string.IsNullOrEmpty(sName) || sName == "0")
                {
                    // NPC
                    int iNpcId = m_roleList[i].m_iId;
                    IcRoleInfo pTp = CGameWorld.GetRoleManager().FindCreatureTP(iNpcId);
                    if (pTp != null)
                    {
                        if (pTp.GetPlayerType() == ERoleType.EROLE_MONSTER)
                        {
                            tName.text = pTp.GetName();
                        }
                    }
                }
                else
                {
                    tName.text = sName;
                }
                
                if (m_roleList[i].m_iId >= 100000)//玩家
                {
                    tName.color = Color.yellow;
                }
                else if (m_roleList[i].m_iId < 100000)//怪
                {
                    tName.color = Color.red;
                }
                // The label is placed 20 panel units above its icon.
                tName.cachedTransform.localPosition = new Vector3(m_roleList[i].m_iX[iInedI] * m_scaleWdith, m_roleList[i].m_iZ[iInedI] * m_scaleHeight + 20, 0);
            }
        }
    }

	/// <summary>
	/// 设置地图按钮底部选择标示
	/// </summary>
	public void SetListSelect(Transform tr)
	{
		// Reparents the selection sprite under tr, centres it and scales it to the atlas sprite's
		// width and height; this needs the sprite's atlas and atlas entry to exist.
		if(m_sprite != null)
		{
			m_sprite.enabled = true;
			m_sprite.transform.parent = tr;
            m_sprite.transform.localPosition = Vector3.zero;
            UISpriteData data = m_sprite.atlas.GetSprite(m_sprite.spriteName);
            m_sprite.transform.localScale = new Vector3(data.width, data.height, 1);
		}
	}

	void Update()
	{
		SetMiniMap();                   // 地图玩家x,z坐标
		UpdateTeamShow();               // 地图上的队友

        if (m_regulator != null && m_regulator.IsReady())
        {
            if (bDrawPoint)
            {
                DrawMapPoint();
            }
            else
            {
                if (m_lineRenderer != null)
                {
                    m_lineRenderer.enabled = false;
                }

            }
        }
	}

	/// <summary>
	/// 地图上显示主角位置
	/// </summary>
	private void SetMiniMap()
	{
		if (CGameWorld.MainRole() != null && CGameWorld.MainRole().GetGameObject() != null && m_miniPlayer.gameObject != null)
		{
			Vector3 rolePos = CGameWorld.MainRole().GetLocalPosition();
			// World x maps to panel x and world z to panel y, e.g. role (200, y, 100) with scales
			// 0.5 and 0.25 gives (100, 25).
			m_miniPlayer.localPosition = new Vector3(rolePos.x * m_scaleWdith, rolePos.z * m_scaleHeight, 0);
		}
	}

	/// <summary>
	/// 地图上显示队伍中其他玩家信息
	/// </summary>
	void UpdateTeamShow()
	{
		m_iUpdateTeamTime += Time.deltaTime;
		// Refreshes only after more than 0.5 s; the timer resets to zero, so the overshoot is
		// dropped.
		if(m_iUpdateTeamTime > 0.5f)
		{
			m_iUpdateTeamTime = 0.0f;
		}
		else
		{
			return;
		}

		if(m_pTeam == null)
		{
			m_pTeam = CGameWorld.GetTeamManager().GetTeam();
		}
		if(m_pTeam == null)
		{
			return;
		}
		IcRole[] pARole = m_pTeam.GetAllAvatarRole();

		IcRole pRole = null;
		// Reads the first three avatar slots; empty slots and the main role's own slot hide their
		// icon.
		for (int i = 0; i < MAX_UP_BUTTON_NUM+1; i++)
		{
			pRole = pARole[i];
            if (pRole != null && pRole.m_iDataId != CGameWorld.MainRole().m_iDataId)
			{
				if(m_oTeamIcon[i] != null)
				{
					int iFactionId = pRole.GetAttr((int)ERoleAttr.ERA_CAMP);
					if(iFactionId < 1 || iFactionId > 4)
					{
						iFactionId = 1;
					}
					m_oTeamIcon[i].enabled = true;
					m_oTeamIcon[i].spriteName = string.Format("role_0{0}", iFactionId);
					Vector3 vPos = Vector3.zero;
					IcRole pr = CGameWorld.GetRoleManager().GetRoleByDataId(pRole.m_iDataId);
					// A teammate not loaded locally uses the server team position halved, with
					// server y becoming world z: (200, 80) gives (100, 0, 40).
					if(pr == null)
					{
                        vPos = new Vector3(pRole.m_pTeamServerPos.x / 2, 0, pRole.m_pTeamServerPos.y / 2);
					}
					else
					{
						vPos = pr.GetPosition();
					}
					m_oTeamIcon[i].cachedTransform.localPosition = new Vector3(vPos.x * m_scaleWdith, vPos.z * m_scaleHeight, 0);
				}
			}
			else
			{
				if(m_oTeamIcon[i] != null)
				{
					m_oTeamIcon[i].enabled = false;
				}
			}
		}
	}


    /// <summary>
    /// 显示主角经过的地图路径
    /// </summary>
    private void DrawMapPoint()
    {
        if (m_point == null || m_pointParent == null) return;

        if (m_roleMove == null)
            m_roleMove = CGameWorld.MainRole().GetRoleMove();

        if (m_roleMove != null)
        {
            // 寻路路径(格子) 屏幕上线段
            int remainIndex;
            // remainIndex is where the remaining part of path starts; a null path or an index
            // outside it hides the line.
            List<Vector2> path = m_roleMove.GetRemainingPathForMiniMap(out remainIndex);
            if (path == null || remainIndex < 0 || remainIndex >= path.Count)
            {
                if (m_lineRenderer != null)
                {
                    m_lineRenderer.enabled = false;
                }
                return;
            }
            if (m_lineRenderer != null)
            {
                m_lineRenderer.enabled = true;
            }

            List<Vector3> detailPosList = GenerateDetailPath(path, remainIndex);
            if (detailPosList != null && detailPosList.Count > 0)
            {
                DrawLines(detailPosList, IcColorDB.golden);
            }
        }
    }

    /// <summary>
    /// Walks the path from its last element down to currentIndex and then on to the main role's
    /// position. It inserts a point every PATH_SEGMENT_LENGTH along each leg and stores all points
    /// already scaled to panel space. The iteration counter is not reset between path legs, so the
    /// 1000-step cap applies to their combined steps; it starts again only for the final leg.
    /// </summary>
    List<Vector3> GenerateDetailPath(List<Vector2> smoothPath, int currentIndex)
    {
        if (smoothPath == null || smoothPath.Count < 1 || currentIndex < 0 || currentIndex >= smoothPath.Count)
        {
            return null;
        }

        List<Vector3> screenList = new List<Vector3>();
        int count = smoothPath.Count;

        // add startPos
        Vector2 pos = smoothPath[count - 1];
        Vector3 screenPos = new Vector3(pos.x * m_scaleWdith, pos.y * m_scaleHeight, 0);
        screenList.Add(screenPos);

        Vector2 start, end, next;
        int iteration = 1;
        for (int i = count - 2; i >= currentIndex; --i)
        {
            start = pos;
            end = smoothPath[i];
            while (GenerateDetailPoint(screenList, start, end, out next, iteration) == false)
            {
                start = next;
                iteration++;
            }
            pos = next;
        }
        // last
        start = pos;
        // Only x and z of the role position are used, matching the 2D path coordinates.
        Vector3 rolePos = CGameWorld.MainRole().GetPosition();
        Vector2 roleVector2 = new Vector2(rolePos.x, rolePos.z);
        end = roleVector2;
        iteration = 1;
        while (GenerateDetailPoint(screenList, start, end, out next, iteration) == false)
        {
            start = next;
            iteration++;
        }

        // remove last one
        screenList.RemoveAt(screenList.Count - 1);

        // The point added last, the role position or the capped end, has been dropped, so the line
        // stops one step short of it.
        return screenList;
    }

    /// <summary>
    /// Returns false after adding a point one step from start toward end, and the caller then
    /// continues from next. Returns true once end is added. From (0,0) to (12,0) it adds (5,0),
    /// then (10,0), then (12,0) and returns true.
    /// </summary>
    bool GenerateDetailPoint(List<Vector3> screenList, Vector2 start, Vector2 end, out Vector2 next, int count)
    {
        next = end;
        if (screenList == null)
            return true;

        // After more than 1000 steps the segment is closed by adding end directly.
        if (count > 1000)
        {
            IcLog.LogError("GenerateDetailPoint failed. count > 1000");
            // add end point;
            Vector3 screenPos = new Vector3(end.x * m_scaleWdith, end.y * m_scaleHeight, 0);
            screenList.Add(screenPos);
            next = end;
            return true;
        }

        Vector2 vector = end - start;
        float lenSqr = vector.sqrMagnitude;

        // Squared lengths are compared against 25, which avoids a square root.
        if (lenSqr < PATH_SEGMENT_LENGTH * PATH_SEGMENT_LENGTH)
        {
            // add end point;
            Vector3 screenPos = new Vector3(end.x * m_scaleWdith, end.y * m_scaleHeight, 0);
            screenList.Add(screenPos);
            next = end;
            return true;
        }

        next = start + vector.normalized * PATH_SEGMENT_LENGTH;

        // add middle point;
        Vector3 middlePos = new Vector3(next.x * m_scaleWdith, next.y * m_scaleHeight, 0);
        screenList.Add(middlePos);

        return false;
    }

    /// <summary>
    /// Draws a line through the given points with a LineRenderer.
    /// </summary>
    /// <param name="points">A list of local-space points that make up your line.</param>
    /// <param name="color">The color to set your line.</param>
    public void DrawLines(List<Vector3> points, Color color)
    {
        if (m_pointParent == null) { return; }
        if (points == null) { return; }

        // Fewer than two points draws nothing, and any earlier line is left as it was.
        if (points.Count < 2) { return; }

        GameObject parent = m_pointParent;
        if (parent != null)
        {
            if (m_lineRenderer == null)
            {
                m_lineRenderer = parent.AddComponent<LineRenderer>();
                if (m_lineRenderer != null)
                {
                    m_lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    m_lineRenderer.receiveShadows = false;
                    m_lineRenderer.material = new Material(Shader.Find("Particles/Additive+200"));
                    m_lineRenderer.SetWidth(0.008f, 0.008f);
                    // The color is applied only when the renderer is created, so color arguments
                    // in later calls have no effect.
                    m_lineRenderer.SetColors(color, color);
                    // Local space matches the panel-scaled points, which are in m_pointParent's
                    // coordinates.
                    m_lineRenderer.useWorldSpace = false;
                }
            }

            if (m_lineRenderer == null)
            {
                return;
            }

            m_lineRenderer.SetVertexCount(points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                m_lineRenderer.SetPosition(i, points[i]);
            }
        }
    }

    private void SetDebugGoColor(GameObject go, Color color)
    {
        if (go != null)
        {
            Renderer render = go.GetComponent<Renderer>();
            if (render != null)
            {
                render.material.color = color;
                render.enabled = true;
            }
        }
    }
    private void ScreenToWorldPosition(GameObject go)
    {
        GoToSelPosition();
    }

    /// <summary>
    /// Go to mouse position
    /// </summary>
    private void GoToSelPosition()
    {
        // PathFinding divides by these scales, so zero values must stop here.
        if (m_scaleWdith == 0 || m_scaleHeight == 0) { return; }

        // An AI-controlled role has auto fight turned off and its move delayed by 1.2 s; otherwise
        // the move starts after a zero-second wait.
        if (CGameWorld.MainRole().IsControlledByAI())
        {
            CGameWorld.MainRole().SetAutoFight(false);

            StartCoroutine(PathFinding(1.20f));
        }
        else
        {
            StartCoroutine(PathFinding(0f));
        }
    }

    /// <summary>
    /// Reads the mouse position after the wait and not at click time. It converts the position
    /// through the UI camera into m_canZhao's local space and divides by the scales to get world
    /// x/z. It then lifts y to 100 for the ground lookup: local (50, 30) with scales 0.5 and 0.25
    /// gives (100, 100, 120).
    /// </summary>
    IEnumerator PathFinding(float time)
    {
        yield return new WaitForSeconds(time);
        Camera cam = CGameWorld.GetCameraManager().uiCamera;
        Vector3 pos = Input.mousePosition;

        pos = cam.ScreenToWorldPoint(pos);
        pos = m_canZhao.InverseTransformPoint(pos);
        Vector3 v = new Vector3(pos.x / m_scaleWdith, 0, pos.y / m_scaleHeight);
        v.y = 100;
        Vector3 worldPos = CGameWorld.GetSceneManager().WorldToGroundPosition(v);

		CGameWorld.MainRole().MoveTo(worldPos, true, false);
    }

    /// <summary>
    /// Fetches the BoxCollider from the map texture on first use and returns a zero vector when
    /// there is none.
    /// </summary>
    private Vector3 MapColliderSize
    {
        get
        {
            if (m_mapCollider == null && m_mapTexture != null)
            {
                m_mapCollider = m_mapTexture.GetComponent<BoxCollider>();
            }
            if (m_mapCollider != null)
            {
                return m_mapCollider.size;
            }
            return Vector3.zero;
        }
    }

    private string RemainTime
    {
        set
        {
            if (m_remainTime != null)
            {
                m_remainTime.text = value;
            }
        }
    }
    private string MapName
    {
        set
        {
            if (m_mapName != null)
            {
                m_mapName.text = value;
            }
        }
    }
    private void InitMapInfo()
    {
        if (m_mapTexture == null) { return; }
        CBaseMap curMap = CGameWorld.GetSceneManager().GetCurrentMap();
        if (curMap == null) { return; }

        this.MapName = curMap.GetName();
        // A map with id 0 skips anchoring and scaling, so the scales stay zero.
        if (curMap.m_iId != 0)
        {
            // The route anchor and the player marker's parent share the same reference offset,
            // which keeps all markers aligned.
            m_canZhao.localPosition = m_referenceVector;
            m_miniPlayer.parent.localPosition = m_referenceVector;
            UpdateMapInfo(m_mapTexture, MapColliderSize);
        }
        int iSaveFlyTime = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_FlyCount);
        this.RemainTime = string.Format("{0}:    {1}", Language.Get("TextLastFlyTime"), iSaveFlyTime);
    }

    /// <summary>
    /// Each scale is collider size divided by scene bounds size, using bounds x for width and
    /// bounds z for height: a 512 by 384 collider over 1024 by 768 bounds gives 0.5 and 0.5.
    /// </summary>
    private void UpdateMapInfo(UITexture tex, Vector3 colliderSize)
    {
        // OR-ing keeps any bits already set while adding the ground layer.
        m_mask |= CUtil.GroundLayer;
        m_bound = IcHeightMapUtil.GetSceneBounds(m_mask);
        m_mapSize = Vector3.one;

        // m_bound.size   =    boxcollider.size        m_mapSize   =    ?  考虑图扩大的情况
        m_scaleWdith = m_mapSize.x * colliderSize.x / m_bound.size.x;
        m_scaleHeight = m_mapSize.y * colliderSize.y / m_bound.size.z;
    }

    /// <summary>
    /// 显示地图上的全部怪物
    /// </summary>
    void SetMapMon()
    {
        CBaseMap currentMap = CGameWorld.GetMap();
        // Maps with id below 1000 clear the shared monster dictionary and show no monsters; a null
        // map still adds markers.
        if (currentMap != null && currentMap.m_iId < 1000)
        {
            CGameWorld.GetTaskManager().m_oAllMapMon.Clear();
            return;
        }
        Dictionary<int, stMapMon> oLogic = CGameWorld.GetTaskManager().m_oAllMapMon;
        foreach (stMapMon oMon in oLogic.Values)
        {
            AddMapMon(oMon);
        }
    }

    /// <summary>
    /// Adds one icon and, except for type 6151, one name label per call; nothing is removed here.
    /// </summary>
    public void AddMapMon(stMapMon pMon)
    {
        if (pMon == null)
        {
            return;
        }
        if (m_roleFlag == null || m_miniIcons == null || m_remainTime == null) { return; }

        UIAtlas atlas = m_roleFlag.atlas;
        if (atlas == null) { return; }
        UIFont font = m_remainTime.bitmapFont;
        if (font == null) { return; }

        // The depth restarts at zero on each call, so every monster's sprite gets depth 1 and its
        // label depth 2.
        int iDep = 0;

        string id = "1003"; // pictureid

        if (pMon.m_iTypeId == 6151 || pMon.m_iTypeId == 3334)
        {
            id = "1018";
        }

        UISprite sp = NGUITools.AddSprite(m_miniIcons, atlas, id);
        if (sp != null)
        {
            iDep += 1;
            sp.depth = iDep;
            sp.MakePixelPerfect();
            // Integer division halves the coordinate before scaling: m_iX 301 becomes 150 and then
            // 150 times m_scaleWdith.
            sp.cachedTransform.localPosition = new Vector3((pMon.m_iX / 2) * m_scaleWdith, (pMon.m_iY / 2) * m_scaleHeight, 0);
        }

        if (pMon.m_iTypeId == 6151)
        {
            return;
        }

        UILabel tName = NGUITools.AddUILabel(m_miniIcons, font);
        if (tName != null)
        {
            iDep += 1;
            tName.depth = iDep;
            tName.text = string.Empty;

            IcRoleInfo pTp = CGameWorld.GetRoleManager().FindCreatureTP(pMon.m_iTypeId);
            if (pTp != null)
            {
                tName.text = pTp.GetName();
            }
            if (pMon.m_iTypeId >= 100000)    //玩家
            {
                tName.color = Color.yellow;
            }
            else if (pMon.m_iTypeId < 100000) //怪
            {
                tName.color = Color.red;
            }
            // The label goes 20 panel units above the icon, using the same halved coordinates.
            tName.cachedTransform.localPosition = new Vector3((pMon.m_iX / 2) * m_scaleWdith, (pMon.m_iY / 2) * m_scaleHeight + 20, 0);
        }
    }
};

/// <summary>
/// Plain record of a monster's id, type and coordinates; m_iX and m_iY are halved before scaling to
/// the panel.
/// </summary>
public class stMapMon
{
    public int m_iId;
    public int m_iTypeId;
    public int m_iX;
    public int m_iY;
};
