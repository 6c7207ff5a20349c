using System;
using UnityEngine;
using Xunit;

public class LuaTests
{
    // The scene as start/ builds and starts it: the message queue that the UI registers, and the
    // Lua engine that CGameWorld.Init starts.
    static IcMessageQueue World()
    {
        TestWorld.Start("lua_tests_home");
        return CGameWorld.GetUIManager().MessageQueue;
    }

    [Fact]
    public void ServerNamedScript_RunsThroughTheUILibrary()
    {
        IcMessageQueue queue = World();
        int before = queue.GetMessageCount();

        CG_CmdPacket packet = new CG_CmdPacket();
        packet.BeginWrite();
        packet.WriteByte((sbyte)EToClientMsg.MSG_RUN_SCRIPT_EVENT_ACTIVITY_LUA);
        packet.WriteShort(1);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_runscript, packet));

        // data/otherdata/lua/ui/huodong/1.lua called IcUILua.ShowSysMessage.
        Assert.Equal(before + 1, queue.GetMessageCount());
    }

    static string LastError()
    {
        var list = CGameWorld.GetUIManager().GetChatUIData().GetWorldList();
        return list.Count == 0 ? null : list[list.Count - 1].m_msg;
    }

    [Fact]
    public void FailingScript_IsReportedAndStopsWhereItFailed()
    {
        IcMessageQueue queue = World();
        int before = queue.GetMessageCount();

        // A runtime error: the lines before it ran, the ones after did not; ExecLuaFile still
        // returns true and the error goes to the chat's world list with the file name.
        Assert.True(IcLuaEngine.ExecLuaFile("IcUILua.ShowSysMessage('one')\nlocal t = nil\nt.x = 1\nIcUILua.ShowSysMessage('two')", "bad.lua"));
        Assert.Equal(before + 1, queue.GetMessageCount());
        Assert.StartsWith("bad.lua exec errCode: LUA_ERRRUN", LastError());

        // A syntax error runs nothing.
        Assert.True(IcLuaEngine.ExecLuaFile("IcUILua.ShowSysMessage('one') x = = 1", "syntax.lua"));
        Assert.Equal(before + 1, queue.GetMessageCount());
        Assert.StartsWith("syntax.lua exec errCode: LUA_ERRSYNTAX", LastError());

        // A library call that fails in C# (no script role set) fails the script the same way, and
        // the next script runs as usual.
        CGameWorld.g_ScriptRole = null;
        Assert.True(IcLuaEngine.ExecLuaFile("local id = IcUILua.GetRoleId()\nIcUILua.ShowSysMessage('got role')", "role.lua"));
        Assert.StartsWith("role.lua exec errCode: LUA_ERRRUN", LastError());
        Assert.Contains("NullReferenceException", LastError());
        Assert.True(IcLuaEngine.ExecLuaFile("IcUILua.ShowSysMessage('next')", "next.lua"));
        Assert.Equal(before + 2, queue.GetMessageCount());
    }

    [Fact]
    public void MissingScript_IsNotRun()
    {
        IcMessageQueue queue = World();
        int errors = CGameWorld.GetUIManager().GetChatUIData().GetWorldList().Count;

        Assert.False(IcLuaEngine.ExecLuaFile("otherdata/lua/ui/huodong/99"));
        Assert.Equal(errors, CGameWorld.GetUIManager().GetChatUIData().GetWorldList().Count);
    }

    [Fact]
    public void LibraryNumbers_MustMatchTheCountAndBeNumbers()
    {
        IcMessageQueue queue = World();
        int before = queue.GetMessageCount();

        // IcLua.SetSkill takes exactly two numbers (1 back), anything else gives -1; each case that
        // holds shows one message.
        Assert.True(IcLuaEngine.ExecLuaFile(string.Join("\n",
            "if IcLua.SetSkill(1, 2) == 1 then IcUILua.ShowSysMessage('two numbers') end",
            "if IcLua.SetSkill(1) == -1 then IcUILua.ShowSysMessage('one') end",
            "if IcLua.SetSkill(1, 2, 3) == -1 then IcUILua.ShowSysMessage('three') end",
            "if IcLua.SetSkill(1, 'x') == -1 then IcUILua.ShowSysMessage('not a number') end",
            "if IcLua.SetSkill(1, {}) == -1 then IcUILua.ShowSysMessage('a table') end"), "args.lua"));
        Assert.Equal(before + 5, queue.GetMessageCount());
    }
}
