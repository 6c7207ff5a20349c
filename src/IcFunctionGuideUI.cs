/*******************************************************************
** 文件名:	IcFunctionGuideUI.cs 
** 描  述:	功能新手引导，放在按钮上显示
********************************************************************/
using UnityEngine;

public class IcFunctionGuideUI : MonoBehaviour {
				
	public int m_keyId;
	public EFunctionGuideType m_type = EFunctionGuideType.EFT_None;
    public bool m_GongMo = false;
    private GameObject m_gameobject;
    private IcRegulator m_regulator; 

    /// <summary>
    /// When true, Start skips Init and OnClick does nothing, so the object neither registers a
    /// function guide nor reports clicks.
    /// </summary>
    public bool BNoNeShow { get; set; }

	void Start()
	{
		if(BNoNeShow)
		{
			return;
		}
		Init();	
	}

	public void Init()
	{
        //是宫墨时间或者不是宫墨时间直接加，根据类型而定
        if (m_type == EFunctionGuideType.EFT_GongMoShiLian)
        {
            // Other guide types always register. For GongMoShiLian, during GongMo time only
            // instances with m_GongMo false register, and outside that time only those with
            // m_GongMo true do.
            if (CGameWorld.GetUIDataManager().IsMoGongTime())
            {
                if (m_GongMo)
                    return;
            }
            else
            {
                if (!m_GongMo)
                    return;
            }
        }
		// The GameObject is looked up once and cached by CacheGameObject before it is handed to
		// the UI data manager under this guide's type.
		CGameWorld.GetUIDataManager().AddFunctionGuide(m_type, CacheGameObject);
        m_regulator = new IcRegulator(1f);
		SetFunctionGuide();
	}

    private GameObject CacheGameObject
    {
        get
        {
            if (m_gameobject == null)
            {
                m_gameobject = gameObject;
            }
            return m_gameobject;
        }
    }
    void Update() 
    {
        if (m_regulator == null)
        {
            return;
        }
        if (!m_regulator.IsReady()) 
            return; 
    }

	void SetFunctionGuide()
	{
		if (CGameWorld.GetGuideManager() == null)
		{
			return;
		}

		if (!CGameWorld.GetGuideManager().BExistFunctionGuide)
		{
		}
		else
		{
			if (CGameWorld.GetUIDataManager().INewFunctionKeyId == m_keyId)
			{
			}
		}
	}

    void OnDestroy()
    {
    }

    /// <summary>
    /// On a click, this guide's type is reported to the UI data manager as the new guide key,
    /// unless BNoNeShow is set.
    /// </summary>
    void OnClick()
    {
        if (BNoNeShow)
        {
            return;
        }
        CGameWorld.GetUIDataManager().SetNewGuideKeyId(m_type);
    }
}
