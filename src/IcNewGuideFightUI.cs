/*
 * Runs the fight tutorial in two flows, both gated by IsGuideMap. The button flow steps
 * currentGuideIndex through GuideStep: SetGuide attaches a highlight effect to the target
 * registered for the current step and advances, and the registered buttons' clicks request the
 * next step. The wave flow starts at InitGuideMap: SetNexeWaveInfo chooses a target position,
 * SetNextGuide plays a marker there and flattens it, and Update then checks the fight role's
 * distance. Each arrival triggers the tutorial stage chosen by m_counter, and SetLastEffect ends
 * the wave flow directly.
 */
using UnityEngine;

/// <summary>
/// Registration record for one button step; stepId uses the GuideStep values and fingerId is passed
/// to SetEffect.
/// </summary>
public class GuideFightData
{
    public GameObject go;
    public Vector3 size;
    public int stepId;
    public int fingerId;
}

public class IcNewGuideFightUI : MonoBehaviour {

    /// <summary>
    /// The values 0 to 3 serve both as step ids and as currentGuideIndex values.
    /// </summary>
    private enum GuideStep
    {
        EGS_JoyStick,//控制键虚区
        EGS_MainButton,
        EGS_SkillButton,        
        EGS_None
    };
    [SerializeField]
    private GameObject m_mainAttack;
    private Vector3 m_mainSize;

    [SerializeField]
    private GameObject m_skillButton;
    private Vector3 m_skillSize;

    [SerializeField]
    private GameObject m_effectPrefab;
    private GameObject m_guideEffect;
    /// <summary>
    /// The next step SetGuide accepts; requests for any other step id are ignored.
    /// </summary>
    private int currentGuideIndex;
    private IcEffectBase m_effect;
    [SerializeField]
    private GameObject m_taskInfo;

    private const int NORMAL_ATT = 1;
    private const int NORAML_ATT_PRESS = 2;
    private const int SKILL_ATT = 3;
    private const int FINGER_MOVE_NEW = 4;
    [SerializeField]
    private GameObject m_normalAttButton;
    [SerializeField]
    private GameObject[] m_skillAttButtons = new GameObject[3];
    private IcFunctionGuideUI m_guideUi;
    private IcRegulator m_regulator;          //控制进度
    private IcRole m_fightRole;
    [SerializeField]
    private Vector3 m_fourWavePos = Vector3.zero;
    /// <summary>
    /// Current wave target with y set to 0; Vector3.zero means there is no target and Update does
    /// nothing.
    /// </summary>
    private Vector3 m_vPos = Vector3.zero;
    /// <summary>
    /// Set on arrival or by SetLastEffect and cleared by SetNexeWaveInfo; while it is set, Update
    /// skips all checks.
    /// </summary>
    private bool bReachTrigger = false;
    /// <summary>
    /// Number of waves started since InitGuideMap; Update uses it to choose what an arrival
    /// unlocks.
    /// </summary>
    private int m_counter;
    private int m_excelEffectId = 3200;
    void Start()
    {
        IcCommonUIManager.Instance.GetNewGuideFightUI = this;
        currentGuideIndex = 0;
        if (IcJoystick.instance != null)
        {
            IcJoystick.instance.AddJoystickData();
        }
        InitButtons();
        bReachTrigger = false;
        m_vPos = Vector3.zero;
        // Update checks the distance only when this regulator's IsReady returns true.
        m_regulator = new IcRegulator(0.2f);
    }

    public void InitGuide()
    {
        SetGuide(0);
    }

    void InitButtons()
    {
        if (m_mainAttack != null)
        {
            UIEventListener.Get(m_mainAttack).onClick = TriggerMainAttackButton;
            m_mainSize = m_mainAttack.GetComponent<BoxCollider>().size;
            // Registered under the MainButton step with finger id 1, so SetGuide can look it up by
            // step.
            CGameWorld.GetUIDataManager().AddGuideData(m_mainAttack, m_mainSize, (int)GuideStep.EGS_MainButton, 1);
        }
        if (m_skillButton != null)
        {
            UIEventListener.Get(m_skillButton).onClick = TriggerSkillButton;
            m_skillSize = m_skillButton.GetComponent<BoxCollider>().size;
            CGameWorld.GetUIDataManager().AddGuideData(m_skillButton, m_skillSize, (int)GuideStep.EGS_SkillButton, 1);
        }
    }

    void TriggerMainAttackButton(GameObject go)
    {
        SetGuide((int)GuideStep.EGS_SkillButton);
    }

    void TriggerSkillButton(GameObject go)
    {
        SetGuide((int)GuideStep.EGS_None);
    }

    public bool IsGuideMap
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Ignores its arguments and requests the MainButton step.
    /// </summary>
    public void SetJoyStickGuide(GameObject go, int iStepId)
    {
        SetGuide((int)GuideStep.EGS_MainButton);

    }

    /// <summary>
    /// Trace: SetGuide(0) highlights the joystick and moves the index to 1. SetJoyStickGuide then
    /// requests step 1 and moves it to 2, the main button click requests step 2 and moves it to 3,
    /// and the skill button click requests step 3. Because both the request and the index are then
    /// None, the first branch only removes the effect. The index advances only when GetGuideData
    /// returns data for the step.
    /// </summary>
    public void SetGuide(int iStepId)
    {
        if (iStepId == (int)GuideStep.EGS_None && currentGuideIndex == (int)GuideStep.EGS_None)
        {
            if (m_guideEffect != null)
            {
                m_guideEffect.SetActive(false);
                CUtil.Destroy(m_guideEffect);
            }
            return;
        }
        if (!IsGuideMap)
        {
            return;
        }
        if(IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.PathfingingColliderEnable = false;            
        }
        if (iStepId != currentGuideIndex)
        {
            return;
        }
        if (m_guideEffect != null)
        {
            m_guideEffect.SetActive(false);
            CUtil.Destroy(m_guideEffect);
        }
        
        GuideFightData data = CGameWorld.GetUIDataManager().GetGuideData(iStepId);
        if (data != null)
        {
            currentGuideIndex += 1;
            m_guideEffect = CUtil.AddChild(data.go, m_effectPrefab);
            if(iStepId == (int)GuideStep.EGS_JoyStick)
            {
                // The joystick step gets a fixed local offset inside its target.
                m_guideEffect.transform.localPosition = new Vector3(144f, 123f, 0f);
            }
            IcSelectedIdentificationUI script = m_guideEffect.GetComponent<IcSelectedIdentificationUI>();
            script.SetEffect((int)data.size.x, (int)data.size.y, data.fingerId);
        }
    }

    /// <summary>
    /// Uses the given object and size, with finger id 1, instead of registered data; the index
    /// advances only when go is not null.
    /// </summary>
    public void SetGuide(GameObject go, Vector3 size, int iStepId)
    {
        if (!IsGuideMap)
        {
            return;
        }
        if (iStepId != currentGuideIndex)
        {
            return;
        }
        if (m_guideEffect != null)
        {
            CUtil.Destroy(m_guideEffect);
        }       
        if (go != null)
        {
            m_guideEffect = CUtil.AddChild(go, m_effectPrefab);
            IcSelectedIdentificationUI script = go.GetComponent<IcSelectedIdentificationUI>();
            script.SetEffect((int)size.x, (int)size.y, 1);
            currentGuideIndex += 1;
        }
    }

	/// <summary>
	/// Removes the highlight and the wave marker, and clears the UI manager's reference to this
	/// component.
	/// </summary>
	void OnDestroy()
	{
        if(m_guideEffect != null)
        {
            m_guideEffect.SetActive(false);
            CUtil.Destroy(m_guideEffect);
        }
        if (m_effect != null)
        {
            m_effect.Delete();
            m_effect = null;
        }	    
	    IcCommonUIManager.Instance.GetNewGuideFightUI = null;
	}

    /// <summary>
    /// Resets the wave flow: hides the attack buttons and task info, sets the counter to zero and
    /// starts the first wave.
    /// </summary>
    public void InitGuideMap()
    {
        //没有地图信息，没必要初始化
        CBaseMap map = CGameWorld.GetMap();
        if (map == null)
        {
            return;
        }     
        if (!IsGuideMap)
        {
            return;
        }
        ClearButton();
        HideTaskInfo();
        m_counter = 0;
        SetNexeWaveInfo(ENewGuideType.EGT_FingerMoveFirst);
    }

    void HideTaskInfo()
    {
        if (m_taskInfo != null)
        {
            m_taskInfo.SetActive(false);
        }
    }

    void ClearButton()
    {
        if (m_normalAttButton != null)
        {
            m_normalAttButton.SetActive(false);
        }
        for(int i=0;i<3;++i)
        {
            if (m_skillAttButtons[i] != null)
            {
                m_skillAttButtons[i].SetActive(false);
            }
        }
    }

    //显示下一波
    public void SetNexeWaveInfo(ENewGuideType type = ENewGuideType.EGT_FingerMove)
    {
        bReachTrigger = false;
        CBaseMap map = CGameWorld.GetMap();
        if (type == ENewGuideType.EGT_FingerMoveNew)
        {
            m_vPos = m_fourWavePos;
        }
        else if (map.GetNextWavePositon(out m_vPos))
        {
            SetNextGuide(type);
            return;
        }
        if (m_vPos == Vector3.zero)
        {
            return;
        }
        SetNextGuide(type);
    }

    void SetNextGuide(ENewGuideType type)
    {
        m_counter += 1;
        if (m_guideUi == null)
        {
            if (IcJoystick.instance != null)
            {
                m_guideUi = IcJoystick.instance.gameObject.GetComponent<IcFunctionGuideUI>();
            }            
            if (m_guideUi != null)
            {
                m_guideUi.Init();
            }
        }
     
        // The new marker replaces the reference in m_effect; Update and SetLastEffect delete
        // whatever it holds.
        m_effect = CGameWorld.GetEffectManager().AddEffectPosition(m_excelEffectId, m_vPos);
        if (m_effect != null)
        {
            m_effect.CreateEffect();
            m_effect.PlayEffect();
        }
        Vector3 vPos = m_vPos;
        // Y is set to 0 so Update compares positions on the XZ plane only.
        m_vPos = new Vector3(vPos.x, 0, vPos.z);
        CGameWorld.GetUIDataManager().SetNewGuide(type);
    }

    //切换波数
    void Update()
    {     
        if (bReachTrigger)
        {
            return;
        }
        if (m_regulator != null && m_regulator.IsReady())
        {
            if (m_vPos == Vector3.zero)
            {
                return;
            }
            m_fightRole = CGameWorld.FightRole();
            if (m_fightRole == null)
            {
                return;
            }
            Vector3 mainPos = m_fightRole.GetPosition();
            mainPos = new Vector3(mainPos.x, 0, mainPos.z);
            //只取两个坐标系中的Z,X分量计算
            float distance = Vector3.SqrMagnitude(m_vPos - mainPos);
            // 3.8 is a squared distance, so the role must come within about 1.95 units of the
            // target.
            if (distance <= 3.8f)
            {
                bReachTrigger = true;
                if (m_effect != null)
                {
                    m_effect.Delete();
                    m_effect = null;
                }
                // Counter 1 shows the normal attack button, 2 moves to the long-press step, 3
                // shows the skill buttons, and 4 or more plays the closing sound and removes the
                // function guide.
                if (m_counter == 1)
                {
                    if (m_normalAttButton != null)
                    {
                        m_normalAttButton.SetActive(true);
                    }                    
                    CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_NormalAtt);
                }
                else if (m_counter == 2)
                {
                    CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_NormalAttPress);
                }
                else if (m_counter == 3)
                {
                    for(int i=0;i<3;++i)
                    {
                        if (m_skillAttButtons[i] != null)
                        {
                            m_skillAttButtons[i].SetActive(true);
                        }
                    }
                    CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_SkillAtt);
                }
                else
                {
                    string soundName = "newguide/4011";
                    if (!string.IsNullOrEmpty(soundName) && soundName != "0")
                    {
                        IcAudioSystem.Instance.PlaySound(soundName, 1.0f, false);
                    }
                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true, EFunctionGuideType.EFT_None);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the wave flow as the counter-4 branch does; once bReachTrigger is set, further calls do
    /// nothing until SetNexeWaveInfo clears it.
    /// </summary>
    public void SetLastEffect()
    {
        if (bReachTrigger)
        {
            return;
        }
        bReachTrigger = true;
        if (m_effect != null)
        {
            m_effect.Delete();
            m_effect = null;
        }
        string soundName = "newguide/4011";
        if (!string.IsNullOrEmpty(soundName) && soundName != "0")
        {
            IcAudioSystem.Instance.PlaySound(soundName, 1.0f, false);
        }
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true, EFunctionGuideType.EFT_None);
        }
    }
}
