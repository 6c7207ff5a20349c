/*
 * Drives the story dialog panel, which shows a line for a live role (ShowDialogByRole) or for a
 * creature type id (ShowDialogByType). The line appears in a left or a right dialog box.
 * m_roleType remembers the last speaker's type: a repeat speaker only gets new text, while a new
 * speaker sends both boxes off-screen and brings in the chosen side. UpdateDialogInfo writes the
 * name and text to both sides and restarts the typewriter effects. When IcDemoUIManage's ShowType
 * is 0, it also builds a 3D model in the matching model view, and m_roleShow holds that single
 * model until it is replaced or cleared.
 */
using UnityEngine;

public class IcDemoPanel : MonoBehaviour
{
    private const string PICPATH = "uipic/Servant/";
    //***************** 剧情界面 start *************** //
    [SerializeField]  
    private GameObject m_leftDialogObj;   //左侧对话框

    [SerializeField]        
    private GameObject m_rightDialogObj;  //右侧对话框

    private IcRole m_currentRole;
    private bool m_isFromRight;
    /// <summary>
    /// Type id of the current speaker; 0 means none yet, and UpdateDialogInfo shows nothing while
    /// it stays 0.
    /// </summary>
    private int m_roleType;

    /// <summary>
    /// True while the matching dialog box is shown at its on-screen position.
    /// </summary>
    private bool m_leftTween;
    private bool m_rightTween;
    //***************** 剧情界面 end *************** //

    [SerializeField]
    private UITexture m_leftDialogIcon; //左边对话的头像

    [SerializeField]
    private UITexture m_rightDialogIcon; //右边对话头像

    [SerializeField]
    private UILabel m_leftDialogName; //左边对话的名字

    [SerializeField]
    private UILabel m_rightDialogName; //右边对话名字

    [SerializeField]
    private UILabel m_lefDialogText; //左边对话

    [SerializeField]
    private UILabel m_rightDialogText; //右边对话

    [SerializeField]
    private IcModelView m_modeView;

    [SerializeField]
    private IcModelView m_rightModeView;

    private IcRoleShow m_roleShow;

    //文字是否打印完
    public bool typeFinish { get; private set; }

    /// <summary>
    /// Called from the typewriter onFinished event. Both labels register it, so the first label to
    /// finish sets typeFinish.
    /// </summary>
    void SetTypeFinished()
    {
        typeFinish = true;
    }

    public void ShowDialogByRole(IcRole role, string text, EDemoDir dir)
    {
        // m_currentRole is read and then cleared by UpdateDialogInfo, so it applies to this line
        // only.
        m_currentRole = role;
        ShowDialogByType(role.GetTypeId(), text, dir);
    }

    //以NPC的形式展现出来
    public void ShowDialogByType(int typeId, string text, EDemoDir dir)
    {
        //对象为空，直接返回
        if (IsDialogObjNull())
        {
            return;
        }
        //对话人物相同
        if (IsTheSameRoleByType(typeId))
        {
            // A repeated speaker keeps its box and model; only the text is replaced and typed
            // again.
            UpdateDialogInfo(text, dir, false);
            return;
        }
        //左侧已经显示，则把左侧对话框归位
        if (m_leftTween)
        {
            // Moving the box to x = -1200 and deactivating it puts it off-screen before the next
            // side is shown.
            m_leftTween = false;
            m_leftDialogObj.SetActive(false);
            m_leftDialogObj.transform.localPosition = new Vector3(-1200, 0, 0);
        }
        //右侧已经显示，则把右侧对话框归位
        if (m_rightTween)
        {
            m_rightTween = false;
            m_rightDialogObj.SetActive(false);
            m_rightDialogObj.transform.localPosition = new Vector3(1200, 0, 0);
        }
        //动画起始方向
        if (dir == EDemoDir.EDIR_RIGHT)
        {
            m_isFromRight = true;
        }
        else
        {
            m_isFromRight = false;
        }
        // Info is updated before activation, so the box appears with the new name and text already
        // set.
        UpdateDialogInfo(text, dir, true);

        // 动画显示
        switch (dir)
        {
            case EDemoDir.EDIR_LEFT:
                m_leftDialogObj.SetActive(true);
                m_leftDialogObj.transform.localPosition = Vector3.zero;
                m_leftTween = true;
                break;
            case EDemoDir.EDIR_RIGHT:
                m_rightDialogObj.SetActive(true);
                m_rightDialogObj.transform.localPosition = Vector3.zero;
                m_rightTween = true;
                break;
            // Any other direction leaves both boxes hidden after the reset above.
            default:
                break;
        }
    }

	private bool IsDialogObjNull(){
		if (null == m_leftDialogObj 
		    || null == m_rightDialogObj 
		    || null == m_lefDialogText 
		    || null == m_rightDialogText)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Besides comparing, this records a new type id in m_roleType. Example: with m_roleType 0,
	/// typeId 1001 stores 1001 and returns false, and a second call with 1001 returns true. An
	/// unknown type returns false and leaves m_roleType as it was.
	/// </summary>
	private bool IsTheSameRoleByType(int typeId){
		IcRoleInfo ric = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
		if (ric == null)
		{
			return false;
		}
		if (m_roleType == ric.GetTypeId())
		{
			return true;
		}
		m_roleType = ric.GetTypeId();
		return false;
	}
	
	// 左侧位置tween结束时触发
	private void OnLeftTweenPosFinished()
	{
		// Marks the left box as shown, so the next change of speaker sends it back off-screen.
		m_leftTween = true;
	}
	
	// 右侧位置tween结束时触发
	private void OnRightTweenPosFinished()
	{
		m_rightTween = true;
	}
	
	// 左侧对话图片
	private Texture2D LeftDialogIcon
	{
		set
		{
			if (null != m_leftDialogIcon)
			{
				m_leftDialogIcon.mainTexture = value;
				// Resizes the widget to the new texture's pixel size.
				m_leftDialogIcon.MakePixelPerfect();
			}
		}
	}

	// 右侧对话图片
	private Texture2D RightDialogIcon
	{
		set
		{
			if (null != m_rightDialogIcon)
			{
				m_rightDialogIcon.mainTexture = value;
				m_rightDialogIcon.MakePixelPerfect();
			}
		}
	}

	// 左侧对话名字
	private string LeftDialogName
	{
		set
		{
			if (null != m_leftDialogName)
			{
				// Appends a colon, so a name "Guard" is shown as "Guard:".
				m_leftDialogName.text = string.Format("{0}:", value);
			}
		}
	}
	
	// 右侧对话名字
	private string RightDialogName
	{
		set
		{
			if (null != m_rightDialogName)
			{
				m_rightDialogName.text = string.Format("{0}:", value);
			}
		}
	}


	// 左侧对话内容
	private string LeftDialogText
	{
		set
		{
			if (null != m_lefDialogText)
			{
				m_lefDialogText.text = value;
			}
		}
	}
	
	// 右侧对话内容
	private string RightDialogText
	{
		set
		{
			if (null != m_rightDialogText)
			{
				m_rightDialogText.text = value;
			}
		}
	}
	
	// 更新对话框内容
	private void UpdateDialogInfo(string text, EDemoDir dir, bool changed)
	{
		if (0 == m_roleType)
		{
			return;
		}
		// ShowType 0 builds a 3D model for a live role; other values show only name and text.
		bool bShowModel = IcDemoUIManage.Instance.ShowType == 0;
		
		//切换对话角色
		if (null != m_currentRole)
		{
            // Both sides get the same name and text; only the box activated in ShowDialogByType is
            // visible.
            LeftDialogName = m_currentRole.GetName();
            RightDialogName = m_currentRole.GetName();

            if (bShowModel)
            {
                if (dir == EDemoDir.EDIR_LEFT)
                {
                    CreateRoleShow(m_currentRole);
                }
                else
                {
                    CreateRoleRightShow(m_currentRole);
                }
            }
        }
		else
		{
			// Without a live role, the name comes from the creature type data for m_roleType.
			IcRoleInfo ric = CGameWorld.GetRoleManager().FindCreatureTP(m_roleType);
			if (null != ric)
			{
                LeftDialogName = ric.GetName();
                RightDialogName = ric.GetName();
            }
        }

		// Cleared so a later ShowDialogByType call does not reuse a role from an earlier
		// ShowDialogByRole.
		m_currentRole = null;
		
		// 左右翻转
		if (m_isFromRight && null != m_rightDialogIcon && null != m_leftDialogIcon)
		{
			// With a bottom pivot, the x mirroring below flips the icon around its bottom centre.
			m_rightDialogIcon.pivot = UIWidget.Pivot.Bottom;
			Vector3 scale = m_rightDialogIcon.cachedTransform.localScale;
			// The x scale is made negative whenever m_isFromRight is set, so the facing stays the
			// same across calls.
			m_rightDialogIcon.cachedTransform.localScale = new Vector3(-Mathf.Abs(scale.x), scale.y, scale.z);
		}
		
		// 打字机效果
		typeFinish = false;
		if (null != m_lefDialogText)
		{
			LeftDialogText = text;
			// The label's TypewriterEffect is reused and restarted for each line; the finish
			// callback is added only once.
			TypewriterEffect typewriter = m_lefDialogText.GetComponent<TypewriterEffect>();
			if (null == typewriter)
				typewriter = m_lefDialogText.gameObject.AddComponent<TypewriterEffect>();
			else
				typewriter.ResetToBeginning();
			EventDelegate.Add(typewriter.onFinished, SetTypeFinished);
		}
		if (null != m_rightDialogText)
		{
			RightDialogText = text;
			TypewriterEffect typewriter = m_rightDialogText.GetComponent<TypewriterEffect>();
			if (null == typewriter)
				typewriter = m_rightDialogText.gameObject.AddComponent<TypewriterEffect>();
			else
				typewriter.ResetToBeginning();
			EventDelegate.Add(typewriter.onFinished, SetTypeFinished);
		}
	}

	void OnDestroy()
	{
		// Destroys any model show when the panel goes away, so the show manager does not keep it.
		ClearRoleShow();
	}


	void SetModeView()
	{
		ClearRoleShow();
	}
	
	private void CreateRoleShow(IcRole role)
	{
		// Does nothing without a left model view or a role.
		if (null == m_modeView || null == role)
		{
			return;
		}
		// Returns early when this role is already shown, so repeated lines from the same role keep
		// the model instead of rebuilding it.
		if ((null != m_roleShow) && (m_roleShow.GetReferenceRole() == role))
		{
			return;
		}

		// The previous show is destroyed first because m_roleShow holds only one model, even when
		// that model was on the other side.
		ClearRoleShow();
		m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
		m_modeView.RefreshView(m_roleShow);
		m_modeView.m_initRotation = -30;
		// CreateRole runs only if the show manager returned a show.
		if (null != m_roleShow)
		{
			m_roleShow.CreateRole();
		}
	}
	
	private void CreateRoleRightShow(IcRole role)
	{
		// Mirrors CreateRoleShow for the right model view; both views share m_roleShow.
		if (null == m_rightModeView || null == role)
		{
			return;
		}
		if ((null != m_roleShow) && (m_roleShow.GetReferenceRole() == role))
		{
			return;
		}
		
		ClearRoleShow();
		m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
		m_rightModeView.RefreshView(m_roleShow);
		m_rightModeView.m_initRotation = -30;
		if (null != m_roleShow)
		{
			m_roleShow.CreateRole();
		}
	}
	
	public void ClearRoleShow()
	{
		if (m_roleShow != null)
		{
			// Hands the show back to the show manager and drops the reference, so the next create
			// starts from nothing.
			CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
			m_roleShow = null;
		}
	}
}
