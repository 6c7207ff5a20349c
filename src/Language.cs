using System.Collections.Generic;

/// <summary>
/// The text of the UI by key, from the tips table (otherdata/language/tips: the keyword "yinku",
/// the row count, then one key and its text a row). A key with no text reads as itself. The
/// server's EToClientMsg codes read the key "EToClientMsg_" and the code's number.
/// </summary>
public static class Language
{
    private const string TIPS_FILE = "otherdata/language/tips";

    private static Dictionary<string, string> m_tips = new Dictionary<string, string>();

    public static bool InitAllTips()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(TIPS_FILE);
        if (file == null)
            return false;

        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;

        Dictionary<string, string> tips = new Dictionary<string, string>();
        for (int i = 0; i < iCount; i++)
        {
            string strKey;
            string strText;
            if (!file.TextGetString(out strKey, IcCSVFile.NEXTWORD))
                return false;
            if (!file.TextGetString(out strText, IcCSVFile.NEXTWORD))
                return false;
            tips[strKey] = strText;
            file.NextLine();
        }

        m_tips = tips;
        return true;
    }

    public static string Get(string key)
    {
        string text;
        if (key != null && m_tips.TryGetValue(key, out text))
            return text;
        return key;
    }

    public static string GetToClientMsg(EToClientMsg msg)
    {
        return Get("EToClientMsg_" + (int)msg);
    }

    public static void ShowToClientMsg(EToClientMsg msg)
    {
        IcMessageQueue.PushMessage(GetToClientMsg(msg));
    }
}
