/*
 * Loads a prefab as the model for one equipment slot and manages the effects attached to it.
 * ChangeAsset deletes old children and releases any held asset bundle. LoadAsset then resolves the
 * path to a ready asset, an asset bundle or a Resources load, and a version counter drops late
 * results from superseded loads. Loaded instantiates and parents the model, copies the owner's
 * layer, and sets up the actor and renderer effect. It then flushes effects that SetEffect queued
 * before loading finished. DestroyEquip, also run from OnDestroy, deletes effects and unloads the
 * bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcEquipment : MonoBehaviour
{//装备
	public int m_ePart = 0;			// 部件（武器、跳蚤、翅膀之类，来源于SG.item_status_temp）
	public int m_equipTypeId = -1;		// 同一部件上可能有不同种类的装备，例如武器插槽上可能插入:灵剑、仙剑、等等

	protected string mAssetPath = null;
	protected Transform mCachedTransform = null;
	protected bool mLoaded = false;
	/// <summary>
	/// Live effects keyed by effect id; only one effect per id is kept, so a repeated id is
	/// ignored.
	/// </summary>
	protected Dictionary<int, IcEffectBase> mEffects = null;
	/// <summary>
	/// The last hide state requested, reapplied whenever an effect is added later.
	/// </summary>
	protected bool mHideEffect = false;
	protected Dictionary<int, int> m_newEffects;	// 未添加的新的特效
	/// <summary>
	/// Set by every completed Loaded call to the instantiated model.
	/// </summary>
	public GameObject mLoadedEquip = null;

	protected IcActor m_actor = null;
	protected IcActorRendererEffect m_rendererEffect = null;
    public float m_lossyScale = 1;

	/// <summary>
	/// Bundle path held by the current load; it is unloaded when the asset changes or the equipment
	/// is destroyed.
	/// </summary>
	protected string m_loaderPath;
	/// <summary>
	/// Incremented on each ChangeAsset, and a load only applies its result if its captured value
	/// still matches. Example: ChangeAsset(A), then ChangeAsset(B) before A's bundle arrives. A
	/// captured 1, the counter is now 2, so A's callback does nothing.
	/// </summary>
	private int mLoadVersion = 0;


    protected virtual void Awake()
    {
        mCachedTransform = this.gameObject.transform;
    }

	void OnDestroy(){
		DestroyEquip ();
	}


    /// <summary>
    /// Effects are deleted first, then the renderer effect, then the held bundle. Clearing
    /// m_loaderPath stops a second call from unloading the bundle again.
    /// </summary>
    public virtual void DestroyEquip()
    {
		ClearEffect();

		if(m_rendererEffect != null )
		{
			m_rendererEffect.Clear();
			m_rendererEffect = null;
		}
        
		if( m_loaderPath != null){
			CGameWorld.GetAssetBundleManager().UnloadAssetBundle(m_loaderPath, true);
			m_loaderPath = null;
		}
	}
	
	public Transform cachedTransform
	{
		get {return mCachedTransform;}
	}

    public IcRole owner { get; set; }

    public void SetActor(IcActor actor)
    {
        m_actor = actor;
    }

    protected void InitActorRendererEffect() {
        m_rendererEffect = new IcActorRendererEffect();
        m_rendererEffect.Initialize(m_actor);
    }

    /// <summary>
    /// mLoaded drops to false at once, so SetEffect queues effects until the new model arrives.
    /// StartCoroutine runs LoadAsset up to its first yield, so an asset that is already available
    /// is applied before this returns.
    /// </summary>
    public virtual void ChangeAsset(string assetPath)
    {
        mLoaded = false;
        mAssetPath = assetPath;
        ++mLoadVersion;
        CUtil.DeleteAllChildren(this.gameObject);
        if (m_loaderPath != null)
        {
            CGameWorld.GetAssetBundleManager().UnloadAssetBundle(m_loaderPath, true);
            m_loaderPath = null;
        }
        StartCoroutine(LoadAsset(assetPath));
    }

    /// <summary>
    /// A null asset only logs, so mLoaded stays false and queued effects stay queued. If the asset
    /// is not a GameObject, the rest still runs with a null model: m_actor ends up null, and queued
    /// effects find no node and are dropped.
    /// </summary>
    protected virtual void Loaded(Object asset, string assetPath)
    {
	    if (asset == null)
	    {
            IcLog.LogError("Load " + assetPath + " failed.");
            return;
        }
        GameObject go = Instantiate(asset) as GameObject;
	    if (go != null)
        {
		    Transform trans = go.transform;
            CUtil.AddChild(cachedTransform, trans, m_ePart == (int)eAvatarCombine.IPART_TAIL, false);

            if(m_ePart == (int)eAvatarCombine.IPART_SWORD)
            {
                // For these two model ids the sword gets the inverse of the owner's model scale,
                // e.g. modelScale 2 gives localScale 0.5; a scale of 0 leaves 1.
                if(owner.GetModelShowData().id == 1003 || owner.GetModelShowData().id == 1213)
                {
                    float scale = owner.GetRoleShowData().modelScale;
                    float invScale = (scale != 0) ? 1f / scale : 1f;
                    trans.localScale = Vector3.one * invScale;
                }
            }
            
            GameObject owerGO = owner.GetGameObject();
            // The model takes the owner's layer, or a fixed player layer if the owner has no
            // GameObject.
            int ownerLayer = owerGO == null ? CUtil.PlayerLayer_0_31 : owerGO.layer;
            CUtil.SetLayerRecursively(go, ownerLayer);
        }
        mLoadedEquip = go;
        mLoaded = true;
        // InitActorNode has to run before the renderer setup and the effect flush, because both
        // read m_actor for its renderers and attach nodes.
        InitActorNode(go); 
        InitRenderer();
        InitActorRendererEffect();
        AddEffect();
    }

    /// <summary>
    /// Turns off shadow receiving on each of the actor's renderers.
    /// </summary>
    private void InitRenderer()
    {
        if (m_actor == null || m_actor.m_renderer == null)
            return;
 
        for (int i = 0; i < m_actor.m_renderer.Length; ++i)
        {
            Renderer r = m_actor.m_renderer[i];
            if(r != null)
            {
                r.receiveShadows = false;
            }
        }
    }

	/// <summary>
	/// Captures the version at the start so the asynchronous branches can tell whether a newer
	/// ChangeAsset has started in the meantime. An empty path stops here, leaving the slot empty
	/// and mLoaded false.
	/// </summary>
	IEnumerator LoadAsset(string assetPath)
	{
        int version = mLoadVersion;
        if (string.IsNullOrEmpty(assetPath))
        {
	        yield break;
	    }
        string dir, name;
        CUtil.SplitPath(assetPath, out dir, out name);
        stResourcePath path = CGameWorld.GetResources().GetResourcePath(dir, name, "prefab", false, "Assets/Resources/");
        // A ready asset is applied at once, before any yield, so no version check is needed.
        if (path.asset != null)
        {
            Loaded(path.asset, path.path);
        }
        else if (path.bAssetbundle)
        {
			// Stored before loading starts, so an unload can find the bundle even if this load is
			// superseded.
			m_loaderPath = path.path;
            yield return StartCoroutine(CGameWorld.GetAssetBundleManager().LoadAssetAsync(path.path, path.ver, name, typeof(Object), (a, s) => { if (version == mLoadVersion) Loaded(a, s); }, owner.m_bFightServant));
        }
        else
        {
			Object asset = null;
	        string p = path.path;
			// Fight servants load synchronously; everything else waits on an asynchronous request.
			if(owner.m_bFightServant)
			{
				asset = Resources.Load(p, typeof(Object));
			}else{
				ResourceRequest request = Resources.LoadAsync(p, typeof(Object));
				yield return request;
				asset = request.asset;
			}
			if (version == mLoadVersion)
				Loaded(asset, p);
        }
		
		if ( (int)eAvatarCombine.IPART_HORSE == m_ePart && owner != null)		// 由于坐骑的形象不是裸露的，放在卡槽上的，无法检查到，导致hud高度不正常，此处需要强制设置
		{
			owner.AdjustHudHeight(true);
		}
    }

    public bool loaded
    {
        get { return mLoaded; }
    }

	/// <summary>添加一个特效
	/// </summary>
	/// <param name="effectId">特效的ID. <see cref="tb_effect_template.Id"/></param>
	/// <param name="node">绑定的Actor节点. <see cref="eActorNode"/></param>
	public void SetEffect(int effectId, int node)
	{
	    // Before loading finishes there is no actor to attach to, so the request waits in
	    // m_newEffects until Loaded flushes it.
	    if (mLoaded)
        {
            AddEffect(effectId, node);
        }
        else
        {
            if (m_newEffects == null)
            {
                m_newEffects = new Dictionary<int,int>();
            }
            // An effect id already queued is ignored, matching the loaded path.
            if (!m_newEffects.ContainsKey(effectId))
                m_newEffects.Add(effectId, node);
        }
	}

	/// <summary>
	/// Flushes every queued effect, then empties the queue whether or not each effect could be
	/// attached.
	/// </summary>
	protected void AddEffect()
	{
	    if (m_newEffects == null)
	    {
	        return;
	    }
        foreach (var kv in m_newEffects)
        {
            AddEffect(kv.Key, kv.Value);
        }
        m_newEffects.Clear();
	}

	/// <summary>
	/// Does nothing if the id is already live. The effect is also dropped if the node is not found
	/// on the actor or the effect manager returns null.
	/// </summary>
	protected void AddEffect(int effectId, int node)
	{
        if (mEffects == null)
        {
            mEffects = new Dictionary<int, IcEffectBase>();
        }

		IcEffectBase effectBase;
		if(!mEffects.TryGetValue(effectId, out effectBase))
        {
            IFollowTarget follow = FindEffectGo(node);
            if(follow != null)
            {
			    IcEffectFollow e = CGameWorld.GetEffectManager().AddEffectFollow(effectId, follow);
			    if (e != null)
			    {
			        mEffects.Add(effectId, e);
			        if (owner != null)
			        {
                        // Ride equipment scales by its own m_lossyScale; all other equipment takes
                        // the owner's lossy scale.
                        if (this is IcRide)
                        {
                            e.SetScale(m_lossyScale);
                        }
                        else
                        {
                            e.SetScale(owner.GetLossyScale());
                        }
			        }
				    e.CreateEffect();
				    e.SetCacheType(eEffectCacheType.always);
				    e.PlayEffect();

				    // When effects are hidden, the whole set is hidden again so the new effect
				    // starts hidden too.
				    if (mHideEffect)
                    {
                        HideEffectInternal(mHideEffect);
                    }
			    }
            }
		}
	}

    /// <summary>
    /// Returns null when no actor is set, which makes AddEffect skip the effect.
    /// </summary>
    IFollowTarget FindEffectGo(int node)
    {
        IFollowTarget target = null;
        if (m_actor != null)
        {
            target = m_actor.GetNodeAsFollowTarget((eActorNode)node);
        }
        return target;
    }
	
	/// <summary>删除一个特效
	/// </summary>
	/// <param name="effectId">特效的ID. <see cref="tb_effect_template.Id"/></param>
	public virtual void RemoveEffect(int effectId)
	{
        // Removes the id from both the live set and the pending queue, so an effect removed before
        // loading is never created.
        if (mEffects == null)
        {
            return;
        }

		IcEffectBase effectBase;
		if(mEffects.TryGetValue(effectId, out effectBase))
        {
			effectBase.Delete();
            mEffects.Remove(effectId);
        }
        if (m_newEffects != null)
        {
            m_newEffects.Remove(effectId);
        }	
	}

	/// <summary>删除该装备的所有特效
	/// </summary>
	public void ClearEffect()
	{
        // When live effects exist, each one is deleted and the pending queue is emptied as well.
        if (mEffects == null)
        {
            return;
        }

		foreach(KeyValuePair<int, IcEffectBase> kv in mEffects)
		{
			IcEffectBase e = kv.Value;
			if(e != null)
				e.Delete();			
		}

		mEffects.Clear();

        if (m_newEffects != null)
        {
            m_newEffects.Clear();
        }
	}

	void HideEffectInternal(bool hide)
	{
        if (mEffects == null)
        {
            return;
        }

        foreach (var kv in mEffects)
        {
            IcEffectBase e = kv.Value;
            if (e != null)
                e.Show(!hide);
        }
	}

	/// <summary>隐藏装备的特效
	/// </summary>
	/// <param name="hide">是否隐藏. true:隐藏; false:显示</param>
	public void HideEffect(bool hide)
	{
        // Applies to the current effects now; the stored flag covers effects added later.
        HideEffectInternal(hide);
		mHideEffect = hide;
	}

	/// <summary>初始化Actor的节点
	/// </summary>
	/// <param name="clone">新实例化的对象</param>
	protected void InitActorNode(GameObject clone)
	{
		// Replaces any actor set through SetActor with the loaded prefab's own IcActor, or with
		// null if it has none.
		m_actor = null;
		if(clone != null)
            m_actor = clone.GetComponent<IcActor>();
        if (m_actor != null)
        {
		    m_actor.Init();
        }
	}

    /// <summary>
    /// 播放动画
    /// <param name="layer">默认-1. 动画层. 0:上身动画层; 非0:其他动画层,可通过layer指定</param>
    /// <param name="normalizedTime">默认-Infinity.深入过渡的时间点,一个区间在0（片段开始）和1（片段结束）之间的数值。</param>
    /// </summary>
    public virtual void PlayAnimatorState(eAnimatorState state, int layer= -1, float normalizedTime = float.NegativeInfinity)
    {

    }

    /// <summary>设置动画状态
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="transitionTime">过渡时间</param>
    public virtual void SetAnimatorState(eAnimatorState state, float transitionTime)
    {
    }

	/// <summary>
	/// These animation hooks are empty here; they are virtual so derived equipment can supply
	/// behavior.
	/// </summary>
	public virtual void StopAnimation()
	{
        
	}

    public virtual void ResumeAnimation () {
        
    }

    public virtual void SetAnimationSpeed(float speed)
    {
    }

    /// <summary>
    /// 高亮实体
    /// </summary>
    public void SetHighLight(Color color, float time)
    {
        // The renderer effect only exists after a load, so before one and after DestroyEquip this
        // and the following calls do nothing.
        if (m_rendererEffect != null)
        {
            m_rendererEffect.SetHighLight(color, time);
        }
    }

    /// <summary>
    /// 设置透明度：time <=0则瞬间变为透明
    /// </summary>
    public void SetAlpha(float to, float time)
    {
        if (m_rendererEffect != null)
        {
            m_rendererEffect.SetAlpha(to, time);
        }
    }

    public void Fade(float from, float to, float time, bool restore)
    {
        if (m_rendererEffect != null)
        {
            m_rendererEffect.Fade(from, to, time, restore);
        }
    }

    /// <summary>
    /// 还原ICActor的特效
    /// </summary>
    public void RestoreRendererEffect()
    {
        if (m_rendererEffect != null)
        {
            m_rendererEffect.Restore();
        }
    }

    public void Show(bool bShow)
    {
        if (m_rendererEffect != null)
        {
            m_rendererEffect.Show(bShow);
        }
    }

}
