using UnityEngine;

/// <summary>
/// The modal message box of the pre-message panel: a text with an OK button, an optional cancel
/// button and a close button that OpenCloseMessage shows. A new message replaces the one shown.
/// The buttons call back with the parameters given to ShowMessage. Without a box in the scene the
/// message goes to the log.
/// </summary>
public class IcMessageBox : MonoBehaviour
{
    public delegate void Callback(params object[] ps);

    // Map of the last map-change prompt (checked by the Lua map change).
    public static int m_iOldMapId = 0;

    public UILabel m_content;
    public UILabel m_okLabel;
    public UILabel m_cancelLabel;
    public GameObject m_okButton;
    public GameObject m_cancelButton;
    public GameObject m_closeButton;

    private static IcMessageBox m_instance = null;

    private static bool m_bShow = false;
    private static bool m_bCloseButton = false;
    private static string m_text = string.Empty;
    private static string m_okText = string.Empty;
    private static string m_cancelText = string.Empty;
    private static Callback m_okCallback = null;
    private static Callback m_cancelCallback = null;
    private static object[] m_params = null;

    void Awake()
    {
        m_instance = this;
        if (m_okButton != null)
            UIEventListener.Get(m_okButton).onClick = OnClickOk;
        if (m_cancelButton != null)
            UIEventListener.Get(m_cancelButton).onClick = OnClickCancel;
        if (m_closeButton != null)
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        Refresh();
    }

    void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;
    }

    public static void ShowMessage(string text, Callback okCallback)
    {
        ShowMessage(text, null, null, okCallback, null);
    }

    /// <summary>
    /// An empty OK text shows the OK button as "OK"; an empty cancel text hides the cancel button.
    /// </summary>
    public static void ShowMessage(string text, string okText = null, string cancelText = null,
        Callback okCallback = null, Callback cancelCallback = null, params object[] ps)
    {
        m_text = text ?? string.Empty;
        m_okText = string.IsNullOrEmpty(okText) ? Language.Get("OK") : okText;
        m_cancelText = cancelText ?? string.Empty;
        m_okCallback = okCallback;
        m_cancelCallback = cancelCallback;
        m_params = ps;
        m_bCloseButton = false;
        m_bShow = true;

        if (m_instance == null)
            IcLog.Log("MessageBox: " + m_text);
        Refresh();
    }

    public static void OpenCloseMessage()
    {
        m_bCloseButton = true;
        Refresh();
    }

    public static void CloseMessageBox()
    {
        m_bShow = false;
        m_okCallback = null;
        m_cancelCallback = null;
        m_params = null;
        Refresh();
    }

    public static void PushMessage(string text)
    {
        IcMessageQueue.PushMessage(text);
    }

    private static void Refresh()
    {
        IcMessageBox box = m_instance;
        if (box == null)
            return;

        if (box.m_content != null)
            box.m_content.text = m_text;
        if (box.m_okLabel != null)
            box.m_okLabel.text = m_okText;
        if (box.m_cancelLabel != null)
            box.m_cancelLabel.text = m_cancelText;
        if (box.m_cancelButton != null)
            box.m_cancelButton.SetActive(!string.IsNullOrEmpty(m_cancelText));
        if (box.m_closeButton != null)
            box.m_closeButton.SetActive(m_bCloseButton);
        box.gameObject.SetActive(m_bShow);
    }

    // The callback runs after the box is closed, so it may open the next message.
    private static void Answer(Callback callback)
    {
        object[] ps = m_params;
        CloseMessageBox();
        if (callback != null)
            callback(ps);
    }

    public void OnClickOk(GameObject go)
    {
        Answer(m_okCallback);
    }

    public void OnClickCancel(GameObject go)
    {
        Answer(m_cancelCallback);
    }

    public void OnClickClose(GameObject go)
    {
        CloseMessageBox();
    }
}
