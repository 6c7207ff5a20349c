/*
 * Runs a FuMo PK result panel, using bet data read from CGameWorld's FuMo PK data manager. Start
 * registers the panel with IcCommonUIManager, loads boss and background textures, wires the tweens
 * and close button, and spins two role reels for the bet boss ids. ShowEndScrollEffect(true) then
 * shows failure text, or waits one second and plays a fight animation. That animation runs as a
 * chain of tween-finish callbacks that flip m_bStart between an in phase and an out phase, and it
 * ends by calling FightForPKBattle. ShowScrollNumResult shows a seven-digit result, and
 * ShowEndScrollEffect(false) waits one second before ShowWinAward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 伏魔商锅界面管理器
public class IcShangGuoPanelManage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_roleObj;
    /// <summary>
    /// Reel 0 shows the first bet boss id and reel 1 shows the second.
    /// </summary>
    [SerializeField]
    private IcWrapContent[] m_roleWrapContentObj = new IcWrapContent[2];
    [SerializeField]
    private GameObject m_closeBtn;

    [SerializeField]
    private UILabel m_failLabel;

    /// <summary>
    /// Copied from the data manager's m_iFight; 0 takes the failure path and blocks the award step.
    /// </summary>
    private int m_iFightPkWin = 0;
    /// <summary>
    /// First bet boss id, later used as an index into m_bossTextureContainer, so it must lie within
    /// that array.
    /// </summary>
    private int m_iBossID = 0;
    [SerializeField]
    private GameObject m_numObj;
    [SerializeField]
    private IcWrapContent[] m_winNumResult = new IcWrapContent[7];
    [SerializeField]
    private UILabel m_awardDesLabel;
    /// <summary>
    /// Created once under m_scrollFightEffectParent and reused on later calls.
    /// </summary>
    private GameObject m_scrollFightEffect;
    [SerializeField]
    private GameObject m_scrollFightEffectParent;
    [SerializeField]
    private GameObject m_scrollFightEffectChild;
    [SerializeField]
    private UITexture m_vsTexture;
    /// <summary>
    /// Holds the GetTmpPic result; OnDestroy unloads the texture only when this is false.
    /// </summary>
    private bool m_bUpdateLoadingVSTexture = false;
    [SerializeField]
    private UITexture m_scrollBGTexture;
    private bool m_bUpdateLoadingScrollBGTexture = false;
    [SerializeField]
    private GameObject m_fightAnimatObj;
    [SerializeField]
    private TweenAlpha m_fightAnimatTweenAlpha;
    [SerializeField]
    private TweenPosition[] m_fightAnimatTweenPos;
    [SerializeField]
    private UITexture m_fightLeftRole;
    [SerializeField]
    private UITexture m_fightRightRole;
    [SerializeField]
    private UITexture[] m_bossTextureContainer;
    /// <summary>
    /// One flag per boss texture slot 0 to 4, where slot 4 holds the fixed "zhanshi" picture.
    /// </summary>
    private bool[] m_bUpdateLoadingFightBoss = new bool[5];
    /// <summary>
    /// Selects the branch in the tween callbacks: true during the in phase, false during the out
    /// phase.
    /// </summary>
    private bool m_bStart = false;

    // Use this for initialization
    void Start()
    {
        // Cleared again in OnDestroy, so the manager refers to this panel only while it exists.
        IcCommonUIManager.Instance.m_shangGuoUIManager = this;

        LoadTextureAsset();   // 加载贴图资源  

        // Tweens must be disabled and hooked before ShowFightPKAnimat can be called.
        InitFightTween(); // 初始化战斗动画

        if (null != m_closeBtn)
        {
            UIEventListener.Get(m_closeBtn).onClick += OnTriggerCloseWindowBtn;
        }

        UpdateInfo();

        // Sets the OK caption on the close button's "lab" child.
        m_closeBtn.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("OK");
    }

    private bool CloseBtnActive
    {
        set
        {
            if (null != m_closeBtn)
            {
                m_closeBtn.SetActive(value);
            }
        }
    }

    private string FailDes
    {
        set
        {
            if (null != m_failLabel)
            {
                m_failLabel.text = value;
            }
        }
    }

    private bool m_bRoleObjActive
    {
        set
        {
            if (null != m_roleObj)
            {
                m_roleObj.SetActive(value);
            }
        }
    }

    // 修改界面信息
    private void UpdateInfo()
    {
        int[] iBossID = null;
        if (CGameWorld.GetFuMoPKDataManager() != null)
        {
            // 压定红蓝的boss id
            iBossID = CGameWorld.GetFuMoPKDataManager().m_iPKCaiDeng;
            // 战斗胜负
            m_iFightPkWin = CGameWorld.GetFuMoPKDataManager().m_iFight;
        }
        // The first bet id is kept for choosing the left fighter texture later.
        m_iBossID = iBossID[0];
        FailDes = string.Empty;
        CloseBtnActive = false;
        if (null != m_fightAnimatObj)
        {
            m_fightAnimatObj.SetActive(false);
        }
        // Starts in the role-reel view, with the digit reels and fight animation hidden.
        m_bRoleObjActive = true;
        m_bNumObjActive = false;
        for (int i = 0; i < 2; i++)
        {
            if (null != m_roleWrapContentObj[i])
            {
                if (i == 0)
                {
                    m_roleWrapContentObj[i].UpdateInfo(iBossID[i], i + 3, -1, true);
                }
                else if (i == 1)
                {
                    m_roleWrapContentObj[i].UpdateInfo(iBossID[i], i + 3, 1, true);
                }
            }
        }
    }

    private bool m_bNumObjActive
    {
        set
        {
            if (null != m_numObj)
            {
                m_numObj.SetActive(value);
            }
        }
    }

    private string AwardDes
    {
        set
        {
            if (null != m_awardDesLabel)
            {
                m_awardDesLabel.text = value;
            }
        }
    }

    // 展示数字结果
    public void ShowScrollNumResult(int iWin, bool bGold)
    {
        IcAudioSystem.Instance.PlaySound("fightDemo/shuzi.mp3");
        // D7 pads to seven digits: 1234 becomes "0001234", and subtracting '0' from each character
        // gives reel values 0,0,0,1,2,3,4; a longer string only has its first seven characters
        // read.
        string sWinNum = string.Format("{0:D7}", iWin);
        if (null != m_fightAnimatObj)
        {
            m_fightAnimatObj.SetActive(false);
        }
        m_bRoleObjActive = false;
        m_bNumObjActive = true;
        AwardDes = bGold ? Language.Get("Tips_GetGold") : Language.Get("Tips_GetExp");
        for (int i = 0; i < 7; i++)
        {
            if (null != m_winNumResult[i])
            {
                // As with the role reels, the last reel gets 1 and the others -1.
                if (i < 6)
                {
                    m_winNumResult[i].UpdateInfo(sWinNum[i] - '0', i, -1, false);
                }
                else
                {
                    m_winNumResult[i].UpdateInfo(sWinNum[i] - '0', i, 1, false);
                }
            }
        }
    }

    // 完成战斗后给出的动画展示
    public void ShowEndScrollEffect(bool bRole)
    {
        if (bRole)
        {
            // The failure path shows text and the close button, then returns before any effect or
            // coroutine starts.
            if (0 == m_iFightPkWin)
            {
                FailDes = Language.Get("Tips_FailedToEnterFight");
                CloseBtnActive = true;
                return;
            }
            if (null != m_scrollFightEffectParent && null != m_scrollFightEffectChild)
            {
                // The effect object is created on first use only.
                if (null == m_scrollFightEffect)
                {
                    m_scrollFightEffect = CUtil.AddChild(m_scrollFightEffectParent, m_scrollFightEffectChild);
                }
                m_scrollFightEffect.gameObject.SetActive(true);
            }
            // Stopping coroutines keeps a single pending wait, so a repeated call restarts the
            // one-second timer.
            StopAllCoroutines();    // 打断所有的协同程序
            StartCoroutine(WaitForShowPKRoleAnimation(1f));
        }
        else
        {
            // 刷新界面
            if (0 != m_iFightPkWin)
            {
                StopAllCoroutines();    // 打断所有的协同程序
                StartCoroutine(WaitForAwardAnimation(1f));
            }

        }
    }

    private IEnumerator WaitForShowPKRoleAnimation(float time)
    {
        yield return new WaitForSeconds(time);  // 等待动画完成
        ShowFightPKAnimat();
    }

    private IEnumerator WaitForAwardAnimation(float time)
    {
        yield return new WaitForSeconds(time);  // 等待动画完成
        if (CGameWorld.GetFuMoPKDataManager() != null)
        {
            CGameWorld.GetFuMoPKDataManager().ShowWinAward();
        }
    }

    // 关闭UI
    private void OnTriggerCloseWindowBtn(GameObject btn)
    {
        // The flag is set on the common UI manager before the "shangguopanel" window is deleted.
        IcCommonUIManager.Instance.m_bGetItemTishi = true;
        // Close UI
        IcCommonUIManager.Instance.DeleteWindow("shangguopanel", true);
    }

    // 加载图片
    private void LoadTextureAsset()
    {
        // boss
        int[] iTextureID = CGameWorld.GetFuMoPKDataManager().m_iBossTextureID;
        string sPicPath = string.Empty;
        // Slots 0 to 3 come from m_iBossTextureID, so id 7 gives "uipic/fumopic/fumoboss_7"; slot
        // 4 uses a fixed path. The id array must hold at least four entries.
        for (int i = 0; i <= 4; i++)
        {
            if (i != 4)
            {
                sPicPath = string.Format("uipic/fumopic/fumoboss_{0}", iTextureID[i]);
            }
            else
            {
                sPicPath = "uipic/fumopic/fumoboss_zhanshi";
            }
            m_bUpdateLoadingFightBoss[i] = MyTxtResources.GetTmpPic(sPicPath, m_bossTextureContainer[i]);
        }

        if (null != m_fightRightRole)
        {
            // The right fighter always shows the slot-4 picture.
            m_fightRightRole.mainTexture = m_bossTextureContainer[4].mainTexture;
        }

        // scroll bg
        sPicPath = "uipic/fumopic/vs";
        if (null != m_vsTexture)
        {
            m_bUpdateLoadingVSTexture = MyTxtResources.GetTmpPic(sPicPath, m_vsTexture);
        }

        sPicPath = "uipic/fumopic/scrollbg";
        if (null != m_scrollBGTexture)
        {
            m_bUpdateLoadingScrollBGTexture = MyTxtResources.GetTmpPic(sPicPath, m_scrollBGTexture);
        }
    }

    // 初始化战斗动画
    private void InitFightTween()
    {
        for (int i = 0; i < 2; i++)
        {
            if (null != m_fightAnimatTweenPos[i])
            {
                // Disabled so the tweens do not play on their own; the finish callbacks drive the
                // fight sequence.
                m_fightAnimatTweenPos[i].enabled = false;
                m_fightAnimatTweenPos[i].SetOnFinished(OnCompleteFightTweenPos);
            }
        }

        if (null != m_fightAnimatTweenAlpha)
        {
            m_fightAnimatTweenAlpha.enabled = false;
            m_fightAnimatTweenAlpha.SetOnFinished(OnCompleteFightTweenAlpha);
        }
    }

    // 展示战斗动画
    public void ShowFightPKAnimat()
    {
        // Set true so the first pair of finish callbacks runs the in-phase branches.
        m_bStart = true;
        if (null != m_fightRightRole)
        {
            // The left fighter uses the bet boss's slot, so a boss id of 2 shows slot 2.
            m_fightLeftRole.mainTexture = m_bossTextureContainer[m_iBossID].mainTexture;
        }
        if (null != m_fightAnimatObj)
        {
            m_fightAnimatObj.SetActive(true);
        }
        m_bRoleObjActive = false;
        m_bNumObjActive = false;
        for (int i = 0; i < 2; i++)
        {
            if (null != m_fightAnimatTweenPos[i])
            {
                // The two tweens mirror each other: tween 0 moves from (-850,450) to (-210,0), and
                // tween 1 from (850,-450) to (210,0).
                int iOffSetIndex = (i == 0) ? 1 : -1;
                m_fightAnimatTweenPos[i].@from = new Vector3(-850, 450, 0) * iOffSetIndex;
                m_fightAnimatTweenPos[i].to = new Vector3(-210, 0, 0) * iOffSetIndex;
                m_fightAnimatTweenPos[i].ResetToBeginning();
                m_fightAnimatTweenPos[i].PlayForward();
            }
        }
    }

    private void OnCompleteFightTweenPos()
    {
        // Each position tween has this callback, so it runs once per finished tween while in the
        // in phase.
        if (m_bStart)
        {
            IcAudioSystem.Instance.PlaySound("fightDemo/fight.mp3");
            // The fight tween object pops from 1.5 scale back to 1 over 0.2 seconds while fading
            // in.
            m_fightAnimatTweenAlpha.transform.localScale = Vector3.one * 1.5f;
            TweenScale.Begin(m_fightAnimatTweenAlpha.gameObject, 0.2f, Vector3.one);
            if (null != m_fightAnimatTweenAlpha)
            {
                m_fightAnimatTweenAlpha.PlayForward();
            }

        }
    }

    private void OnCompleteFightTweenAlpha()
    {
        if (m_bStart)
        {
            for (int i = 0; i < 2; i++)
            {
                if (null != m_fightAnimatTweenPos[i])
                {
                    int iOffsetIndex = (i == 0) ? 1 : -1;
                    // In the out phase the fighters slide off from about ±236 to ±1100.
                    m_fightAnimatTweenPos[i].to = new Vector3(-1100, 0, 0) * iOffsetIndex;
                    m_fightAnimatTweenPos[i].@from = new Vector3(-236, 0, 0) * iOffsetIndex;
                    m_fightAnimatTweenPos[i].ResetToBeginning();
                    m_fightAnimatTweenPos[i].PlayForward();
                }
            }
            if (null != m_fightAnimatTweenAlpha)
            {
                // When the reverse fade finishes, this callback runs again with m_bStart false,
                // which hides the animation and starts the battle.
                m_fightAnimatTweenAlpha.PlayReverse();
            }
        }
        else
        {
            if (null != m_fightAnimatObj)
            {
                m_fightAnimatObj.SetActive(false);
            }
            if (CGameWorld.GetFuMoPKDataManager() != null)
            {
                CGameWorld.GetFuMoPKDataManager().FightForPKBattle();
            }
        }
        // The flag goes true to false after the out phase starts, then false to true after the
        // battle call.
        m_bStart = !m_bStart;
    }

    void OnDestroy()
    {
        for (int i = 0; i <= 4; i++)
        {
            if (null != m_bossTextureContainer[i])
            {
                // Only textures whose load flag is false are unloaded; references are cleared
                // either way.
                if (!m_bUpdateLoadingFightBoss[i])
                {
                    Resources.UnloadAsset(m_bossTextureContainer[i].mainTexture);
                }
                m_bossTextureContainer[i].mainTexture = null;
                m_bossTextureContainer[i] = null;
            }
        }

        if (null != m_vsTexture)
        {
            if (!m_bUpdateLoadingVSTexture)
            {
                Resources.UnloadAsset(m_vsTexture.mainTexture);
            }
            m_vsTexture.mainTexture = null;
            m_vsTexture = null;
        }

        if (null != m_scrollBGTexture)
        {
            if (!m_bUpdateLoadingScrollBGTexture)
            {
                Resources.UnloadAsset(m_scrollBGTexture.mainTexture);
            }
            m_scrollBGTexture.mainTexture = null;
            m_scrollBGTexture = null;
        }

        // Drops the registration made in Start.
        IcCommonUIManager.Instance.m_shangGuoUIManager = null;
    }
}
