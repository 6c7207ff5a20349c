using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 新手引导面板管理类
/// </summary>
public class IcGuidePanelManager : MonoBehaviour
{
    // Finger 的尺寸
    private const int FINGER_WIDTH_HALF = 20;
    /// <summary>
    /// Half-extents of the finger sprite; the finger is offset by the half height so its tip sits
    /// on the highlight box edge, e.g. box height 100 puts it 50 + 65 = 115 units from the box
    /// centre.
    /// </summary>
    private const int FINGER_HEIGHT_HALF = 65;

    // GuideText 的尺寸
    private const int BG_WIDTH = 600;
    private const int BG_HEIGHT = 400;
    
    // 手指指示的方向
    private const int DIR_NONE = -1;
    /// <summary>
    /// Values of stGuide.m_iHandDir; DIR_NONE hides both finger and box, and any other unlisted
    /// value leaves the finger where it was.
    /// </summary>
    private const int DIR_UP = 0;
    private const int DIR_DOWN = 1;
    private const int DIR_LEFT = 2;
    private const int DIR_RIGHT = 3;

    // 退出按钮
    [SerializeField] private GameObject m_quitButton;
    float m_oldTime = 0;
    int m_guideNum = 0;
    [SerializeField] private UIAtlas m_shareAtlas; // 共用Atlas

    /// <summary>
    /// 引导信息
    /// </summary>
    private stGuide m_pGuide = null;
    /// <summary>
    /// 指示的物体
    /// </summary>
    private UnityEngine.GameObject m_pGuideObj = null;

    // 手指图片
    [SerializeField] private UISprite m_finger;
    
    // 按钮框
    [SerializeField] private UISprite m_btnKuang;

    // 手指TWEEN时间
    private float m_fingerTime = 0.5f;
    
    // 手指TWEEN范围
    private float m_fingerPos = 5f;

    // 引导文本
    [SerializeField] private Transform m_guideText;
    
    // 文本
    [SerializeField] private UILabel m_guideTextLab;

    // 文本方框
    [SerializeField] private UISprite m_guideTextBg;

    // 表图标
    [SerializeField] private UISprite m_godnessIcon;
    
    // 按钮框初始位置
    private Vector3 m_areaPos = Vector3.zero;

    /// <summary>
    /// The label lookup runs before the null checks below, so a missing quit button throws here and
    /// stops the rest of Start.
    /// </summary>
    void Start ()
    {
        m_quitButton.transform.FindChild( "Label" ).GetComponent<UILabel>().text = Language.Get("BtnEndGuild");

        // 初始化按钮状态
        if (m_quitButton != null)
        {
            m_quitButton.SetActive(false);
        }

        // 等待加载界面结束
        StartCoroutine(ShowQuitAtor());

        // 退出按钮
        if (m_quitButton != null)
        {
            UIEventListener.Get(m_quitButton).onClick = TriggerQuitEvent;
        }

        // Registers this panel globally; OnDestroy clears it so the shared manager never holds a
        // destroyed panel.
        IcCommonUIManager.Instance.GuidePanelManager = this;
    }

    /// <summary>
    /// 等待加载界面结束
    /// </summary>
    IEnumerator ShowQuitAtor()
    {
        // Only waits for the loading screen to close; the quit button stays inactive afterwards
        // because nothing here reactivates it.
        bool bShowLoading = CGameWorld.GetUIManager().IsShowLoading();
        while (bShowLoading)
        {
            yield return new WaitForSeconds(0.2f);
            bShowLoading = CGameWorld.GetUIManager().IsShowLoading();
        }
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.GuidePanelManager = null;
    }

    /// <summary>
    /// 点击触发 退出新手引导
    /// </summary>
    /// <param name="go"></param>
    void TriggerQuitEvent(GameObject go)
    {
        IcMessageBox.ShowMessage(
            Language.Get("Text_QuitNewGuide"),
            Language.Get("OK"), Language.Get("Cancel"),
            this.SkipOk, this.SkipCancle);
        return;
    }

    /// <summary>
    /// 初始化引导信息
    /// </summary>
    void InitGuideInfo()
    {
        IcGuideManager pGuideMgr = CGameWorld.GetGuideManager();
        if (pGuideMgr == null)
        {
            return;
        }
        stGuide stGuide = pGuideMgr.StGuide;
        if (stGuide == null)
        {
            return;
        }

        GameObject guideObj = GameObject.Find(stGuide.m_fullPath);
        if (guideObj != null)
        {
            NGUITools.SetLayer(guideObj, CUtil.GuideLayer_0_31);
        }
    }

    void Update()
    {
        float tempTime = Time.time;
        // A burst of skip taps expires 1.2 seconds after the first one, so the counter only
        // reaches 3 with quick taps.
        if (tempTime > m_oldTime + 1.2f)
        {
            m_oldTime = 0;
            m_guideNum = 0;
        } 
    }

    /// <summary>
    /// 点击跳过时，弹出提示框
    /// </summary>
    public void ShowSkipGuide()
    {
        // The first tap of a burst stamps the time that Update measures the 1.2 second window
        // from.
        if (m_guideNum == 0)
        {
            m_oldTime = Time.time;
        }
        m_guideNum++;
        // Three taps within the window open the confirm dialog; every later tap in the same burst
        // opens it again.
        if (m_guideNum >= 3)
        {
            IcMessageBox.ShowMessage(
            Language.Get("Text_QuitNewGuide"),
            Language.Get("OK"), Language.Get("Cancel"),
            this.SkipOk, this.SkipCancle);
        }
    }

    /// <summary>
    /// 确认是否退出引导
    /// </summary>
    /// <param name="parms">回传参数</param>
    void SkipOk(object[] parms)
    {
        // Resets the tap burst so a later guide starts counting from zero.
        m_oldTime = 0;
        m_guideNum = 0;
        OnTriggerSkipButton();
    }

    /// <summary>
    /// 当前引导结束
    /// </summary>
    public void OnTriggerSkipButton()
    {
        // Dereferences the manager before the null check below, so a null manager throws here.
        CGameWorld.GetGuideManager().IsInNewGuide = false;

        IcGuideManager pGuideMgr = CGameWorld.GetGuideManager();
        if (pGuideMgr == null)
        {
            return;
        }
        stGuide stGuide = pGuideMgr.StGuide;
        // Ids below 100 are all reported as 99; ids of 100 or more are sent as they are.
        int id = 99;
        if (stGuide.m_iId >= 100)
        {
            id = stGuide.m_iId;
        }

        CGameWorld.MainRole().SendYinDaoData(id);

        CGameWorld.GetGuideManager().EndGuide();

        // Hide the indicators and strip the overlay panel before the window is removed and the
        // guide state is reset.
        ClearOperate();

        // 移除panel
        CGameWorld.GetUIManager().RemoveWindow("guidepanel", false);

        // 引导结束后重置状态
        CGameWorld.GetGuideManager().ClearAndQiehuanAccount();
    }

    /// <summary>
    /// 取消退出引导
    /// </summary>
    /// <param name="args">回传参数</param>
    void SkipCancle(object[] args)
    {
        m_oldTime = 0;
        m_guideNum = 0;
    }

    /// <summary>
    /// 隐藏所有引导指示
    /// </summary>
    public void ClearOperate()
    {
        // 箭头
        if (m_finger != null)
        {
            m_finger.enabled = false;
        }
        // 选框
        if (m_btnKuang != null)
        {
            m_btnKuang.enabled = false;
        }
        // 引导文本
        GuideTextEnable = false;

        // 遮罩清除
        if (m_pGuideObj != null)
        {
            // 隐藏旧引导Panel
            UIPanel oldGuidePanel = m_pGuideObj.GetComponent<UIPanel>();
            if (oldGuidePanel != null)
            {
                // Destroys only the UIPanel component on the target, leaving the target object
                // itself in place.
                GameObject.Destroy(oldGuidePanel);
            }
        }
    }

    /// <summary>
    /// 显示当前引导
    /// </summary>
    public void SetGuideOperate(GameObject pGuideObj, stGuide pGuide)
    {
        if (pGuideObj == null || pGuide == null)
        {
            return;
        }

        m_pGuideObj = pGuideObj;

        // Converts the target's world position into the common UI root's local space so the box
        // and finger share its coordinates.
        Vector3 temp = IcCommonUIManager.Instance.transform.InverseTransformPoint(pGuideObj.transform.position);
        m_areaPos = new Vector3(temp.x, temp.y, 0);

        m_pGuide = pGuide;

        // 设置文本和箭头方向
        SetFingerPosDir();

        // 设置引导文本坐标
        SetGuideTextPos();

        // 设置表图标
        SetGodnessPos();
    }

    /// <summary>
    /// 根据左下角信息设置Finger的位置和方向
    /// </summary>
    private void SetFingerPosDir()
    {
        Vector3 btnKuangLocalPos = new Vector3(m_areaPos.x, m_areaPos.y, 0);
        if (m_pGuide != null)
        {
            if (m_finger != null)
            {
                if (m_pGuide.m_iHandDir == DIR_NONE)
                {
                    m_finger.enabled = false;
                    // m_btnKuang is not null-checked here, unlike in ClearOperate, so it must be
                    // assigned.
                    m_btnKuang.enabled = false;
                }
                else
                {
                    m_finger.enabled = true;
                    m_btnKuang.enabled = true;
                }

                m_btnKuang.cachedTransform.localPosition = btnKuangLocalPos;
                m_btnKuang.height = m_pGuide.m_iHeight;
                m_btnKuang.width = m_pGuide.m_iWidth;

                switch (m_pGuide.m_iHandDir)
                {
                    case DIR_UP:
                        m_finger.cachedTransform.rotation = Quaternion.identity;
                        // Finger sits below the box: box half height plus finger half height, e.g.
                        // box at y=0, height 100 gives y=-115; it then bobs 5 units further out.
                        m_finger.cachedTransform.localPosition =
                            new Vector3(
                                btnKuangLocalPos.x,
                                btnKuangLocalPos.y - m_pGuide.m_iHeight / 2 - FINGER_HEIGHT_HALF,
                                btnKuangLocalPos.z);

                        Vector3 localPos = m_finger.cachedTransform.localPosition;
                        TweenPosition tPos = TweenPosition.Begin(m_finger.gameObject, m_fingerTime,
                            new Vector3(localPos.x, localPos.y - m_fingerPos, localPos.z));
                        tPos.style = UITweener.Style.PingPong;
                        break;
                    case DIR_DOWN:
                        m_finger.cachedTransform.rotation = Quaternion.Euler(0, 0, 180);
                        m_finger.cachedTransform.localPosition =
                            new Vector3(
                                btnKuangLocalPos.x,
                                btnKuangLocalPos.y + m_pGuide.m_iHeight / 2 + FINGER_HEIGHT_HALF,
                                btnKuangLocalPos.z);

                        localPos = m_finger.cachedTransform.localPosition;
                        tPos = TweenPosition.Begin(m_finger.gameObject, m_fingerTime,
                            new Vector3(localPos.x, localPos.y + m_fingerPos, localPos.z));
                        tPos.style = UITweener.Style.PingPong;
                        break;
                    case DIR_LEFT:
                        m_finger.cachedTransform.rotation = Quaternion.Euler(0, 0, 90);
                        // For DIR_LEFT the finger sits to the right of the box and is rotated 90
                        // degrees, so it points left at the box.
                        m_finger.cachedTransform.localPosition =
                            new Vector3(
                                btnKuangLocalPos.x + m_pGuide.m_iWidth / 2 + FINGER_HEIGHT_HALF,
                                btnKuangLocalPos.y,
                                btnKuangLocalPos.z);

                        localPos = m_finger.cachedTransform.localPosition;
                        tPos = TweenPosition.Begin(m_finger.gameObject, m_fingerTime,
                            new Vector3(localPos.x + m_fingerPos, localPos.y, localPos.z));
                        tPos.style = UITweener.Style.PingPong;
                        break;
                    case DIR_RIGHT:
                        m_finger.cachedTransform.rotation = Quaternion.Euler(0, 0, -90);
                        m_finger.cachedTransform.localPosition =
                            new Vector3(
                                btnKuangLocalPos.x - m_pGuide.m_iWidth / 2 - FINGER_HEIGHT_HALF,
                                btnKuangLocalPos.y,
                                btnKuangLocalPos.z);

                        localPos = m_finger.cachedTransform.localPosition;
                        tPos = TweenPosition.Begin(m_finger.gameObject, m_fingerTime,
                            new Vector3(localPos.x - m_fingerPos, localPos.y, localPos.z));
                        tPos.style = UITweener.Style.PingPong;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 设置引导文本的Position
    /// </summary>
    private Vector3 GuideTextPos
    {
        set
        {
            if (m_guideText != null)
            {
                m_guideText.localPosition = value;
            }
        }
    }

    /// <summary>
    /// 设置引导文本是否可见
    /// </summary>
    private bool GuideTextEnable
    {
        set
        {
            if (m_guideText != null)
            {
                m_guideText.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// 设置引导文本坐标
    /// </summary>
    private void SetGuideTextPos()
    {
        if (m_pGuide == null || m_guideTextLab == null || m_guideTextBg == null)
        {
            return;
        }
        if (m_pGuide.m_iSidePos < 0)
        {
            GuideTextEnable = false;
        }
        else
        {
            GuideTextEnable = true;

            // 设置文本
            m_guideTextLab.text = m_pGuide.m_strDialog;
            // Reads the label size right after setting the text, so the label must resize to its
            // text for the background to fit; background gets 40 wide and 30 tall padding.
            int txtLen = m_guideTextLab.width;
            m_guideTextBg.width = txtLen + 40;
            m_guideTextBg.height = m_guideTextLab.height + 30;

            if (m_finger != null)
            {
                Vector3 arrowPos = m_finger.cachedTransform.localPosition;
                Vector3 m_bgScale = new Vector3(m_guideTextBg.width, m_guideTextBg.height, 1);

                // 文字横向显示
                if (m_pGuide.m_iHandDir == DIR_UP)
                {
                    Vector3 vecPos = new Vector3(arrowPos.x, arrowPos.y - FINGER_HEIGHT_HALF - 40,
                        arrowPos.z);
                    GuideTextPos = vecPos;

                    TweenPosition tPos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime,
                        new Vector3(vecPos.x, vecPos.y - m_fingerPos, vecPos.z));
                    tPos.style = UITweener.Style.PingPong;
                }
                else if (m_pGuide.m_iHandDir == DIR_DOWN)
                {
                    // For DIR_DOWN the text is also shifted 70 left of the finger and 60 above its
                    // outer end.
                    Vector3 vecPos = new Vector3(arrowPos.x - 70, arrowPos.y + FINGER_HEIGHT_HALF + 60, arrowPos.z);
                    GuideTextPos = vecPos;

                    TweenPosition tPos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime, 
                        new Vector3(vecPos.x, vecPos.y + m_fingerPos, vecPos.z));
                    tPos.style = UITweener.Style.PingPong;
                }
                else if (m_pGuide.m_iHandDir == DIR_LEFT)
                {
                    // The two FINGER_WIDTH_HALF terms cancel, so the offset is finger half height
                    // plus half the background width, e.g. 65 + 320 = 385 for a 640-wide
                    // background.
                    Vector3 vecPos = new Vector3(arrowPos.x - FINGER_WIDTH_HALF + FINGER_HEIGHT_HALF + m_bgScale.x / 2 + FINGER_WIDTH_HALF, 
                        arrowPos.y, arrowPos.z);
                    GuideTextPos = vecPos;
                    TweenPosition tPos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime, 
                        new Vector3(vecPos.x + m_fingerPos, vecPos.y, vecPos.z));
                    tPos.style = UITweener.Style.PingPong;
                }
                else
                {
                    // Any direction other than up, down or left, including DIR_NONE, places the
                    // text on the left side.
                    Vector3 vecPos = new Vector3(arrowPos.x - FINGER_HEIGHT_HALF - m_bgScale.x/2 - FINGER_WIDTH_HALF, 
                        arrowPos.y, arrowPos.z);
                    GuideTextPos = vecPos;
                    TweenPosition tPos = TweenPosition.Begin(m_guideText.gameObject, m_fingerTime, 
                        new Vector3(vecPos.x - m_fingerPos, vecPos.y, vecPos.z));
                    tPos.style = UITweener.Style.PingPong;
                }
            }
        }
    }

    /// <summary>
    /// 设置表是否可见
    /// </summary>
    private bool BGodnessEnable
    {
        set
        {
            if (m_godnessIcon != null)
            {
                m_godnessIcon.enabled = value;
            }
        }
    }

    /// <summary>
    /// 设置表的位置
    /// </summary>
    private Vector3 GodnessPos
    {
        set
        {
            if (m_godnessIcon != null)
            {
                m_godnessIcon.cachedTransform.localPosition = value;
            }
        }
    }

    /// <summary>
    /// 设置表图标坐标
    /// </summary>
    private void SetGodnessPos()
    {
        if (m_pGuide == null || m_godnessIcon == null)
        {
            return;
        }
        // The icon shows only for side positions 0 to 8, while the text shows for any side
        // position of 0 or more.
        if (m_pGuide.m_iSidePos < 0 || m_pGuide.m_iSidePos > 8)
        {
            BGodnessEnable = false;
        }
        else
        {
            BGodnessEnable = true;

            if (m_guideTextBg != null)
            {
                // Pins the icon near the top right corner of the text background, 10 units below
                // its top edge.
                GodnessPos = new Vector3(m_guideTextBg.width / 2, m_guideTextBg.height / 2 - 10, 0);
            }

            if (m_godnessIcon != null)
            {
                m_godnessIcon.MakePixelPerfect();
            }
        }
    }
}
