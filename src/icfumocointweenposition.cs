/*
 * Plays an ease-out position tween on this object, showing it first and optionally hiding it when
 * the tween finishes.
 */
using UnityEngine;










public class IcFuMoCoinTweenPosition : MonoBehaviour
{
	private TweenPosition m_coinTweenPos = null;
	private bool m_bEndToActiveFalse = false;

	void Awake()
	{
		m_coinTweenPos = GetComponent<TweenPosition> ();
		m_coinTweenPos.method = UITweener.Method.QuadEaseOut;
		m_coinTweenPos.SetOnFinished (OnCompleteTweenPos);
	}

	public void SetTweenPosBegin(Vector3 from, Vector3 to, int iPlayerDataId, bool bEndToActiveFalse = false)
	{
		if (null == m_coinTweenPos) 
		{
			return;
		}
		
		// The latest call's flag decides what the finish callback does.
		m_bEndToActiveFalse = bEndToActiveFalse;
		gameObject.SetActive (true);
		m_coinTweenPos.from = from;
		m_coinTweenPos.to = to;
		// Rewinding first makes repeated calls restart from the new start point.
		m_coinTweenPos.ResetToBeginning ();
		m_coinTweenPos.PlayForward ();
	}

	void OnCompleteTweenPos()
	{
		if (m_bEndToActiveFalse) 
		{
			gameObject.SetActive (false);
		}
	}
}
