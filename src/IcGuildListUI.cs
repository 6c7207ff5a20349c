/*
 * Runs the guild list window. It pages through guilds from the guild data manager, shows them as
 * loaded item rows, and opens a separately loaded guild creation panel. Start wires the buttons,
 * sets the localized texts and begins loading the creation panel under the parent given by
 * SetPanelParent, so SetPanelParent has to be called first. Search and More both call
 * LookAllGuilds with an offset and a page size of 10. SetGuildInfo rebuilds the rows by loading
 * the item prefab and, when guilds are listed, a More button prefab. The asset loaders are kept in
 * fields so DestroyPanel can unload their bundles when the window is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcGuildListUI : MonoBehaviour {
    #region 声明
    public string CREATEGUILD_PATH = @"ui/window/guildpanel/guild_create";

    public string GUILD_ITEM_PATH = @"ui/window/guildpanel/guild_item";

    public string GUILD_ITEM_MORE_PATH = @"ui/window/guildpanel/guild_item_more";

    #endregion

    #region 脚本工具生成的代码
    [SerializeField]
    private GameObject m_closeButton;                       //关闭按钮

    [SerializeField]
    private GameObject m_searchButton;                      //搜索按钮
    
    [SerializeField]
    private GameObject m_createButton;                      //创建按钮

    private IcGuildItemUI m_NowIcGuildItemUi;

    private IcGuildCreate m_createGuildPanel;
    private GameObject m_CreateGuildPanel_Parent;
    

    [SerializeField]
    private UIInput m_searchInput;                      //搜索输入 

    [SerializeField]
    private GameObject m_guildParent;                   //parent

    [SerializeField]
    private UIGrid m_grid;                              //机构控制list部分

    private GameObject m_guildItemMore;                 //按钮粘土

    private IcLoaderAsset m_loaderitem;        //按钮粘土属性

    [SerializeField]
    private GameObject m_NoGuildObj;

    private IcLoaderAsset m_loaderitemmore;        //按钮粘土属性

    /// <summary>
    /// A search sets this and the More button clears it. While it is set, SetGuildInfo springs the
    /// scroll panel to local y 181.
    /// </summary>
    bool m_bClickSearch = false;  
    #endregion

    /// <summary>
    /// The current More button instance. SetGuildListInfo destroys it before loading a new one, so
    /// an earlier one is not left among the rows.
    /// </summary>
    private GameObject m_moreButton;

    List<stGuildData> m_guildList = new List<stGuildData>();

    // Use this for initialization
    void Start()
    {
        InitButtons();
        InitLanguage();
        StartCoroutine(CreatePanel(CREATEGUILD_PATH));
    }

    /// <summary>
    /// Offset of the next page. A search or Clear resets it to 0, and each More click advances it
    /// by the current list size.
    /// </summary>
    private int m_count = 0;

    /// <summary>
    /// A null argument is ignored, which keeps any parent set earlier.
    /// </summary>
    public void SetPanelParent(GameObject Parent)
    {
        if(null==Parent)
            return;
        m_CreateGuildPanel_Parent = Parent;
    }
    #region 按钮初始化前置处理

    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick += TriggerClosetButton;
        }

        if (m_searchButton != null)
        {
            UIEventListener.Get(m_searchButton).onClick += TriggerSearchButton;
        }

        if (m_createButton != null)
        {
            UIEventListener.Get(m_createButton).onClick += TriggerCreateButton;
        }
    }

    //语言包设置
    private void InitLanguage()
    {
        m_searchButton.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextBtn_Search");//查询按钮
        m_searchInput.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("BtnGuildSearchGuild");//搜索行会输入(公会搜索)
        m_createButton.transform.FindChild("Label ").GetComponent<UILabel>().text = Language.Get("BtnGuildCreateGuild");//创建行会(公会搜索)
        m_NoGuildObj.transform.FindChild("infos/lab").GetComponent<UILabel>().text = Language.Get("TextTiShi");
        m_NoGuildObj.transform.FindChild("infos/lab 1").GetComponent<UILabel>().text = Language.Get("TipsNoSociatyCanCreate");
    }

    private void OnDestroy()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick -= TriggerClosetButton;
        }

        if (m_searchButton != null)
        {
            UIEventListener.Get(m_searchButton).onClick -= TriggerSearchButton;
        }

        DestroyPanel();

        m_guildList = null;
    }

    #endregion

    #region 按钮触发逻辑
    private void TriggerClosetButton(GameObject go)
    {
        // Removes the guild panel window and restores the window state for the current map type.
        IcCommonUIManager.Instance.DeleteWindow("guildpanel");
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
    }

    public void GetNowUiGuild(IcGuildItemUI pdate)
    {
        m_NowIcGuildItemUi = pdate;
    }

    /// <summary>
    /// Forwards to the row stored by GetNowUiGuild; calling this before a row is stored throws on
    /// the null field.
    /// </summary>
    public void SetSprAndColl(bool bshow)
    {
        m_NowIcGuildItemUi.ShowCollider(bshow);
    }

    private void TriggerSearchButton(GameObject go)
    {
        if (m_searchInput == null)
        {
            return;
        }
        string content = m_searchInput.value;
        if (string.IsNullOrEmpty(content))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildListSearch"));
            return;
        }
        // The search text is stored in the UI data manager, paging restarts, and the first 10
        // matches from offset 0 are requested.
        CGameWorld.GetUIDataManager().GuildListSearchContent = content;
        m_count = 0;
        CGameWorld.GetGuildDataManage().LookAllGuilds(content, 0, 10);
        m_bClickSearch = true;

    }

    /// <summary>
    /// Does nothing until EntityLoaded has found the creation panel. Below level 20 a message is
    /// shown; otherwise the creation panel is shown, given this window's object, and this window is
    /// hidden.
    /// </summary>
    private void TriggerCreateButton(GameObject go)
    {
        if (m_createGuildPanel != null)
        {
            if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 20)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_CantCreateGuild"));
                return;
            }
            m_createGuildPanel.gameObject.SetActive(true);
            m_createGuildPanel.SetGuildListPanel(gameObject);
            gameObject.SetActive(false);
        }
    }
    #endregion

    public void SetGuildInfo(bool isDestory)
    {
        if (m_bClickSearch)
        {
             
            // Needs a SpringPanel on the grid's parent. Enabling it moves that panel toward local
            // y 181.
            SpringPanel moveto = m_grid.transform.parent.GetComponent<SpringPanel>();
            moveto.target = new Vector3(0,181f,0);
            moveto.enabled = true;

        }
        StartCoroutine(SetGuildListInfo(isDestory));
    }

    /// <summary>
    /// Each call adds another IcLoaderAsset to m_guildParent and keeps only the newest one in
    /// m_loaderitem. EntityLoadedItem runs once the prefab has loaded.
    /// </summary>
    private void CreatePanelItem(string PanelPath)
    {
        m_loaderitem = m_guildParent.AddComponent<IcLoaderAsset>();
        m_loaderitem.loadLowPriority = true;
        m_loaderitem.SetAssetPath(PanelPath);
        m_loaderitem.SetLoadedCallback(EntityLoadedItem);
        m_loaderitem.StartLoad();
    }

    /// <summary>
    /// Reads the list again at load time, so the rows match the manager's list at that moment. An
    /// empty list shows the no-guild message instead. Otherwise one row is created and filled per
    /// guild, stopping at the first row that fails to instantiate.
    /// </summary>
    private void EntityLoadedItem(Object asset)
    {
        m_NoGuildObj.SetActive(false);
        m_guildList = CGameWorld.GetGuildDataManage().GetGuildList();
        int iCount = m_guildList.Count;

        if(iCount == 0)
        {
            m_NoGuildObj.SetActive(true);
            return;
        }

        for (int i = 0; i < iCount; i++)
        {
            GameObject pvbItem = CUtil.AddChild(m_guildParent, asset, false);
            if (null == pvbItem)
            {
                return;
            }

            IcGuildItemUI clearUI = pvbItem.GetComponent<IcGuildItemUI>();
            if (null != clearUI)
            {
                clearUI.SetGuildInfo(m_guildList[i]);
            }
        }

        if (m_grid != null)
        {
            m_grid.enabled = true;
        }
    }


    private void CreatePanelItemMore(string PanelPath)
    {
        m_loaderitemmore = m_guildParent.AddComponent<IcLoaderAsset>();
        m_loaderitemmore.loadLowPriority = true;
        m_loaderitemmore.SetAssetPath(PanelPath);
        m_loaderitemmore.SetLoadedCallback(EntityLoadedItemMore);
        m_loaderitemmore.StartLoad();
    }

    private void EntityLoadedItemMore(Object asset)
    {
        // UIButtonMessage calls TriggerMoreButton on this object by name, so renaming that method
        // stops the More button from working.
        m_moreButton = CUtil.AddChild(m_guildParent, asset, true);
        if (null == m_moreButton)
        {
            return;
        }

        UIButtonMessage uiButtonMessage = m_moreButton.GetComponent<UIButtonMessage>();
        if (null != uiButtonMessage )
        {
            uiButtonMessage.target = gameObject;
            uiButtonMessage.functionName = "TriggerMoreButton";
        }

        if (m_grid != null)
        {
            m_grid.enabled = true;
        }
    }


    /// <summary>
    /// Old rows are deleted only when isDestory is true, so passing false appends a new page to the
    /// rows already shown. The item prefab load is started, the old More button is removed, and a
    /// new More button load starts when the list is non-empty. Both loads finish later through
    /// their callbacks.
    /// </summary>
    private IEnumerator SetGuildListInfo (bool isDestory = false)
    {
        if (m_guildParent == null)
        {
            yield return 0;
        }
        if (isDestory)
        {
             CUtil.DeleteAllChildren(m_guildParent);
        }
        
        CreatePanelItem(GUILD_ITEM_PATH);

        if (m_moreButton != null)
        {
            m_moreButton.SetActive(false);
            CUtil.Destroy(m_moreButton);
            m_moreButton = null;
        }

        m_guildList = CGameWorld.GetGuildDataManage().GetGuildList();
        int iCount = m_guildList.Count;
        if(iCount == 0)
        {
            yield return 0;
        }
        else
        {
            CreatePanelItemMore(GUILD_ITEM_MORE_PATH);
        }
        if (m_grid != null)
        {
            m_grid.enabled = true;
        }
    }

    /// <summary>
    /// Empties the search box, restores its hint text and resets paging to the first page.
    /// </summary>
    public void Clear()
    {
        if (m_searchInput != null)
        {
            m_searchInput.value = string.Empty;
            m_searchInput.defaultText = Language.Get("GuildListSearchKey");
        }
        m_count = 0;
    }

    /// <summary>
    /// A list of fewer than 10 guilds is treated as the last page, so a message is shown instead.
    /// Example: after a first page of 10, m_count goes from 0 to 10 and guilds from offset 10 are
    /// requested, using the current search text or an empty one.
    /// </summary>
    private void TriggerMoreButton(GameObject go)
    {
        //以防万一，判断公会数组的大小
        if (m_guildList.Count < 10)
        {
			IcMessageQueue.PushMessage(Language.Get("GuildListNoGuildRefresh"));
            return;        
        }
        if (m_searchInput == null)
        {
            return;
        }



        m_count += m_guildList.Count;
        string content = m_searchInput.value;
        if (string.IsNullOrEmpty(content))
        {
            CGameWorld.GetGuildDataManage().LookAllGuilds(string.Empty, m_count, 10);
        }
        else
        {
            CGameWorld.GetGuildDataManage().LookAllGuilds(content, m_count, 10);
        }
        m_bClickSearch = false;
    }

    private IcLoaderAsset m_loader;

    /// <summary>
    /// m_CreateGuildPanel_Parent must already be set by SetPanelParent. The loader is added to that
    /// object, and EntityLoaded runs once the prefab has loaded.
    /// </summary>
    private IEnumerator CreatePanel(string PanelPath)
    {
        m_loader = m_CreateGuildPanel_Parent.AddComponent<IcLoaderAsset>();
        m_loader.loadLowPriority = true;
        m_loader.SetAssetPath(PanelPath);
        m_loader.SetLoadedCallback(EntityLoaded);
        m_loader.StartLoad();
        yield return 0;
    }
    
    /// <summary>
    /// The creation panel is created hidden and is shown only by TriggerCreateButton.
    /// </summary>
    private void EntityLoaded(Object asset)
    {
        GameObject createGuildPanel_gameobj = CUtil.AddChild(m_CreateGuildPanel_Parent, asset, true);
        if ( null == createGuildPanel_gameobj)
        {
            return;
        }

        m_createGuildPanel = createGuildPanel_gameobj.GetComponent<IcGuildCreate>();
        createGuildPanel_gameobj.SetActive(false);
    }

    /// <summary>
    /// Unloads each loader's asset bundle with true and drops the reference; a loader that was
    /// never created is skipped.
    /// </summary>
    private void DestroyPanel()
    {
        if (m_loader != null)
        {
            m_loader.UnloadAssetBundle(true);
            m_loader = null;
        }

        if (m_loaderitem != null)
        {
            m_loaderitem.UnloadAssetBundle(true);
            m_loaderitem = null;
        }
        if (m_loaderitemmore != null)
        {
            m_loaderitemmore.UnloadAssetBundle(true);
            m_loaderitemmore = null;
        }
    }
}
