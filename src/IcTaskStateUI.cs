/*
 * Drives the task-state strip. It shows a state icon that fades in and out, with extra wind, flash
 * and sliding effects for "icon_027". It also holds an auto-path indicator whose dots light one
 * after another, a teleport button, the remaining war value, an auto-fight marker and a rolling
 * fighting-power counter. While a state icon is up, auto-pathing waits. SetAutoRout(true) only
 * sets a flag, and Update applies it after RemoveState has cleared the icon. CloseZhanLiAtor ends
 * with StopAllCoroutines, which also stops the fades, the dot animation and any pending icon
 * removal on this component.
 */
using UnityEngine;
using System.Collections;

public class IcTaskStateUI : MonoBehaviour 
{
    private const int ZHANLI_SPACING = 0;

    [SerializeField]
    private UISprite m_lWind = null;
    [SerializeField]
    private UISprite m_rWind = null;

    [SerializeField]
    private UISprite m_stateIcon = null;

    [SerializeField]
    private UISprite m_effect = null;

    [SerializeField]
    private Transform m_finishedEffect = null;
    private GameObject m_taskFinishedEffect = null;

    [SerializeField]
    private Transform m_autoRout = null;
    private bool m_autoRoutEnable = false;
    private bool m_iconBool = false;
    private bool m_autoRoutBool = false;

    [SerializeField]
    private Transform[] m_moveObjs = null;

    [SerializeField]
    private GameObject m_delivery = null;

    [SerializeField]
    private UILabel m_remainTime = null;

    private int m_index = 0;

    private stMapLevel m_mapLevel = null;

    /// <summary>
    /// The finished-effect copy starts here and slides to the mirrored x, ending at (115, 142,
    /// -10).
    /// </summary>
    private Vector3 m_startPos = new Vector3(-115f, 142f, -10);

    private int[] iNewZlVal = null;
    private int[] iOldZlVal = null;

    [SerializeField]
    private GameObject m_zhanLiObj = null;
    [SerializeField]
    private UIAtlas m_zhanLiAtlas = null;

    [SerializeField]
    private GameObject m_zhanliparent = null;
    [SerializeField]
    private GameObject m_ZiDongZhanDou = null;  // 自动战斗

    /// <summary>
    /// Total length of one icon fade. It also scales the flash timing and the auto-path delay.
    /// </summary>
    [SerializeField]
    private float m_effectTime = 1.5f;
    /// <summary>
    /// Pause between dot steps in Moving.
    /// </summary>
    [SerializeField]
    private float m_time = 0.1f;

    /// <summary>
    /// Setting null hides the icon and clears m_iconBool, which lets Update release a waiting
    /// auto-path request. A name shows the icon, fades it, and schedules its removal after
    /// m_effectTime.
    /// </summary>
    string StateIcon
    {
        set
        {
            if (m_stateIcon != null)
            {
                if (value == null)
                {
                    m_stateIcon.enabled = false;
                    m_iconBool = false;
                }
                else
                {
                    m_iconBool = true; 
                    m_stateIcon.enabled = true;
                    m_stateIcon.spriteName = value;                    
                    RemoveIconState(false);

                    if (string.Equals("icon_027", value))
                    {
                        DoFade(m_lWind, m_effectTime);
                        DoFade(m_rWind, m_effectTime);
                        DoFade(m_effect, m_effectTime);
                        UpdateFinishedEffect();
                    }

                    DoFade(m_stateIcon, m_effectTime);
                }
            }
        }
    }

    void UpdateEffectObj()
    {
        if (m_effect != null)
        {
            m_effect.gameObject.SetActive(true);
            // Raises alpha to 1 over a third of the effect time. EffectCompleted then fades it
            // back after a further delay, and EffectCompletedEnd hides it.
            iTween.ColorTo(m_effect.gameObject, iTween.Hash("a", 1.0f, "time", m_effectTime * 0.33f, "oncomplete", "EffectCompleted", "oncompletetarget", gameObject));
        }
    }

    void DoFade(UISprite sp, float time)
    {
        StopCoroutine("Fade");
        StartCoroutine(Fade(sp, time));
    }

    /// <summary>
    /// With time 1.5, partTime is 0.3: fade in for 0.3 s, hold for 0.9 s (time minus 2·partTime),
    /// fade out for 0.3 s, then alpha ends at 0. A time of zero or less sets alpha to 0 at once.
    /// </summary>
    IEnumerator Fade(UISprite sp, float time)
    {
        if (sp != null)
        {
            if (time > 0)
            {
                sp.alpha = 0.0f;
                float acTime = 0;
                float partTime = time * 0.2f;
                while (acTime < partTime)
                {
                    yield return null;

                    acTime += Time.deltaTime;
                    if (sp != null)
                    {
                        float alpha = Mathf.Lerp(0, 1, acTime / partTime);
                        sp.alpha = alpha;
                    }
                }

                sp.alpha = 1;
                yield return new WaitForSeconds(time - partTime * 2);
                acTime = 0;
                while (acTime < partTime)
                {
                    yield return null;

                    acTime += Time.deltaTime;
                    if (sp != null)
                    {
                        float alpha = Mathf.Lerp(1, 0, acTime / partTime);
                        sp.alpha = alpha;
                    }
                }
            }

            sp.alpha = 0;
        }
    }

    void EffectCompleted()
    {
        iTween.ColorTo(m_effect.gameObject, iTween.Hash("a", 0.0f, "time", m_effectTime * 0.33f, "delay", m_effectTime * 0.33f, "oncomplete", "EffectCompletedEnd", "oncompletetarget", gameObject));
    }

    void EffectCompletedEnd()
    {
        m_effect.gameObject.SetActive(false);
    }

    void UpdateFinishedEffect()
    {
        if (m_finishedEffect != null)
        {
            // Each call makes a new copy. Only the latest is referenced, so OnFinishedTweenPos
            // destroys that one.
            m_taskFinishedEffect = CUtil.AddChild(gameObject, m_finishedEffect.gameObject, false);
            m_taskFinishedEffect.transform.localPosition = m_startPos;
            TweenPosition tweenPos = TweenPosition.Begin(m_taskFinishedEffect, m_effectTime, new Vector3(-m_startPos.x, m_startPos.y, m_startPos.z));
            tweenPos.SetOnFinished(new EventDelegate.Callback(OnFinishedTweenPos));
        }
    }

    void OnFinishedTweenPos()
    {
        if (m_taskFinishedEffect != null)
        {
            CUtil.Destroy(m_taskFinishedEffect);
        }
    }

    IEnumerator RemoveState()
    {
        yield return new WaitForSeconds(m_effectTime);
        StateIcon = null;
    }

    public void SetIconState(string state)
    {
        StateIcon = state;
    }

    void RemoveIconState(bool isImmediately)
    {
        if (isImmediately)
        {
            // Drops the icon reference, after which StateIcon assignments do nothing.
            m_stateIcon = null;
        }
        else
        {
            StartCoroutine("RemoveState");
        }
    }

    /// <summary>
    /// Only when m_autoRout is assigned. True shows the indicator after PutOffShow's delay. False
    /// hides it at once, stops the dot animation and restarts the role's auto task. Both cases
    /// refresh the war value.
    /// </summary>
    bool AutoRoutEnable
    {
        get { return m_autoRoutEnable; }
        set
        {
            if (m_autoRout != null)
            {
                m_autoRoutEnable = value;
                if (m_autoRoutEnable)
                {
                    StartCoroutine("PutOffShow", value);
                }
                else
                {
                    m_autoRout.gameObject.SetActive(value);
                    StopCoroutine("Moving");
                    if (!value)
                    {   // 关闭后开始自动寻路
                        CGameWorld.MainRole().StartAutoTask();
                    }
                }
                SetRemainTime();
            }
        }
    }

    IEnumerator PutOffShow(bool isShow)
    {
        if (m_autoRout != null)
        {
            yield return new WaitForSeconds(m_effectTime * 0.5f);
            // The manager's flag is checked again after the delay, so a change made in the
            // meantime cancels the show.
            if (IcCommonUIManager.Instance.TaskStateAutoRoutEnable == isShow)
            {
                m_autoRout.gameObject.SetActive(isShow);
                StartCoroutine("Moving");
                if (!isShow)
                {
                    CGameWorld.MainRole().StartAutoTask();
                }
            }
        }
    }
    // 自动寻路
    public void SetAutoRout(bool isShow)
    {
        // True only queues the request for Update. False is applied immediately.
        m_autoRoutBool = isShow;
        if (!isShow)
        {
            AutoRoutEnable = isShow;
        }
    }

    void Update()
    {
        // Applies a queued request once no state icon is showing, then clears the flag so it runs
        // once.
        if (m_autoRoutBool && !m_iconBool)
        {
            AutoRoutEnable = m_autoRoutBool;
            m_autoRoutBool = false;
        }

        UpdateZiDong();
    }

	void Start () 
    {
        // IsNull returns true only for a non-empty dot array whose entries all have game objects.
        // Otherwise an error is logged.
        if (!IsNull())
        {
            IcLog.LogError("is null");
        }
        if (m_delivery != null)
        {
            UIEventListener.Get(m_delivery).onClick = DeliveryToTarget;
        }
	}

    string RemainTime
    {
        set
        {
            if (m_remainTime != null)
            {
                m_remainTime.text = value;
            }
        }
    }

    public void SetRemainTime()
    {
        if (m_remainTime == null)
        {
            return;
        }

        // The value shown as remaining time is the player's saved war value.
        int time = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_WarVal);
        RemainTime = string.Format("{0}", time);
    }

    /// <summary>
    /// Endless loop until stopped. With 3 dots and m_time 0.1: all are hidden for 0.1 s, lit one
    /// per 0.1 s, then after one frame the cycle restarts, about every 0.4 s.
    /// </summary>
    IEnumerator Moving()
    {
        while (true)
        {
            m_index = 0;
            while (m_index < m_moveObjs.Length)
            {
                m_moveObjs[m_index].gameObject.SetActive(false);
                m_index++;
            }
            yield return new WaitForSeconds(m_time);
            m_index = 0;
            while (m_index < m_moveObjs.Length)
            {
                m_moveObjs[m_index].gameObject.SetActive(true);
                m_index++;
                yield return new WaitForSeconds(m_time);
            }
            // Yields at least one frame, so the outer loop never spins without yielding.
            yield return new WaitForSeconds(0);
        }
    }

    bool IsNull()
    {
        int i = 0;
        if (i == m_moveObjs.Length)
        {
            return false;
        }
        for (; i < m_moveObjs.Length; i++)
        {
            if (m_moveObjs[i].gameObject == null)
            {
                return false;
            }
        }
        return true;
    }

    void DeliveryToTarget(GameObject go)
    {
        IcTask autoTask = CGameWorld.GetTaskManager().PATHFINDING_TASK;
        if (autoTask != null)
        {
            // Teleport is refused with a message when the pathfinding task does not allow flying.
            if (autoTask.m_bFly == false)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_MainCity_3"));
                return;
            }
        }
        stMapLevel mapLevel = IcCommonUIManager.Instance.TaskMapTarget;
        if (mapLevel != null)
        {
            // Movement, navigation and targets are reset only if the map server request was sent.
            if (CGameWorld.GetSceneManager().SendToMapServer(mapLevel, false))
            {
                CGameWorld.MainRole().StopMove();
                CGameWorld.MainRole().StopNavigation();
                CGameWorld.MainRole().SetAttackTarget(null);
                CGameWorld.MainRole().SelectedRole(null); 
                m_mapLevel = mapLevel;
                StartCoroutine(DelayShowTask());
            }
        }
    }

    IEnumerator DelayShowTask()
    {
        if (m_mapLevel == null)
        {
            yield break;
        }
        // After one second, runs the script for the map level's target when its id is non-zero.
        yield return new WaitForSeconds(1f);

        int iTargetId = m_mapLevel.m_iTargetId;
        if (iTargetId != 0)
        {
            IcCommonUIManager.Instance.ExecLua(iTargetId);
        }
    }

    public int RoleZhanLi { get; set; }

    /// <summary>
    /// Shows the fighting power counting up from RoleZhanLi to the new value, digit by digit (the
    /// old value padded with leading zeros to the new length). Nothing shows unless it rose.
    /// </summary>
    public void SetZhanLiUp(int zhanli)
    {
        // RoleZhanLi itself is not updated here. Example: RoleZhanLi 987 and zhanli 1203 give
        // strNew "1203", strOld "0987", old digits [0,9,8,7] and new digits [1,2,0,3].
        if (zhanli <= RoleZhanLi)
        {
            return;
        }
        string strNew = zhanli.ToString();
        string strOld = RoleZhanLi.ToString().PadLeft(strNew.Length, '0');
        int[] iNewVal = new int[strNew.Length];
        int[] iOldVal = new int[strNew.Length];
        for (int i = 0; i < strNew.Length; ++i)
        {
            iNewVal[i] = strNew[i] - '0';
            iOldVal[i] = strOld[strOld.Length - strNew.Length + i] - '0';
        }
        ZhanLiObjEnable = true;
        SetZhanLi(iOldVal, iNewVal);
    }

    bool ZhanLiObjEnable
    {
        set
        {
            if (m_zhanLiObj != null)
            {
                m_zhanLiObj.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Clears the previous digits, then lays out one sprite per digit left to right by width. Each
    /// starts at its old digit and rolls on its own coroutine.
    /// </summary>
    void SetZhanLi(int[] iOldVal,int[] iNewVal)
    {
        if (m_zhanliparent == null || m_zhanLiAtlas == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_zhanliparent);

        int newLength = iNewVal.Length;
        UISprite sprObj = null;     
        int spaceX = 0;
        for (int newIndex = 0; newIndex < newLength; ++newIndex)
        {
            sprObj = NGUITools.AddSprite(m_zhanliparent, m_zhanLiAtlas, string.Format("zhanli_{0}", iOldVal[newIndex]));
            sprObj.depth = 10;
            sprObj.pivot = UIWidget.Pivot.Left;
            sprObj.type = UIBasicSprite.Type.Simple;
            sprObj.MakePixelPerfect();
            sprObj.cachedTransform.localPosition = new Vector3(spaceX, 0, 0);
            spaceX += sprObj.width;
            StartCoroutine(SetZhanLiAtor(sprObj,iOldVal[newIndex],iNewVal[newIndex]));
        }
        StartCoroutine(CloseZhanLiAtor());
    }

    IEnumerator SetZhanLiAtor(UISprite spr,int iOldVal,int iNewVal)
    {
        if (spr == null)
            yield break;

        // Digits roll upward one step per 0.05 s: 2→5 shows 2,3,4,5. A smaller new digit wraps:
        // 9→2 shows 9,0,1,2. Equal digits stay unchanged. The longest roll, such as 9→8, is 10
        // steps or 0.5 s, inside the one-second close.
        if (iOldVal < iNewVal)
        {
            for (int i = iOldVal; i < iNewVal + 1; ++i)
            {
                spr.spriteName = string.Format("zhanli_{0}", i);
                yield return new WaitForSeconds(0.05f);
            }
        }
        else if (iOldVal > iNewVal)
        {
            for (int i = iOldVal; i < 10; ++i)
            {
                spr.spriteName = string.Format("zhanli_{0}", i);
                yield return new WaitForSeconds(0.05f);
            }
            for (int i = 0; i < iNewVal + 1; ++i)
            {
                spr.spriteName = string.Format("zhanli_{0}", i);
                yield return new WaitForSeconds(0.05f);
            }
        }
    }

    IEnumerator CloseZhanLiAtor()
    {
        yield return new WaitForSeconds(1.0f);
        ZhanLiObjEnable = false;
        // Stops every coroutine on this component, not only the digit rolls.
        StopAllCoroutines();
    }

    // 自动
    private void UpdateZiDong()
    {
        // Each frame, the auto-fight marker shows only when advanced auto fight is on and
        // maincityPanel is active.
        if (CGameWorld.MainRole() == null)
            return;
        if (CGameWorld.MainRole().m_bAutoFightGaoJi)
        {
            // 只显示mainCityPanel界面的信息
            IcWindow mainPanel = CGameWorld.GetUIManager().GetWindow("maincityPanel");
            if (mainPanel != null && mainPanel.gameObject.activeSelf)
            {
                m_ZiDongZhanDou.gameObject.SetActive(true);
            }
            else
                m_ZiDongZhanDou.gameObject.SetActive(false);
        }
        else
        {
            m_ZiDongZhanDou.gameObject.SetActive(false);
        }
    }
    // 点击进入自动战斗
    public void OnZiDong()   
    {
        IcWindow mainPanel = CGameWorld.GetUIManager().GetWindow("maincityPanel");
        if (mainPanel == null || mainPanel.gameObject.activeSelf == false)
            return;

        // Opens the system panel. After 0.1 s, IOnZiDong selects its button index 2.
        IcCommonUIManager.Instance.OpenWindow("systempanel");
        StartCoroutine(IOnZiDong());
    }
    IEnumerator IOnZiDong()
    {
        yield return new WaitForSeconds(0.1f);
        // If the panel's manager is still null after the wait, nothing is selected.
        if (IcCommonUIManager.Instance.SystemPanelManage != null)
        {
            IcCommonUIManager.Instance.SystemPanelManage.OpenIndexButton(2);
        }
    }
}
