/*
 * Runs a step-by-step tutorial guide. Config rows are read once from a CSV into stGuide records
 * and grouped by id; m_iId picks a group and m_ikeyId picks a step inside it. InitNoviceGuide (low
 * level, ids below 7) or SetLaterGuide (module ids from 7 up) picks the first step and opens the
 * "guidepanel" window. It then starts InitGuideAtor, which waits for a trigger condition, the
 * target UI object, the loading screen and the guide panel manager before handing over the step.
 * HandleGuideEnd advances through SetNextGuide and either closes the guide or restarts the
 * coroutine. StGuide, m_iId, m_ikeyId, m_bLaterGuide and the static BPathfindEnd are shared across
 * these calls.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


/// <summary>
/// One config row describing a single guide step; LoadNoviceGuide fills it column by column in its
/// own fixed order. m_iSidePos defaults to -1.
/// </summary>
public class stGuide
{
    public int m_iId = 0;					//引导ID
    public int m_iKeyFrame = 0;				//帧 1004配置文件里还保留着
    public int m_isButtonGuideIndex = 0;	//特殊位置表(btngrid配置文件)
    public int m_iSkip = 0;					//跳步方式 0无，1主城跳，2双击角色跳
    public int m_iBeginStep = 0;			//步 触发事件，1下滑，2寻路结束，3装备
    public int m_iHandDir = 0;				//手指方向 0上下，1上，2下
    public int m_iPosX = 0;					//X偏移，基于点击中心，0居中
    public int m_iposY = 0;					//Y偏移
    public int m_iWidth = 0;				//宽
    public int m_iHeight = 0;				//高
    public int m_iSidePos = -1;
    public int m_iSiderDir = 0;				//0左1右
    public string m_strDialog = string.Empty;	//引导文字
    public string m_qiangZhiDialog = string.Empty;//强制引导文字
    public string m_strMusic = string.Empty;	//语音文件，0为无
    public bool m_bStop = false;			//步骤暂停标记，1暂停
    public string m_fullPath = string.Empty;	//控件路径
    public bool m_bIsDone = false;
}

public class IcGuideManager
{
    #region 数据定义

    /// <summary>
    /// The novice guide starts and continues only while the role level is at most 3.
    /// </summary>
    private const int MAX_GUIDE_LVL = 3;

    /// <summary>
    /// Group ids below 7 are novice guides; SetLaterGuide accepts only module values of 7 or more.
    /// </summary>
    private const int MAX_GUIDE_ID = 7;

    private const string JOY_PANEL_PATH = "UIRoot/sou_anchor_center/loadToRoot/loadToRoot(Clone)/windows/anchor_bottomLeft/joy_panel";

    /// <summary>
    /// Function guide ids are valid from 0 to 36.
    /// </summary>
    private const int MAX_FUNCTION_GUIDE_NUM = 37;		//最大的操作功能引导数量(单个功能的只能引导一次)

    /// <summary>
    /// Group 0, step 0 is what GetPathfindGuide returns.
    /// </summary>
    private const int PATHFIND_ID = 0;

    private const int PATHFIND_KEY_ID = 0;

    /// <summary>
    /// Values of stGuide.m_iSkip tested in SetCurGuide and SetNextGuide; 3 and 6 are used only in
    /// later-guide mode.
    /// </summary>
    private const int GUIDE_NONE_SKIP_STEP = 0;

    private const int GUIDE_SKIP_STEP = 1;

    private const int GUIDE_SKIP_STEP_SECOND = 2;

    private const int GUIDE_SKIP_STEP_THRID = 3;

    private const int GUIDE_SKIP_STEP_USESKILL = 6;

    public delegate void GuideEndDelegate();

    public GuideEndDelegate OnGuideEnd = null;								// 某个引导End回调，目前用于对话

    /// <summary>
    /// Size of the 3x3 grid of goddess positions, indices 0 to 8.
    /// </summary>
    private const int MAX_GODDESS_POS_INDEX = 9;

    #endregion

    #region 构造析构

    public IcGuideManager()
    {
    }

    #endregion

    #region 函数定义

    /// <summary>
    /// Reset to false and then polled every 0.2 s by InitGuideAtor while a stop step waits for its
    /// trigger.
    /// </summary>
    public static bool BPathfindEnd = false;

    /// <summary>
    /// 加载新手引导
    /// </summary>
    public void InitNoviceGuide()
    {
        // 前端硬编码，引导时方向键强制变化
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.SetGuideDirKey();
        }

        int level = CGameWorld.MainRole().GetLevel();
        // Ids of 100 or more are kept as they are, for example one set by SetId. Smaller ids are
        // replaced by the saved guide progress attribute.
        if (m_iId < 100)
        {
            m_iId = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_YIN_DAO);
        }

        // Example: level 2 with saved id 3 loads and starts group 3; level 4 or id 7 starts
        // nothing. Load must succeed because it fills m_oAllGuide, which SetCurGuide reads.
        if (level <= MAX_GUIDE_LVL && m_iId < MAX_GUIDE_ID && Load())
        {
            IsInNewGuide = true;

            // Must run before InitGuideInfo, which does nothing while StGuide is null.
            SetCurGuide();
            CGameWorld.GetUIManager().AddWindow("guidepanel", 0f, false);

            InitGuideInfo();
        }
    }

    /// <summary>
    /// Resets progress and mode for an account switch. The loaded config arrays and dictionary stay
    /// as they are, so Load returns true at once afterwards.
    /// </summary>
    public void ClearAndQiehuanAccount()
    {
        m_iId = 0;
        StGuide = null;
        m_bLaterGuide = false;
    }

    /// <summary>
    /// Always restarts at step 0 of group m_iId. In later mode, one step is skipped when skip mode
    /// 1 meets a set main click flag, or skip mode 2 meets a cleared arrow click flag. If the group
    /// is missing, StGuide keeps its previous value.
    /// </summary>
    private void SetCurGuide()
    {
        m_ikeyId = 0;
        if (m_oAllGuide.ContainsKey(m_iId))
        {
            if (m_ikeyId < m_oAllGuide[m_iId].Count)
            {
                StGuide = m_oAllGuide[m_iId][m_ikeyId];
                if (m_bLaterGuide)
                {
                    if ((StGuide.m_iSkip == GUIDE_SKIP_STEP && IcCommonUIManager.Instance.MainCityManage.m_bMainClick) ||
                       (StGuide.m_iSkip == GUIDE_SKIP_STEP_SECOND && !IcCommonUIManager.Instance.MainCityManage.m_bArrowClick))
                    {
                        m_ikeyId += 1;
                        if (m_ikeyId < m_oAllGuide[m_iId].Count)
                        {
                            StGuide = m_oAllGuide[m_iId][m_ikeyId];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The coroutine is hosted on the resources object because this class is not a MonoBehaviour.
    /// </summary>
    private void InitGuideInfo()
    {
        if (StGuide == null)
        {
            return;
        }

        // 解决界面加载时阻塞导致中断的问题
        CGameWorld.GetResources().StartCoroutine(this.InitGuideAtor());
    }

    // 解决引导开始时，界面没有加载，查找不到界面导致引导报日志的问题
    private IEnumerator InitGuideAtor()
    {
        if (StGuide == null)
        {
            yield break;
        }

        // 暂停步骤
        if (StGuide.m_bStop)
        {
            // Stop steps wait for a trigger, polling every 0.2 s. Novice ids 4 and 5 wait for
            // main-city conditions and other novice ids wait for navigation pathfinding to end.
            // Later id 15 waits for folder and arrow flags, id 17 for pathfinding, and other later
            // ids for the main-city condition.
            if (!m_bLaterGuide)
            {
                // 等寻路结束
                BPathfindEnd = false;
                if (StGuide.m_iId == 4 || StGuide.m_iId == 5)
                {
                    while (!BPathfindEnd)
                    {
                        yield return new WaitForSeconds(0.2f);
                        BPathfindEnd = (!CGameWorld.GetUIDataManager().BIsMainCitySwitchClicked && IcCommonUIManager.Instance.MainCityManage.m_bMainClick);
                    }
                }
                else
                {
                    // Called before the poll loop; the loop then reads GetPathfindingEnd until it
                    // reports true.
                    CGameWorld.MainRole().GetRoleMove().GetNavSys().InitPathfindingEnd();
                    while (!BPathfindEnd)
                    {
                        yield return new WaitForSeconds(0.2f);
                        BPathfindEnd = CGameWorld.MainRole().GetRoleMove().GetNavSys().GetPathfindingEnd();
                    }
                }
            }
            else
            {
                BPathfindEnd = false;
                if (StGuide.m_iId == 15)
                {
                    while (!BPathfindEnd)
                    {
                        yield return new WaitForSeconds(0.2f);
                        BPathfindEnd = (!CGameWorld.GetUIDataManager().BIsMainCityFolderClicked && !IcCommonUIManager.Instance.MainCityManage.m_bArrowClick);
                    }
                }
                else if(StGuide.m_iId == 17)
                {
                    CGameWorld.MainRole().GetRoleMove().GetNavSys().InitPathfindingEnd();
                    while (!BPathfindEnd)
                    {
                        yield return new WaitForSeconds(0.2f);
                        BPathfindEnd = CGameWorld.MainRole().GetRoleMove().GetNavSys().GetPathfindingEnd();
                    }
                }
                else
                {
                    while (!BPathfindEnd)
                    {
                        yield return new WaitForSeconds(0.2f);
                        BPathfindEnd = (!CGameWorld.GetUIDataManager().BIsMainCitySwitchClicked && IcCommonUIManager.Instance.MainCityManage.m_bMainClick);
                    }
                }
            }
        }

        // StGuide is a public property that other calls can clear during the waits above, so it is
        // checked again here.
        if (StGuide == null)
        {
            yield break;
        }

        // A nonzero button index looks up a slot in the back container UI; otherwise the target is
        // found by its full scene path.
        if (StGuide.m_isButtonGuideIndex != 0)
        {
            if (IcCommonUIManager.Instance.BackContainerUI != null)
            {
                var Obj = IcCommonUIManager.Instance.BackContainerUI.GetSlotPositionWithType(StGuide.m_isButtonGuideIndex);
                if (Obj != null)
                {
                    m_guidePrefab = Obj;
                }
            }
        }
        else
        {
            m_guidePrefab = GameObject.Find(StGuide.m_fullPath);
        }
        // 等待界面加载
        while (null == m_guidePrefab || (!m_guidePrefab.activeSelf))
        {
            yield return new WaitForSeconds(0.5f);

            // The lookup is retried every 0.5 s only while the target is null. A target that is
            // found but inactive is waited on without a new lookup. This loop has no time limit.
            if (null == m_guidePrefab)
            {
                if (StGuide != null && StGuide.m_isButtonGuideIndex != 0)
                {
                    if (IcCommonUIManager.Instance.BackContainerUI != null)
                    {
                        var Obj = IcCommonUIManager.Instance.BackContainerUI.GetSlotPositionWithType(StGuide.m_isButtonGuideIndex);
                        if (Obj != null)
                        {
                            m_guidePrefab = Obj;
                        }
                    }
                }
                else
                {
                    m_guidePrefab = GameObject.Find(StGuide.m_fullPath);
                }        
            }
        }

        // Checked again after the wait for the target UI object.
        if (StGuide == null)
        {
            yield break;
        }

        // A target without its own UIPanel gets one at depth 11. Turning the object off and on
        // again runs its disable and enable hooks with the new panel present.
        UIPanel guidePanel = m_guidePrefab.GetComponent<UIPanel>();
        if (guidePanel == null)
        {
            guidePanel = m_guidePrefab.AddComponent<UIPanel>();
            if (guidePanel != null)
            {
                guidePanel.depth = 11;
                m_guidePrefab.SetActive(false);
                m_guidePrefab.SetActive(true);
            }
        }

        UIButton guideButton = m_guidePrefab.GetComponent<UIButton>();
        if (guideButton == null)
        {
            guideButton = m_guidePrefab.AddComponent<UIButton>();
        }

        // The next step waits until the loading screen is gone, polling every 0.2 s.
        bool bShowLoading = CGameWorld.GetUIManager().IsShowLoading();
        // 等loading界面消失之后再继续下一步
        while (bShowLoading)
        {
            yield return new WaitForSeconds(0.2f);
            bShowLoading = CGameWorld.GetUIManager().IsShowLoading();
        }

        // HandleGuideEnd and EndGuide move the target back to the UI layer.
        NGUITools.SetLayer(m_guidePrefab, CUtil.GuideLayer_0_31);
        // 如果GuidePanel已加载
        IcGuidePanelManager manager = IcCommonUIManager.Instance.GuidePanelManager;
        if (manager != null)
        {
            manager.SetGuideOperate(m_guidePrefab, StGuide);
        }
        else  // 否则等待加载
        {
            // Waits up to 5 s of frame time for the manager. If it is still null, the step is not
            // handed to any panel, but its voice still plays.
            float timeOut = 5f;
            float acTime = 0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = IcCommonUIManager.Instance.GuidePanelManager;
            }

            if (manager != null)
            {
                manager.SetGuideOperate(m_guidePrefab, StGuide);
            }
        }

        // 引导语音
        PlayMusic();
    }

    /// <summary>
    /// The setter also sets the joystick panel's active state to the same value.
    /// </summary>
    public bool IsInNewGuide
    {
        get { return m_isInNewGuide; }
        set
        {
            m_isInNewGuide = value;
            SetJoyPanel(value);
        }
    }

    /// <summary>
    /// A panel that is found is cached; if none is found, the search is repeated on the next call.
    /// </summary>
    private void SetJoyPanel(bool bShow)
    {
        if (m_joyPanel == null)
        {
            m_joyPanel = GameObject.Find(JOY_PANEL_PATH);
        }
        if (m_joyPanel == null)
        {
            return;
        }

        m_joyPanel.SetActive(bShow);
    }

    /// <summary>
    /// 加载(新手引导数据)
    /// </summary>
    public bool Load()
    {
        return LoadNoviceGuide();
    }

    public bool LoadNoviceGuide()
    {
        // The config is read only once; later calls return true without touching the file.
        if (m_oGuideData != null)
        {
            return true;
        }

        string path = "otherdata/attrres/new_guide";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(path, false);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // The row count is read from the line after the keyword and sizes the array.
        int lines = 0;
        if (!file.TextGetInt(out lines, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        m_oGuideData = new stGuide[lines];

        int i = 0;
        int temp = 0;
        stGuide info = null;
        for (i = 0; i < lines; i++)
        {
            info = new stGuide();
            if (!file.TextGetInt(out info.m_iId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iKeyFrame, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_isButtonGuideIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iSkip, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iBeginStep, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iHandDir, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iWidth, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iHeight, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iSidePos, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out info.m_iSiderDir, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetString(out info.m_strDialog, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetString(out info.m_qiangZhiDialog, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetString(out info.m_strMusic, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!file.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // A stop column of 1 sets the flag; any other number leaves it false.
            info.m_bStop = temp == 1 ? true : false;
            if (!file.TextGetString(out info.m_fullPath, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_oGuideData[i] = info;

            file.NextLine();
        }

        // 做成Dic方便查找
        HandleGuideData();

        // The loop returns early on any read failure, so reaching this point means i equals lines
        // and the result is true.
        return (i == lines) ? true : false;
    }

    /// <summary>
    /// Groups rows by id, keeping file order, so m_ikeyId counts steps in the order they appear.
    /// Example: rows with ids 0, 0, 1 give {0: [row0, row1], 1: [row2]}. The dictionary is cleared
    /// first so a rerun does not duplicate steps.
    /// </summary>
    private void HandleGuideData()
    {
        if (m_oGuideData == null)
        {
            return;
        }

        m_oAllGuide.Clear();

        for (int i = 0; i < m_oGuideData.Length; i++)
        {
            stGuide guideData = m_oGuideData[i];
            List<stGuide> oTempData = null;
            if (!m_oAllGuide.TryGetValue(guideData.m_iId, out oTempData))
            {
                oTempData = new List<stGuide>();
                m_oAllGuide.Add(guideData.m_iId, oTempData);
            }
            m_oAllGuide[guideData.m_iId].Add(guideData);
        }

        InitGoddessPos();
    }

    /// <summary>
    /// Set back to false through the game world's guide manager whenever SetNextGuide moves to a
    /// next step in the same group.
    /// </summary>
    public bool m_bRefreshItem = false;

    /// <summary>
    /// 引导结束
    /// </summary>
    public void HandleGuideEnd()
    {
        // The layer is restored and the panel is cleared only when a target is held.
        if (m_guidePrefab != null)
        {
            NGUITools.SetLayer(m_guidePrefab, CUtil.UILayer_0_31);
            m_guidePrefab = null;
            if (IcCommonUIManager.Instance.GuidePanelManager != null)
            {
                IcCommonUIManager.Instance.GuidePanelManager.ClearOperate();
            }
        }

        // 一个步骤引导结束
        SetNextGuide();

        // 是否全部引导结束
        if (m_bLaterGuide)
        {
            // Later mode ends once SetNextGuide finds no step.
            if (StGuide == null)
            {
                IsInNewGuide = false;
                CGameWorld.GetUIManager().RemoveWindow("guidepanel", false);
                return;
            }
            m_iId = StGuide.m_iId;
        }
        else
        {
            // 前端硬编码，引导时方向键强制变化
            if (IcCommonUIManager.Instance != null)
            {
                IcCommonUIManager.Instance.SetGuideDirKey();
            }

            // Novice mode ends on a null step, level above 3, or a group id of 7 or more. Example:
            // finishing group 6 moves SetNextGuide to id 7, so the guide closes here.
            int level = CGameWorld.MainRole().GetLevel();
            if (StGuide == null || level > MAX_GUIDE_LVL || StGuide.m_iId >= MAX_GUIDE_ID)
            {
                IsInNewGuide = false;
                CGameWorld.GetUIManager().RemoveWindow("guidepanel", false);
                return;
            }
            m_iId = StGuide.m_iId;
        }

        // Restarts the coroutine for the step SetNextGuide selected.
        CGameWorld.GetResources().StartCoroutine(this.InitGuideAtor());
    }

    /// <summary>
    /// 引导结束
    /// </summary>
    public void EndGuide()
    {
        // Unlike HandleGuideEnd, this does not advance the step or close the guide window; it
        // restores the layer and sets BChangeNowTask only when a target is held.
        if (m_guidePrefab != null)
        {
            NGUITools.SetLayer(m_guidePrefab, CUtil.UILayer_0_31);
            m_guidePrefab = null;
            CGameWorld.GetTaskManager().BChangeNowTask = true;
        }
    }

    /// <summary>
    /// 加载(功能引导--双指长按坐骑引导操作)
    /// </summary>
    public bool FunctionGuideLoad()
    {
        return true;
    }

    /// <summary>
    /// 加载(功能引导数据)
    /// </summary>
    private void HandleFunctionGuideData()
    {
        for (int i = 0; i < m_oFunctionGuideData.Length; i++)
        {
            stGuide oGuideData = m_oFunctionGuideData[i];
            if (!m_oAllFunctionGuide.ContainsKey(oGuideData.m_iId))
            {
                List<stGuide> oTempData = new List<stGuide>();
                m_oAllFunctionGuide.Add(oGuideData.m_iId, oTempData);
            }
            m_oAllFunctionGuide[oGuideData.m_iId].Add(oGuideData);
        }
    }

    /// <summary>
    /// 判断功能引导信息是否存在
    /// </summary>
    /// <param name="iId">引导Id</param>
    /// <param name="iKeyId">次序</param>
    /// <param name="pGuide">返回引导信息</param>
    public bool IsExistFunctionGuide(int iId, int iKeyId, out stGuide pGuide)
    {
        // Every path sets BExistFunctionGuide to the value it returns, and pGuide stays null
        // whenever the result is false.
        pGuide = null;
        // Only ids 0 to 36 are accepted. An id in that range that was never added is also
        // rejected.
        if (iId < 0 || iId >= MAX_FUNCTION_GUIDE_NUM)
        {
            BExistFunctionGuide = false;
            return false;
        }

        List<stGuide> oTempGuide = new List<stGuide>();
        if (!m_oAllFunctionGuide.TryGetValue(iId, out oTempGuide))
        {
            BExistFunctionGuide = false;
            return false;
        }
        int iCount = oTempGuide.Count;
        if (iKeyId < 0 || iKeyId >= iCount)
        {
            BExistFunctionGuide = false;
            return false;
        }

        pGuide = oTempGuide[iKeyId];
        BExistFunctionGuide = true;
        return true;
    }

    /// <summary>
    /// 标志当前功能引导信息是否存在
    /// </summary>
    public bool BExistFunctionGuide
    {
        get;
        set;
    }

    /// <summary>
    /// 获取寻路信息
    /// </summary>
    /// 
    public stGuide GetPathfindGuide()
    {
        // Returns step 0 of group 0 when that group has steps, otherwise null.
        if (m_oAllGuide.ContainsKey(PATHFIND_ID) && m_oAllGuide[PATHFIND_ID].Count > 0)
        {
            return m_oAllGuide[PATHFIND_ID][PATHFIND_KEY_ID];
        }
        return null;
    }

    /// <summary>
    /// 获取引导实例
    /// </summary>
    public stGuide GetGuideById(int id)
    {
        // Returns only the first step of the group.
        if (m_oAllGuide.ContainsKey(id))
        {
            return m_oAllGuide[id][0];
        }
        return null;
    }

    ///设置引导ID值
    public void SetId(int id = 0)
    {
        // Zero or a negative id reloads the saved progress; a positive id is used as given.
        if (id <= 0)
            m_iId = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_YIN_DAO);
        else
            m_iId = id;
    }

    ///设置引导Key值
    public int KeyId
    {
        // SetCurGuide resets m_ikeyId to 0 when a guide starts, so a value set here matters only
        // to SetNextGuide, which advances from it.
        set { m_ikeyId = value; }
    }

    public EGuideStep GuideStep
    {
        get { return m_guideStep; }
        set { m_guideStep = value; }
    }

    private void PlayMusic()
    {
        if (StGuide == null)
        {
            return;
        }
        if (!IsInNewGuide)
        {
            return;
        }

        // A config value of "0" gives "newguide/0" and is not played; a value such as "a1" plays
        // "newguide/a1". Nothing plays unless a guide is running.
        string strVoiceName = StGuide.m_strMusic;
        strVoiceName = string.Format("newguide/{0}", strVoiceName);
        if (!string.IsNullOrEmpty(strVoiceName) && strVoiceName != "newguide/0")
        {
            IcAudioSystem.Instance.PlaySound(strVoiceName, 1, false);
        }
    }

    /// <summary>
    /// 获得当前引导	
    /// </summary>
    public stGuide StGuide { get; set; }

    public void SetGuideId(int id)
    {
    }
    //引导结束后设置下一步
    public void SetNextGuide()
    {
        // Clears the current step first. It then tries the next step in the same group, and
        // GuideStep takes that step's begin event.
        StGuide = null;
        bool isSet = false;
        if (m_oAllGuide.ContainsKey(m_iId))
        {
            m_ikeyId += 1;
            if (m_ikeyId < m_oAllGuide[m_iId].Count)
            {
                StGuide = m_oAllGuide[m_iId][m_ikeyId];
                GuideStep = (EGuideStep)StGuide.m_iBeginStep;
                isSet = true;
                CGameWorld.GetGuideManager().m_bRefreshItem = false;
            }

            // Later mode applies skip rules to the chosen step. If a jump runs past the end of the
            // list, StGuide keeps the step chosen before it.
            if (StGuide != null && m_bLaterGuide)
            {
                if ((StGuide.m_iSkip == GUIDE_SKIP_STEP && IcCommonUIManager.Instance.MainCityManage.m_bMainClick) ||
                  (StGuide.m_iSkip == GUIDE_SKIP_STEP_SECOND && !IcCommonUIManager.Instance.MainCityManage.m_bArrowClick))
                {
                    m_ikeyId += 1;
                    if (m_ikeyId < m_oAllGuide[m_iId].Count)
                    {
                        StGuide = m_oAllGuide[m_iId][m_ikeyId];
                        GuideStep = (EGuideStep)StGuide.m_iBeginStep;
                        isSet = true;
                    }
                }

                // 是否领取装备
                if (StGuide.m_iSkip == GUIDE_SKIP_STEP_THRID && CGameWorld.MainRole().GetBackPack().Count(22001) <= 0)
                {
                    // Example: at key 2 with skip mode 3 and a backpack count of 0, the key
                    // becomes 5.
                    m_ikeyId += 3;
                    if (m_ikeyId < m_oAllGuide[m_iId].Count)
                    {
                        StGuide = m_oAllGuide[m_iId][m_ikeyId];
                        GuideStep = (EGuideStep)StGuide.m_iBeginStep;
                        isSet = true;
                    }
                }
                // Skip mode 6 ends the later guide at this step.
                if (StGuide.m_iSkip == GUIDE_SKIP_STEP_USESKILL)
                {
                    StGuide = null;
                }
            }
        }

        // 强制引导结束
        if(StGuide == null && m_bLaterGuide)
        {
            // Once a later guide has run out of steps, groups 100 and 1000 pass SendYinDaoData
            // either 1100, when the event count is 1, or the group id.
            m_ikeyId += 1;
            if(m_ikeyId >= m_oAllGuide[m_iId].Count)
            {
                if (m_iId == 100)
                {
                    int getLastEquipEvent = IcCommonUIManager.Instance.GetDoEventNum(22, 3);
                    if (getLastEquipEvent == 1)
                    {
                        getLastEquipEvent = 1100;
                    }
                    else
                    {
                        getLastEquipEvent = m_iId;
                    }
                    CGameWorld.MainRole().SendYinDaoData(getLastEquipEvent);
                }
                if (m_iId == 1000)
                {
                    int getLastItemEvent = IcCommonUIManager.Instance.GetDoEventNum(22, 2);
                    if (getLastItemEvent == 1)
                    {
                        getLastItemEvent = 1100;
                    }
                    else
                    {
                        getLastItemEvent = m_iId;
                    }

                    CGameWorld.MainRole().SendYinDaoData(getLastItemEvent);
                }
            }
        }


        // In novice mode, once no step is left, the next group id starts at its first step whose
        // skip mode is not 1. If every step has skip mode 1, StGuide ends up as the last one. The
        // new id is passed to SendYinDaoData.
        if (!isSet && !m_bLaterGuide)
        {
            m_iId += 1;
            m_ikeyId = 0;
            if (m_oAllGuide.ContainsKey(m_iId))
            {
                for (int i = 0; i <m_oAllGuide[m_iId].Count; i++)
                {
                    m_ikeyId = i;
                    StGuide = m_oAllGuide[m_iId][m_ikeyId];
                    if (StGuide.m_iSkip == GUIDE_SKIP_STEP)
                    {
                        continue;
                    }
                    GuideStep = (EGuideStep)StGuide.m_iBeginStep;
                    isSet = true;
                    break;
                }
            }
            CGameWorld.MainRole().SendYinDaoData(m_iId);
        }
    }

    /// <summary>
    /// Returns the step list for an id, adding an empty list when the id is absent.
    /// </summary>
    private List<stGuide> GetAllGuide(int iId)
    {
        List<stGuide> oArr = null;
        if (!m_oAllGuide.TryGetValue(iId, out oArr))
        {
            oArr = new List<stGuide>();
            m_oAllGuide.Add(iId, oArr);
        }
        return oArr;
    }

    /// <summary>
    /// A 3x3 grid where index = row * 3 + column. Rows have y = 70, 0 and -210; columns have x =
    /// -300, 0 and 340. Example: index 5 is (340, 0, 0).
    /// </summary>
    private void InitGoddessPos()
    {
        m_goddessPoss[0] = new Vector3(-300, 70, 0);
        m_goddessPoss[1] = new Vector3(0, 70, 0);
        m_goddessPoss[2] = new Vector3(340, 70, 0);

        m_goddessPoss[3] = new Vector3(-300, 0, 0);
        m_goddessPoss[4] = new Vector3(0, 0, 0);
        m_goddessPoss[5] = new Vector3(340, 0, 0);

        m_goddessPoss[6] = new Vector3(-300, -210, 0);
        m_goddessPoss[7] = new Vector3(0, -210, 0);
        m_goddessPoss[8] = new Vector3(340, -210, 0);
    }

    /// <summary>
    /// 获得引导女神位置
    /// </summary>
    public Vector3 GetGoddessPos(int pos)
    {
        // An index outside 0 to 8 returns Vector3.zero.
        Vector3 vTemp = Vector3.zero;
        if (pos < 0 || pos >= MAX_GODDESS_POS_INDEX)
        {
            return vTemp;
        }
        return m_goddessPoss[pos];
    }
    #endregion

    #region 字段定义

    /// <summary>
    /// Maps group id to its steps in file order; filled by HandleGuideData.
    /// </summary>
    private Dictionary<int, List<stGuide>> m_oAllGuide = new Dictionary<int, List<stGuide>>();
    private Dictionary<int, List<stGuide>> m_oAllFunctionGuide = new Dictionary<int, List<stGuide>>();

    private GameObject m_guidePrefab = null;

    private EGuideStep m_guideStep = EGuideStep.EGS_Click_Task_Pathfinding;

    private bool m_isInNewGuide = false;
    /// <summary>
    /// Module values below 7 are ignored. Once set, m_bLaterGuide stays true until
    /// ClearAndQiehuanAccount.
    /// </summary>
    public void SetLaterGuide(NewGuideModule eModule)
    {
        if ((int)eModule < MAX_GUIDE_ID)
        {
            return;
        }
        m_bLaterGuide = true;
        InitLaterNoviceGuide(eModule);
    }

    // 引导开启
    private void InitLaterNoviceGuide(NewGuideModule eModule)
    {
        // Unlike InitNoviceGuide, there is no level check, and the group id comes straight from
        // the module.
        m_iId = (int)eModule;
        if (Load())
        {
            IsInNewGuide = true;

            SetCurGuide();
            CGameWorld.GetUIManager().AddWindow("guidepanel", 0f, false);
            InitGuideInfo();
        }        
    }

    private GameObject m_joyPanel;

    private stGuide[] m_oGuideData;			// 配置数据

    private stGuide[] m_oFunctionGuideData;	// 操作功能引导配置数据

    /// <summary>
    /// Group id of the current guide; selects the list in m_oAllGuide.
    /// </summary>
    private int m_iId;						//新手引导步骤
    /// <summary>
    /// Index of the current step within the m_iId group.
    /// </summary>
    private int m_ikeyId;					//帧

    private stGuide m_stGuide;

    /// <summary>
    /// Chooses the skip rules and end conditions used by SetCurGuide, SetNextGuide and
    /// HandleGuideEnd.
    /// </summary>
    private bool m_bLaterGuide = false;

    private Vector3[] m_goddessPoss = new Vector3[MAX_GODDESS_POS_INDEX];

    #endregion
}
