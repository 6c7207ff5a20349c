/*
 * Runs the boss journey window: a grid of six stages built from the task manager's m_iTaskGuan
 * task ids, a detail area and an animated progress slider. Start loads the textures, reads the
 * shown-kill flags from PlayerPrefs, wires the close button, builds the grid and shows the opening
 * text. A stage click moves the highlight effect, runs that stage's Lua rule, loads the images and
 * starts the slider. The static Instance lets other code set the info text through SetVipTeQuan.
 */
using UnityEngine;

public class IcUiShowBossTasK : MonoBehaviour
{
    /// <summary>
    /// Number of stage slots built in the grid and number of PlayerPrefs kill flags read.
    /// </summary>
    public const int MAX_NUM = 6;
    [SerializeField]
    private GameObject m_effect;
    [SerializeField]
    UILabel m_BossName;
    [SerializeField]
    UILabel m_BossTaskInfo;
    [SerializeField]
    UIGrid m_gird;
    [SerializeField]
    UnityEngine.Shader m_WhiteShader;
    [SerializeField]
    UnityEngine.Shader m_GrayShader;
    [SerializeField]
    SpringPanel m_Spr;
    [SerializeField]
    CTaskBossInfo m_model;
    [SerializeField]
    GameObject m_close;
    [SerializeField]
    UITexture m_thumb;
    public static IcUiShowBossTasK Instance;
    
    [SerializeField]
    UITexture m_BgTex;
    [SerializeField]
    UITexture m_leftTex;
    [SerializeField]
    UITexture m_rightTex;
    /// <summary>
    /// Each holds the return value of one GetTmpPic call. OnDestroy unloads a texture only when its
    /// flag is false.
    /// </summary>
    bool m_bloadingBgUpdate;
    bool mBgUpdate;
    bool m_bLoadTemp;

    [SerializeField]
    private UISlider m_sli;
    [SerializeField]
    private UILabel m_labtext;

    /// <summary>
    /// bUpdate is true while the slider is animating toward m_iNowFloat, the target fill between 0
    /// and 1.
    /// </summary>
    bool bUpdate;
    float m_iNowFloat;

    [SerializeField]
    UITexture m_bossicon;
    

 
    [SerializeField]
    private UITexture m_jishaTex;
    bool m_jiSha;


    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        SetPic();
        GetBool();
        InitButtons();       
        SetStartInfo();
        InitFirstInfo();    
	}
    void GetBool()
    {
        for (int i = 0; i < MAX_NUM; i++ )
        {
            int iDefValue = -1;
            string tempKey = "TaskBossGuan" + i.ToString();
            // Keys are "TaskBossGuan0" to "TaskBossGuan5". A missing key reads as -1, so only a
            // stored 1 sets the flag.
            iDefValue = PlayerPrefs.GetInt(tempKey, iDefValue);
            CGameWorld.GetTaskManager().m_bHaveShowKill[i] = iDefValue == 1;
        }
    }
    void InitFirstInfo()
    {

        m_BossName.text = Language.Get("JourneyStartName");
        // Rule script 999 is the one used before any stage is picked; each stage uses 1000 plus
        // its index.
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 999));
        m_sli.gameObject.SetActive(false);
        

    }
    void InitButtons()
    {
        UIEventListener.Get(m_close).onClick += CloseClick;
       
    }

    void CloseClick(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        IcCommonUIManager.Instance.DeleteWindow("UiShowBossTaskPlane", true);
        // Player prefs are saved after the window is deleted.
        IcSystemConfig.SavePlayerPref();
       
    }
    void SetPic()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_009", m_BgTex);
        mBgUpdate = MyTxtResources.GetTmpPic("uipic/Ranking/bg_mypaihang", m_leftTex);
        // The right texture reuses the left one rather than loading it again.
        m_rightTex.mainTexture = m_leftTex.mainTexture;
    }
    void OnDestroy()
    {
        // Nothing is released unless both the background and the left texture are still assigned.
        if (null != m_BgTex&&null!=m_leftTex)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_BgTex.mainTexture);
            }
            if (!mBgUpdate)
            {
                Resources.UnloadAsset(m_leftTex.mainTexture);
                Resources.UnloadAsset(m_rightTex.mainTexture);

            }
            if (!m_jiSha)
            {
                Resources.UnloadAsset(m_jishaTex.mainTexture);
            }

            m_jishaTex.mainTexture = null;
            m_jishaTex = null;
            m_thumb.mainTexture = null;
            m_thumb = null;
            m_BgTex.mainTexture = null;
            m_BgTex = null;
            m_leftTex.mainTexture = null;
            m_leftTex = null;
            m_rightTex.mainTexture = null;
            m_rightTex = null;
        }
    }
    void SetStartInfo()
    {
        // Old children are cleared first so the grid holds exactly the MAX_NUM new entries.
        CUtil.DeleteAllChildren(m_gird.gameObject); 
        for (int i =0;i<MAX_NUM; i++)
        {
            GameObject clone = CUtil.AddChild(m_gird.gameObject, m_model.gameObject);
            if (clone!=null)
            {
                clone.SetActive(true);
                CTaskBossInfo pdate = clone.GetComponent<CTaskBossInfo>();
                if (pdate!=null)
                {
                    if (i<MAX_NUM)
                    {

                       IcTask pTask =CGameWorld.GetTaskManager().FindTask( CGameWorld.GetTaskManager().m_iTaskGuan[i] );
                       if (null == pTask)
                       {
                           // A stage whose task id is not found stays active but gets no SetInfo
                           // and no click callback.
                           continue;
                       }

                       // Finished stages get the gray shader and true, and the rest get the white
                       // shader and false.
                       if (CGameWorld.GetTaskManager().IsTaskHistory(pTask.m_id))
                       {
                           pdate.SetInfo(i, CGameWorld.GetTaskManager().m_iTaskGuan[i], m_GrayShader, true);
                       }
                       else
                       {
                           pdate.SetInfo(i, CGameWorld.GetTaskManager().m_iTaskGuan[i], m_WhiteShader, false);
                       }
                  }
                   else
                   {
                       pdate.SetSuoInfo();
                   }
                    pdate.AddCTaskBossInfoCallBack(ClickTaskBoss);
                    
                }
            }
        }
        // The grid is enabled only after all entries have been added.
        m_gird.enabled = true;
    }
    void ClickTaskBoss(CTaskBossInfo pdate)
    {
        if (pdate==null)
        {
            return;
        }
        if (m_Spr!=null)
        {
           
                // Scrolls the spring panel toward a fixed position, (271, 206, 0).
                m_Spr.target = new Vector3(271, 206, 0);
                m_Spr.enabled = true;
           
           

        }
        
        m_effect.SetActive(true);
        // The one effect object is moved under the clicked entry and centred on it, so only one
        // stage is highlighted at a time.
        m_effect.transform.parent = pdate.gameObject.transform;
        m_effect.transform.localPosition=Vector3.zero ;
       
        
        
        m_BossName.text = pdate.m_BossNameStr;
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 1000+pdate.m_index));
        m_sli.gameObject.SetActive(true);
        m_bLoadTemp = MyTxtResources.GetTmpPic("uipic/Others/bg_012", m_thumb);
        ShowSliInfo(pdate.m_index);


        // The boss icon comes from the first kill type of the stage's task. If that type is not
        // found, the icon stays unchanged.
        IcRoleInfo pRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(pdate.m_pTask.m_iKillType[0]);
        if (pRoleInfo==null)
        {
            return;
        }
        string tempicon = string.Format("uipic/Servant/{0}", pRoleInfo.IconSprite);
        MyTxtResources.GetTmpPicCopy(tempicon, m_bossicon);
    }
    public void SetVipTeQuan(string str)
    {
        m_BossTaskInfo.text = str;

    }
    /// <summary>
    /// Sets the slider target from the current task id's position between the previous stage's task
    /// id and this stage's task id. For example, with ids 1000 and 1020 and a current id of 1005: 5
    /// / 20 = 0.25. Stage 0 uses 0 as the previous id, a current id at or past the stage gives 1,
    /// and the span is at least 1 to avoid dividing by zero.
    /// </summary>
    void ShowSliInfo(int index)
    {
        bUpdate = true;
        int iSacle = CGameWorld.GetTaskManager().m_iTaskGuan[index];

        int iLastScale = 0;
        
        int iLastIndex = index - 1;
        if (iLastIndex >= 0)
        {
            iLastScale = CGameWorld.GetTaskManager().m_iTaskGuan[iLastIndex];
        }

        int iCurScale = CGameWorld.GetTaskManager().m_iNowTaskId;
        if (CGameWorld.GetTaskManager().IsTaskHistory(iSacle))
        {
            // The kill stamp is shown only for a stage whose task is in the task history.
            m_jishaTex.gameObject.SetActive(true);
            m_jiSha = MyTxtResources.GetTmpPic("uipic/Others/bg_011", m_jishaTex);    
        }
        
        else
        {
            m_jishaTex.gameObject.SetActive(false);
        }
        
        if (iCurScale >= iSacle)
        {
            m_iNowFloat = 1;
        }
        else 
        {
            int iTotalScale = iSacle - iLastScale;
            if (iTotalScale < 1)
            {
                iTotalScale = 1;
            }
            int iChaScale = iCurScale - iLastScale;
            if (iChaScale < 0)
            {
                iChaScale = 0;
            }
            m_iNowFloat = iChaScale / (float)iTotalScale;
        }
        // Restarts the animation from 0 so that each click runs it again.
        ifloat = 0;

    }
    float ifloat = 0;
    /// <summary>
    /// Fills the slider at one unit per second of game time until it reaches m_iNowFloat, then sets
    /// the exact value and stops. For example, a target of 0.25 takes about a quarter of a second.
    /// </summary>
    void Update()
    {
        if (bUpdate)
        {
            ifloat += Time.deltaTime;
            if (ifloat - m_iNowFloat >= 0)
            {
                m_sli.value = m_iNowFloat;
                bUpdate = false;
                ifloat = 0;
            }
            else
            {
                m_sli.value = ifloat;
            }
        }
    }

  
}
