/*
 * Draws a fill bar above an object. Start begins loading assetPath as a held asset, a bundle or a
 * Resources entry, and Update steps mLoadingStatus until Init has added the asset as a child. Init
 * takes the child's UISlider and foreground sprite, offsets and scales the bar to width and
 * height, then applies the fill and colour that were set before loading. fillRate and hpColor
 * buffer their values in templateValue and hpCol until the slider and sprite exist.
 */
using UnityEngine;
using System.Collections;
//物体头顶上方的血条控件

public class IcMPBar : MonoBehaviour
{
    public float width = 1.0f;
    public float height = 0.1f;
    public string assetPath;
    protected Object mAsset;
    public bool loadAsync = true;
    public bool loaded
    {
        get
        {
            return mLoaded;
        }
    }
    /// <summary>
    /// Before Init finds a slider, reads and writes go to templateValue. Init copies that value
    /// into the slider and then resets it to 0.
    /// </summary>
    public float fillRate
    {
        get
        {
            return mSlider != null ? mSlider.value : templateValue;
        }
        set
        {
            if(mSlider != null)
                mSlider.value = value;
            else
                this.templateValue = value;            
        }
    }
    /// <summary>
    /// Until the foreground sprite exists, the colour lives in hpCol, which Init applies. Once the
    /// sprite exists, setting the colour changes only the sprite, so hpCol keeps its earlier value.
    /// </summary>
    public Color hpColor
    {
        get
        {
            if (mSlider == null)
                return hpCol;
            if (foreSprite != null)
                return foreSprite.color;
            else
                return hpCol;
        }
        set
        {
            if(foreSprite != null)
                foreSprite.color = value;
            else
                hpCol = value;
        }
    }
    private UISlider mSlider;
    protected eInitProcess mLoadingStatus;
    private bool mLoaded = false;
    private float templateValue = 0;

    void Start()
    {
        mCachedTransform = base.transform;
        StartCoroutine(StartLoad());
    }

    protected Transform mCachedTransform;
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

    /// <summary>
    /// The status checks run in order within one frame, so Init and the switch to loaded happen in
    /// the same Update.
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
    /// An empty assetPath ends the coroutine at once, so the bar never loads. A bundle load records
    /// m_loaderPath so that OnDestroy can unload that bundle.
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
    private IcAssetRequest m_assetRequest;
    private string m_loaderPath;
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
    /// A null asset is logged and otherwise ignored. The status stays unchanged, so Init is never
    /// reached.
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
    private UISprite foreSprite;
    public UILabel numLabel;
    private Color hpCol = IcColorDB.blue;

    private void Init()
    {
        GameObject child = CUtil.AddChild(gameObject, mAsset, false);
        if (child != null)
        {
            CUtil.SetLayerRecursively(child, child.layer);
            mSlider = child.GetComponent<UISlider>();
            Transform childTransform = child.transform;
            // Offsets the child left by half of width, for example -0.5 for the default width of
            // 1.0.
            childTransform.localPosition = new Vector3(width * -0.5f, 0, 0);
            if(mSlider != null)
            {
                Transform foreTransfrom = mSlider.foregroundWidget.cachedTransform;
                float fvX = 1.0f;
                float fvY = 1.0f;
                // Without a foreground transform, both factors stay 1 and no colour is applied.
                if (foreTransfrom != null)
                {
                    fvX = foreTransfrom.localScale.x;
                    fvY = foreTransfrom.localScale.y;

                    foreSprite = foreTransfrom.gameObject.GetComponent<UISprite>();
                    if (foreSprite != null)
                    {
                        foreSprite.color = hpCol;
                    }
                }
                Vector3 parentScale = mCachedTransform.lossyScale;

                // Divides width by the combined foreground and parent scale. For example,
                // foreground scale 2 under a parent scale of 0.25 gives 1/(2*0.25)*1.0 = 2 on x. A
                // product of zero or less uses a factor of 1.
                float value = fvX * parentScale.x;
                value = value > 0 ? 1.0f / value : 1;
                value *= width;

                float value2 = fvY * parentScale.y;
                value2 = value2 > 0 ? 1.0f / value2 : 1;
                value2 *= height;

                Vector3 inverseValue = new Vector3(value, value2, 1.0f);
                childTransform.localScale = inverseValue;

                // Applies the fill that was buffered through fillRate before the slider existed.
                mSlider.value = templateValue;
                templateValue = 0;
            }
            // Replaces any label assigned earlier with the one found under the child, which may be
            // null.
            numLabel = child.GetComponentInChildren<UILabel>();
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
