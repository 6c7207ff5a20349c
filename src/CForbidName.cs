/*
 * Loads forbidden name fragments from a CSV resource and checks candidate role names against them
 * and against a fixed set of disallowed characters. InitAll must run before CheckForbidName for
 * the list to apply; CheckNameOk needs no loaded data.
 */
using System;
using System.Security;
using UnityEngine;

public class CForbidName
{
    //禁止名字字符集
    private static string[] m_oForbidName = null;

    /// <summary>
    /// 加载所有
    /// </summary>
    public static bool InitAll()
    {
        string sPath = "otherdata/attrres/forbid_name";

        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(sPath, false);
        if (null == csvFile)//打开失败
        {
            return false;
        }

        int iRecordCount = 0;

        // Same layout as the chat list: a count line followed by one fragment per line.
        if (!csvFile.TextGetInt(out iRecordCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        m_oForbidName = new string[iRecordCount];

        int i = 0; // index;
        for (i = 0; i < iRecordCount; ++i)
        {
            if (!csvFile.TextGetString(out m_oForbidName[i], IcCSVFile.NEXTLINE))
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
    public static bool CheckForbidName(string strSrc)
    {
        if (string.IsNullOrEmpty(strSrc))
        {
            return false;
        }

        // Unlike the chat check, an unloaded list lets every non-empty name pass.
        if (null == m_oForbidName)
        {
            return true;
        }

        for (int i = 0; i < m_oForbidName.Length; ++i)
        {
            string sForbidChat = m_oForbidName[i];

            // Plain, case-sensitive substring test with no regex involved, so a fragment "ab"
            // rejects "xaby" but not "xABy".
            if (strSrc.Contains(sForbidChat))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 判断创建角色名是否合法
    /// </summary>
    /// <param name="strCreName">角色名</param>
    /// <returns>角色名中含有空格，引号，tab键会返回false，否则为true</returns>
    public static bool CheckNameOk(string strCreName)
    {
        if (string.IsNullOrEmpty(strCreName))
        {
            return false;
        }
        int nLength = strCreName.Length;
        for (int i = 0; i < nLength; ++i)
        {
            // Rejects single quote, NUL, ASCII space, both slashes, CR, LF, tab, '#' and the
            // full-width ideographic space; any other character, including a double quote, passes.
            if (strCreName[i] == '\'' || strCreName[i] == '\0' || strCreName[i] == ' ' || strCreName[i] == '/'
                || strCreName[i] == '\\' || strCreName[i] == '\r' || strCreName[i] == '\n' || strCreName[i] == '\t'
                || strCreName[i] == '#' || strCreName[i] == '　')
            {
                return false;
            }
        }

        return true;
    }
}
