/*
 * Drives the upper and lower letterbox bars of a plot demo. On Start it reads gotoTarget once: for
 * EMD_HeiMu both bars grow past half the screen and then shrink again, and for any other target
 * both slide to their local origin. gotoTarget is then reset to EMD_None, so the next opening
 * defaults to the slide. The object registers itself with IcCommonUIManager for its lifetime and
 * wires a quit button that ends the demo and deletes both demo windows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcPlotDemoPanelManager : MonoBehaviour
{
    [SerializeField]
    GameObject m_quitButton;
    [SerializeField]
    UISprite m_upBg;
    [SerializeField]
    UISprite m_downBg;

    public float m_spacintTime = 1.0f;
    public float m_heiMuTime = 2.0f;

    void Awake()
    {
        IcCommonUIManager.Instance.PlotDemoPanelManager = this;
    }

    // Use this for initialization
    void Start()
    {
        
        InitTriggers();

        if (m_quitButton != null)
        {
            UIEventListener.Get(m_quitButton).onClick = TriggerQuitEvent;
            m_quitButton.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("ButtonTextExit");
        }
    }

    void TriggerQuitEvent(GameObject go)
    {
        // The demo is ended before both windows are removed.
        IcCmdParser.instance.DemoEnd();
        IcCommonUIManager.Instance.DeleteWindow("plotdemopanel");
        IcCommonUIManager.Instance.DeleteWindow("demopanel");
    }

    void InitTriggers()
    {
        EMaterialDefault eMaterial = IcCommonUIManager.Instance.gotoTarget;

        if (EMaterialDefault.EMD_HeiMu == eMaterial)
        {
            SetHeiMu();
        }
        else
        {
            SetInfo();
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    void SetInfo()
    {
        if (m_upBg != null)
        {
            TweenPosition.Begin(m_upBg.gameObject, m_spacintTime, new Vector3(0, 0, 0));
        }
        if (m_downBg != null)
        {
            TweenPosition.Begin(m_downBg.gameObject, m_spacintTime, new Vector3(0, 0, 0));
        }
    }

    public void SetHeiMu()
    {
        // With Screen.height 720, height is 360 and each bar tweens to 420 over m_heiMuTime / 2,
        // which is 1 s by default. CloseHeiMu then waits 1.5 s, so the shrink to 60 starts 0.5 s
        // after the grow ends and lasts 2 s.
        int height = Screen.height / 2;
        if(m_upBg != null)
        {
            TweenHeight.Begin(m_upBg, m_heiMuTime / 2.0f, height + 60);
        }
        if(m_downBg != null)
        {
            TweenHeight.Begin(m_downBg, m_heiMuTime / 2.0f, height + 60);
        }

        StartCoroutine(CloseHeiMu());
    }

    IEnumerator CloseHeiMu()
    {
        yield return new WaitForSeconds(m_heiMuTime - 0.5f );

        if (m_upBg != null)
        {
            TweenHeight.Begin(m_upBg, m_heiMuTime , 60);
        }
        if (m_downBg != null)
        {
            TweenHeight.Begin(m_downBg, m_heiMuTime , 60);
        }
    }

    #region MonoBehaviour methods
    void OnDestroy()
    {
        IcCommonUIManager.Instance.PlotDemoPanelManager = null;
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion
}
