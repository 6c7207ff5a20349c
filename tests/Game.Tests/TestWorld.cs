using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Helpers the test files share: the program's scene, packets, and a prefab's inspector wiring.
public static class TestWorld
{
    // The program's scene (start/'s GameScene.Build), started as the end of the resource update
    // starts it (GameScene.StartGame, which runs CGameWorld.Init), with GAME_HOME in a temporary
    // folder of the given name.
    public static CGameWorld Start(string home)
    {
        Reset(home);
        CGameWorld world = GameScene.Build();
        Assert.True(GameScene.StartGame(world));
        return world;
    }

    // A new run: the engine's objects and clock start again (EngineLoop.Reset), and so does the
    // game's last click time, which CGameWorld.CanClick compares with the clock; GAME_HOME is a
    // temporary folder of the given name.
    public static void Reset(string home)
    {
        EngineLoop.Reset();
        typeof(CGameWorld).GetField("m_iOldClickTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        Environment.SetEnvironmentVariable("GAME_HOME", Path.Combine(Path.GetTempPath(), home));
    }

    // A packet to write a server reply into.
    public static CG_CmdPacket Packet()
    {
        CG_CmdPacket packet = new CG_CmdPacket();
        packet.BeginWrite();
        return packet;
    }

    // A message box as the pre-message panel holds it.
    public static IcMessageBox MessageBox()
    {
        IcMessageBox.CloseMessageBox();
        GameObject go = new GameObject("messagebox");
        go.SetActive(false);
        IcMessageBox box = go.AddComponent<IcMessageBox>();
        box.m_content = new GameObject("text").AddComponent<UILabel>();
        box.m_okLabel = new GameObject("okText").AddComponent<UILabel>();
        box.m_cancelLabel = new GameObject("cancelText").AddComponent<UILabel>();
        box.m_okButton = new GameObject("ok");
        box.m_cancelButton = new GameObject("cancel");
        box.m_closeButton = new GameObject("close");
        go.SetActive(true);
        return box;
    }

    // A panel's inspector fields, as its prefab sets them.
    public static void SetField(object target, string name, object value)
    {
        GameScene.SetField(target, name, value);
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    public static T Widget<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    // A widget under a parent, as a prefab holds it (a copy of the parent copies it too).
    public static T Widget<T>(string name, GameObject parent) where T : Component
    {
        T widget = Widget<T>(name);
        widget.transform.SetParent(parent.transform);
        return widget;
    }

    public static GameObject Child(string name, GameObject parent)
    {
        return GameScene.Child(name, parent);
    }
}

// Runs a server command through the map connection's own bindings (CMapNet.RegisterCmdFunction).
public class MapNetProbe : CMapNet
{
    public bool Receive(short cmdId, CG_CmdPacket packet)
    {
        RegisterCmdFunction();
        packet.BeginRead();
        return DoCmd(cmdId, packet);
    }
}

// Runs a login-server command through the login connection's own bindings (CLoginNet.RegisterCmdFunction).
public class LoginNetProbe : CLoginNet
{
    public bool Receive(short cmdId, CG_CmdPacket packet)
    {
        RegisterCmdFunction();
        packet.BeginRead();
        return DoCmd(cmdId, packet);
    }
}
