/*
 * Registry and pool for visual effects. InitAll loads an effect table and a combo-hit table from
 * CSV and finds three shaders, returning false at the first failing step. Most Add* methods
 * recycle a terminated pooled effect of the requested kind, or build one from its table entry and
 * append it to m_effects, then fill in position, target, timing or shape and return it without
 * creating or playing it. Update and LateUpdate tick every pooled effect, and ClearEffects prunes
 * the pool on scene change. Most adders return null while the audio system reports effects muted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcEffectManager
{
	/// <summary>
	/// 施法区域光圈
	/// </summary>
	public const int EffectId_Tap = 3;

	/// <summary>
	/// 释放技能圆形指示特效
	/// </summary>
	public const int EffectId_SelectArea = 4;

	/// <summary>
	/// 复活
	/// </summary>
	public const int EffectId_Resurrect = 8;

	/// <summary>
	/// 掉落回程钻的特效
	/// </summary>
	public const int EffectId_born_drill = 2001;
	
	/// <summary>
	/// 角色升级特效
	/// </summary>
	public const int EffectId_Level_up = 3001;

	/// <summary>
	/// 简单影子
	/// </summary>
	public const int EffectId_EasyShadow = 48;

	/// <summary>
	/// 普通影子
	/// </summary>
	public const int EffectId_SimpleShadow = 2512;

	/// <summary>
	/// VIP
	/// </summary>
	public const int EffectId_VIP = 49;

	/// <summary>
	/// 圆圈范围指示器(技能选中)
	/// </summary>
	public const int EffectId_Area_circle = 55;

	/// <summary>
	/// 箭头范围指示器(技能选中)
	/// </summary>
	public const int EffectId_Area_arrow = 56;

	/// <summary>
	/// 扇形范围指示器(技能选中)
	/// </summary>
	public const int EffectId_Area_fan = 57;
	
	/// <summary>
	/// 扇形范围指示器(例如不滑动锚点,抖动镜头。点地面任意位置，无选中目标技能)
	/// </summary>
	public const int EffectId_Area_ext_skill_diff = 3;

	/// <summary>
	/// 打造中特效
	/// </summary>
	public const int EffectId_SMITHING = 5001;

	/// <summary>
	/// 打造成功特效
	/// </summary>
	public const int EffectId_SMITHING_SUCCEED = 5002;

	/// <summary>
	/// 打造失败特效
	/// </summary>
	public const int EffectId_SMITHING_FAILURE = 5003;

	/// <summary>
	/// 打造技能升级特效
	/// </summary>
	public const int EffectId_SKILL_UPLVL = 5004;

	/// <summary>
	/// 砸蛋特效
	/// </summary>
	public const int EffectId_EGG_SMASH = 5005;

	/// <summary>
	/// 洗手特效
	/// </summary>
	public const int EffectId_XISHOU = 5006;

	/// <summary>
	/// 宝石强化成功特效
	/// </summary>
	public const int EffectId_STRENGTH_SUCCEED = 5007;

	/// <summary>
	/// 宝石强化失败特效
	/// </summary>
	public const int EffectId_STRENGTH_FAILURE = 5008;

	/// <summary>
	/// 技能升级特效
	/// </summary>
	public const int EffectId_SKILLUP = 5009;

	/// <summary>
	/// 一键采集完成特效
	/// </summary>
	public const int EffectId_FINISH_CJ = 5010;

	/// <summary>
	/// 一键采集获得特效
	/// </summary>
	public const int EffectId_GETAWAR_CJ = 5011;

	/// <summary>
	/// 领取新称号
	/// </summary>
	public const int EffectId_NEW_SUCCEED = 5012;

	/// <summary>
	/// 坐骑打造属性亮特效
	/// </summary>
	public const int EffectId_RIDEATTR_LOCK = 5013;
	
	/// <summary>
	/// 坐骑打造强化突破特效
	/// </summary>
	public const int EffectId_RIDESTRENGTH_SUCCEED = 5014;

	/// <summary>
	/// 新通用按钮特效
	/// </summary>
	public const int EffectId_UIBUTTON_EFFECT = 5015;

	/// <summary>
	/// 强化绿色按钮特效
	/// </summary>
	public const int EffectId_ArrpwGreen = 5016;
	
	/// <summary>
	///  受击跟随特效
	/// </summary>
	public const int EffectId_ROLEFOLLOW = 5017;

	/// <summary>
	/// 回程特效
	/// </summary>
	public const int EffectId_JICHENGBACK = 5018;

	/// <summary>
	/// 雷电循环
	/// </summary>
	public const int EffectId_LEIDIAN_LOOP = 5019;

	/// <summary>
	/// 翅膀强化
	/// </summary>
	public const int EffectId_CHIBANG = 5020;

	/// <summary>
	/// 正在体验
	/// </summary>
	public const int EffectId_ZHENGCHENG = 5021;

	/// <summary>
	/// 商店光圈
	/// </summary>
	public const int EffectId_SHANGDIANLoop = 5022;

	/// <summary>
	/// 商店低档商品光圈
	/// </summary>
	public const int EffectId_SHANGDIANLow = 5023;

	/// <summary>
	/// 商店中档商品光圈
	/// </summary>
	public const int EffectId_SHANGDIANMiddle = 5024;

	/// <summary>
	/// 商店高档商品光圈
	/// </summary>
	public const int EffectId_SHANGDIANHigh = 5025;
	
	/// <summary>
	/// 翅膀升级
	/// </summary>
	public const int EffectId_Wings = 5026;

	/// <summary>
	/// 坐骑技能学习
	/// </summary>
	public const int EffectId_RIDE_LEARNSKILL = 5027;

	/// <summary>
	/// 皇城说话的效果
	/// </summary>
	public const int EffectId_HC_SUCCESS = 5028;

	/// <summary>
	/// 打造成功带入式特效
	/// </summary>
	public const int EffectId_ZHUFU_MAN = 5029;

	/// <summary>
	/// 节日活跃按钮特效
	/// </summary>
	public const int EffectId_JIERIACTIVE = 5030;

	/// <summary>
	/// 宝石镶嵌成功特效
	/// </summary>
	public const int EffectId_XIANGQIAN = 5032;

	/// <summary>
	/// 友方选中特效
	/// </summary>
	public const int EffectId_Role_Selected_Friend = 2510;

	/// <summary>
	/// 通用敌方选中特效
	/// </summary>
	public const int EffectId_Role_Selected_Enemy = 2511;

	/// <summary>
	/// 演武胜利屏幕特效
	/// </summary>
	public const int EffectId_Fight_Demo_Win = 3103;

	/// <summary>
	/// 演武失败屏幕特效
	/// </summary>
	public const int EffectId_Fight_Demo_Lose = 3104;

	/// <summary>
	/// 获得物品特效
	/// </summary>
	public const int EffectId_Drop_Item = 2529;

	/// <summary>
	/// 特效的默认周期
	/// </summary>
	public const float EffectDuration_default = 5f;
	
	/// <summary>
	/// 造成伤害范围指示器特效旋转角速度
	/// </summary>
	public const float ThrowAt_RotateSpeed				= 1080;

	public static string Effect_Renderer_Tag = "Effect";

	/// <summary>
	/// 连击特效列表
	/// </summary>
	List<stComboHitEffect> m_comboEffects;

	/// <summary>
	/// 连击特效触发次数的阈值
	/// </summary>
	public int ComboEffectThreshold { get; private set; }

	/// <summary>
	/// 选择范围特效
	/// </summary>
	IcEffectBase m_selectAreaEffect;

	/// <summary>
	///  用于高亮选中角色的shader
	/// </summary>
	public Shader m_shader_highlight;

	/// <summary>
	///  用于SoftMask的伪透明shader
	/// </summary>
	public Shader m_shader_transparent;

	/// <summary>
	///  用于GhostMask的半透明shader
	/// </summary>
	public Shader m_shader_ghost;
	
	/// <summary>
	/// Post-increments the counter, so the first call returns 1, the next 2, and so on, giving ids
	/// that do not repeat within this manager.
	/// </summary>
	public long CreateId()
	{
		return m_iId++;
	}

	public void Update()
	{
		UpdateEffect ();
	}

	/// <summary>
	/// Runs the effect table, the combo table and the shader lookup in that order and stops at the
	/// first that fails, so a failed effect table leaves combo effects and shaders unloaded.
	/// </summary>
	public bool InitAll()
	{
		// 初始化特效资源表
		if(!InitEffectParam())
		{
			return false;
		}

		if(!LoadComboEffects())
		{
			return false;
		}
		
		if(!LoadShader())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reads the combo table: after the marker keyword, the next line holds a row count and each
	/// row holds a hit threshold followed by an effect id. Any unreadable or out-of-range value
	/// aborts with false, leaving the rows read so far in the list. A count below 1 counts as
	/// success with no list at all, so GetComboEffect then always reports no effect.
	/// </summary>
	public bool LoadComboEffects()
	{
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/comboEffect");
		if(csv == null)
		{
			return false;
		}
		if(!csv.SkipToKeyWord( "yinku", IcCSVFile.NEXTWORD )) 
		{
			return false;
		}
		int row=0;
		if( !csv.TextGetInt(out row, IcCSVFile.NEXTLINE ) )
		{
			return false;
		}
		if(row < 1)
		{
			return true;
		}

		int threshold = 0;
		int effectId = 0;
		// Starts at int.MaxValue so the loop can lower it to the smallest threshold; rows with
		// thresholds 10, 5 and 3 leave 3.
		ComboEffectThreshold = Int32.MaxValue;
		
		m_comboEffects = new List<stComboHitEffect>(row);
		for(int n = 0; n < row; ++n)
		{
			if( !csv.TextGetInt(out threshold, IcCSVFile.NEXTWORD ) ) 
			{
				return false;
			}
			// A zero or negative threshold is rejected, which also keeps the modulo in
			// GetComboEffect from dividing by zero.
			if(threshold <= 0)
			{
				return false;
			}
			
			if( !csv.TextGetInt(out effectId, IcCSVFile.NEXTWORD ) ) 
			{
				return false;
			}
			
			if(effectId < 0)
			{
				return false;
			}
			
			if(threshold < ComboEffectThreshold)
			{
				ComboEffectThreshold = threshold;
			}

			stComboHitEffect comboEffect = new stComboHitEffect();
			comboEffect.comboNum = threshold;
			comboEffect.effectId = effectId;

			m_comboEffects.Add(comboEffect);

			csv.NextLine();
		}
		
		// Sorts thresholds from largest to smallest so GetComboEffect tries the biggest candidate
		// first.
		m_comboEffects.Sort(delegate(stComboHitEffect left, stComboHitEffect right)
		{
			if(left.comboNum > right.comboNum)
			{
				return -1;
			}

			return 1;
		}
		);
		
		return true;
	}
	
	/// <summary>
	/// Finds the largest threshold that evenly divides comboNum. With thresholds 10, 5 and 3,
	/// comboNum 15 skips 10 (15 % 10 = 5) and matches 5; comboNum 7 divides by neither 5 nor 3, so
	/// false; comboNum 2 is below the smallest threshold and fails at once. On failure effect is
	/// set to stComboHitEffect.Default.
	/// </summary>
	public bool GetComboEffect(int comboNum, out stComboHitEffect effect)
	{
		if(m_comboEffects == null || comboNum < ComboEffectThreshold)
		{
			effect = stComboHitEffect.Default;
			return false;
		}
		
		int cnt = m_comboEffects.Count;
		for(int n = 0; n < cnt; ++n)
		{
			stComboHitEffect comboEffect = m_comboEffects[n];
			// Thresholds above comboNum are skipped; because the list is descending, every later
			// entry is smaller.
			if(comboNum < comboEffect.comboNum)
			{
				continue;
			}
			
			if(comboNum % comboEffect.comboNum == 0)
			{
				effect = comboEffect;
				return true;
			}
		}
		
		effect = stComboHitEffect.Default;
		return false;
	}

	/// <summary>
	///  增加掉落物(只支持3d掉落物)
	/// </summary>
	/// <returns></returns>
	public IcDropItem AddDropItem(CIsObject item, Vector3 startPt, Vector3 targetPt)
	{
		// Builds a bare GameObject under the effect root and attaches an IcDropItem to it; unlike
		// the pooled adders, this does not consult BCloseEffect or m_effects, and returns null
		// only if the GameObject could not be made.
		IcDropItem dropItem = null;
		GameObject effObj = CreateEffectGo("dropItem");
		if(effObj != null)
		{
			dropItem = effObj.AddComponent<IcDropItem>();
			dropItem.Init(item, startPt, targetPt);
		}

		return dropItem;
	}

	/// <summary>
	/// 添加prefab实体，并指定生命周期
	/// </summary>
	/// <returns>The prefab at position.</returns>
	/// <param name="prefabPath">Prefab path.</param>
	/// <param name="position">Position.</param>
	public IcEffectFixPosition AddPrefabAtPosition(string prefabPath, Vector3 position)
	{
		if (BCloseEffect())
		{
			return null;
		}
		// The two-argument overload gives the prefab an unlimited lifetime of float.MaxValue.
		return AddPrefabAtPosition(prefabPath, position, float.MaxValue);
	}
	
	/// <summary>
	/// Recycling here is keyed on the asset path instead of a table id. A new effect has no table
	/// entry, so it is initialised with InitData(null) and its path is assigned directly.
	/// </summary>
	public IcEffectFixPosition AddPrefabAtPosition(string prefabPath, Vector3 position, float duration)
	{
		if (BCloseEffect())
		{
			return null;
		}
		IcEffectFixPosition effect = GetEffect<IcEffectFixPosition>(prefabPath);
		
		if(effect == null) {
			effect = new IcEffectFixPosition();
			AddEffect(effect);
			effect.InitData(null);
			effect.assetPath = prefabPath;
		}
		else {
			effect.InitData();
		}
		
		if(effect == null)
		{
			return null;
		}
		effect.position = position;
		effect.duration = duration;
		
		return effect;
	}

	/// <summary>
	/// 添加固定播放位置的特效
	/// </summary>
	public IcEffectFixPosition AddEffectPosition(int effectId, Vector3 position)
	{
		if (BCloseEffect()) {
			return null;
		}
		return AddEffectPosition(effectId, position, 0, Quaternion.identity);
	}
	
	/// <summary>
	/// A recycled effect keeps the table entry it was built with, so param is read back from it;
	/// only a new effect needs a table lookup, and that entry must name a .prefab asset.
	/// </summary>
	public IcEffectFixPosition AddEffectPosition(int effectId, Vector3 position, float duration, Quaternion rotation)
	{
		if (BCloseEffect()) {
			return null;
		}
		IcEffectFixPosition effect = GetEffect<IcEffectFixPosition>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.prefab) {
				IcLog.LogWarning(string.Format("AddEffectPosition failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			
			effect = new IcEffectFixPosition();
			AddEffect(effect);
			effect.InitData(param);
		}

		if(effect == null)
		{
			return null;
		}
		effect.position = position;
		// A non-positive duration falls back to the table duration, and to float.MaxValue if that
		// is also zero or less: duration 0 with a table value of 2.5 gives 2.5, with a table value
		// of 0 gives float.MaxValue. The two-argument overload always passes 0, so the table value
		// applies.
		if(duration <= 0f) {
			if(param.m_duration > 0f) {
				duration = param.m_duration;
			}
			else {
				duration = float.MaxValue;
			}
		}
		effect.duration = duration;
		effect.rotation = rotation;

		return effect;
	}

	public IcEffectFixPosition AddEffectPosition(UnityEngine.Object prefabAsset, Vector3 position, float duration, Quaternion rotation)
	{
		if (BCloseEffect()) {
			return null;
		}
		if(prefabAsset == null)
		{
			return null;
		}

		// Effects built from a raw asset are looked up with the negated instance id of that asset
		// as the type id, so a terminated effect matching that id can be reused.
		IcEffectFixPosition effect = GetEffect<IcEffectFixPosition>(-prefabAsset.GetInstanceID());
		if(effect == null) {
			effect = new IcEffectFixPosition();
			AddEffect(effect);
			effect.InitData(null, prefabAsset);
		}
		else {
			effect.InitData();
		}
		
		if(effect == null)
		{
			return null;
		}
		effect.position = position;
		// There is no table entry in this variant, so a non-positive duration means an unlimited
		// one.
		if(duration <= 0f) {
			duration = float.MaxValue;
		}
		effect.duration = duration;
		effect.rotation = rotation;
		
		return effect;
	}

	/// <summary>
	/// 添加跟随角色的特效
	/// </summary>
	public IcEffectFollow AddEffectFollow(int effectId, IFollowTarget target)
	{
		if (BCloseEffect()) {
			return null;
		}
		return AddEffectFollow(effectId, target, 0, true);
	}

	/// <summary>
	/// Same recycle-or-build flow and duration fallback as the id-based AddEffectPosition, but a
	/// null target returns null before any lookup. The two-argument overload passes duration 0 and
	/// bRotate true.
	/// </summary>
	public IcEffectFollow AddEffectFollow(int effectId, IFollowTarget target, float duration, bool bRotate)
	{
		if (BCloseEffect()) {
			return null;
		}
		if(target == null)
		{
			return null;
		}
		
		IcEffectFollow effect = GetEffect<IcEffectFollow>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.prefab) {
				IcLog.LogWarning(string.Format("AddEffectFollow failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			effect = new IcEffectFollow();
			AddEffect(effect);
			effect.InitData(param);
		}
		
		if(effect == null)
		{
			return null;
		}

		if(duration <= 0f) {
			if(param.m_duration > 0f) {
				duration = param.m_duration;
			}
			else {
				duration = float.MaxValue;
			}
		}
		effect.duration = duration;
		effect.bRotate = bRotate;
		effect.target = target;

		return effect;
	}

	/// <summary>
	/// 固定在地面脚下的外圈增量光圈特效
	/// </summary>
	public IcEffectDecal AddEffectDecal(int effectId, IFollowTarget target, bool bRotate, float rotateSpeed)
	{
		// Decals must come from a .mat table entry. This overload attaches the decal to a target
		// and always sets an unlimited duration, ignoring the table duration.
		if (BCloseEffect()) {
			return null;
		}
		IcEffectDecal effect = GetEffect<IcEffectDecal>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.mat) {
				IcLog.LogWarning(string.Format("AddEffectDecal failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			effect = new IcEffectDecal();
			AddEffect(effect);
			effect.InitData(param);
		}

		if(effect == null)
		{
			return null;
		}
		effect.target = target;
		
		effect.freeDirection = bRotate;
		effect.rotateSpeed = rotateSpeed;
		effect.duration = float.MaxValue;
		
		return effect;
	}

	public IcEffectDecal AddEffectDecal(int effectId, bool bRotate, float rotateSpeed)
	{
		if (BCloseEffect()) {
			return null;
		}
		// Defaults to a 1 by 1 size and an unlimited duration.
		return AddEffectDecal(effectId, bRotate, rotateSpeed, 1f, 1f, float.MaxValue);
	}

	/// <summary>
	/// Target-less decal whose width, height and duration are taken as given; unlike
	/// AddEffectPosition, a zero duration is not replaced by the table value.
	/// </summary>
	public IcEffectDecal AddEffectDecal(int effectId, bool bRotate, float rotateSpeed, float width, float height, float duration)
	{
		if (BCloseEffect()) {
			return null;
		}
		IcEffectDecal effect = GetEffect<IcEffectDecal>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.mat) {
				IcLog.LogWarning(string.Format("AddEffectDecal failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			effect = new IcEffectDecal();
			AddEffect(effect);
			effect.InitData(param);
		}
		
		if(effect == null)
		{
			return null;
		}
		
		effect.freeDirection = bRotate;
		effect.rotateSpeed = rotateSpeed;
		effect.width = width;
		effect.height = height;
		effect.duration = duration;
		
		return effect;
	}



	/// <summary>
	/// 添加
	/// </summary>
	public IcEffectMissile AddEffectMissile(int effectId, Vector3 sourcePosition, Vector3 targetPosition, float moveSpeed, int consequenceId)
	{
		// Missiles need a .prefab entry; start, end, speed and consequenceId are stored as given
		// and no duration is set here.
		if (BCloseEffect()) {
			return null;
		}
		IcEffectMissile effect = GetEffect<IcEffectMissile>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.prefab) {
				IcLog.LogWarning(string.Format("AddEffectMissile failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			
			effect = new IcEffectMissile();
			AddEffect(effect);
			effect.InitData(param);
		}
		
		if(effect == null)
		{
			return null;
		}
		
		effect.sourcePosition = sourcePosition;
		effect.targetPosition = targetPosition;
		effect.moveSpeed = moveSpeed;
		effect.consequenceId = consequenceId;
		
		return effect;
	}

	/// <summary>
	/// 添加
	/// </summary>
	public IcEffectMissile AddEffectMissile(UnityEngine.Object prefabAsset, Vector3 sourcePosition, Vector3 targetPosition, float moveSpeed, int consequenceId)
	{
		if (BCloseEffect()) {
			return null;
		}
		if(prefabAsset == null)
		{
			return null;
		}
		// Raw-asset variant, keyed by the negated instance id of the asset as in the raw-asset
		// AddEffectPosition.
		IcEffectMissile effect = GetEffect<IcEffectMissile>(-prefabAsset.GetInstanceID());
		if(effect == null) {
			effect = new IcEffectMissile();
			AddEffect(effect);
			effect.InitData(null, prefabAsset);
		}
		else {
			effect.InitData();
		}
		
		if(effect == null)
		{
			return null;
		}
		
		effect.sourcePosition = sourcePosition;
		effect.targetPosition = targetPosition;
		effect.moveSpeed = moveSpeed;
		effect.consequenceId = consequenceId;
		
		return effect;
	}

	/// <summary>
	/// 添加向周围发散的特效
	/// </summary>
	public IcEffectEmission AddEffectEmission(int effectId, GameObject sourceObject, float distance, Vector3 emitDir, int emitCount, float emitAngle, float moveSpeed, int consequenceId)
	{
		// Emission effects need a .prefab entry. The source object is stored as its Transform, a
		// null object giving a null Transform, and emitCount is cast to uint.
		if (BCloseEffect()) {
			return null;
		}
		IcEffectEmission effect = GetEffect<IcEffectEmission>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.prefab) {
				IcLog.LogWarning(string.Format("AddEffectEmission failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			effect = new IcEffectEmission();
			AddEffect(effect);
			effect.InitData(param);
		}
		
		if(effect == null)
		{
			return null;
		}
		
		effect.sourceObject = sourceObject != null ? sourceObject.transform : null;
		effect.emitCount = (uint)emitCount;
		effect.distance = distance;
		effect.moveSpeed = moveSpeed;
		effect.emitAngle = emitAngle;
		effect.emitDir = emitDir;
		effect.consequenceId = consequenceId;
		
		return effect;
	}

	/// <summary>
	/// 添加追踪对象的特效
	/// </summary>
	public IcEffectTracer AddEffectTracer(int effectId, GameObject sourceObject, GameObject targetObject, float moveSpeed)
	{
		// Tracers need a .prefab entry; source and target are stored as Transforms, and a null
		// object gives a null Transform.
		if (BCloseEffect()) {
			return null;
		}
		IcEffectTracer effect = GetEffect<IcEffectTracer>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.prefab) {
				IcLog.LogWarning(string.Format("AddEffectTracer failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			effect = new IcEffectTracer();
			AddEffect(effect);
			effect.InitData(param);
		}
		
		if(effect == null)
		{
			return null;
		}
		
		effect.sourceObject = sourceObject != null ? sourceObject.transform : null;
		effect.targetObject = targetObject != null ? targetObject.transform : null;
		effect.moveSpeed = moveSpeed;
		
		return effect;
	}

	/// <summary>
	/// 添加扇形范围特效
	/// </summary>
	public IcEffectFan AddEffectFan(int effectId, Vector3 position,float duration, Quaternion rotation, float radius = 1f, float angle = 90f)
	{
		// Fans need a .mat entry. The duration is used as passed, with no fallback to the table
		// value; radius and angle default to 1 and 90.
		if (BCloseEffect())
		{
			return null;
		}
		IcEffectFan effect = GetEffect<IcEffectFan>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			if(param.m_eAssetType != eEffectAssetType.mat) {
				IcLog.LogWarning(string.Format("AddEffectFan failed, effect {0} assetType inconsistent.", effectId));
				return null;
			}
			effect = new IcEffectFan();
			AddEffect(effect);
			effect.InitData(param);
		}
		
		if(effect == null)
		{
			return null;
		}
		effect.position = position;
		effect.duration = duration;
		effect.rotation = rotation;
		effect.radius = radius;
		effect.angle = angle;
		
		return effect;
	}
	
	/// <summary>
	/// 添加基地界碑特效
	/// </summary>
	/// <param name="effectId"></param>
	/// <returns></returns>
	public IcEffectFixPosition AddEffectBase(int effectId)
	{
		// Unlike the other id-based adders, the asset type of a new entry is not checked, and the
		// position is always the world origin.
		if (BCloseEffect())
		{
			return null;
		}
		IcEffectFixPosition effect = GetEffect<IcEffectFixPosition>(effectId);
		IcEffectParam param = null;
		if(effect != null) {
			param = effect.GetParam();
			effect.InitData();
		}
		else {
			param = GetEffectParam(effectId);
			if(param == null)
			{
				IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
				return null;
			}
			effect = new IcEffectFixPosition();
			AddEffect(effect);
			effect.InitData(param);
		}
		
		if(effect == null)
		{
			return null;
		}
		effect.position = Vector3.zero;
		
		return effect;
	}
	
	/// <summary>
	/// Creates an empty GameObject named after the table id and parents it under the scene's effect
	/// root when one exists; otherwise it stays at the top level of the scene. A null param gives
	/// null.
	/// </summary>
	public GameObject CreateEffectGo(IcEffectParam param)
	{
		if (param == null)
		{
			return null;
		}
		GameObject goTemp = new GameObject("effect_"+ param.m_iId);
		Transform root = CGameWorld.GetSceneManager().GetEffectRoot();
		if (root != null)
		{
			CUtil.AddChild(root, goTemp.transform);
		}
		return goTemp;
	}
	
	/// <summary>
	/// Same as the table-based overload but named from a caller string; AddDropItem uses it with
	/// "dropItem".
	/// </summary>
	public GameObject CreateEffectGo(string name)
	{
		GameObject goTemp = new GameObject("effect_" + name);
		Transform root = CGameWorld.GetSceneManager().GetEffectRoot();
		if (root != null)
		{
			CUtil.AddChild(root, goTemp.transform);
		}
		return goTemp;
	}

	/// <summary>
	/// Returns null for an unknown id, which the adders report with a warning.
	/// </summary>
	public IcEffectParam GetEffectParam(int iId)
	{
		IcEffectParam param;
		m_oEffectParam.TryGetValue(iId, out param);
		return param;
	}
	
	/// <summary>
	/// Effects count as muted only when an audio system exists and reports them muted; without one
	/// they stay enabled.
	/// </summary>
	public bool BCloseEffect()
	{
		if(IcSystemConfig.audioSystem != null)
			return IcSystemConfig.audioSystem.effectMute();

		return false;
	}

	/// <summary>
	/// Reads the effect table: after the marker keyword comes a row count, then on each row an id,
	/// scale, asset path, duration, actor node name and ride-center flag. A duplicate id or a path
	/// ending in neither .mat nor .prefab is logged and skipped, so the first entry for an id wins.
	/// An unreadable node name ends the load with false, keeping the entries read so far.
	/// </summary>
	private bool InitEffectParam()
	{
		string strFile = "otherdata/attrres/effect";
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(strFile);  
		if(null == csv) {
			return false;
		}

		if(!csv.SkipToKeyWord( "yinku", IcCSVFile.NEXTWORD)) {
			return false;
		}
		int row = 0;
		if(!csv.TextGetInt( out row, IcCSVFile.NEXTLINE)) {
			return false;
		}

		int i = 0;
		for(i=0; i<row; i++)
		{
			IcEffectParam param = new IcEffectParam();

			csv.TextGetInt(out param.m_iId, IcCSVFile.NEXTWORD);

			if(GetEffectParam(param.m_iId) != null) {
				IcLog.LogError(string.Format("effect id={0} duplicate(特效id = {1}重复)", param.m_iId, param.m_iId));
				csv.NextLine();
				continue;
			}

			// 缩放
			csv.TextGetFloat(out param.m_scale, IcCSVFile.NEXTWORD);

			// 资源路径
			csv.TextGetString(out param.m_assetPath, IcCSVFile.NEXTWORD);

			// 粒子持续时间
			csv.TextGetFloat(out param.m_duration, IcCSVFile.NEXTWORD);

			// The extension sets the asset type that the adders check: .mat entries serve decals
			// and fans, .prefab entries the other kinds.
			if(param.m_assetPath.EndsWith(".mat")) {
				param.m_eAssetType = eEffectAssetType.mat;
			}
			else if(param.m_assetPath.EndsWith(".prefab")) {
				param.m_eAssetType = eEffectAssetType.prefab;
			}
			else {
				IcLog.LogError(string.Format("effect id={0} assetPath error, need .prefab or .mat asset path.", param.m_iId));
				csv.NextLine();
				continue;
			}
			
            string str;
            if( !csv.TextGetString( out str, IcCSVFile.NEXTWORD ) )
                return false;
            
            // Enum.Parse throws if the text is not an eActorNode name, so a bad node name stops
            // the load with an exception rather than a false result.
            param.m_node = (eActorNode)System.Enum.Parse(typeof(eActorNode), str);
			int bUseRideCenterRadius = 0;
			csv.TextGetInt( out bUseRideCenterRadius, IcCSVFile.NEXTWORD );
			// Any nonzero value turns the flag on: 0 gives false, while 1 or 2 give true.
			if(bUseRideCenterRadius == 0)
			{
				param.bUseRideCenter = false;
			}
			else
			{
				param.bUseRideCenter = true;
			}
		
			m_oEffectParam[param.m_iId] = param;
			csv.NextLine();
		}

		return true;
	}

	/// <summary>
	/// Looks up three shaders by name; any missing one makes InitAll fail, keeping the shaders
	/// found before it.
	/// </summary>
	private bool LoadShader()
	{
		m_shader_highlight = CUtil.FindShader("Reflective/Diffuse");
		if(m_shader_highlight == null)
		{
			return false;
		}
		
		m_shader_transparent = CUtil.FindShader("Custom/Mobile/Transparent/VertexLit");
		if(m_shader_transparent == null)
		{
			return false;
		}

		m_shader_ghost = CUtil.FindShader("Custom/Transparent/Role-Ghost");
		if(m_shader_ghost == null)
		{
			return false;
		}

		return true;
	}
	
	public void LateUpdate()
	{
		// Count is re-read on every pass, so effects added during an effect's update are ticked in
		// the same pass; null slots are skipped.
		for(int i = 0; i < m_effects.Count; ++i) 
		{
			IcEffectBase effect = m_effects[i];
			if(effect != null) 
			{
				effect.LateUpdate();
			}
		}
	}
	
	/// <summary>
	/// Per-frame tick used by Update, with the same loop rules as LateUpdate.
	/// </summary>
	void UpdateEffect()
	{
		for(int i = 0; i < m_effects.Count; ++i) 
		{
			IcEffectBase effect = m_effects[i];
			if(effect != null) 
			{
				effect.Update();
			}
		}
	}
	
	/// <summary>
	/// Does nothing when effects are muted or the effect is null; otherwise the effect stays in the
	/// pool until ClearEffects removes it.
	/// </summary>
	void AddEffect(IcEffectBase effect)
	{
		if (BCloseEffect()){
			return;
		}
		if(effect == null)
		{
			return;
		}
		
		m_effects.Add(effect);
	}

	/// <summary>
	/// Finds the first pooled effect of type T whose type id matches and whose terminated flag is
	/// set, so finished effects are reused instead of new ones being allocated. A typeId of 0 never
	/// matches, which forces a fresh effect.
	/// </summary>
	T GetEffect<T>(int typeId) where T : IcEffectBase
	{
		T resEffect = null;
		// 检查特效类型id，如果不需要检查typeId，要传0
		if(typeId == 0)
		{
			return resEffect;
		}

		for(int i = 0; i < m_effects.Count; ++i) 
		{
			IcEffectBase effect = m_effects[i];
			if(effect != null && effect.GetEffectTypeId() == typeId && effect.terminated && effect is T)
			{
				resEffect = effect as T;
				break;
			}
		}
		return resEffect;
	}

	/// <summary>
	/// Path-based counterpart used by AddPrefabAtPosition; effects without an asset path are never
	/// matched.
	/// </summary>
	T GetEffect<T>(string assetPath) where T : IcEffectBase
	{
		T resEffect = null;
		
		for(int i = 0; i < m_effects.Count; ++i) 
		{
			IcEffectBase effect = m_effects[i];
			if(effect != null && effect.assetPath != null && effect.assetPath == assetPath  && effect.terminated && effect is T)
			{
				resEffect = effect as T;
				break;
			}
		}
		return resEffect;
	}
	
	/// <summary>
	/// Walks backwards so RemoveAt does not shift entries not yet visited. Effects cached per scene
	/// are destroyed first; then any entry that reports it is not loaded is dropped from the pool,
	/// while null slots are left in place.
	/// </summary>
	public	void	ClearEffects()
	{
		for(int i = m_effects.Count - 1; i>=0; --i) 
		{
			IcEffectBase effect = m_effects[i];

			// 在场景切换时检查销毁重建
			if(effect != null) {
				if(effect.GetCacheType() == eEffectCacheType.scene) {
					effect.DestroyEffect();
				}
				if(!effect.IsLoaded()) {
					m_effects.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// 添加选择范围特效
	/// </summary>
	public void AddSelectAreaEffect(Vector3 groundPos)
	{
		// Sizes a rotating decal from the long-press skill: a damage range of 3 gives a 6 by 6
		// decal, and a zero range falls back to 1 with a warning; with no such skill nothing is
		// shown. The decal is created, given the always cache type so ClearEffects does not
		// destroy it, moved to groundPos and played, in that order.
		if (BCloseEffect())
			return;

		CBaseSkill skill = CGameWorld.FightRole().GetGestureSkill(eSkillGestureType.LongPress);
		if(skill != null)
		{
			float range = skill.GetDamageRange() * 2f;
			if(Mathf.Approximately(0f, range))
			{
				IcLog.LogWarning(string.Format("skill {0} DamageRange is 0.", skill.m_iTypeId));
				range = 1f;
			}
		
			m_selectAreaEffect = CGameWorld.GetEffectManager().AddEffectDecal(EffectId_SelectArea, true, ThrowAt_RotateSpeed, range, range, float.MaxValue);
			if(m_selectAreaEffect != null) {
				m_selectAreaEffect.CreateEffect();
				m_selectAreaEffect.SetCacheType(eEffectCacheType.always);
				m_selectAreaEffect.SetPosition(groundPos);
				m_selectAreaEffect.PlayEffect();
			}
		}
	}

	/// <summary>
	/// 移除选择范围特效
	/// </summary>
	public void RemoveSelectAreaEffect()
	{
		// Deletes the decal and drops the reference, so a second call does nothing.
		if(m_selectAreaEffect != null)
		{
			m_selectAreaEffect.Delete();
			m_selectAreaEffect = null;
		}
	}
	
	public void AddEffectsTest()
	{
		// Places one fixed-position effect per table id at a random x and z from 50 to 149,
		// snapped to the ground; .mat entries are refused by AddEffectPosition and skipped. Each
		// placed effect is kept in m_oTestEffects so RemoveEffectsTest can delete it.
		if (BCloseEffect())
			return;

		foreach(int effId in m_oEffectParam.Keys)
		{
			int y = UnityEngine.Random.Range(50, 150);
			int z = UnityEngine.Random.Range(50, 150);			
			Vector3 pos = new Vector3(y, 0f, z);
			pos = CGameWorld.GetSceneManager().WorldToGroundPosition(pos);
			IcEffectBase effect = AddEffectPosition(effId, pos);
			if(effect != null) {
				m_oTestEffects.Add(effect);
				effect.CreateEffect();
				effect.PlayEffect();
			}
		}
	}
	
	public void RemoveEffectsTest()
	{
		// Deletes every test effect and then empties the list.
		foreach(IcEffectBase effect in m_oTestEffects)
		{
			effect.Delete();
		}
		m_oTestEffects.Clear();
	}

	//key is id of effect
	Dictionary<int,IcEffectParam> m_oEffectParam = new Dictionary<int,IcEffectParam>();

	/// <summary>
	/// Pool of every effect added; entries are reused once terminated and removed only in
	/// ClearEffects.
	/// </summary>
	List<IcEffectBase> m_effects = new List<IcEffectBase>(128);

	List<IcEffectBase> m_oTestEffects = new List<IcEffectBase>();
    
    /// <summary>
    /// 当前Nguid计数，保证nguid不重复
    /// </summary>
	long m_iId = 1;
}

public delegate	void OnEffectLoaded(object obj);
public class IcEffectCallback {
	public OnEffectLoaded onEffectLoad;
	public object parameters;
}
