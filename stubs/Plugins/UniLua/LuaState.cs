// Stand-in for UniLua's state API (ILuaState, LuaAPI.NewState, ThreadStatus, NameFuncPair): the
// calls the game's Lua libraries make, run by the real Lua 5.4 of KeraLua. A C# function handed to
// Lua is called through a small Lua wrapper, so that an exception it throws becomes a Lua error and
// its Yield a coroutine.yield, raised on the Lua side (no Lua error crosses a C# frame).
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace UniLua
{
    public enum ThreadStatus
    {
        LUA_OK = 0,
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRERR = 5,
    }

    public struct NameFuncPair
    {
        public string Name;
        public CSharpFunctionDelegate Func;

        public NameFuncPair(string name, CSharpFunctionDelegate func)
        {
            Name = name;
            Func = func;
        }
    }

    public interface ILuaState
    {
        void L_OpenLibs();
        ThreadStatus L_DoString(string s);
        void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global);
        void L_NewLib(NameFuncPair[] define);
        int GetTop();
        bool IsString(int index);
        bool IsTable(int index);
        string ToString(int index);
        int ToInteger(int index);
        double ToNumberX(int index, out bool isnum);
        object ToObject(int index);
        void PushNumber(double n);
        void PushInteger(int n);
        void PushString(string s);
        void PushBoolean(bool b);
        int Yield(int nResults);
    }

    public static class LuaAPI
    {
        public static ILuaState NewState()
        {
            return new LuaState(new Lua(false));
        }
    }

    internal class LuaState : ILuaState
    {
        const string WRAP_KEY = "UniLua.wrap";
        // The first value a C# function hands back says how it ended: nil returned, "yield" yielded,
        // "error" threw (the message follows).
        const string WRAP_CHUNK =
            "local function post(tag, ...)\n" +
            "  if tag == nil then return ... end\n" +
            "  if tag == 'yield' then return coroutine.yield(...) end\n" +
            "  error((...), 2)\n" +
            "end\n" +
            "return function(f) return function(...) return post(f(...)) end end\n";

        // Lua holds only the native pointers of the functions handed to it.
        static readonly List<LuaFunction> g_functions = new List<LuaFunction>();

        readonly Lua m_lua;
        int m_yieldResults = -1;

        internal LuaState(Lua lua)
        {
            m_lua = lua;
            m_lua.Encoding = Encoding.UTF8;
        }

        static LuaFunction Keep(LuaFunction f)
        {
            lock (g_functions)
            {
                g_functions.Add(f);
            }
            return f;
        }

        static int Call(CSharpFunctionDelegate func, IntPtr p)
        {
            LuaState lua = new LuaState(Lua.FromIntPtr(p));
            string tag = null;
            int n;
            try
            {
                n = func(lua);
                if (lua.m_yieldResults >= 0)
                {
                    tag = "yield";
                }
            }
            catch (Exception e)
            {
                lua.m_lua.PushString(e.ToString());
                n = 1;
                tag = "error";
            }
            while (lua.m_lua.GetTop() < n)
            {
                lua.m_lua.PushNil();
            }
            lua.m_lua.PushString(tag);
            lua.m_lua.Insert(-(n + 1));
            return n + 1;
        }

        void PushCSharpFunction(CSharpFunctionDelegate func)
        {
            if (m_lua.GetField(LuaRegistry.Index, WRAP_KEY) != LuaType.Function)
            {
                m_lua.Pop(1);
                m_lua.LoadString(WRAP_CHUNK, "=UniLua");
                m_lua.Call(0, 1);
                m_lua.PushCopy(-1);
                m_lua.SetField((int)LuaRegistry.Index, WRAP_KEY);
            }
            m_lua.PushCFunction(Keep(p => Call(func, p)));
            m_lua.Call(1, 1);
        }

        public void L_OpenLibs()
        {
            m_lua.OpenLibs();
        }

        public ThreadStatus L_DoString(string s)
        {
            LuaStatus status = m_lua.LoadString(s, s);
            if (status == LuaStatus.OK)
            {
                status = m_lua.PCall(0, -1, 0);
            }
            return (ThreadStatus)status;
        }

        public void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global)
        {
            m_lua.RequireF(moduleName, Keep(p => openFunc(new LuaState(Lua.FromIntPtr(p)))), global);
        }

        public void L_NewLib(NameFuncPair[] define)
        {
            m_lua.CreateTable(0, define.Length);
            foreach (NameFuncPair pair in define)
            {
                PushCSharpFunction(pair.Func);
                m_lua.SetField(-2, pair.Name);
            }
        }

        public int GetTop()
        {
            return m_lua.GetTop();
        }

        public bool IsString(int index)
        {
            return m_lua.IsString(index);
        }

        public bool IsTable(int index)
        {
            return m_lua.IsTable(index);
        }

        public string ToString(int index)
        {
            return m_lua.ToString(index, false);
        }

        public int ToInteger(int index)
        {
            return (int)(m_lua.ToNumberX(index) ?? 0);
        }

        public double ToNumberX(int index, out bool isnum)
        {
            double? n = m_lua.ToNumberX(index);
            isnum = n.HasValue;
            return n ?? 0;
        }

        public object ToObject(int index)
        {
            switch (m_lua.Type(index))
            {
                case LuaType.Number:
                    return m_lua.ToNumber(index);
                case LuaType.String:
                    return m_lua.ToString(index, false);
                case LuaType.Boolean:
                    return m_lua.ToBoolean(index);
                case LuaType.Table:
                    return ToTable(index);
                default:
                    return null;
            }
        }

        // The array part 1..#t as it is now; a value of another kind than number, string or boolean
        // (nil, a table, a function) is an empty slot.
        LuaTable ToTable(int index)
        {
            int len = m_lua.RawLen(index);
            StkId[] slots = new StkId[len];
            for (int i = 1; i <= len; ++i)
            {
                m_lua.RawGetInteger(index, i);
                LuaType type = m_lua.Type(-1);
                if (type == LuaType.Number)
                {
                    slots[i - 1] = new StkId(new TValue(m_lua.ToNumber(-1), null));
                }
                else if (type == LuaType.String || type == LuaType.Boolean)
                {
                    object o = type == LuaType.String ? m_lua.ToString(-1, false) : m_lua.ToBoolean(-1);
                    slots[i - 1] = new StkId(new TValue(0, o));
                }
                m_lua.Pop(1);
            }
            return new LuaTable(slots);
        }

        public void PushNumber(double n)
        {
            m_lua.PushNumber(n);
        }

        public void PushInteger(int n)
        {
            m_lua.PushInteger(n);
        }

        public void PushString(string s)
        {
            m_lua.PushString(s);
        }

        public void PushBoolean(bool b)
        {
            m_lua.PushBoolean(b);
        }

        // Like lua_yield from a C function: the function returns this, and the nResults values on
        // top of its stack go to the resumer.
        public int Yield(int nResults)
        {
            m_yieldResults = nResults;
            return nResults;
        }
    }
}
