/*
 * Drives the character-creation screen. Ten buttons share one click handler that dispatches on
 * each button's array index: four classes, three faction choices, a random name, confirm and
 * cancel. Awake loads the background, hides the model until the login animation ends, and presses
 * a random class button and the random-faction button. Start then wires the clicks, reads
 * per-class role type ids and animation effects from a CSV file, and shows the chosen class model.
 * Shown models are cached per class, animated by coroutines that return to idle, and destroyed
 * with their textures in OnDestroy; confirm plays an attack animation before sending the
 * create-role request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcCreateRoleUI : MonoBehaviour
{
    #region Private Members.
    private const int MAX_BUTTON_NUM = 10;
    private const int MAX_METIER_NUM = 4;
    private const int MAX_PHYLE_NUM = 3;

    /// <summary>
    /// Order matters: each value is the index of its button in m_allButtons and the index handed
    /// back to TriggerButtonEvent. The first four are classes and also index m_roleTypeId and
    /// m_roleShows. The next three are faction choices, which SetButtonEffect maps to m_phyleSprite
    /// by subtracting MAX_METIER_NUM.
    /// </summary>
    private enum ButtonType
    {
	    EBT_ZhanShi = 0,
	    EBT_JianXian,
	    EBT_FaShi,
	    EBT_DaoXian,
	    EBT_TianChao,
	    EBT_WangGuo,
	    EBT_SuiJi,
	    EBT_Dice,
	    EBT_Sure,
	    EBT_Cancle,
	    EBT_Max_Num,
   }
    private IcRegulator m_regulator;
    /// <summary>
    /// Click throttle, set only after a class is chosen. While it is set, every button just shows
    /// the too-quick tip, until Update clears it when m_regulator reports ready.
    /// </summary>
    private bool m_bClick;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    #endregion

    #region Public Members
    [SerializeField]
    private UISprite m_occupationBg;
    int m_iPhyle = 1;           //1:天朝 2联邦
    [SerializeField]
    private UITexture[] m_phyleSprite = new UITexture[MAX_PHYLE_NUM];
    [SerializeField]
    private UILabel[] m_metireLab = new UILabel[MAX_METIER_NUM];

    public UILabel m_metierDisc;
    public IcModelView m_modelView;
    public GameObject m_modelEffect;

    public UIInput m_input;
    /// <summary>
    /// Stays -1 until a class button is handled; ShowModel and SetSelectMetier ignore any value
    /// outside 0..3.
    /// </summary>
    int m_selectMetierIndex = -1;
    List<IcPlayerName> m_nameList = new List<IcPlayerName>();
    int m_length;

    /// <summary>
    /// Filled by LoadData; a value of 0 means ShowModel creates no model for that class.
    /// </summary>
    public int[] m_roleTypeId = new int[MAX_METIER_NUM];

    /// <summary>
    /// Effect ids keyed by roleTypeId * 100 + animator state value, built in LoadData and read by
    /// GetEffectId.
    /// </summary>
    Dictionary<int, int> m_roleEffect = new Dictionary<int, int>();
    IcRoleShow m_currentRoleShow = null;
    /// <summary>
    /// One cached show per class, created on first display and reused afterwards; OnDestroy
    /// destroys them through the show manager.
    /// </summary>
    IcRoleShow[] m_roleShows = new IcRoleShow[MAX_METIER_NUM];

    [SerializeField]
    private UITexture m_bg;
    /// <summary>
    /// Result of loading the background in SetBg; when true, OnDestroy only clears the texture and
    /// does not unload it.
    /// </summary>
    private bool m_bloadingBgUpdate;

    #endregion

    #region Mobile Interface
    /// <summary>
    /// Runs after Awake, whose class click found no type ids yet and so created no model. The
    /// ShowModel call at the end redoes that class once LoadData has filled m_roleTypeId.
    /// </summary>
    void Start()
    {
	    for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
		    if (m_allButtons[i] != null)
		    {
		        // The index given to Get comes back as iIndex, tying each button to its ButtonType
		        // value.
		        UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
		    }
	    }

        // Sets the period after which Update clears m_bClick.
        m_regulator = new IcRegulator(1f);
        SetLanguage();
        if (!LoadData())
        {
            IcLog.LogError("IcCreateRoleUI LoadData failed.");
        }
        ShowModel(m_selectMetierIndex);
    }

    /// <summary>
    /// Only the four class buttons and confirm/cancel get captions: class buttons use child "text",
    /// the other two use "Label".
    /// </summary>
    void SetLanguage()
    {
        m_allButtons[(int)ButtonType.EBT_ZhanShi].transform.FindChild("text").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_1");
        m_allButtons[(int)ButtonType.EBT_JianXian].transform.FindChild("text").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_2");
        m_allButtons[(int)ButtonType.EBT_FaShi].transform.FindChild("text").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_3");
        m_allButtons[(int)ButtonType.EBT_DaoXian].transform.FindChild("text").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_4");
        m_allButtons[(int)ButtonType.EBT_Sure].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("OK");
        m_allButtons[(int)ButtonType.EBT_Cancle].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Cancel");
        transform.FindChild("bg/tip").GetComponent<UILabel>().text = Language.Get("TipsCreateRole");
    }

    void Update()
    {
	    // Before Start creates the regulator, this does nothing.
	    if( m_regulator != null && m_regulator.IsReady())
	    {
		    m_bClick = false;
	    }
    }
    #endregion

    #region Process Events
    /// <summary>
    /// Shared handler for every button, also called directly from Awake. The visual effect is
    /// applied before the action, and only class clicks arm the throttle.
    /// </summary>
    void TriggerButtonEvent(GameObject go, int iIndex)
    {
	    if (m_bClick)
	    {
		    IcMessageQueue.PushMessage(Language.Get("Tips_ClickTooQuick"));
		    return;
	    }

	    SetButtonEffect(go, iIndex);

	    ButtonType iType = (ButtonType)iIndex;
	    switch (iType)
	    {
	        case ButtonType.EBT_ZhanShi:
	        case ButtonType.EBT_JianXian:
	        case ButtonType.EBT_FaShi:
	        case ButtonType.EBT_DaoXian:
            {
                SetSelectMetier(iIndex);
                m_bClick = true;
            } break;
	        case ButtonType.EBT_TianChao:
            {
                m_iPhyle = 1;
            }break;
	        case ButtonType.EBT_WangGuo:
            {
                m_iPhyle = 2;
            }break;
	        case ButtonType.EBT_SuiJi:
            {
                // Integer Random.Range excludes the upper bound, so this yields 1 or 2.
                m_iPhyle = Random.Range(1, 3);
            }break;
	        case ButtonType.EBT_Dice:
            {
                if (m_input != null)
                {
                    m_input.value = GetRanderName();
                }
            }break;
	        case ButtonType.EBT_Sure:
            {
                TriggerSureEvent();
            }break;
	        case ButtonType.EBT_Cancle:
            {
                // Cancel returns to role selection by changing the game status.
                CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusSelectRole;
            }break;
	    }
    }

    /// <summary>
    /// Class indices 0..3 move the highlight sprite onto the clicked button; its label turns
    /// (238,188,110) and the others (170,170,170). Faction indices 4..6 reload all three faction
    /// icons, using the doubled-digit texture for the selected one.
    /// </summary>
    void SetButtonEffect(GameObject go, int iIndex)
    {
        if (iIndex < MAX_METIER_NUM)        //Metier
        {
            if (m_occupationBg == null)
            {
                return;
            }

            if (m_allButtons[iIndex] != null)
            {
                m_occupationBg.cachedTransform.localPosition = m_allButtons[iIndex].transform.localPosition;
                m_occupationBg.enabled = false;
                m_occupationBg.enabled = true;
    }

            for (int i = 0; i < MAX_METIER_NUM; ++i)
            {

                if (m_metireLab[i] != null)
                {
                    m_metireLab[i].color = (i == iIndex) ? IcColorDB.GetColor(238, 188, 110) : IcColorDB.GetColor(170, 170, 170);
                }
    }
            

        }
        else if (iIndex < (int)ButtonType.EBT_Dice)     //phyle
        {

            // Example: index 5 gives phyle 1, so icon 1 loads uipic/createRole/icon_0122 while
            // icons 0 and 2 load icon_011 and icon_013; index 6 highlights the third icon whatever
            // faction was drawn.
            int phyle = iIndex - MAX_METIER_NUM;
            for (int i = 0; i < MAX_PHYLE_NUM; i++)
            {
                if (m_phyleSprite[i] != null)
                {
                    string path = (i == phyle) ? string.Format(@"uipic/createRole/icon_01{0}{1}", i + 1, i + 1) : string.Format(@"uipic/createRole/icon_01{0}", i + 1);
                    MyTxtResources.GetTmpPic(path, m_phyleSprite[i]);
                }
            }
        }
    }

    /// <summary>
    /// Unhooks the listeners added in Start and destroys every cached role show. It also unloads
    /// the background texture (unless SetBg returned true) and each faction texture.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }

        m_currentRoleShow = null;
        for (int i = 0; i < MAX_METIER_NUM; ++i)
        {
            IcRoleShow roleShow = m_roleShows[i];
            if (roleShow != null)
            {
                CGameWorld.GetShowManager().DestroyRoleShow(roleShow);
                m_roleShows[i] = null;
            }
        }

        if (m_bg != null && m_bg.mainTexture != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_bg.mainTexture);
            }
            m_bg.mainTexture = null;
        }

        for (int i = 0; i < MAX_PHYLE_NUM; i++)
        {
            if (m_phyleSprite[i] != null && m_phyleSprite[i].mainTexture != null)
            {
                Resources.UnloadAsset(m_phyleSprite[i].mainTexture);
            }
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Out-of-range indices are ignored, and re-selecting the current class does nothing, so the
    /// description and model are rebuilt only on a change.
    /// </summary>
    void SetSelectMetier(int index)
    {
        if (index < 0 || index >= MAX_METIER_NUM)
        {
            return;
        }

        if (m_selectMetierIndex != index)
        {
            m_selectMetierIndex = index;

            ShowDisc(m_selectMetierIndex);
            ShowModel(m_selectMetierIndex);
        }
    }

    void ShowDisc(int index)
    {
        if (m_metierDisc != null)
        {
            // Class index 0 reads key Metier_Disc_1, index 3 reads Metier_Disc_4.
            string weaponDisc = Language.Get(string.Format("Metier_Disc_{0}", index + 1));
            m_metierDisc.text = weaponDisc;
        }
    }

    /// <summary>
    /// Hides the previous show, then reuses or creates the one for this class. A new show waits 0.1
    /// before its idle animation while a reused one starts at once; either way the coroutine
    /// returns it to await afterwards. It then plays the dialog audio, registers
    /// PreModelViewRefresh and refreshes the view (with null if nothing was created). CreateRole
    /// runs last.
    /// </summary>
    void ShowModel(int metierIndex)
    {
        if (metierIndex < 0 || metierIndex >= MAX_METIER_NUM)
        {
            return;
        }

        if (m_modelView == null)
        {
            return;
        }

        // The first class starts rotated by 15, all others at 0.
        if (metierIndex == 0)
        {
            m_modelView.m_initRotation = 15.00f;
        }
        else
        {
            m_modelView.m_initRotation = 0.00f;
}

        if (m_currentRoleShow != null)
        {
            m_currentRoleShow.Show(false);
        }

        IcRoleShow roleShow = m_roleShows[metierIndex];
        if (roleShow == null)
    {
            // A type id of 0, as before LoadData runs, leaves roleShow null.
            if (m_roleTypeId[metierIndex] > 0)
            {
                roleShow = CGameWorld.GetShowManager().CreateRoleShow(m_roleTypeId[metierIndex]);
                if (roleShow != null)
                {
                    m_roleShows[metierIndex] = roleShow;

                    StartCoroutine(ChangeAnimatorState(roleShow, eAnimatorState.swait, 0.1f, true));
                }
            }
        }
        else
        {
            roleShow.Show(true);
            StartCoroutine(ChangeAnimatorState(roleShow, eAnimatorState.swait, 0f, true));
        }

        if (roleShow != null && roleShow.GetRole() != null)
        {
            int auidoId = roleShow.GetRole().GetDialogAudio();
            if (auidoId > 0)
            {
                // An audio id of 42 gives ssd/42.mp3.
                string path = "ssd/" + auidoId + ".mp3";
                if (path != "0")
        {
            IcAudioSystem.Instance.PlaySound(path, 1f, false);
        }
            }
        }

        if (roleShow != null)
        {
            roleShow.AddRefreshViewCB(PreModelViewRefresh);
        }
        m_modelView.RefreshView(roleShow);

        m_currentRoleShow = roleShow;

        if (roleShow != null)
        {
            roleShow.CreateRole();
        }
    }

    /// <summary>
    /// Synchronous step used by the coroutine. It attaches the effect configured for this role type
    /// and state, if any, switches the animator and returns the state's duration; it returns 0 when
    /// the show or role is missing.
    /// </summary>
    float ChangeAnimatorState(IcRoleShow roleShow, eAnimatorState eState)
    {
        if (roleShow == null)
        {
            return 0.0f;
        }

        IcRole role = roleShow.GetRole();
        if (role == null)
        {
            return 0.0f;
        }

        int effectId = GetEffectId(role.GetTypeId(), eState);
        if (effectId > 0)
        {
            roleShow.AttachEffect(effectId);
        }

        role.ChangeAnimatorState(eState);
        float time = role.GetTimeSpan(eState);        
        return time;
    }

    /// <summary>
    /// Waits the optional delay, then changes state. If bReturnToAwait is set and the duration is
    /// positive, it waits that long and switches back to await, but only when the role still exists
    /// and is visible.
    /// </summary>
    IEnumerator ChangeAnimatorState(IcRoleShow roleShow, eAnimatorState eState, float delayTime, bool bReturnToAwait)
    {
        if (delayTime > 0.0f)
        {
            yield return new WaitForSeconds(delayTime);
        }

        float time = ChangeAnimatorState(roleShow, eState);
        if (bReturnToAwait && time > 0.00f)
        {
            yield return new WaitForSeconds(time);
            if (roleShow != null)
            {
                IcRole role = roleShow.GetRole();
                if (role != null && role.isVisible)
                {
                    ChangeAnimatorState(roleShow, eAnimatorState.await);
                }
            }
        }
    }

    /// <summary>
    /// Refresh callback registered in ShowModel; type id 1001, for example, plays dialog/1001.mp3
    /// as talk audio.
    /// </summary>
    void PreModelViewRefresh(IcRoleShow roleShow)
    {
        if (roleShow == null || roleShow.GetRole() == null)
        {
            return;
        }
        IcRole aRole = roleShow.GetRole();
        string audio = string.Format(@"dialog/{0}.mp3", aRole.GetTypeId());
        aRole.PlayAudio(audio, eRoleAudio.Talk);
    }

    /// <summary>
    /// Reseeds Unity's random generator from the current tick count, then joins a random last name
    /// with an independently chosen random first name. It needs m_length, set in Awake, to be
    /// positive.
    /// </summary>
    string GetRanderName()
    {
        System.Text.StringBuilder name = new System.Text.StringBuilder();
        Random.seed = (int)System.DateTime.Now.Ticks;
        name.Append(m_nameList[Random.Range(0, m_length)].lastname);
        name.Append(m_nameList[Random.Range(0, m_length)].firstname);
        return name.ToString();
    }

    /// <summary>
    /// Offline, it skips name entry and goes straight to map selection with the chosen class.
    /// Online, an empty name is rejected with a tip. Otherwise the attack animation plays and the
    /// send waits for its duration, with the confirm collider disabled until WaitForPlayAtk
    /// re-enables it to block repeat submissions.
    /// </summary>
    void TriggerSureEvent()
    {
        if (!CGameWorld.IsGameOnline())
        {
            CGameWorld.GetUIManager().RemoveWindow("createrole");
            CGameWorld.GetUIManager().AddWindow("selectMap", 0f);
            CGameWorld.MainRole().InitOfflineMainRole(m_selectMetierIndex);
            return;
        }

        if (m_input == null)
        {
            return;
        }

        string inputName = m_input.value;
        // Stored before the empty check, so an empty name is stored as well.
        SDKManager.m_sInPutName = inputName;
        if (!string.IsNullOrEmpty(inputName))
        {
            //播放攻击动作            
            StartCoroutine(ChangeAnimatorState(m_currentRoleShow, eAnimatorState.atk0, 0f, true));
            // Duration of atk0 for the current role, or 0 without one, in which case the request
            // is sent right away.
            float time = (m_currentRoleShow != null && m_currentRoleShow.GetRole() != null) ? m_currentRoleShow.GetRole().GetTimeSpan(eAnimatorState.atk0) : 0f;


            StartCoroutine(WaitForPlayAtk(inputName, time));
            m_allButtons[(int)ButtonType.EBT_Sure].GetComponent<Collider>().enabled = false;
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("Text_PleaseInputYourName"));
        }
    }

    IEnumerator WaitForPlayAtk(string str, float iTime)
    {
        yield return new WaitForSeconds(iTime);

        int index = IcCommonUIManager.Instance.m_uiPos; 
        //发送创建角色消息
        CGameWorld.GetGameHandler().CreateRole(str, (sbyte)m_selectMetierIndex, index, m_iPhyle);

        m_allButtons[(int)ButtonType.EBT_Sure].GetComponent<Collider>().enabled = true;
    }
    #endregion

    /// <summary>
    /// Runs before Start and calls the click handler directly, clearing m_bClick before each call
    /// because the class click sets it. Index 6 is EBT_SuiJi, so the faction is drawn at random as
    /// 1 or 2.
    /// </summary>
    private void Awake()
    {
        SetBg();
        HideModelView();

        float length = IcLoginShow.instance.GetAnimLength();
        // Invoke finds the method by name, so renaming ShowModelView breaks this delayed show.
        Invoke("ShowModelView", length);

        m_nameList = CGameWorld.GetRoleManager().m_oAllPlayerName;
        m_length = m_nameList.Count;

        //随机职业
        int index = UnityEngine.Random.Range(0, 4);
        if (m_allButtons[index] != null)
        {
            m_bClick = false;
            TriggerButtonEvent(m_allButtons[index], index);
        }

        //默认天朝
        index = 6;
        if (m_allButtons[index] != null)
        {
            m_bClick = false;
            TriggerButtonEvent(m_allButtons[index], index);
        }

        //随机初始化姓名
        if (m_input != null)
        {
            m_input.value = GetRanderName();
        }
    }

    private void HideModelView()
    {
        if (m_modelView != null)
        {
            m_modelView.gameObject.SetActive(false);
        }

        if (m_modelEffect != null)
        {
            m_modelEffect.SetActive(false);
        }
    }

    private void ShowModelView()
    {
        if (m_modelView != null) 
        {
            m_modelView.gameObject.SetActive(true);
        }

        if (m_modelEffect != null)
        {
            m_modelEffect.SetActive(true);
    }
    }

    /// <summary>
    /// Sizes the background to the screen vector from the UI data manager.
    /// </summary>
    private void SetBGScale()
    {
        Vector2 vSize = CGameWorld.GetUIDataManager().GetScreenVector();
        m_bg.width = (int)vSize.x;
        m_bg.height = (int)vSize.y;
    }

    void SetBg()
    {
        string path = "uipic/loading/create_bg";

        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(path, m_bg);
    }

    /// <summary>
    /// After the keyword, expects a count that must equal 4, then one line per class. Each line
    /// holds the role type id, an effect count, and that many pairs of an eAnimatorState name and
    /// an effect id. Any missing value returns false and keeps the entries read so far.
    /// </summary>
    bool LoadData()
    {
        string filePath = @"otherdata/attrres/createRoleEffect";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath, false);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iCount != 4)
        {
            return false;
        }

        for (int i = 0; i < iCount; ++i)
        {
            int iValue = 0;
            if (!file.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_roleTypeId[i] = iValue;

            if (!file.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int num = iValue;
            for (int j = 0; j < num; ++j)
            {
                string name;
                if (!file.TextGetString(out name, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                // Enum.Parse throws on a name that is not an eAnimatorState member, so names in
                // the file must match exactly.
                int state = (int)System.Enum.Parse(typeof(eAnimatorState), name);

                if (!file.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                    return false;
                }

                // Example: type id 12 and state value 3 give key 1203; Dictionary.Add throws if
                // the same type and state appear twice.
                int key = (m_roleTypeId[i]) * 100 + state;
                m_roleEffect.Add(key, iValue);
            }

            // Moves to the next line so the next class is read from a fresh row.
            file.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Returns 0 when nothing is configured, which ChangeAnimatorState treats as no effect.
    /// </summary>
    int GetEffectId(int roleTypeId, eAnimatorState eState)
    {
        int key = roleTypeId * 100 + (int)eState;
        int id = 0;
        m_roleEffect.TryGetValue(key, out id);
        return id;
    }
}
