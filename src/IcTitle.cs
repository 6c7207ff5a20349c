/*
 * Unity component that shows a floating UILabel, IcChenHao sprites, an IcJunXian widget and a
 * timed IcHudDialog bubble. Start launches StartLoad, which gets the prefab at assetPath from an
 * already loaded asset, an asset bundle or Resources, and hands it to Loaded. Update then calls
 * Init once the status reaches loaded_success; Init adds the prefab as a child and wires up its
 * label, IcChenHao and IcJunXian parts. Values set before Init (text, colour, sprite names,
 * junxian, position) are held in fields and applied when those parts appear. Every frame, Update
 * rebuilds the label text and rescales it, and LateUpdate turns the object to the camera manager's
 * forward direction.
 */
using System.Collections;
using UnityEngine;

public class IcTitle : MonoBehaviour
{
    #region Member Fields

    #region Static Fields
    /// <summary>
    /// Seconds the dialog stays visible after ZhouWeiDialog is set; UpdateHideHudDialog compares
    /// the accumulated Time.deltaTime against it.
    /// </summary>
    private const float CONTINUED_TIME = 7.0f;

    /// <summary>
    /// Shared by every instance that has singleMaterial set; RefreshTop fills the one matching
    /// topmost the first time it creates a material.
    /// </summary>
    static Material sharedMaterial;
    static Material sharedTopMaterial;

    /// <summary>
    /// Holds the junxian value until an IcJunXian exists; Init pushes it through the property.
    /// </summary>
    int m_strJunXianIndex = 0;
    #endregion

    UILabel mLabText = null;
    IcHudDialog m_hudDialog = null;
    UISprite m_dialogSpr = null;
    UISprite m_dialogArrow = null;
    UILabel m_dialogLbl = null;
	bool m_bStart = false;
	/// <summary>
	/// Seconds since the dialog was last shown; the ZhouWeiDialog setter resets it to 0.
	/// </summary>
	float m_iTime = 0;

    #region Instance Fields

    public IcChenHao m_pChenHaoInfo;
    public IcJunXian m_pJunXianInfo;
    public string assetPath = null;
    public int m_roleId = -1;
    /// <summary>
    /// Colour held until mLabText exists; Init then applies it to the label.
    /// </summary>
    UnityEngine.Color tempColor = UnityEngine.Color.white;

    string m_strChenHaoDiName = string.Empty;
    public string m_strChenHaoName = string.Empty;

    public string m_zhouWeiDialog = string.Empty;

    public bool singleMaterial = true;

    public float fontScale = 0.3f;

    public bool loadAsync = true;

    protected Object mAsset;

    protected eInitProcess mLoadingStatus = eInitProcess.none;

    IcAssetRequest m_assetRequest = null;

    /// <summary>
    /// Last scale written to the label; it starts at 1, so the first frame with a different scale
    /// writes it.
    /// </summary>
    float m_num = 1;

    /// <summary>
    /// Label text without the task prefix; Update rebuilds mLabText.text from it every frame, so
    /// writing the label directly elsewhere gets overwritten.
    /// </summary>
    string tempStr;

    bool mLoaded = false;

    protected Transform mCachedTransform = null;

    protected long mLoaderId = 0;

    bool isrenwu = false;

    /// <summary>
    /// Set only when StartLoad goes through an asset bundle, so OnDestroy knows which bundle to
    /// unload.
    /// </summary>
    string m_loaderPath = null;

    /// <summary>
    /// Remembered so Init can place IcChenHao when it is found.
    /// </summary>
    Vector3 m_pChenHaoPos = Vector3.zero;
    #endregion

    #endregion

    #region Properties

    #region Public Properties
    public string text
    {
        get
        {
            // Once the label exists this returns its displayed text, which can include the task
            // prefix added by Update.
            return mLabText != null ? mLabText.text : tempStr;
        }

        set
        {
            // tempStr is stored in both branches because Update rebuilds the label from it every
            // frame.
            if (mLabText != null)
            {
                mLabText.text = value;
                tempStr = value;
            }
            else
            {
                tempStr = value;
            }
        }
    }

    public string chenhaoDi
    {
        get
        {
            return m_strChenHaoDiName;
        }

        set
        {
            m_strChenHaoDiName = value;
			// Every assignment first calls ShowGongHuiZhan(false, false); a null or empty name
			// hides the sprite, otherwise the sprite name is set and MakePixelPerfect runs only if
			// the atlas holds that sprite.
			if (m_pChenHaoInfo != null)
			{
                m_pChenHaoInfo.ShowGongHuiZhan(false, false);
				if (m_pChenHaoInfo.m_pChenHaoDi != null)
				{
					if(string.IsNullOrEmpty(m_strChenHaoDiName))
					{
						m_pChenHaoInfo.m_pChenHaoDi.gameObject.SetActive(false);
					}
					else
					{
						m_pChenHaoInfo.m_pChenHaoDi.gameObject.SetActive(true);
						m_pChenHaoInfo.m_pChenHaoDi.spriteName = m_strChenHaoDiName;
						UIAtlas am = m_pChenHaoInfo.m_pChenHaoDi.atlas;
						if (am != null)
						{
							UISpriteData spriteData = am.GetSprite(m_strChenHaoDiName);
							if (spriteData != null)
							{
								m_pChenHaoInfo.m_pChenHaoDi.MakePixelPerfect();
							}
						}
					}
				}
			}
        }
    }

    public string chenhao
    {
        get
        {
            return m_strChenHaoName;
        }

        set
        {
            m_strChenHaoName = value;
			// Same steps as chenhaoDi, applied to m_pChenHao.
			if (m_pChenHaoInfo != null)
			{
                m_pChenHaoInfo.ShowGongHuiZhan(false, false);
				if (m_pChenHaoInfo.m_pChenHao != null)
				{
					if(string.IsNullOrEmpty(m_strChenHaoName))
					{
						m_pChenHaoInfo.m_pChenHao.gameObject.SetActive(false);
					}
					else
					{
						m_pChenHaoInfo.m_pChenHao.gameObject.SetActive(true);
						m_pChenHaoInfo.m_pChenHao.spriteName = m_strChenHaoName;
						UIAtlas am = m_pChenHaoInfo.m_pChenHao.atlas;
						if (am != null)
						{
							UISpriteData spriteData = am.GetSprite(m_strChenHaoName);
							if (spriteData != null)
							{
								m_pChenHaoInfo.m_pChenHao.MakePixelPerfect();
							}
						}
					}
				}
			}
        }
    }
    /// <summary>
    /// Has no effect before Init finds IcChenHao, and the next chenhao or chenhaoDi assignment
    /// resets it through ShowGongHuiZhan(false, false).
    /// </summary>
    public void ShowGuildCity(bool bHuiZhan , bool bShow = true)
    {
        if (m_pChenHaoInfo != null)
        {
            m_pChenHaoInfo.ShowGongHuiZhan(bShow, bHuiZhan);
        }
    }

    public int junxian
    {
        get
        {
            return m_strJunXianIndex;
        }

        set
        {
            // The value is stored even without a widget; Init assigns junxian to itself to push it
            // once IcJunXian exists.
            m_strJunXianIndex = value;
			if (m_pJunXianInfo != null)
			{
				m_pJunXianInfo.SetInfo(value);
			}
        }
    }

    public string ZhouWeiDialog
    {
        get
        {
            return m_zhouWeiDialog;
        }
        
        set
        {
            // Parts are looked up lazily and cached; if the dialog, background or arrow is
            // missing, the setter returns without showing anything or starting the timer.
            if (m_hudDialog == null)
            {
                m_hudDialog = gameObject.GetComponentInChildren<IcHudDialog>();
            }

            if (m_hudDialog == null)
            {
                return;
            }

            if (m_dialogSpr == null)
            {
                m_dialogSpr = m_hudDialog.GetDialogBg();
            }

            if (m_dialogSpr == null)
            {
                return;
            }

            if (m_dialogArrow == null)
            {
                m_dialogArrow = m_hudDialog.GetDialogArrow();
            }

            if (m_dialogArrow == null)
            {
                return;
            }

            m_dialogSpr.enabled = true;
            m_dialogArrow.enabled = true;

            if (m_dialogLbl == null)
            {
                m_dialogLbl = m_hudDialog.GetDialog();
            }

            if (m_dialogLbl != null)
            {
                m_dialogLbl.enabled = true;
                m_dialogLbl.text = value;
                // Example: a label printed at 100x20 gives a 180x100 background, height (100 - 90)
                // / 2 = 5, background y (5 + 66) / 3 = 23 in integer division, and label y 5.
                m_dialogSpr.width = (int)m_dialogLbl.printedSize.x + 80;
                m_dialogSpr.height = (int)m_dialogLbl.printedSize.y + 80;
                int height = (m_dialogSpr.height - 90) / 2;
                m_dialogSpr.transform.localPosition = new Vector3(0, (height + 66) / 3, 0);
                m_dialogLbl.transform.localPosition = new Vector3(0, height, 0);

            }

			// The timer restarts even when no label was found, so background and arrow are hidden
			// after CONTINUED_TIME.
			m_bStart = true;
			m_iTime = 0;
        }
    }

    /// <summary>
    /// Waits 5 seconds, then disables the background and label but leaves the arrow enabled, unlike
    /// UpdateHideHudDialog.
    /// </summary>
    IEnumerator HideHudDialog()
    {
        yield return new WaitForSeconds(5);

        if (m_dialogSpr != null)
        {
            m_dialogSpr.enabled = false;
        }

        if (m_dialogLbl != null)
        {
            m_dialogLbl.enabled = false;
        }
    }

	void UpdateHideHudDialog()
	{
		if(m_bStart)
		{
			m_iTime += Time.deltaTime;
			// The comparison is strict, and time accumulates only while m_bStart is set.
			if(m_iTime > CONTINUED_TIME)
			{
				m_bStart = false;
				if (m_dialogSpr != null)
		        {
		            m_dialogSpr.enabled = false;
		        }

		        if (m_dialogLbl != null)
		        {
		            m_dialogLbl.enabled = false;
		        }

		        if (m_dialogArrow != null)
		        {
		            m_dialogArrow.enabled = false;
		        }
			}
		}
	}

    /// <summary>
    /// Returns false until the ZhouWeiDialog setter has found the label.
    /// </summary>
    public bool IsDailogShow()
    {
        if (null != m_dialogLbl)
        {
            return m_dialogLbl.enabled;
        }
        return false;
    }

    public void SetHudDialogPos(Vector3 pos)
    {
        if (m_hudDialog != null)
        {
            m_hudDialog.transform.localPosition = pos;
        }

    }

    public bool topmost
    {
        get;
        set;
    }

    /// <summary>
    /// With singleMaterial set and a shared material already present for the current topmost value,
    /// that material is reused; otherwise the label's material is copied onto a material using the
    /// shader named for topmost, and it is cached statically when singleMaterial is set. If
    /// Shader.Find returns null, nothing changes.
    /// </summary>
    void RefreshTop()
    {
        UILabel lbl = mLabText;

        if (lbl != null)
        {
            if (singleMaterial)
            {
                Material shared = topmost ? sharedTopMaterial : sharedMaterial;

                if (shared != null)
                {
                    if (lbl.material != shared)
                        lbl.material = shared;

                    return;
                }
            }
            Material mat = lbl.material;
            string shader = topmost ? "Custom/Dynamic Font" : "Unlit/Dynamic Font";
            Shader shader2 = Shader.Find(shader);

            if (shader2 != null)
            {
                Material newMat = new Material(shader2);
                newMat.CopyPropertiesFromMaterial(mat);
                newMat.shader = shader2;
                mLabText.material = newMat;

                if (singleMaterial)
                {
                    if (topmost)
                    {
                        sharedTopMaterial = newMat;
                        
                    }
                    else
                    {
                        sharedMaterial = newMat;
                    }
                }
            }
        }

    }

    public bool loaded
    {
        get
        {
            return mLoaded;
        }
    }
    #endregion

    #region Protected Properties
    /// <summary>
    /// Falls back to fetching the transform if it is read before Start.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (mCachedTransform == null)
            {
                mCachedTransform = transform;
            }

            return mCachedTransform;
        }
    }
    #endregion

    #endregion

    #region Unity Methods

    void Start()
    {
        // LateUpdate uses mCachedTransform directly, so it relies on this assignment.
        mCachedTransform = transform;
        StartCoroutine(StartLoad());
    }

    void Update()
    {

        if (null != mLabText)
        {
            isrenwu = false;

            // Adds the prefix when any current task has m_iKillType[0] equal to m_roleId and
            // CheckFinished(1) is false; each task needs a non-empty m_iKillType.
            IcTask[] currentTask = CGameWorld.GetTaskManager().m_nowTasks;
            for (int i = 0; i < currentTask.Length; i++)
            {
                if (currentTask[i].m_iKillType[0] == m_roleId)
                {
                    if (!currentTask[i].CheckFinished(1))
                    {
                        isrenwu = true;
                    }
                }
            }

            if (isrenwu)
            {
                // Wraps the localized Hero_Mission text in brackets inside NGUI colour tags, ahead
                // of tempStr.
                mLabText.text = string.Format("[FFA500][{0}][-]{1}", Language.Get("Hero_Mission"), tempStr); 
            }
            else
            {
                mLabText.text = tempStr;
            }

            // Example: a field of view of 60 gives 60 / 30 * 0.0075 = 0.015; the scale is written
            // only when it differs from m_num.
            float scale = Camera.main.fieldOfView / 30f * 0.0075f;
            if (m_num != scale)
            {
                mLabText.transform.localScale = new Vector3(scale, scale, scale);

                m_num = scale;
            }
        }

		UpdateHideHudDialog();

        // After loading completes these steps are skipped; the checks run in sequence, so one
        // frame can go from loaded_success through Init to Initialized. If loading fails, loaded
        // never becomes true.
        if (loaded)
            return;

        if (mLoadingStatus == eInitProcess.loading)
        {
            LoopLoad();
        }

        if (mLoadingStatus == eInitProcess.loaded_success)
        {
            Init();
        }

        if (mLoadingStatus == eInitProcess.Initialized)
        {
            mLoaded = true;
        }

    }

    public float GetHeight()
    {
        if (null != mLabText)
        {
            return mLabText.height;
        }
        return 0;
    }

    IEnumerator StartLoad()
    {
        // With an empty assetPath the status stays none and no label is ever created.
        if (string.IsNullOrEmpty(assetPath))
            yield break;

        string dir, name, extension;
        CUtil.SplitPath(assetPath, out dir, out name, out extension);
		// An asset that is already loaded is passed straight to Loaded; an asset-bundle path loads
		// asynchronously with Loaded as the callback; any other path loads synchronously from
		// Resources.
		stResourcePath resourcePath = CGameWorld.GetResources().GetResourcePath(dir, name, extension, false, "Assets/Resources/");
		if (resourcePath.asset != null)
        {
            Loaded(resourcePath.asset, resourcePath.path);
        }
        else
        {
			if (resourcePath.bAssetbundle)
			{
                m_loaderPath = resourcePath.path;
                yield return StartCoroutine(CGameWorld.GetAssetBundleManager().LoadAssetAsync(resourcePath.path, resourcePath.ver, name, typeof(UnityEngine.Object), new IcAssetBundleManager.OnLoaded(Loaded), true));
			}
			else
			{
				string path = resourcePath.path;
                Object asset = Resources.Load(path, typeof(UnityEngine.Object));
                Loaded(asset, path);
            }		
        }
    }

    void LoopLoad()
    {
        if (m_assetRequest != null)
        {
            if (m_assetRequest.status == AssetStatus.Loaded)
            {
                Loaded(m_assetRequest.asset.asset, assetPath);
                m_assetRequest = null;
                return;
            }

            if (m_assetRequest.status == AssetStatus.Failed)
            {
                mLoadingStatus = eInitProcess.loaded_fail;
                m_assetRequest = null;
                return;
            }
        }
    }


    void Loaded(UnityEngine.Object asset, string assetPath)
    {
        // A null asset is logged and leaves mLoadingStatus unchanged, so Init never runs.
        if (asset == null)
        {
            IcLog.LogError("Load " + assetPath + " failed.");
            return;
        }

        mAsset = asset;
        mLoadingStatus = mAsset != null ? eInitProcess.loaded_success : eInitProcess.loaded_fail;
    }

    void Init()
    {
        // Status becomes Initialized even when AddChild returns null, which ends loading without a
        // label.
        GameObject go = CUtil.AddChild(this.gameObject, mAsset, false);
        if (go != null)
        {
            CUtil.SetLayerRecursively(go, go.layer);

            mLabText = go.GetComponent<UILabel>();

            if (mLabText != null)
            {
                mLabText.pivot = UIWidget.Pivot.Bottom;
                mLabText.text = tempStr;
                mLabText.color = tempColor;
                Transform t = go.transform;
                // Example: fontSize 20 with lossyScale.x 1 gives 1 / 20 = 0.05, times fontScale
                // 0.3 = 0.015; a product of zero or less uses 1 times fontScale.
                Vector3 s = mCachedTransform.lossyScale;
                float myScale = mLabText.fontSize * s.x;
                myScale = myScale > 0f ? (1f / myScale) : 1f;
                myScale *= fontScale;
                Vector3 adj = new Vector3(myScale, myScale, 1f);
                t.localScale = adj;
            }

            m_pChenHaoInfo = go.GetComponentInChildren<IcChenHao>();
            if (m_pChenHaoInfo != null)
            {
                // Fixed scale of 3; the two assignments below reapply the names stored before
                // Init.
                m_pChenHaoInfo.transform.localScale = new Vector3(3, 3, 3);
                chenhaoDi = m_strChenHaoDiName;
                chenhao = m_strChenHaoName;

                SetChenHaoPos(m_pChenHaoPos);
            }

            m_pJunXianInfo = go.GetComponentInChildren<IcJunXian>();

            if (m_pJunXianInfo != null)
            {
                junxian = junxian;

                // Characters below 255 count 10 each and the rest 20 each, so "ab" plus two
                // characters at or above 255 gives 60 and an x of -90; tempStr must be non-null
                // here because its Length is read.
                int hanzi = GetStringLength(tempStr, true) * 10 + GetStringLength(tempStr, false) * 20;
                m_pJunXianInfo.transform.localPosition = new Vector3(-hanzi - 30, m_pJunXianInfo.transform.localPosition.y, m_pJunXianInfo.transform.localPosition.z);
            }
        }
        mLoadingStatus = eInitProcess.Initialized;
    }

    /// <summary>
    /// Counts characters with a code below 255 when bEnd is true, and those at 255 or above
    /// otherwise.
    /// </summary>
    int GetStringLength(string str, bool bEnd)
    {
        int sum = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if(bEnd)
            {
                if (str[i] < 255)
                {
                    sum++;
                }
            }
            else
            {
                if (str[i] >= 255)
                {
                    sum++;
                }
            }
        }

        return sum;
    }

    /// <summary>
    /// The position is stored so that Init can apply it if IcChenHao does not exist yet.
    /// </summary>
    public void SetChenHaoPos(Vector3 pos)
    {
        m_pChenHaoPos = pos;
        if (m_pChenHaoInfo != null)
        {
            m_pChenHaoInfo.transform.localPosition = pos;
        }
    }

    void OnDestroy()
    {
        // Unloads the bundle only when StartLoad used one, and clears the path so it is unloaded
        // once.
        if (m_loaderPath != null)
        {
            CGameWorld.GetAssetBundleManager().UnloadAssetBundle(m_loaderPath, true);
            m_loaderPath = null;
        }
    }
    #endregion

    #region Public Methods

    public Color TextColor
    {
        get
        {
            if (mLabText != null)
            {
                return mLabText.color;
            }

            return tempColor;
        }

        set
        {
            // Once the label exists, colour goes to it and tempColor is no longer updated, so the
            // getter reads the label.
            if (mLabText != null)
            {
                if (value != mLabText.color)
                {
                    mLabText.color = value;
                }
            }
            else
            {
                if (value != tempColor)
                {
                    tempColor = value;
                }
            }
        }

    }


    #endregion

    #region Protected Methods
    void LateUpdate()
    {
        // Runs every frame so the object's forward axis follows the camera manager's forward
        // direction.
        mCachedTransform.forward = CGameWorld.GetCameraManager().Forward();
    }
    #endregion
}
