/*
 * Flips a card by chaining two TweenRotation components: the back rotates first, and when it
 * finishes the front rotates in. When turning away, ShowToFront snaps both faces to fixed angles
 * without animating. When a flip ends with bEndFanPai set, the bet UI manager is told to update
 * its shown result type.
 */
using UnityEngine;
using System.Collections;

public class IcFuMoYuLeCardTurn : MonoBehaviour
{
    [SerializeField]
    private TweenRotation m_back;

    [SerializeField]
    private TweenRotation m_front;

    private bool m_bToFront;

    private bool m_bEndFanPai;

    /// <summary>
    /// Both tweens use this duration, so a full flip takes twice as long.
    /// </summary>
    private float m_duratime = 0.2f;

    void Awake()
    {
        if (null != m_front)
        {
            m_front.enabled = false;
            m_front.duration = m_duratime;
            m_front.SetOnFinished( OnCompleteTweenFront);
        }

        if (null != m_back)
        {
            m_back.enabled = false;
            m_back.SetOnFinished(OnCompleteTweenBack);
            m_back.duration = m_duratime;
        }
    }

    public void ShowToFront(bool bToFront, bool bEndFanPai = false)
    {
        m_bToFront = bToFront;
        m_bEndFanPai = bEndFanPai;
        if (bToFront)
        {
            m_back.ResetToBeginning();
            m_back.PlayForward();
        }
        else
        {
            // The front is set edge-on at 90 degrees about Y and the back is laid flat, so only
            // the back shows.
            m_front.transform.localEulerAngles = new Vector3(0.0f,90.0f,0.0f);
            m_back.transform.localEulerAngles = Vector3.zero;
        }
        
        
    }


    private void OnCompleteTweenBack()
    {
        // Checked again because ShowToFront may have been called with false while the back tween
        // was still running.
        if(m_bToFront)
        {
            m_front.ResetToBeginning();
            m_front.PlayForward();
        }
    }


    private void OnCompleteTweenFront()
    {
        if(m_bToFront && m_bEndFanPai)
        {
            if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
            {
                IcCommonUIManager.Instance.m_fuMoPKBetUIManager.UpdateKaiPaiType();
            }
        }
    }

    IEnumerator waitShowReverseTime(float time)
    {
        yield return new WaitForSeconds(time);
    }
}
