/*
 * Keeps a rolling history of cheat-panel lines, mirrors it into a UI text list and forwards slash
 * commands to the server as world chat. The history is static, so lines added while no panel
 * exists are replayed into a new panel by Start. A second instance destroys itself in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcCheatsPanelManage : MonoBehaviour
{
    public static int paragraphHistory = 50;

    private static IcCheatsPanelManage instance = null;
    public static IcCheatsPanelManage Instance
    {
        get
        {
            return instance;
        }
    }

    #region init
    public UITextList m_texts;

    private static List<string> m_textList = new List<string>();

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }

    void Start()
    {
        AddAll();
    }
    #endregion

    #region chat logic

    /// <summary>
    /// 向聊天框中添加一行聊天记录信息
    /// </summary>
    /// <param name="text"></param>
    public static void AddList(string text)
    {
        if (m_textList.Count >= paragraphHistory)
        {
            m_textList.RemoveAt(0);
        }

        m_textList.Add(text);
        if (Instance != null)
            Instance.AddText(text);
    }

    /// <summary>
    /// 向聊天框中添加一条聊天记录
    /// </summary>
    void AddText(string text)
    {
        if (m_texts == null || Instance == null)
        {
            return;
        }

        m_texts.Add(text);
    }

    void AddAll()
    {
        if (m_texts == null || Instance == null)
        {
            return;
        }
        int count = m_textList.Count;
        for (int i = 0; i < count; i++)
        {
            m_texts.Add(m_textList[i]);
        }
    }

    /// <summary>
    /// Only text that starts with "/" is sent. It goes as world chat to the fixed target "xx", and
    /// only if CheckChat accepts it.
    /// </summary>
    public static void SendToServer(string text)
    {
        if (!text.StartsWith("/"))
        {
            return;
        }

        bool isOk = CGameWorld.GetGameHandler().CheckChat((int)EChatType.EChatType_World, text, "xx", true);
        if (isOk)
        {
            CGameWorld.GetGameHandler().SendChat((int)EChatType.EChatType_World, text, "xx");
        }
    }
    #endregion

    public void ClosePanel()
    {
        CGameWorld.GetUIManager().RemoveWindow("cheatspanel", false);
    }
}
