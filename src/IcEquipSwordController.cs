/*
 * Drives a group of child sword equipment pieces as one unit (Awake expects exactly three). It
 * passes asset, effect, renderer and visibility calls on to the swords, and it launches them as
 * attacks. LaunchAttack checks that some sword is idle and that the args fit the chosen style. It
 * then starts a SwordAttack coroutine, which bumps a launch counter and binds swords to chase
 * motions whose end callback is the sword's FlyBack. Callers poll GetLaunchStatus for the counter,
 * completion and live sword positions. Targets come either as fixed points or as transforms, with
 * a matching overload for each.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcEquipSwordController : MonoBehaviour
{
	/// <summary>
	/// Selects the flight pattern in SwordAttack: SplitShot fans swords out from the controller's
	/// forward, LinearChase sends each one to a target in turn, and RotateAround orbits the owner
	/// before chasing.
	/// </summary>
	public enum AttackStyle
	{
		SplitShot,		// 直线分裂
		LinearChase,	// 连锁
		RotateAround,	// 环绕
	}

	/// <summary>
	/// Filled once in Awake from child components. Sword index i also picks target i and fan slot i
	/// during attacks.
	/// </summary>
	IcEquipSword[] mSwords = null;
	Transform mTrans = null;
	/// <summary>
	/// Incremented at the start of each SwordAttack coroutine; LaunchAttack returns it as the
	/// number of the attack just started, and GetLaunchStatus reports it.
	/// </summary>
	long mLaunchCount = 0;
	IcRole mOwner = null;

	public IcRole owner
	{
		get
		{
			return mOwner;
		}
		// Only when the owner actually changes is the new one pushed to each non-null sword, so
		// all swords share the controller's owner.
		set
		{
			if(mOwner != value)
			{
				mOwner = value;
				if(mSwords != null)
				{
					for(int i=0; i<mSwords.Length; i++)
					{
						IcEquipSword s = mSwords[i];
						if(s != null)
							s.owner = mOwner;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Anything other than exactly three swords disables the component, and SwordLoaded then
	/// reports false.
	/// </summary>
	void Awake()
	{
		mTrans = this.transform;
		mSwords = gameObject.GetComponentsInChildren<IcEquipSword>();
		if(mSwords == null || mSwords.Length != 3)
			enabled = false;
	}

	/// <summary>
	/// True only when there are exactly three swords and each one has finished loading its asset.
	/// </summary>
	public bool SwordLoaded()
	{
		if(mSwords == null || mSwords.Length != 3)
			return false;
		for(int i=0; i<mSwords.Length; i++)
		{
			IcEquipSword s = mSwords[i];
			if(s == null || !s.loaded)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true whenever the array exists, even if it is empty or all of its elements are null;
	/// it does not wait for the loads to finish.
	/// </summary>
	public bool SetSwords(string assetPath)
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				if(mSwords[i] != null)
					mSwords[i].ChangeAsset(assetPath);
			}
			return true;
		}
		return false;
	}

	public void RemoveSwords()
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				if(mSwords[i] != null)
					mSwords[i].DestroyEquip();
			}
		}
	}

	/// <summary>
	/// Effect ids of zero or less are ignored; otherwise the id and actor node go to each sword.
	/// </summary>
	public void SetEffect(int effectId, int node)
	{
		if(effectId > 0 && mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				mSwords[i].SetEffect(effectId,node);
			}
		}
	}

	public void RemoveEffect(int effectId)
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				mSwords[i].RemoveEffect(effectId);
			}
		}
	}

	public void HideEffect(bool hide)
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				mSwords[i].HideEffect(hide);
			}
		}
	}

	public void ClearEffect()
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				mSwords[i].ClearEffect();
			}
		}
	}

	/// <summary>
	/// Adds a temporary effect to each sword; non-positive ids are ignored. The attack coroutines
	/// make the same call with args[1].
	/// </summary>
	public void SetTempEffect(int effectId)
	{
		if(effectId > 0 && mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				mSwords[i].AddTempEffect(effectId);
			}
		}
	}

	public void RemoveTempEffect()
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				mSwords[i].RemoveTempEffect();
			}
		}
	}

	/// <summary>
	/// Returns -1 when every sword is already launched or the arguments fail couldLaunch.
	/// StartCoroutine runs SwordAttack up to its first yield before returning, so mLaunchCount has
	/// already been incremented. The value returned is therefore this attack's number: the third
	/// accepted launch returns 3.
	/// </summary>
	public long LaunchAttack(AttackStyle style, Vector3[] target, params float[] args)
	{
		if(!IsLaunched())
		{
			if(!couldLaunch(style, target, args))
				return -1;
			StartCoroutine(SwordAttack(style, target, args));
			return mLaunchCount;
		}
		return -1;
	}

	/// <summary>
	/// Same as the point overload, but the targets handed to BindChase are transforms instead of
	/// fixed positions.
	/// </summary>
	public long LaunchAttack(AttackStyle style, Transform[] target, params float[] args)
	{
		if(!IsLaunched())
		{
			if(!couldLaunch(style, target, args))
				return -1;
			StartCoroutine(SwordAttack(style, target, args));
			return mLaunchCount;
		}
		return -1;
	}

	/// <summary>
	/// Every style needs at least two args: args[0] is passed to BindChase and args[1] is the
	/// temporary effect id. LinearChase and RotateAround also need at least one target point.
	/// SplitShot ignores targets but needs args[2] (spread angle) and args[3] (flight distance).
	/// </summary>
	bool couldLaunch(AttackStyle style, Vector3[] target, params float[] args)
	{
		// 参数
		if(args == null || args.Length < 2)
			return false;
		// 目标
		switch(style)
		{
		case AttackStyle.LinearChase:
			if(target == null || target.Length < 1)	// 目标
				return false;
			break;
		case AttackStyle.RotateAround:
			if(target == null || target.Length < 1)	// 目标
				return false;
			break;
		case AttackStyle.SplitShot:
			if(args.Length < 4)
				return false;
			break;
		}
		return true;
	}

	/// <summary>
	/// Unlike the point overload, this one accepts RotateAround without checking the target array.
	/// </summary>
	bool couldLaunch(AttackStyle style, Transform[] target, params float[] args)
	{
		// 参数
		if(args == null || args.Length < 2)
			return false;
		// 目标
		switch(style)
		{
		case AttackStyle.LinearChase:
			if(target == null || target.Length < 1)	// 目标
				return false;
			break;
		case AttackStyle.RotateAround:
			break;
		case AttackStyle.SplitShot:
			if(args.Length < 4)
				return false;
			break;
		}
		return true;
	}

	/// <summary>
	/// The whole coroutine is one attack. Swords already launched are skipped, so a launch while
	/// some swords are still out only sends the idle ones.
	/// </summary>
	System.Collections.IEnumerator SwordAttack(AttackStyle style, Vector3[] target, params float[] args)
	{
		mLaunchCount++;	// 发射实例

		IcMotionBinder.OnMotionEndedCoroutine callback = null;
		switch(style)
		{
		case AttackStyle.LinearChase:
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword sword = mSwords[i];
				if(sword != null && !sword.launched)
				{
					sword.AddTempEffect((int)args[1]);
					Transform trans = sword.cachedTransform;
					// Sword i chases target i; a sword with no matching target picks one at
					// random, and with a single target that is index 0.
					int n = i;
					if(target.Length-1 < i)
						n = Random.Range(0, target.Length-1);
					// FlyBack runs when the chase ends; the launched flag set next is what
					// IsLaunched and later launches read.
					callback = sword.FlyBack;
					CGameWorld.GetApp().motionBinder.BindChase(trans, target[n], args[0], false, callback);
					sword.launched = true;
				}
				// The delay is yielded for every index, skipped swords included, so the swords
				// leave 0.05 s apart by slot.
				yield return new WaitForSeconds(0.05f);
			}
			break;
		case AttackStyle.SplitShot:
			// Angles are yaw around world up, applied to the controller's forward. With three
			// swords and args[2] = 90, startAngle = -45 and offsetAngle = 45, giving -45, 0 and
			// 45.
			Vector3 forward = mTrans.forward;
			int emitCount = mSwords.Length;
			float emitAngle = args[2];
			float startAngle = 0;
			float offsetAngle = 0;
			emitAngle = Mathf.Clamp(emitAngle, 0, 360);

			if(emitCount < 2){
				startAngle = 0;
				offsetAngle = 0;
			}else if(emitAngle == 360){		// 平均360度，必然存在第一个和最后一个枪秤角度一致
				startAngle = 0;
				offsetAngle = emitAngle / emitCount;
			}else{			// 其他情况平均，有范围
				startAngle = emitAngle * -0.5f;
				offsetAngle = emitAngle / (emitCount - 1);
			}
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword sword = mSwords[i];
				if(sword != null && !sword.launched)
				{
					sword.AddTempEffect((int)args[1]);
					Transform trans = sword.cachedTransform;
					// The slot comes from the array index, not from how many swords were actually
					// launched, so a skipped sword leaves a gap in the fan.
					float rot = startAngle + offsetAngle * i;
					Vector3 dir = Quaternion.Euler(0, rot, 0) * forward;
					// Each destination is args[3] units from the sword's own current position, not
					// from the controller.
					Vector3 dest = trans.position + dir*args[3];
					callback = sword.FlyBack;
					CGameWorld.GetApp().motionBinder.BindChase(trans, dest, args[0], false, callback);
					sword.launched = true;
				}
			}
			break;
		case AttackStyle.RotateAround:
			// The orbit runs as its own coroutine, so this attack coroutine ends at once while the
			// orbit carries on.
			StartCoroutine(RotateAround(target, args));
			break;
		}
	}

	/// <summary>
	/// Follows the point overload step for step. Only LinearChase and RotateAround use the
	/// transform targets; SplitShot still computes fixed points.
	/// </summary>
	System.Collections.IEnumerator SwordAttack(AttackStyle style, Transform[] target, params float[] args)
	{
		mLaunchCount++;	// 发射实例

		IcMotionBinder.OnMotionEndedCoroutine callback = null;
		switch(style)
		{
		case AttackStyle.LinearChase:
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword sword = mSwords[i];
				if(sword != null && !sword.launched)
				{
					sword.AddTempEffect((int)args[1]);
					Transform trans = sword.cachedTransform;
					int n = i;
					if(target.Length-1 < i)
						n = Random.Range(0, target.Length-1);
					callback = sword.FlyBack;
					CGameWorld.GetApp().motionBinder.BindChase(trans, target[n], args[0], false, callback);
					sword.launched = true;
				}
				yield return new WaitForSeconds(0.05f);
			}
			break;
		case AttackStyle.SplitShot:
			Vector3 forward = mTrans.forward;
			int emitCount = mSwords.Length;
			float emitAngle = args[2];
			float startAngle = 0;
			float offsetAngle = 0;
			emitAngle = Mathf.Clamp(emitAngle, 0, 360);
			
			if(emitCount < 2){
				startAngle = 0;
				offsetAngle = 0;
			}else if(emitAngle == 360){		// 平均360度，必然存在第一个和最后一个枪秤角度一致
				startAngle = 0;
				offsetAngle = emitAngle / emitCount;
			}else{			// 其他情况平均，有范围
				startAngle = emitAngle * -0.5f;
				offsetAngle = emitAngle / (emitCount - 1);
			}
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword sword = mSwords[i];
				if(sword != null && !sword.launched)
				{
					sword.AddTempEffect((int)args[1]);
					Transform trans = sword.cachedTransform;
					float rot = startAngle + offsetAngle * i;
					Vector3 dir = Quaternion.Euler(0, rot, 0) * forward;
					Vector3 dest = trans.position + dir*args[3];
					callback = sword.FlyBack;
					CGameWorld.GetApp().motionBinder.BindChase(trans, dest, args[0], false, callback);
					sword.launched = true;
				}
			}
			break;
		case AttackStyle.RotateAround:
			StartCoroutine(RotateAround(target, args));
			break;
		}
	}

	/// <summary>
	/// Calls Reset on each non-null sword; the orbit also calls this when the owner disappears
	/// partway through.
	/// </summary>
	public void ResetSwords()
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s != null)
					s.Reset();
			}
		}
	}

	/// <summary>
	/// Turns the swords to face a target over time seconds, then resets them.
	/// </summary>
	public void RotateTowards(Transform target, float time)
	{
		StartCoroutine(RotateCroutine(target, time));
	}

	/// <summary>
	/// A null target or a non-positive time does nothing. The target position is sampled once, so
	/// later movement is not followed. Each frame, a sword's current rotation is slerped toward
	/// that point by acTime/time. That factor is 0 on the first frame and compounds, so the turn
	/// speeds up toward the end.
	/// </summary>
	System.Collections.IEnumerator RotateCroutine(Transform target, float time)
	{
		if(target != null &&  time > float.Epsilon)
		{
			// target
			float acTime = 0;
			Vector3 targetPt = target.transform.position;
			while(acTime < time)
			{
				yield return null;
				for(int i=0; i<mSwords.Length; i++)
				{
					IcEquipSword sw = mSwords[i];
					if(sw != null)
					{
						Transform trans = sw.cachedTransform;
						Vector3 dir = targetPt - trans.position;
						dir.Normalize();
						Quaternion rot = trans.rotation;
						Quaternion toTarget = Quaternion.LookRotation(dir);
						rot = Quaternion.Slerp(rot, toTarget, acTime/time);
						trans.rotation = rot;
					}
				}
				acTime += Time.deltaTime;
			}
			// reset
			for(int i=0; i<mSwords.Length; i++)
				mSwords[i].Reset();
		}
	}

	/// <summary>
	/// Orbits the swords around the owner's blood node, then sends each one to a target. It does
	/// nothing if the owner is gone, there are no swords, the node is missing or any sword is
	/// already launched.
	/// </summary>
	System.Collections.IEnumerator RotateAround(Vector3[] target, params float[] args)
	{
		if(mOwner == null || !mOwner.IsExist())
			yield break;
		if(mSwords.Length < 1)
			yield break;

		GameObject go = mOwner.GetNode(eActorNode.blood, true);
		if(go == null)
			yield break;

		// center is captured once for the adjust step; the offset added at the end of that step
		// keeps the swords moving with the node.
		Vector3 center = go.transform.position;
		int count = mSwords.Length;
		Vector3[] srcPos = new Vector3[count];
		Vector3[] srcLook = new Vector3[count];
		// angular is degrees per second for the orbit step; deltaAngle spaces the swords evenly,
		// e.g. 120 degrees apart for three.
		float angular = 720.0f;
		float deltaAngle = 360.0f / count;
		float adjustTime = 0.1f;
		float acTime = 0;
		
		// init
		for(int i=0; i<mSwords.Length; i++)
			if(mSwords[i] != null && mSwords[i].launched)
				yield break;
		// Records each sword's starting position and facing, which the adjust step interpolates
		// from.
		for(int i=0; i<mSwords.Length; i++)
		{
			IcEquipSword sw = mSwords[i];
			if(sw != null)
			{
				// If any sword is already out, the orbit is abandoned before any sword is marked
				// launched or given the effect.
				if(sw.launched)
				    yield break;
				sw.launched = true;
                srcPos[i] = sw.cachedTransform.position;
                srcLook[i] = sw.cachedTransform.forward;
				sw.AddTempEffect((int)args[1]);
			}
		}
		
		// adjust
		float time = 0.1f;
		// The loop lasts 0.1 s, the same as adjustTime, so the rotate branch only runs on the
		// final frame, once acTime has passed 0.1.
		while(acTime < time)
		{
			yield return null;
			
			acTime += Time.deltaTime;
			// If the owner vanishes during the orbit, the swords are reset and no chase is bound.
			if(!mOwner.IsExist())
			{
				ResetSwords();
				yield break;
			}
			
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword sw = mSwords[i];
				if(sw != null)
				{
					if(acTime < adjustTime)
					{
						// adjust
						float t = acTime/adjustTime;
						// As t goes from 0 to 1, sword i swings by up to i*deltaAngle around
						// center on the horizontal plane, to a point one unit from center, while
						// its forward tilts toward world up. With three swords, sword 0 keeps its
						// bearing and sword 2 ends 240 degrees round.
						float angle = Mathf.Lerp(0, i*deltaAngle, t);
						sw.cachedTransform.forward = Vector3.Lerp(srcLook[i], Vector3.up, t);
						Vector3 dir = srcPos[i] - center;
						dir.y = 0;
						dir.Normalize();
						dir = Quaternion.Euler(0, angle, 0) * dir;
						Vector3 position = Vector3.Lerp(srcPos[i], center + dir, t);
						// Shifting by the node's current position minus the captured center
						// carries the swords along if the owner moves.
						sw.cachedTransform.position = position - center + go.transform.position;
					}else{
						// rotate
						Vector3 pos = sw.cachedTransform.position;
						center = go.transform.position;
						Vector3 dir = pos - center;
						dir.y = 0;
						dir.Normalize();
						// Advances the sword angular*deltaTime degrees about the node's current
						// position at unit radius, e.g. 12 degrees per frame at 60 fps.
						dir = Quaternion.Euler(0, angular*Time.deltaTime, 0) * dir;
						sw.cachedTransform.position = center + dir;
					}
				}
			}

		}

		// BindChase receives args[0] minus the 0.1 s spent orbiting.
		float flyTime = args[0]-0.1f;
		IcMotionBinder.OnMotionEndedCoroutine callback = null;
		// The temporary effect was already added during init; here each sword only gets its
		// target, chosen the same way as in LinearChase.
		for(int i=0; i<mSwords.Length; i++)
		{
			IcEquipSword sword = mSwords[i];
			if(sword != null)
			{
				int n = i;
				if(target.Length-1 < i)
					n = Random.Range(0, target.Length-1);
				callback = sword.FlyBack;
				CGameWorld.GetApp().motionBinder.BindChase(sword.cachedTransform, target[n], flyTime, false, callback);
			}
		}
	}

	/// <summary>
	/// Same orbit as the point overload, but the final chase goes to target transforms.
	/// </summary>
	System.Collections.IEnumerator RotateAround(Transform[] target, params float[] args)
	{
		if(mOwner == null || !mOwner.IsExist())
			yield break;
		if(mSwords.Length < 1)
			yield break;
		
		GameObject go = mOwner.GetNode(eActorNode.blood, true);
		if(go == null)
			yield break;
		
		Vector3 center = go.transform.position;
		int count = mSwords.Length;
		Vector3[] srcPos = new Vector3[count];
		Vector3[] srcLook = new Vector3[count];
		float angular = 720.0f;
		float deltaAngle = 360.0f / count;
		float adjustTime = 0.1f;
		float acTime = 0;
		
		// init
		for(int i=0; i<mSwords.Length; i++)
		{
			IcEquipSword sw = mSwords[i];
			if(sw != null)
			{
			    if(sw.launched)
			        yield break;
			    sw.launched = true;
			    srcPos[i] = sw.cachedTransform.position;
			    srcLook[i] = sw.cachedTransform.forward;
				sw.AddTempEffect((int)args[1]);
			}
		}
		
		// adjust
		float time = 0.1f;
		while(acTime < time)
		{
			yield return null;
			
			acTime += Time.deltaTime;
			if(!mOwner.IsExist())
			{
				ResetSwords();
				yield break;
			}
			
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword sw = mSwords[i];
				if(sw != null)
				{
					if(acTime < adjustTime)
					{
						// adjust
						float t = acTime/adjustTime;
						float angle = Mathf.Lerp(0, i*deltaAngle, t);
						sw.cachedTransform.forward = Vector3.Lerp(srcLook[i], Vector3.up, t);
						Vector3 dir = srcPos[i] - center;
						dir.y = 0;
						dir.Normalize();
						dir = Quaternion.Euler(0, angle, 0) * dir;
						Vector3 position = Vector3.Lerp(srcPos[i], center + dir, t);
						sw.cachedTransform.position = position - center + go.transform.position;
					}else{
						// rotate
						Vector3 pos = sw.cachedTransform.position;
						center = go.transform.position;
						Vector3 dir = pos - center;
						dir.y = 0;
						dir.Normalize();
						dir = Quaternion.Euler(0, angular*Time.deltaTime, 0) * dir;
						sw.cachedTransform.position = center + dir;
					}
				}
			}
		}
		
		float flyTime = args[0]-0.1f;
		IcMotionBinder.OnMotionEndedCoroutine callback = null;
		for(int i=0; i<mSwords.Length; i++)
		{
			IcEquipSword sword = mSwords[i];
			if(sword != null)
			{
				int n = i;
				if(target.Length-1 < i)
					n = Random.Range(0, target.Length-1);
				callback = sword.FlyBack;
				CGameWorld.GetApp().motionBinder.BindChase(sword.cachedTransform, target[n], flyTime, false, callback);
			}
		}
	}

	/// <summary>
	/// finish is true as soon as any sword is not marked launched. The list is cleared in every
	/// case. While the attack is not finished, it gets one point per non-null sword, using the
	/// sword's hitTransform when one is set.
	/// </summary>
	public void GetLaunchStatus(out long count, out bool finish, List<Vector3> position)
	{
		count = mLaunchCount;
		finish = !IsLaunched();
		if(position != null)
			position.Clear();
		if(!finish && position != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s != null)
				{
					Vector3 pos = (s.hitTransform != null)?s.hitTransform.position:s.cachedTransform.position;
					position.Add(pos);
				}
			}
		}
	}

	/// <summary>
	/// True only when every sword is non-null and launched, and also true when the array is null.
	/// LaunchAttack refuses in that case, so a launch goes ahead as long as at least one sword is
	/// idle.
	/// </summary>
	bool IsLaunched()
	{
		bool res = true;
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s == null || !s.launched)
					res = false;
			}
		}
		return res;
	}

	/// <summary>
	/// This and the methods below pass renderer and visibility changes on to each non-null sword.
	/// </summary>
	public void SetHighLight(Color color, float time)
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s != null)
					s.SetHighLight(color, time);
			}
		}
	}
	
	public void SetAlpha(float to, float time)
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s != null)
					s.SetAlpha(to, time);
			}
		}
	}
	
	public void Fade(float from, float to, float time, bool restore)
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s != null)
					s.Fade(from, to, time, restore);
			}
		}
	}
	
	public void RestoreRendererEffect()
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s != null)
					s.RestoreRendererEffect();
			}
		}
	}
	
	public void Show(bool bShow)
	{
		if(mSwords != null)
		{
			for(int i=0; i<mSwords.Length; i++)
			{
				IcEquipSword s = mSwords[i];
				if(s != null)
					s.Show(bShow);
			}
		}
	}
}
