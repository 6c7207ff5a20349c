/*
 * Runs Lua text in one shared UniLua state, which InitLuaEngine creates once with the standard
 * libraries and the game libraries. ExecLuaFile(path) reads the script text, then hands it to the
 * overload that runs it. The argument helpers copy Lua stack values into shared static buffers:
 * GetLuaNum fills a number buffer that the typed getters read by index, and GetLuaArray refills
 * two shared lists. Each helper call overwrites what the last one stored, so callers must read
 * results before calling another helper.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLua;
using System.Text;
using System;

public static class IcLuaEngine
{
    const int MAX_LUA_NUM = 32;
    /// <summary>
    /// Stays null until InitLuaEngine runs; while it is null, ExecLuaFile runs nothing and returns
    /// false.
    /// </summary>
    static ILuaState g_state = null;
    /// <summary>
    /// Slots that GetLuaNum fills and the typed getters read; each GetLuaNum call overwrites them.
    /// </summary>
    static double[] g_LuaGetNum;
    /// <summary>
    /// Both lists are refilled by GetLuaArray and returned as they are, so a later call changes
    /// lists a caller may still hold.
    /// </summary>
    static List<float> g_luaNumArray;
    static List<string> g_luaStringArray;

    static IcLuaEngine()
    {
        g_LuaGetNum = new double[MAX_LUA_NUM];
        g_luaNumArray = new List<float>();
        g_luaStringArray = new List<string>();
    }

    public static bool ExecLuaFile(string relativePath)
    {
        string content = string.Empty;
        // A temp file takes precedence; the game's resources are consulted only when no temp file
        // is found.
        if (!MyTxtResources.GetTmpFileString(relativePath, out content))
        {
            content = CGameWorld.GetResources().GetLuaFile(relativePath);
        }

        if (!string.IsNullOrEmpty(content))
        {
            return ExecLuaFile(content, relativePath);
        }
        else
        {
            IcLog.LogDevelop(string.Format("{0} not found.", relativePath));
            return false;
        }
    }

    /// <summary>
    /// Run lua script
    /// </summary>
    public static bool ExecLuaFile(string content, string logFilePath)
    {
        try
        {
            if (g_state != null)
            {
                ThreadStatus ret = g_state.L_DoString(content);
                // A script error is reported to the billboard, the chat error list and a message
                // box, but the method still returns true; false means there is no state or an
                // exception was thrown.
                if (ret != ThreadStatus.LUA_OK)
                {
                    // After a failed run the error message sits on top of the stack, at index -1.
                    string errMsg = g_state.ToString(-1);
                    string msg = string.Format("{0} exec errCode: {1}, errMsg: {2}", logFilePath, ret, errMsg);
                    IcBillboard.PushMessage(msg, IcBillboard.Priority.System);
                    CGameWorld.GetUIManager().GetChatUIData().AddErrorList(msg);
                    IcMessageBox.ShowMessage(string.Format("{0} exec errCode: {1}, errMsg: {2}", logFilePath, ret, errMsg));
                }
                return true;
            }
        }
        catch (Exception exception)
        {
            IcLog.LogException(exception);
        }
        return false;
    }

    public static void InitLuaEngine()
    {
        try
        {
            if (g_state == null)
            {
                g_state = LuaAPI.NewState();
                g_state.L_OpenLibs();

                // These libraries are registered after the standard ones; the true flag also sets
                // each one as a global under its name.
                g_state.L_RequireF(IcLuaLib.LIB_NAME, IcLuaLib.OpenLib, true);
                g_state.L_RequireF("IcUILua", IcLuaUILib.OpenLib, true);

                //测试
                g_state.L_RequireF(IcLuaTestLib.LIB_NAME, IcLuaTestLib.OpenLib, true);
            }
        }
        catch (Exception exception)
        {
            IcLog.LogException(exception);
        }
    }

    //获取lua中的数字
    public static bool GetLuaNum(ILuaState lua, int iMax)
    {
        // The argument count must equal iMax exactly, so fewer or extra arguments return false.
        // Stack slot i+1 goes to buffer slot i, and the first non-number stops the loop after
        // earlier slots have already been overwritten.
        if (lua.GetTop() == iMax)
        {
            for (int i = 0; i < iMax; ++i)
            {
                bool isNum = false;
                double val = lua.ToNumberX(i + 1, out isNum);
                if (!isNum)
                {
                    return false;
                }

                g_LuaGetNum[i] = val;
            }

            return true;
        }

        return false;
    }
    public static int GetLuaIntNum(int idx)
    {
        // Indexes out of range give 0; the cast truncates toward zero, so 2.7 gives 2 and -2.7
        // gives -2.
        if (idx < 0 || idx >= MAX_LUA_NUM)
        {
            return 0;
        }

        return (int)g_LuaGetNum[idx];
    }
    public static long GetLuaLongNum(int idx)
    {
        if (idx < 0 || idx >= MAX_LUA_NUM)
        {
            return 0;
        }

        return (long)g_LuaGetNum[idx];
    }
    public static float GetLuaFloatNum(int idx)
    {
        if (idx < 0 || idx >= MAX_LUA_NUM)
        {
            return 0;
        }

        return (float)g_LuaGetNum[idx];
    }
    public static List<float> GetLuaNumArray(ILuaState lua ,int idx)
    {
        GetLuaArray(lua, idx);

        return g_luaNumArray;
    }
    public static List<string> GetLuaStringArray(ILuaState lua, int idx)
    {
        GetLuaArray(lua, idx);

        return g_luaStringArray;
    }

    static void GetLuaArray(ILuaState lua, int idx)
    {
        // Clearing first means a missing or non-table argument yields two empty lists.
        g_luaNumArray.Clear();
        g_luaStringArray.Clear();
        if (lua.GetTop() >= idx)
        {
            if (lua.IsTable(idx))
            {
                LuaTable table = lua.ToObject(idx) as LuaTable;
                for (int i = 1; i <= table.Length; ++i)
                {
                    StkId step = table.GetInt(i);
                    if (step != null)
                    {
                        TValue value = step.V;
                        // A number goes into both lists, so 3 becomes 3f and "3"; other non-null
                        // values go only to the string list, so the indexes in the two lists can
                        // differ.
                        if (value.TtIsNumber())
                        {
                            double number =  value.NValue;
                            g_luaNumArray.Add((float)number);
                            g_luaStringArray.Add(number.ToString());
                            continue;
                        }
                        object obj = step.V.OValue;
                        if (obj != null)
                        {
                            g_luaStringArray.Add(obj.ToString());
                        }
                    }
                }
            }
        }
    }

    public static string StackDump(ILuaState lua)
    {
        StringBuilder s = new StringBuilder();

        return s.ToString();
    }
}
