/*
 * Shows a dropped item that flies from a start point to a target point, then gains effects and a
 * floating name. Init stores the item and the two points, and Show must come after it and after
 * Awake. Show picks a ground prefab, puts it under a motion transform and passes OnDroped as the
 * callback to BindEmit. OnDroped adds the bind effect, a light beam chosen by quality, and the
 * title. Update spins and bobs the motion transform while m_bStill is false, and Clear removes the
 * effects and the title.
 */
using UnityEngine;

public class IcDropItem : MonoBehaviour
{
	static string Item_LootLight_Green_Path = "effects/fmz2_SceneEffect/LootLight_Green.prefab";
	static string Item_LootLight_Yellow_Path = "effects/fmz2_SceneEffect/LootLight_Yellow.prefab";
	static string Item_Groud1Prefab = "entity/dropItem/default.prefab";
	static string Item_Groud2Prefab = "entity/dropItem/defaultm.prefab";
	private const int MAX_DROP_SOUND = 5;
	private Transform m_cachedTrans;
	private Transform m_motionTrans;

	private string m_itemName;
	private bool m_bShow;
	private bool m_bDroped;

	private CIsObject m_obj;
	private Vector3 m_startPt;
	private Vector3 m_targetPt;

	/// <summary>
	/// Starts true, and Show clears it only for weapons found in the equip table, so by default
	/// only those spin and bob.
	/// </summary>
	public bool m_bStill = true;
	public float m_angularSpeed = 36;
	/// <summary>
	/// Scales Time.time inside PingPong. With a value of 0.5 and a length of 0.2, at Time.time 1
	/// this gives PingPong(0.5, 0.2), which is 0.1 units of lift.
	/// </summary>
	public float m_floatSequence = 0.5f;
	public float m_floatLength = 0.2f;
	private IcEffectFixPosition m_effect;
	private IcEffectFixPosition m_weaponEffect;
	private IcEffectFixPosition m_effectLightBeam;
	private GameObject m_titleGo;
	/// <summary>
	/// Show replaces this with the equip row's bindEffectId for weapons or sets it to 0 for
	/// groudPrefab 2, and OnDroped adds no effect when it is 0.
	/// </summary>
	private int m_bindEffectId = 2529;

	/// <summary>
	/// Static, so all instances share these five slots.
	/// </summary>
	static private IcAudioSource[] m_dropAudio = new IcAudioSource[MAX_DROP_SOUND];

	public void Init(CIsObject obj, Vector3 startPt, Vector3 targetPt)
	{
		m_obj = obj;
		m_startPt = startPt;
		m_targetPt = targetPt;
	}

	void Awake()
	{
		m_cachedTrans = transform;
	}

	public void Show()
	{
		// Repeat calls do nothing until Clear resets m_bShow.
		if (m_bShow)
		{
			return;
		}

		// Returns before m_bShow is set, so a later call can still succeed once the data is
		// present.
		if (m_obj == null || m_obj.QueryItem() == null || m_cachedTrans == null)
		{
			return;
		}

		m_bShow = true;

		m_cachedTrans.position = m_startPt;

		CIsItem item = m_obj.QueryItem();
		string prefabPath = Item_Groud1Prefab;
		TEquipNode equipNode = null;
		m_itemName = m_obj.QualityName;

		float searchDistance = 720f;
		if (item.m_eType == EIsType.EIS_Weapon) 
		{
			// m_iShowType is the equip table key. If no row matches, the default prefab stays and
			// the item is not animated.
			equipNode = CGameWorld.GetEquipDataManager().GetEquip(item.m_iShowType);
			if (equipNode != null)
			{
				prefabPath = string.Format("{0}/{1}.prefab",equipNode.equipPath, equipNode.equipName);
			}
		}
		else if (item.m_iGroudPrefab == 2) //装备所产生的掉落物定义为 groudPrefab 2
		{
			prefabPath = Item_Groud2Prefab;
			m_bindEffectId = 0;	// 没有闪光效果
			searchDistance = 0;	// 飞向自身
		}

		if (equipNode != null)
		{
			// 包含了 effect 的挂载等操作
			GameObject motion = CUtil.AddChild(gameObject);
			if (motion != null)
			{
				m_motionTrans = motion.transform;
				motion.name = "motion";
			}

			// Setting scale on the root also scales the title and every effect parented below it.
			m_cachedTrans.localScale = Vector3.one * equipNode.scale;
			m_bStill = false;

			m_bindEffectId = equipNode.bindEffectId;
		}
		else
		{
			m_motionTrans = m_cachedTrans;
		}

		// The ground model is spawned at the origin, then reparented under the motion transform
		// with an identity local pose, and Clear deletes it.
		m_effect = CGameWorld.GetEffectManager().AddPrefabAtPosition(prefabPath, Vector3.zero, float.MaxValue);
		if (m_effect != null)
		{
			m_effect.localPosition = Vector3.zero;
			m_effect.localRotation = Quaternion.identity;
			m_effect.CreateEffect();
			m_effect.SetCacheType(eEffectCacheType.always);
			m_effect.SetParant(m_motionTrans, false, false);
			m_effect.PlayEffect();
		}

		CGameWorld.GetApp().motionBinder.BindEmit(m_cachedTrans, m_startPt, m_targetPt, 2.5f, 
									searchDistance, 0.5f, false,
									OnDroped);


		// 掉落声音
		PlayDropAudio(item.GetDropSound());
	}

	void Update()
	{
		if (m_bStill || m_motionTrans == null)
		{
			return;
		}

		// 自旋
		m_motionTrans.Rotate(Vector3.up, m_angularSpeed * Time.deltaTime);

		// 上下移动 PingPong 定义了最大值
		float delta = Mathf.PingPong(Time.time * m_floatSequence, m_floatLength);
		// This overwrites the whole localPosition, so the child's x and z stay at 0.
		m_motionTrans.localPosition = Vector3.up * delta;
	}

	public void Clear()
	{
		// Only m_bShow is reset here, and m_bDroped keeps its value.
		m_bShow = false;

		RemoveTitle();

		Transform effectRoot = CGameWorld.GetSceneManager().GetEffectRoot();

		// Each effect is moved to the scene effect root before Delete and then nulled, so a second
		// Clear skips it.
		if (m_effect != null)
		{
			m_effect.SetParant(effectRoot, false, false);
			m_effect.Delete();
			m_effect = null;
		}

		if (m_weaponEffect != null)
		{
			m_weaponEffect.SetParant(effectRoot, false, false);
			m_weaponEffect.Delete();
			m_weaponEffect = null;
		}

		if (m_effectLightBeam != null)
		{
			m_effectLightBeam.SetParant(effectRoot, false, false);
			m_effectLightBeam.Delete();
			m_effectLightBeam = null;
		}
	}

	void AddLightBeam(CIsObject item)
	{
		if (m_cachedTrans == null)
		{
			return;
		}
		
		bool canAdd = false;
		string lightBeamName = string.Empty;

		if ( item != null && item.QueryItem() != null && item.QueryData() != null )
		{
			// Money never gets a beam. Attribute 2 is compared with the quality enum: Magical or
			// Rare gets yellow, Set gets green, and any other quality gets none.
			if (item.QueryItem().m_eType == EIsType.EIS_Money)
			{
				return;
			}
			else if (item.QueryData().GetAttr(2) == (int)EIsQuality.EIS_Magical || item.QueryData().GetAttr(2) == (int)EIsQuality.EIS_Rare)
			{
				canAdd = true;
				lightBeamName = Item_LootLight_Yellow_Path;
			}
			else if (item.QueryData().GetAttr(2) == (int)EIsQuality.EIS_Set )
			{
				canAdd = true;
				lightBeamName = Item_LootLight_Green_Path;
			}
		}

		if (canAdd)
		{
			m_effectLightBeam = CGameWorld.GetEffectManager().AddPrefabAtPosition(lightBeamName, Vector3.zero, float.MaxValue);
			if (m_effectLightBeam != null)
			{
				m_effectLightBeam.localPosition = Vector3.zero;
				m_effectLightBeam.localRotation = Quaternion.identity;
				m_effectLightBeam.CreateEffect();
				m_effectLightBeam.SetCacheType(eEffectCacheType.always);
				// The beam is parented to m_motionTrans, so on weapons it spins and bobs with the
				// model.
				m_effectLightBeam.SetParant(m_motionTrans, false, false);
				m_effectLightBeam.PlayEffect();                
			}
		}
	}

	void PlayDropAudio(string audio)
	{
	}

	/// <summary>
	/// Scans the shared pool in order and returns the first source whose clip name equals the given
	/// name, or null if none does.
	/// </summary>
	IcAudioSource SeachAudio(string name)
	{
		for (int i = 0; i < MAX_DROP_SOUND; ++i)
		{
			IcAudioSource other = m_dropAudio[i];
			if (other != null && string.Equals(other.GetClipName(), name))
			{
				return other;            
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the index of the first null slot, or -1 when all five slots are filled.
	/// </summary>
	int GetFirstEmpty()
	{
		for (int i = 0; i < MAX_DROP_SOUND; ++i)
		{
			IcAudioSource other = m_dropAudio[i];
			if (other == null)
			{
				return i;
			}
		}

		return -1;
	}

	void RemoveTitle()
	{
		if (m_titleGo != null)
		{
			CUtil.Destroy(m_titleGo);
			m_titleGo = null;
		}
	}

	/// <summary>
	/// Runs as the BindEmit callback set in Show. It adds the effects and the title, then sets the
	/// flag that IsDroped reports.
	/// </summary>
	void OnDroped()
	{
		// 爆出来后，替换为小法阵
		if (m_bindEffectId != 0)
		{
			m_weaponEffect = CGameWorld.GetEffectManager().AddEffectPosition(m_bindEffectId, Vector3.zero);
			if (m_weaponEffect != null)
			{
				m_weaponEffect.CreateEffect();
				m_weaponEffect.SetCacheType(eEffectCacheType.always);
				m_weaponEffect.localPosition = Vector3.zero;
				m_weaponEffect.localRotation = Quaternion.identity;
				m_weaponEffect.SetParant(m_motionTrans, false, false);
				m_weaponEffect.PlayEffect();
			}
		}

		if (m_obj != null)
		{
			AddLightBeam(m_obj);
		}

		AddTitle();

		m_bDroped = true;
	}

	public bool IsDroped()
	{
		return m_bDroped;
	}

	/// <summary>
	/// The title is a child of the root, not of the motion transform, so it neither spins nor bobs.
	/// It is placed 1.5 units up, copies the item's layer, and shows the QualityName captured in
	/// Show.
	/// </summary>
	void AddTitle()
	{
		if (m_cachedTrans == null)
		{
			return;
		}

		float hudHeight = 1.5f;
		m_titleGo = new GameObject("title");
		Transform titleTran = m_titleGo.transform;
		CUtil.AddChild(m_cachedTrans, titleTran, false, false);
		m_titleGo.layer = gameObject.layer;
		IcTitle title = m_titleGo.AddComponent<IcTitle>();
		title.assetPath = "ui/hudTitle.prefab";
		title.text = m_itemName;
		titleTran.localPosition = Vector3.up * hudHeight;
	}
        
}
