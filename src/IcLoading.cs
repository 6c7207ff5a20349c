/*
 * Loading screen that keeps one static instance, spins a sprite, shows background pictures and
 * tips, and animates a progress bar toward a target. OnEnable loads a fixed background and a
 * random picture, sets the static tip and runs a randomly chosen Lua file. GetStr sets the tip
 * label. SetProgress sets the target value, and Update raises the shown value toward it. OnDisable
 * unloads the textures whose GetTmpPic result was false and resets the progress.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

public class IcLoading : MonoBehaviour
{
	#region public methods
	
	/// <summary>
	/// Set in Awake. OnDestroy clears it only while it still points to this object, so destroying
	/// an older instance does not wipe a newer one.
	/// </summary>
	static private IcLoading mInstance;
	/// <summary>
	/// Exclusive upper bound of Random.Range in SetDownTip, so the tip numbers run from 0 to 10.
	/// </summary>
	private const int MAX_TEXT_NUM = 11;
    /// <summary>
    /// Exclusive upper bound, so the picture number runs from 1 to 4.
    /// </summary>
    private const int MAX_TEXT_LOADING = 5; 
		
	#endregion

	#region member values
	
	public  UISprite m_quan;
	
	[SerializeField] 
	private  UISlider m_progress;
	
	[SerializeField] 
	private  UISprite m_highlight;
	
	[SerializeField] 
	private  UITexture m_bg;
	
	[SerializeField] 
	private UITexture m_logo;
	
	[SerializeField] 
	private UILabel m_text;
	
	[SerializeField] 
	private UILabel m_staticTip;
    //添加loadingBg 图 TGA with alpha channel
    [SerializeField] 
    private UITexture m_loadingBg;
    
    /// <summary>
    /// Result of GetTmpPic for m_loadingBg. When it is false, OnDisable unloads that texture with
    /// Resources.UnloadAsset.
    /// </summary>
    private bool m_bloadingBgUpdate;
    
    /// <summary>
    /// Same role as m_bloadingBgUpdate, but for the m_bg texture.
    /// </summary>
    private bool m_bLoadDownBgUpdate;
    
    /// <summary>
    /// Value currently shown on the bar. Update raises it toward m_nowfillAmount, which is the
    /// target set by SetProgress.
    /// </summary>
    private float m_tmpfillAmount;
    
    private float m_nowfillAmount;
    
	#endregion
		
	private string TextTip
	{
		set
		{
			if (null != m_text)
			{
				m_text.text = value;
			}
		}
	}
		
	private string StaticTip
	{
		set
		{
			if (m_staticTip != null)
			{
				m_staticTip.text = value;
			}
		}
	}
		
	public static IcLoading Instance
	{
		get
		{
			return mInstance;
		}
	}
	
    public float m_speed = 5;
 
	//-----------------------------------------------------------------------
	
	#region mono methods
	
	void Awake ()
	{
		mInstance = this;
	}

	 void Start ()
	{
        UILabel lab = transform.FindChild("center/Label").GetComponent<UILabel>();
        lab.text = Language.Get("TipsLoading");
	}
	
	void OnEnable()
	{
        if (m_loadingBg != null && m_bg != null)
        { 
            IcResources LocalResources = CGameWorld.GetResources();
            // This return leaves OnEnable completely, so the static tip and SetDownTip are skipped
            // as well.
            if(null == LocalResources) {
                return;
            }

            m_bLoadDownBgUpdate = MyTxtResources.GetTmpPic("uipic/loading/loading_bg", m_bg);
            // For example, 3 gives the path uipic/loading/loading_003.
            int nTmp = UnityEngine.Random.Range(1, MAX_TEXT_LOADING);
            string strTmp = string.Format("uipic/loading/loading_00{0}", nTmp );
            m_bloadingBgUpdate = MyTxtResources.GetTmpPic(strTmp, m_loadingBg);

            Vector2 v2 = CGameWorld.GetUIDataManager().GetScreenVector();
            m_bg.width = (int)v2.x;
            m_bg.height = (int)v2.y;
        }
        
        if (m_staticTip != null)
        {
            string strTmp = Language.Get("TextLoading_Tip");
            UIFont lFont = m_staticTip.bitmapFont;
            Font unityFont = lFont.dynamicFont;
            // The glyphs are requested in the dynamic font before the text is assigned, so the
            // characters are in the font texture when the label draws.
            unityFont.RequestCharactersInTexture(strTmp);
            m_staticTip.text = strTmp;
        }

        {
            SetDownTip();
        }

    }


	void OnDisable()
	{
        if (m_loadingBg != null && m_loadingBg.mainTexture != null)
        {
            if( !m_bloadingBgUpdate)
            {
                // The texture is unloaded only when its flag is false, but the reference is
                // cleared either way.
                Resources.UnloadAsset(m_loadingBg.mainTexture);
            }
            m_loadingBg.mainTexture = null;
        }

        if (m_bg != null && m_bg.mainTexture != null)
		{
			if(!m_bLoadDownBgUpdate)
			{
				Resources.UnloadAsset(m_bg.mainTexture);
			}
			m_bg.mainTexture = null;
		}
		// Both values are reset so the next showing starts from an empty bar.
		m_tmpfillAmount = 0.0f;
		m_nowfillAmount = 0.0f;

        //修补地图未读加载完进度条读满后，镜头返回大地图出现创角UI背景的bug
        if (IcCommonUIManager.Instance.CityHandUIManage && IcCommonUIManager.Instance.CityHandUIManage.gameObject.activeSelf)
        {
            IcCommonUIManager.Instance.CityHandUIManage.ChongTu();
        }
	}

	void OnDestroy()
	{
		if (mInstance == this)
			mInstance = null;
	}
	
    private System.Collections.IEnumerator DownLoadBG()
    {
        string strLoadingFileTmp = IcResources.GetPersistentDataPath_WWW() + "loading/loading_001.jpg";
		WWW www = new WWW(strLoadingFileTmp);
		yield return www;
		Texture2D tex = www.texture;
        if (tex != null)
        {
            m_loadingBg.mainTexture = tex;
        }
    }

    void SetDownTip()
    {
        //文字数量
        int nRandom = UnityEngine.Random.Range(0, MAX_TEXT_NUM);
        
        // For example, 7 becomes 10007, which runs otherdata/lua/rule/10007.
        nRandom += 10000;
        
        string strFile = string.Format("otherdata/lua/rule/{0}", nRandom);
        IcLuaEngine.ExecLuaFile( strFile );
    }

    public void GetStr(string str)
    {
        TextTip = str;
    }

	void Update()
	{
		if (null != m_quan)
		{                      
			m_quan.cachedTransform.Rotate(Vector3.back * m_speed, Space.Self);
		}
				
		if (m_progress != null )
		{
			// The shown value rises by a fixed 0.05 each frame, not scaled by time, and can pass
			// the target. For example, a target of 0.12 starting from 0 ends at 0.15 after three
			// frames.
			if( m_tmpfillAmount < m_nowfillAmount )
			{
				m_tmpfillAmount = m_tmpfillAmount + 0.05f;
				m_progress.value = m_tmpfillAmount;
			}
		}
	}

	/// <summary>
	/// The value is clamped to 0..1. When b is true the bar jumps straight to the value; otherwise
	/// only the target is set and Update animates toward it.
	/// </summary>
	public void SetProgress (float fillAmount, bool b = false)
	{
		if (m_progress != null)
		{
			fillAmount = Mathf.Clamp01(fillAmount);

			if(b) {
				m_tmpfillAmount = fillAmount;
				m_nowfillAmount = fillAmount;
				m_progress.value = fillAmount;
			}
			else {
				m_nowfillAmount = fillAmount;
			}
			
			if (m_highlight == null)
				return;
			
			if( fillAmount > 0.0f )
			{			
				// The highlight's x position is the foreground width times the fill. For example,
				// a width of 600 at 0.5 puts it at 300.
				float offsetPos = m_progress.foregroundWidget.localSize.x * fillAmount;
				
				Vector3 highlightPos = new Vector3(offsetPos, 0.0f, 0.0f);
                m_highlight.cachedTransform.localPosition = highlightPos;
            
                // Fades the highlight over the last 5 percent. At 0.975 the alpha is Lerp(1, 0,
                // 0.5), which is 0.5.
                if (fillAmount > 0.95f)
                {
                    m_highlight.alpha = Mathf.Lerp(1.0f, 0.0f, (fillAmount - 0.95f) / 0.05f);
                }
                else
                {
                    m_highlight.alpha = 1.0f;
                }
            }
			else
			{
				//隐藏图标
				m_highlight.alpha = 0.0f;
			}
		}
	}

	#endregion
}
