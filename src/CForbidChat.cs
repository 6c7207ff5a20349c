/*
 * Loads a list of regular-expression patterns from a CSV resource into a static array, then tests
 * or masks chat text against them. InitAll must run first; until it does, both checks see a null
 * array and return false or an empty string. CheckForbidChat reports whether any pattern matches
 * case-insensitively, and SetCheckForbidChat replaces each matching pattern with asterisks.
 */
using System;
using System.Security;
using System.Text.RegularExpressions;
using UnityEngine;

public class CForbidChat
{
    //禁止聊天字符集
    private static string[] m_oForbidChat = null;
    
    /// <summary>
    /// 加载所有
    /// </summary>
    public static bool InitAll()
    {
        string sPath = "otherdata/attrres/forbid_chat";

        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(sPath, false);
        if (null == csvFile)//打开失败
        {
            return false;
        }

        int iRecordCount = 0;

        // The first line holds the record count, and each following line holds one pattern.
        if (!csvFile.TextGetInt(out iRecordCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // The array is replaced before any pattern is read, so a read failure partway returns
        // false with the later slots left unfilled.
        m_oForbidChat = new string[iRecordCount];

        int i = 0; // index;
        for (i = 0; i < iRecordCount; ++i)
        {
            if (!csvFile.TextGetString(out m_oForbidChat[i], IcCSVFile.NEXTLINE))
            {
                return false;
            }
        }
        

        if (i == iRecordCount)
        {
            return true;
            
        }
        return false;
    }

    /// <summary>
    /// 检查是否存在非法字符
    /// </summary>
    /// <param name="strSrc">需要检查的字符串</param>
    /// <returns>存在非法字符,会返回false</returns>
    public static bool CheckForbidChat(string strSrc)
    {
        // Empty input, an unloaded list and a match all give false, so only true means the text
        // passed.
        if (string.IsNullOrEmpty(strSrc))
        {
            return false;
        }

        if (null == m_oForbidChat)
        {
            return false;
        }

        for (int i = 0; i < m_oForbidChat.Length; ++i)
        {
            string sForbidChat = m_oForbidChat[i];

            if (Regex.IsMatch(strSrc, sForbidChat, RegexOptions.IgnoreCase))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 设置非法字符，将非法字符设置为有星号（*）组成的字符串
    /// </summary>
    /// <param name="strSrc">需要被检查的字符串</param>
    /// <returns>若包含非法字符则会转换成星号字符串，不包含则返回原字符串</returns>
    public static string SetCheckForbidChat(string strSrc)
    {
        if (string.IsNullOrEmpty(strSrc))
        {
            return string.Empty;
        }

        if (null == m_oForbidChat)
        {
            return string.Empty;
        }

        for (int i = 0; i < m_oForbidChat.Length; ++i)
        {
            string sForbidChat = m_oForbidChat[i];

            if (Regex.IsMatch(strSrc, sForbidChat, RegexOptions.IgnoreCase))
            {
                // The mask is half the server-encoding length, rounded down: a length of 4 gives
                // two asterisks, and a length of 3 gives one.
                int iLen = CUtil.GetServerEncodingLength(sForbidChat);
                string sReplaceChat = string.Empty;
                for (int j = 0; j < iLen / 2; ++j)
                {
                    sReplaceChat += "*";
                }

                // Once any pattern matches, the whole string is lower-cased, so the returned text
                // and every later pattern test work on lower case.
                strSrc = System.Text.RegularExpressions.Regex.Replace(strSrc.ToLower(), sForbidChat.ToLower(), sReplaceChat);
            }
        }

        return strSrc;
    }
}
