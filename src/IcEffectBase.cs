/*
 * Manages the lifecycle of one cacheable visual effect. InitData resets the shared state, and
 * CreateEffect builds a holder GameObject through the effect manager. It then either uses a
 * supplied prefab or attaches an IcLoaderAsset that loads by path and calls back into Loaded.
 * PlayEffect plays at once if loaded, or else subscribes DoPlayEffect to the loaded event.
 * Subclasses plug in through Init, PrePlayEffect, UpdatePosition, StopEffect and the abstract
 * IsAlive, while the owner calls Update and LateUpdate each frame: Update spawns the consequence
 * effect and deletes this one once IsAlive turns false, and LateUpdate moves it. Delete stops the
 * effect but destroys its objects only when the cache type is none.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 特效基类。创建特效时的初始化工作请在Init()中进行，动态创建的成员请销毁。
/// </summary>
public abstract class IcEffectBase
{
    #region 专用变量 (一般无变化)
    /// <summary>
    /// Set by Delete and cleared by both InitData overloads and by DoPlayEffect; while true, Update
    /// and LateUpdate skip everything except Update's missing-GameObject check.
    /// </summary>
    public bool terminated
    {
        get;
        private set;
    }

    /// <summary>
    /// Polled by Update each frame once the effect is loaded, started and not terminated; returning
    /// false triggers the consequence effect and then Delete.
    /// </summary>
    public abstract bool IsAlive();

    #endregion

    #region 内部变量 (专用的成员)
    /// <summary> 特效原始大小
    /// 由于设置的 localScale 。会影响到 particleSystem 的大小，
    /// 故添加 m_particleScale 变量 
    /// </summary>
    protected float m_originalScale = 1;

    /// <summary>
    /// 以下成员变量根据特效不同，选择存储。因为存储会开销一些内存，故只存储使用到的成员变量。
    /// </summary>
    public string assetPath;

    /// <summary>
    /// Reset to zero by InitData; subclasses add it to sampled decal vertices or to the followed
    /// target position.
    /// </summary>
    public Vector3 offset = new Vector3(0, 0, 0);

    /// <summary> 缓存Transform </summary>
    protected Transform mCachedTransform;

    /// <summary>
    /// Taken from a supplied prefab as its negated instance id (instance id 1234 gives -1234), then
    /// overwritten by the parameter id when a parameter is given, so the parameter wins when both
    /// exist.
    /// </summary>
    protected int m_effectTypeId;

    /// <summary>
    /// Scale handed to the wrap when playing; it is stored even before the transform exists, and
    /// CreateEffect reapplies it once the holder is made.
    /// </summary>
    private float m_particleScale = 1;

    private bool m_bShow = true;

    protected Object mAsset;

    /// <summary>
    /// Instantiated copy of mAsset made by GenerateInstance and parented under m_gameObject;
    /// subclasses treat its absence as the effect being dead.
    /// </summary>
    protected Transform mEffectInstance;

    /// <summary>
    /// Delete destroys the objects only when this is none; any other value leaves the stopped,
    /// hidden holder for reuse.
    /// </summary>
    protected eEffectCacheType m_eCacheType = eEffectCacheType.scene;

    /// <summary>
    /// 特效运行结束后触发的特效 id
    /// </summary>
    public int consequenceId;

    /// <summary>
    /// Filled by SetColor before loading so the colour can be applied later;
    /// IcEffectFollow.PrePlayEffect runs it and clears it.
    /// </summary>
    public IcEffectCallback onLoadedCB;

    /// <summary>
    /// Raised by Loaded after Init; PlayEffect subscribes DoPlayEffect here when called before
    /// loading, and InitData drops all subscribers.
    /// </summary>
    private event VoidDelegate onEffectLoaded;

    /// <summary>
    /// 可控的定时器
    /// </summary>
    protected IcTimer mTimer;
    #endregion

    public int GetEffectTypeId()
    {
        return m_effectTypeId;
    }

    public IcEffectParam GetParam()
    {
        return m_param;
    }
    #region 框架接口

    // 设置缓存类型
    public void SetCacheType(eEffectCacheType eCacheType)
    {
        m_eCacheType = eCacheType;
    }


    /// <summary>
    /// Set by Loaded and cleared by InitData and DestroyEffect; most per-frame work and
    /// PlayEffect's direct path depend on it.
    /// </summary>
    private bool m_loaded = false;
    /// <summary>
    /// Set by DoPlayEffect and cleared by StopEffect; Update and LateUpdate do nothing until it is
    /// true.
    /// </summary>
    private bool m_startPlay = false;

    public bool IsLoaded()
    {
        return m_loaded;
    }
    /// <summary>
    /// Reset by InitData and again by DoPlayEffect; subclasses measure lifetime and flight progress
    /// from it.
    /// </summary>
    protected float mStartTime;

    private ParticleSystem[] m_particles;

    /// <summary>
    /// Non-null while a load is in flight or owns a loaded bundle; CreateEffect returns early while
    /// it is set, and DestroyEffect unloads and clears it.
    /// </summary>
    protected IcLoaderAsset m_loader;

    protected GameObject m_gameObject;
    // 特效参数
    private IcEffectParam m_param;

    /// <summary>
    /// 特效封装
    /// </summary>
    protected IcEffectWrap m_wrap;

    /// <summary>
    /// 为使用特效缓存，故先调用该接口
    /// </summary>
    public void InitData()
    {
        // Only clears terminated, leaving every other field as the previous use left it.
        terminated = false;
    }

    /// <summary>
    /// 参数初始化，动态创建效果
    /// </summary>
    /// <param name="param"></param>
    /// <param name="prefabAsset">不为null 表示 特效模型已添加到场景时prefab</param>
    public void InitData(IcEffectParam param, Object prefabAsset = null)
    {
        // 数据初始化, (所有特效共用的数据)
        mCachedTransform = null;
        assetPath = null;
        m_originalScale = 1;
        mEffectInstance = null;
        offset = new Vector3(0, 0, 0);
        consequenceId = 0;
        onEffectLoaded = null;
        onLoadedCB = null;
        m_gameObject = null;
        m_param = param;


        mAsset = prefabAsset;
        if (mAsset != null)
        {
            // A non-null param below overrides this id and the scale.
            m_effectTypeId = -mAsset.GetInstanceID();
        }

        m_originalScale = 1;
        if (m_param != null)
        {
            m_originalScale = m_param.m_scale;
            m_effectTypeId = m_param.m_iId;
        }

        // CreateEffect applies this to the new transform through SetScale.
        m_particleScale = m_originalScale;


        // 生命周期
        mStartTime = Time.time;
        terminated = false;
        m_loaded = false;
        // With m_loaded reset, the next PlayEffect goes through CreateEffect and waits for Loaded
        // before playing.
        m_startPlay = false;

    }

    //特效删除
    public void Delete()
    {
        // A second Delete returns at once, so StopEffect and DestroyEffect run at most once per
        // use.
        if (terminated == true)
        {
            return;
        }
        terminated = true;
        StopEffect();

        // Cached effects are only stopped and hidden; their GameObject and asset stay for reuse.
        if (m_eCacheType == eEffectCacheType.none)
        {
            DestroyEffect();
        }
    }

    public void SetScale(float s)
    {
        if (mCachedTransform != null)
            mCachedTransform.localScale = s * Vector3.one;
        m_particleScale = s;

    }

    public void SetScale(Vector3 s)
    {
        if (mCachedTransform != null)
            mCachedTransform.localScale = s;
        // Particles get a single factor, so only the x component of a non-uniform scale reaches
        // the wrap.
        m_particleScale = s.x;

    }

    public void SetRotation(Quaternion q)
    {
        if (mCachedTransform != null)
            mCachedTransform.localRotation = q;
    }

    public void SetLayer(int layer)
    {
        // Needs the holder from CreateEffect first.
        m_gameObject.layer = layer;
    }

    public void Update()
    {
        // Runs even when terminated: if the holder of a loaded effect was destroyed from outside
        // (Unity reports destroyed objects as null), this frees the loader and asset.
        if (m_loaded)
        {
            // Inspector 移除组件，会是 gameObject 为 null
            // 此处自动清除内存
            if (m_gameObject == null)
            {
                DestroyEffect();
            }
        }

        if (terminated)
        {
            return;
        }
        if (!m_loaded)
            return;
        if (!m_startPlay)
        {
            return;
        }

        if (!IsAlive())
        {
            // The follow-up effect spawns at the instance's last world position and inherits this
            // effect's cache type before playing.
            if (consequenceId > 0 && mEffectInstance != null)
            {
                IcEffectBase c = CGameWorld.GetEffectManager().AddEffectPosition(consequenceId, mEffectInstance.position);
                if (c != null)
                {
                    c.CreateEffect();
                    c.SetCacheType(m_eCacheType);
                    c.PlayEffect();
                }
            }

            Delete();
        }
    }

    public void LateUpdate()
    {
        if (terminated)
        {
            return;
        }

        // Position updates happen only for a loaded, started, non-terminated effect.
        if (!m_loaded)
            return;
        if (!m_startPlay)
        {
            return;
        }
        UpdatePosition();
    }
    #endregion

    #region 框架接口的子接口

    /// <summary>
    /// 初始化动态创建的成员
    /// 子类实现：需要添加组件时在其中实现
    /// </summary>
    protected virtual void Init()
    {
    }

    /// <summary>
    /// Called from LateUpdate each frame while the effect plays; effects that never move keep this
    /// empty version.
    /// </summary>
    protected virtual void UpdatePosition()
    {

    }


    #endregion


    //-------------------------------------------
    #region 公共接口


    public void CreateEffect()
    {
        // A load already in flight, or one already finished, makes a repeat call a no-op, such as
        // PlayEffect calling CreateEffect after the owner did.
        if (m_loader != null)
            return;

        if (m_loaded)
        {
            return;
        }

        string path = null;
        // Holder source: a supplied prefab by its name, else the public assetPath when there is no
        // parameter, else the parameter itself.
        if (mAsset != null)
        {
            m_gameObject = CGameWorld.GetEffectManager().CreateEffectGo(mAsset.name);
        }
        else if (m_param == null)
        {
            path = assetPath;
            m_gameObject = CGameWorld.GetEffectManager().CreateEffectGo(assetPath);

        }
        else
        {
            path = m_param.m_assetPath;

            m_gameObject = CGameWorld.GetEffectManager().CreateEffectGo(m_param);
        }
        if (m_gameObject == null)
        {
            IcLog.LogError("CreateEffect , CreateEffectGo return null");
            return;
        }
        mCachedTransform = m_gameObject.transform;
        // Applies any scale set before the transform existed.
        SetScale(m_particleScale);

        // With a prefab already in hand, Loaded runs synchronously inside this call instead of
        // after a load.
        if (mAsset != null)
        {
            Loaded(mAsset);
        }
        else
        {
            // Without a path nothing loads and m_loaded stays false, so Update never plays or
            // deletes the effect.
            if (String.IsNullOrEmpty(path))
            {
                IcLog.LogError("CreateEffect , asset path = null");
                return;
            }
            // add asset loader
            m_loader = m_gameObject.AddComponent<IcLoaderAsset>();
            m_loader.SetAssetPath(path);
            // Loaded is called back when the asset arrives, which may be after this method
            // returns.
            m_loader.SetLoadedCallback(Loaded);
            m_loader.StartLoad();
        }
    }

    public void SetParant(Transform effectParent, bool bKeepingLocalTransform = true, bool bSetLayerRecursively = true)
    {
        // Uses mCachedTransform, so call this after CreateEffect.
        CUtil.AddChild(effectParent, mCachedTransform, bKeepingLocalTransform, bSetLayerRecursively);
    }

    public void SetName(string name)
    {
        if (mCachedTransform != null)
        {
            mCachedTransform.name = name;
        }
    }

    public void SetColor(Color color)
    {
        // Before loading, the colour is parked in onLoadedCB, replacing any earlier pending
        // callback.
        if (m_loaded)
        {
            DoSetColor(color);
        }
        else
        {
            onLoadedCB = new IcEffectCallback();
            onLoadedCB.onEffectLoad = DoSetColor;
            onLoadedCB.parameters = color;
        }
    }
    void DoSetColor(object param)
    {
        // Does nothing when there is no holder or no IcMaterialController under it.
        if (m_gameObject != null && param != null)
        {
            Color color = (Color)param;
            IcMaterialController fadeInOut = m_gameObject.GetComponentInChildren<IcMaterialController>();
            if (fadeInOut != null)
            {
                fadeInOut.SetColor(color);
            }
        }
    }

    public Component AddMonoBehaviour(Type type)
    {
        Component effectRun = null;

        if (m_gameObject != null)
        {
            // Returns null when CreateEffect has not produced a holder.
            effectRun = m_gameObject.AddComponent(type);
        }

        return effectRun;
    }

    private void Loaded(Object assert)
    {
        // A failed load destroys the holder and loader, and m_loaded stays false, so the effect
        // neither plays nor is deleted by Update.
        if (assert == null)
        {
            IcLog.LogError("Loaded failed, assert == null, DestroyEffect");
            DestroyEffect();
            return;
        }
        // Set before Init so a subclass Init sees the loaded asset in mAsset; the event fires
        // last, so DoPlayEffect runs after Init.
        m_loaded = true;
        mAsset = assert;

        Init();

        // 播放特效
        if (onEffectLoaded != null)
        {
            onEffectLoaded();
        }
    }

    protected void GenerateInstance()
    {
        // At most one instance per use; InitData resets mEffectInstance so a reused effect
        // instantiates again.
        if (mAsset == null || mEffectInstance != null)
        {
            return;
        }
        // If mAsset is not a GameObject the cast yields null, and the else branch only logs a
        // warning.
        GameObject instance = GameObject.Instantiate(mAsset) as GameObject;
        if (instance != null && m_gameObject != null)
        {
            mEffectInstance = instance.transform;
            CUtil.AddChild(m_gameObject.transform, mEffectInstance, true, true);
            // The wrap is what DoPlayEffect, PlayParticle and StopEffect drive.
            m_wrap = instance.AddComponent<IcEffectWrap>();
        }
        else
        {
             IcLog.LogWarning(string.Format("instantiate asset failed."));
        }
    }
    #endregion


    //--------------------------------------


    #region 内部方法



    public void Show(bool bShow)
    {
        // No-op when the state is unchanged; showing again also restarts particles through the
        // wrap.
        if (bShow == m_bShow)
        {
            return;
        }
        m_bShow = bShow;

        if (m_gameObject != null)
            m_gameObject.SetActive(m_bShow);
        if (m_bShow)
        {
            PlayParticle();
        }
    }


    public void SetPosition(Vector3 pos)
    {
        if (mCachedTransform != null)
        {
            mCachedTransform.position = pos;
        }
    }

    public virtual void DestroyEffect()
    {
        // Cleared first so Update's missing-holder check does not call this again on later frames.
        m_loaded = false;
        CUtil.Destroy(m_gameObject);
        if (m_loader != null)
        {
            m_loader.UnloadAssetBundle(true);
            m_loader = null;
        }
        mAsset = null;
    }



    public eEffectCacheType GetCacheType()
    {
        return m_eCacheType;
    }

    protected virtual void StopEffect()
    {
        // Clearing m_startPlay halts LateUpdate's position updates and Update's lifetime checks.
        m_startPlay = false;
        if (m_wrap != null)
        {
            m_wrap.StopEffect();
        }
        if (m_gameObject != null)
        {
            m_gameObject.SetActive(false);
        }
        m_bShow = false;
    }

    /// <summary>
    /// 渲染特效
    /// </summary>
    public void PlayEffect()
    {
        if (m_loaded)
        {
            DoPlayEffect();
        }
        else
        {
            CreateEffect();
            // Subscribed after CreateEffect returns; Loaded raises it to start playback once the
            // asset arrives.
            onEffectLoaded += DoPlayEffect;
        }

    }

    protected virtual void PrePlayEffect()
    {
    }
    protected void DoPlayEffect()
    {
        // Subclass setup runs first, so a PrePlayEffect that creates the instance and timer has
        // them ready for the wrap and timer calls below.
        PrePlayEffect();
        terminated = false;
        m_bShow = true;
        m_startPlay = true;

        if (m_gameObject != null && !m_gameObject.activeSelf)
            m_gameObject.SetActive(true);

        if (mTimer != null)
        {
            mTimer.Start();
        }
        if (m_wrap != null)
        {
            m_wrap.PlayEffect(m_particleScale);
        }
        // Lifetime and flight timing restart at play time, not at creation.
        mStartTime = Time.time;
    }

    protected void PlayParticle()
    {
        if (m_wrap != null)
        {
            m_wrap.PlayParticle(m_particleScale);
        }
    }
    #endregion
}
