/*
 * Shakes the transform it is attached to, then calls an optional callback and removes itself. A
 * new Shake cancels any shake in progress. In drama mode, or when touch processing is disabled, it
 * jitters randomly around the starting local position: x and z within ±amount.x, y within a tenth
 * of that. Otherwise it pushes the world position back and forth along amount's direction with a
 * shrinking size. Both modes pause while the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class IcCameraShake : MonoBehaviour {

	void Awake() {
		mTransform = transform;
	}
	
	Transform mTransform;
	
	public void	Shake(Vector3 amount, float time, IcEventHandler.Handler callback) {
		StopAllCoroutines();
		StartCoroutine(ShakeCoroutine(amount, time, callback));
	}
	
	IEnumerator ShakeCoroutine(Vector3 amount, float time, IcEventHandler.Handler callback) {		
		if (CGameWorld.GetApp().IsDrama() || (CGameWorld.GetApp().enableProcessTouch == false)) {
			Vector3 localPos = mTransform.localPosition;
			while (time > 0.0f) {
				yield return null;
				if (Time.timeScale > 0.0f) {
					time -= Time.deltaTime;

					float len = amount.x;
					
					float x = UnityEngine.Random.Range(-len, len);
					float y = UnityEngine.Random.Range(len * -0.1f, len * 0.1f);
					float z = UnityEngine.Random.Range(-len, len);
					
					mTransform.localPosition = localPos + new Vector3(x, y, z);
				}
			}			
		}
		else {
			float acTime = 0;
			float max = amount.magnitude;
			float sign = -1;
			amount.Normalize();
			
			// The factor makes the cosine fall from 1 to 0 over the shake. For time 0.3, factor is
			// about 5.24, so the offset falls from |amount| towards zero as acTime nears 0.3.
			float factor = Mathf.PI/2/time;
			while (acTime < time) {
				if (Time.timeScale > 0.0f) {
					float offset = (max * Mathf.Cos(acTime * factor));
					
					Vector3 shake = sign * offset * amount;
					Vector3 position = mTransform.position + shake;
					mTransform.position = position;
				}
				yield return null;
				acTime += Time.deltaTime;
				sign *= -1;
			}			
			
		}

		if (callback != null) {
			callback();
		}

		CUtil.Destroy(this);
	}	
}
