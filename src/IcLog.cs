using System;
using UnityEngine;

/// <summary>
/// The game's log: each channel writes through UnityEngine.Debug while its switch is on, so the
/// messages also reach Application.logMessageReceived and the on-screen console.
/// </summary>
public static class IcLog
{
    public static bool m_bLogMessage = true;
    public static bool m_bLogWarning = true;
    public static bool m_bLogError = true;
    public static bool m_bLogException = true;
    public static bool m_bLogDevelop = true;

    public static void Log(object message, UnityEngine.Object context = null)
    {
        if (m_bLogMessage)
            Debug.Log(message, context);
    }

    public static void LogWarning(object message, UnityEngine.Object context = null)
    {
        if (m_bLogWarning)
            Debug.LogWarning(message, context);
    }

    public static void LogError(object message, UnityEngine.Object context = null)
    {
        if (m_bLogError)
            Debug.LogError(message, context);
    }

    public static void LogException(Exception exception)
    {
        if (m_bLogException)
            Debug.LogException(exception);
    }

    public static void LogDevelop(object message)
    {
        if (m_bLogDevelop)
            Debug.Log(message);
    }

    // Trace text of the platform and payment flows.
    public static void AddLogText(string text)
    {
        if (m_bLogMessage)
            Debug.Log(text);
    }

    // Pushes a line to the on-screen console (IcShowRegisterLog listens to the log).
    public static void PushMessage(string text)
    {
        if (m_bLogMessage)
            Debug.Log(text);
    }
}
