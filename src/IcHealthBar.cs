using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 血条
/// </summary>
public class IcHealthBar : MonoBehaviour {

	/// <summary>
	/// Resource path split into directory, name and extension at Start; when empty, nothing is
	/// loaded and the bar never appears.
	/// </summary>
	public string assetPath;

	/// <summary>
	/// 血条宽度
	/// </summary>
	public float width=0.008f;

	/// <summary>
	/// 血条高度
	/// </summary>
	public float height=0.008f;

	/// <summary>
	/// 异步加载
	/// </summary>
	public bool loadAsync=true;

	/// <summary>
	/// The M loading status.
	/// </summary>
    protected eInitProcess mLoadingStatus;

	/// <summary>
    /// The loaded.
    /// </summary>
    private bool mLoaded;

	/// <summary>
    /// The loaded.
    /// </summary>
	public bool loaded
	{
		get { return mLoaded; }
	}

	protected Transform mCachedTransform;

	/// <summary>
    /// The loaded asset.
    /// </summary>
	protected UnityEngine.Object		mAsset;

	/// <summary>
    /// The m slider.
    /// </summary>
	UISlider  mSlider;

	/// <summary>
	/// The template value.
	/// </summary>
	float templateValue;

	/// <summary>
	/// 血条百分比
	/// </summary>
	/// <value>The fill rate.</value>
	public float fillRate
	{
		// Before the prefab is built the value is held and applied in Init, so callers may set it
		// at any time.
		set
		{
			if (mSlider != null) {
				mSlider.value = value;
			}
			else{
				templateValue = value;
			}
		}

		get
		{
			return mSlider != null ? mSlider.value : templateValue;
		}
	}

	///<summary>
	///当前血量
	///</summary>
	public int m_iNowNum = -1;

	/// <summary>
	/// The m asset request
	/// </summary>
	IcAssetRequest m_assetRequest;

	/// <summary>
	/// The hp sprite.
	/// </summary>
	UISprite	foreSprite;

	/// <summary>
	/// The hp color.
	/// </summary>
	Color 			hpCol=IcColorDB.green;

	/// <summary>
	/// Like fillRate, a colour set before the foreground sprite exists is stored and applied in
	/// Init.
	/// </summary>
	public Color 		hpColor
	{
		set{
			if(foreSprite != null ){
				foreSprite.color = value;
			}
			else {
				hpCol = value;
			}
		}

		get{
			if(mSlider == null)return hpCol;

			if(foreSprite == null)return hpCol;

			return foreSprite.color;
		}
	}

	/// <summary>
	/// Label that shows the hp number.
	/// </summary>

	public  UILabel		 numLabel;

	/// <summary>
	/// The m loader path.
	/// </summary>
	string				 m_loaderPath;
 
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		mCachedTransform = this.transform;
        StartCoroutine(StartLoad());
	}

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

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
    {
		if (loaded) return;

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

	/// <summary>
	/// Three sources: an asset already held by the resource manager, an asset bundle loaded
	/// asynchronously (its path is kept so OnDestroy can unload it), or Resources.Load.
	/// </summary>
	IEnumerator StartLoad()
    {
		if (string.IsNullOrEmpty(assetPath)){
			yield break;
		}
		
		string dir,name,extension;
		
		CUtil.SplitPath(assetPath, out dir, out name, out extension);
		
		stResourcePath res = CGameWorld.GetResources().GetResourcePath(dir,name,extension, false);
		
		if (res.asset != null)
		{
			Loaded(res.asset,res.path);
		}
		else if (res.bAssetbundle)
		{
			m_loaderPath = res.path;
			yield return StartCoroutine(	
			              CGameWorld.GetAssetBundleManager().LoadAssetAsync(res.path,res.ver, name,typeof(UnityEngine.Object),new IcAssetBundleManager.OnLoaded(Loaded))
			              );
		}
		else
		{	
			UnityEngine.Object asset=null;
			
			string path=res.path;

			asset = Resources.Load(path,typeof(UnityEngine.Object));

			Loaded(asset,path);
		}
    }

	/// <summary>
	/// 循环方式加载模型
	/// </summary>
	void LoopLoad()
    {
        if (m_assetRequest != null)
        {
            if (m_assetRequest.status == AssetStatus.Loaded)
            {
                Loaded(m_assetRequest.asset.asset, assetPath);
                m_assetRequest = null;
            }
            else if (m_assetRequest.status == AssetStatus.Failed)
            {
                mLoadingStatus = eInitProcess.loaded_fail;
                m_assetRequest = null;
            }
        }
    }

	/// <summary>
	/// 创建模型
	/// </summary>
	void Loaded(UnityEngine.Object asset, string assetPath)
    {
        // A null asset leaves the status unchanged, so Init never runs and the bar stays empty.
        if (asset == null)
        {
            IcLog.LogError("Load " + assetPath + " failed.");
            return;
        }

        mAsset = asset;

        mLoadingStatus = eInitProcess.loaded_success;
    }

	/// <summary>
	/// Init this instance.
	/// </summary>
	void Init()
	{
		GameObject gobj = CUtil.AddChild(gameObject,mAsset,false);
		if (gobj != null)
		{	
			CUtil.SetLayerRecursively(gobj,gobj.layer);
			
			mSlider = gobj.GetComponent<UISlider>();

			Transform t = gobj.transform;
            // Shifts the bar left by half of width so it sits centred on this object.
            t.localPosition = new Vector3(width * -0.5f, 0f, 0f);
			
			if (mSlider != null)
			{
				Transform trans = mSlider.foregroundWidget.cachedTransform;
				
				float xScale=1f;
				float yScale=1f;
				
				if (trans != null)
				{
					xScale = trans.localScale.x;
					yScale = trans.localScale.y;

					foreSprite = trans.gameObject.GetComponent<UISprite>();

					if(foreSprite != null )
					{
						foreSprite.color = hpCol;
					}

				}
				
				// Divides out the parent's world scale and the foreground scale so the bar ends up
				// width by height in world units whatever its parent scale. A zero or negative
				// product falls back to 1.
				Vector3 tScale=mCachedTransform.lossyScale;

                float xs = xScale * tScale.x;
                xs = xs > 0.0f ? 1.0f / xs : 1.0f;
                xs *= width;
				
                float ys = yScale * tScale.y;
				ys = ys > 0.0f ? 1.0f / ys : 1.0f;
                ys *= height;
				
				Vector3 scale = new Vector3(xs,ys,1f);

				t.localScale = scale;

				mSlider.value = templateValue;

				// The held value has been handed to the slider; from here on fillRate reads and
				// writes the slider.
				templateValue = 0f;
			}
            numLabel = gobj.GetComponentInChildren<UILabel>();
		}
		
		// Set even when instantiation fails, so Update stops trying.
		mLoadingStatus = eInitProcess.Initialized;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		if (m_loaderPath != null){
			CGameWorld.GetAssetBundleManager().UnloadAssetBundle(m_loaderPath);
			m_loaderPath = null;
		}
	}
}
