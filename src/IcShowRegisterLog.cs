/*
 * On-screen log. When activated, it subscribes to Application.logMessageReceived, adds each
 * message to a StringBuilder with a colour tag chosen by log type, and shows the text in a child
 * label. InitLog must run first, because it finds the label and saves the panel clip region that
 * ReDate restores. Deactivating unsubscribes and clears the text, and both paths set the IcLog
 * flags to the check state.
 */
using System;
using System.Text;
using UnityEngine;

public class IcShowRegisterLog : MonoBehaviour
{
    UILabel m_log;
    Vector4 m_logPanning;
    Vector3 m_logBoxcolliderSize;
    
    public StringBuilder m_logText = new StringBuilder();

    void Start()
    {
        CGameWorld app = CGameWorld.GetApp();
        if (app == null)
        {
            return;
        }
        
        // This only prepares the label; subscribing to log messages happens in OnActivate.
        if (app.m_showScreenLog)
        {
            InitLog();
        }
    }

    void InitLog()
    {
        m_log = gameObject.GetComponentInChildren<UILabel>();
        m_log.width = 700;
        m_logPanning = gameObject.GetComponent<UIPanel>().baseClipRegion;
        m_logBoxcolliderSize = m_log.GetComponent<BoxCollider>().size;
    }
    
    void LogCallBackHandler(string condition, string stackTrace, LogType type)
    {
        // Messages that arrive before InitLog has found the label are dropped.
        if (m_log == null)
        {
            return;
        }
        
        // Warnings and other types add only the message line, while errors and exceptions also add
        // their stack trace.
        if (type == LogType.Warning)
        {
            m_logText.AppendLine("[ffff00]" + condition);
        }
        else if (type == LogType.Error)
        {
            m_logText.AppendLine("[ff0000]" + condition);
            m_logText.AppendLine(stackTrace);
        }
        else if (type == LogType.Exception)
        {
            m_logText.AppendLine("[0000ff]" + condition);
            m_logText.AppendLine(stackTrace);
        }
        else
        {
            m_logText.AppendLine("[ffffff]" + condition);
        }
        
        SetText();
    }
    
    /// <summary>
    /// Empties the text and restores the clip region saved by InitLog. The y position is set to
    /// half the saved region's w component, so a w of 300 gives y 150.
    /// </summary>
    void ReDate()
    {
        m_logText.Length = 0;
        m_log.text = m_logText.ToString();
        gameObject.GetComponent<UIPanel>().baseClipRegion = m_logPanning;
        transform.localPosition = new Vector3(0, m_logPanning.w / 2, 0);
    }
    
    public
    void SetText()
    {
        m_log.text = m_logText.ToString();
        
        // Once the label is 150 or taller, all of the text is discarded, not only the oldest
        // lines.
        if (m_log.height >= 150)
        {
            ReDate();
        }
        
        // The collider width is the label width divided by its x scale, and the center sits at
        // half the size.
        m_logBoxcolliderSize = new Vector3(m_log.width / m_log.transform.localScale.x, m_log.height, 0);
        m_log.GetComponent<BoxCollider>().size = m_logBoxcolliderSize;
        m_log.GetComponent<BoxCollider>().center = new Vector3(m_logBoxcolliderSize.x / 2, m_logBoxcolliderSize.y / 2, 0);
    }

    void OnActivate(bool mCheck)
    {
        if (!mCheck)
        {
            Application.logMessageReceived -= LogCallBackHandler;
            ReDate();
        }
        else
        {
            InitLog();
            Application.logMessageReceived += LogCallBackHandler;
        }
        
        IcLog.m_bLogDevelop = mCheck;
        IcLog.m_bLogError = mCheck;
        IcLog.m_bLogException = mCheck;
        IcLog.m_bLogMessage = mCheck;
        IcLog.m_bLogWarning = mCheck;
    }
}
