/*
 * Shows a task-state icon above an object. Start runs a coroutine that resolves assetPath to an
 * asset that is already held, an asset bundle or a Resources entry, and hands the result to
 * Loaded. Update then steps mLoadingStatus until Init has added the asset as a child, found its
 * UISprite and scaled the child to width and height. An icon type set before the sprite exists
 * waits in tempType until Init applies it. OnDestroy unloads a bundle only if this component
 * loaded one.
 */
using UnityEngine;
using System.Collections;
//显示玩家任务状态

public class IcIndictor : MonoBehaviour
{
    private eIndictor mType; 
    /// <summary>
    /// Setting the type maps it to a sprite name through GetNameByType. Until mSprite exists, the
    /// value is held in tempType and mType is left unchanged, so Init can apply it later.
    /// </summary>
    public eIndictor type
    {
        get { return mType; }
        set
        {
            if (mType != value)
            {
                if (mSprite != null)
                {
                    mType = value;
                    string tSprName = GetNameByType(mType);
                    mSprite.spriteName = tSprName;
                }
                else
                {
                    tempType = value;
                }
            }
        }
    }
    public bool singleMaterial = true;
    public float width = 0.1f;
    public float height = 0.1f;
    public string assetPath;
    public bool loadAsync = true;
    /// <summary>
    /// Becomes true only in the Update in which Init has marked the component Initialized.
    /// </summary>
    public bool loaded
    {
        get
        {
            return mLoaded;
        }
    }
    private static Material sharedMaterial;
	
	protected eInitProcess mLoadingStatus;
    private bool mLoaded = false;
    void Start()
    {
        mCachedTransform = base.transform;
        StartCoroutine(StartLoad());
    }
    protected Transform mCachedTransform;
    protected long mLoaderId;
    public Transform cachedTransform
    {
        get
        {
            if (mCachedTransform == null)
            {
                mCachedTransform = base.transform;
            }
            return mCachedTransform;
        }
    }
    private IcAssetRequest m_assetRequest;
    /// <summary>
    /// Set only when the asset comes from a bundle, so OnDestroy unloads only a bundle that this
    /// component loaded.
    /// </summary>
    private string m_loaderPath;    
    public UISprite mSprite;   
    protected Object mAsset;
    private eIndictor tempType;
    /// <summary>
    /// Returns the sprite name for each of the four indicator kinds, and null for any other value.
    /// </summary>
    public string GetNameByType(eIndictor eType)
    {
        switch (eType)
        {
            case eIndictor.Question:
                {
                    return "city_icon_has";
                }
            case eIndictor.Question_Gray:
                {
                    return "city_dialog_icon_notaccess";
                }
            case eIndictor.Exclamation:
                {
                    return "city_icon_none";
                }
            case eIndictor.Exclamation_Gray:
                {
                    return "Exclamation_Gray";
                }
        }
        return null;
    }

    /// <summary>
    /// The checks run in sequence within one frame, so a loaded_success status runs Init, which
    /// sets Initialized, and mLoaded turns true in that same Update. From then on, Update returns
    /// at once.
    /// </summary>
    void Update()
    {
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
    /// <summary>
    /// An empty assetPath ends the coroutine at once, so the icon never loads. Otherwise there are
    /// three paths: use the asset already held, load it from a bundle asynchronously with Loaded as
    /// the callback, or call Resources.Load synchronously.
    /// </summary>
    IEnumerator StartLoad()
    {
        if (string.IsNullOrEmpty(assetPath))
            yield break;
        string dir;
        string name;
        string extension;
        CUtil.SplitPath(assetPath, out dir, out name, out extension);

        stResourcePath resourcePath = CGameWorld.GetResources().GetResourcePath(dir, name, extension, false);
        if (resourcePath.asset != null)
        {
            Loaded(resourcePath.asset, resourcePath.path);
        }
        else
        {
            if (resourcePath.bAssetbundle)
            {
                m_loaderPath = resourcePath.path;
                yield return StartCoroutine(CGameWorld.GetAssetBundleManager().LoadAssetAsync(resourcePath.path, resourcePath.ver, name, typeof(UnityEngine.Object), Loaded));
            }
            else
            {
                Object asset = null;
                string path = resourcePath.path;
                asset = Resources.Load(path, typeof(UnityEngine.Object));
                Loaded(asset, path);
            }
        }
    }
    private void LoopLoad()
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
    /// On a null asset it only logs, which leaves mLoadingStatus as it was, so Init never runs and
    /// loaded stays false.
    /// </summary>
    void Loaded(Object asset, string assetPath)
    {
        if (asset == null)
        {
            IcLog.LogError("Load " + assetPath + " failed.");
            return;
        }
        mAsset = asset;
        mLoadingStatus = asset != null ? eInitProcess.loaded_success : eInitProcess.loaded_fail;        
    }
    private void Init()
    {
        GameObject child = CUtil.AddChild(gameObject, mAsset, false);
        if (child != null)
        {
            CUtil.SetLayerRecursively(child, child.layer);
            // The sprite may sit anywhere under the added child. If none is found, the child is
            // left unscaled, but the component still becomes Initialized.
            mSprite = child.GetComponentInChildren<UISprite>();
            if (mSprite != null)
            {
                // Anchors the icon at its bottom edge. The 8x8 size is then corrected by the child
                // scaling below.
                mSprite.pivot = UIWidget.Pivot.Bottom;
                mSprite.width = 8;
                mSprite.height = 8;

                this.type = tempType;
                Transform childTransform = child.transform;
                Vector3 parentScale = mCachedTransform.lossyScale;

                Transform spTransform = mSprite.transform;
                // Divides width by the combined sprite and parent scale. For example, sprite scale
                // 2 under a lossy scale of 0.5 gives 1/(2*0.5)*0.1 = 0.1 with the default width. A
                // product of zero or less falls back to a factor of 1.
                float value = spTransform.localScale.x * parentScale.x;
                value = value > 0 ? 1.0f / value : 1;
                value *= width;

                float value2 = spTransform.localScale.y * parentScale.y;
                value2 = value2 > 0 ? 1.0f / value2 : 1;
                value2 *= height;

                Vector3 inverseValue = new Vector3(value, value2, 1.0f);
                childTransform.localScale = inverseValue;
            }
        }
        mLoadingStatus = eInitProcess.Initialized;
    }

    void OnDestroy()
    {
        if (m_loaderPath != null)
        {           
            CGameWorld.GetAssetBundleManager().UnloadAssetBundle(m_loaderPath);
            m_loaderPath = null;
        }
    }
}
