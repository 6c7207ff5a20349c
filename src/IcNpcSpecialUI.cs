/*
 * Shows a modal NPC dialog with the role's name, the text and two button labels, plus a 3D preview
 * of the role built through the game's show manager. AddDelegate stores the two callbacks and
 * their arguments, and OnClick1 or OnClick2 reads them back later, so each ShowMessage replaces
 * the handlers of the one before it. Every button hides the panel and calls Delete, which destroys
 * the preview. The dismiss button invokes no callback.
 */
using UnityEngine;

public class IcNpcSpecialUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance stays null until a component has woken, and a later instance
    /// replaces an earlier one.
    /// </summary>
    private static IcNpcSpecialUI instance = null;
    public static IcNpcSpecialUI Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject m_obj;
    public UILabel m_npcName;
    public UILabel m_content;
    public UILabel m_buttonStr1;
    public UILabel m_buttonStr2;

    //任务id
    public int ruleID = 0;

    public GameObject m_Button1;
    public GameObject m_Button2;
    public GameObject m_ButtonOff;

    private IcNpcSpecialUI.Callback mOkCallback;
    private IcNpcSpecialUI.Callback mQuitCallback;
    private object[] mArgs;
    private void Awake()
    {
        instance = this;
    }

    /// <param name="ok">左侧按钮提示文本</param>
    /// <param name="quit">右侧按钮提示文本</param>
    public void ShowMessage(IcRole pRole,string text, string ok, string quit = "", IcNpcSpecialUI.Callback OkHander = null,
            IcNpcSpecialUI.Callback QuitHander = null, params object[] args)
    {
        // A null role returns before anything changes, so the panel stays as it was and the
        // previous callbacks stay stored.
        if(null==pRole)
        {
            return;
        }
        CreateRoleShow(pRole);
        this.m_obj.SetActive(true);
        this.m_npcName.text = pRole.GetName();
        this.m_content.text = text;

        this.m_buttonStr1.text = ok;
        this.m_buttonStr2.text = quit;

        AddDelegate(OkHander, QuitHander, args);
        // Listeners are assigned with = rather than +=, so repeated ShowMessage calls leave
        // exactly one handler per button.
        UIEventListener.Get(m_Button1, -1).onClick = this.OnClick1;
        UIEventListener.Get(m_Button2, -1).onClick = this.OnClick2;
        UIEventListener.Get(m_ButtonOff, -1).onClick = this.OnClickOff;
    }
	
    //角色
    [SerializeField]
    private IcModelView m_modeView = null;
    private IcRoleShow m_roleShow = null;
    /// <summary>
    /// Keeps the current preview when it already shows this role. Otherwise it resets the view,
    /// destroys the old show, creates a new one and raises the view by (1 - modelTaskY) * 150. For
    /// example, modelTaskY 0.8 lifts it 30 units above -321, and 1.0 leaves it there.
    /// </summary>
    private void CreateRoleShow(IcRole role)
    {
        if(null==this.m_modeView || null == role)
        {
            return;
        }

        if(null!=this.m_roleShow && this.m_roleShow.GetReferenceRole() == role)
        {
            return;
        }

        // The reset must come first because the offset below is added to localPosition, which
        // would otherwise build up across roles.
        this.m_modeView.transform.localPosition = new Vector3(-260.0f, -321.0f, -525.0f);
        ClearRoleShow();

        this.m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, (int)ShowType.WINDOW);
        this.m_modeView.transform.localPosition += new Vector3(0.0f, (1.0f-role.GetRoleShowData().modelTaskY)*150.0f, 0.0f);
        this.m_modeView.RefreshView(this.m_roleShow);
        // CreateRole is called only after RefreshView has been given the new show, and is skipped
        // when the manager returned null.
        if(null!=this.m_roleShow)
        {
            this.m_roleShow.CreateRole();
        }
    }
    private void ClearRoleShow()
    {
        if (null != this.m_roleShow)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(this.m_roleShow);
            this.m_roleShow = null;
        }
    }

    public void OnClick1(GameObject go)
    {
        if (this.mOkCallback != null)
        {
            this.mOkCallback(this.mArgs);
        }
        this.m_obj.SetActive(false);
        Delete();
    }

    public void OnClick2(GameObject go)
    {
        if (this.mQuitCallback != null)
        {
            this.mQuitCallback(this.mArgs);
        }
        this.m_obj.SetActive(false);
        Delete();
    }

    public void OnClickOff(GameObject go)
    {
        this.m_obj.SetActive(false);
        Delete();
    }

    /// <summary>
    /// Does the same teardown as ClearRoleShow. The stored callbacks, arguments and m_obj state are
    /// left untouched.
    /// </summary>
    public void Delete()
    {
        if (null!=this.m_roleShow)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(this.m_roleShow);
            this.m_roleShow = null;
        }
    }
    public void AddDelegate(IcNpcSpecialUI.Callback OkHander, IcNpcSpecialUI.Callback QuitHander, params object[] args)
    {
        this.mOkCallback = OkHander;
        this.mQuitCallback = QuitHander;
        this.mArgs = args;
    }

    /// <summary>
    /// Both callbacks receive the same stored args array. When ShowMessage gets no extra arguments,
    /// params makes this an empty array.
    /// </summary>
    public delegate void Callback(object[] args);
}
