// Stand-in for the web view plugin's WebViewObject: there is no browser here; the view keeps its
// margins and visibility, logs the pages it is asked to load and shows nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    int m_left, m_top, m_right, m_bottom;
    bool m_visible;

    public void Init(Action<string> callback = null)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        m_left = left;
        m_top = top;
        m_right = right;
        m_bottom = bottom;
    }

    public void SetVisibility(bool visibility)
    {
        m_visible = visibility;
    }

    public void MakeTransparentWebViewBackground()
    {
    }

    public void LoadURL(string url)
    {
        Debug.Log("WebViewObject.LoadURL " + url + ": no browser on this machine");
    }
}
