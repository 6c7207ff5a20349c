// The host's part: the login screen's account window as its prefab holds it, and the player's
// click on its login button (start/Program.cs logs in through it, and so do the tests).
using UnityEngine;

public static class LoginWindow
{
    // The account window's script on the window that the UI manager loads for the login screen, with
    // the account and password inputs and the login button that its prefab holds. Its Start wires the
    // button and chooses the shipped server list's server.
    public static IcLoginPanelManager Open()
    {
        IcWindow window = null;
        if (!EngineLoop.RunUntil(() => (window = CGameWorld.GetUIManager().GetWindow("loginAccountInput")) != null
            && window.IsLoaded(), 300))
            return null;
        GameObject panel = window.transform.GetChild(0).gameObject;
        IcLoginPanelManager login = panel.AddComponent<IcLoginPanelManager>();
        GameScene.SetField(login, "m_account", GameScene.Child("account", panel).AddComponent<UIInput>());
        GameScene.SetField(login, "m_password", GameScene.Child("password", panel).AddComponent<UIInput>());
        GameScene.SetField(login, "m_loginButton", GameScene.Child("login", panel));
        EngineLoop.RunFrames(1);
        return login;
    }

    // The player types the account and password and clicks the login button. A click closer than
    // half a second to the last one is dropped (CGameWorld.CanClick), so it is repeated until the
    // login connection starts.
    public static bool Click(IcLoginPanelManager login, string account, string password)
    {
        login.transform.Find("account").GetComponent<UIInput>().value = account;
        login.transform.Find("password").GetComponent<UIInput>().value = password;
        GameObject button = login.transform.Find("login").gameObject;
        return EngineLoop.RunUntil(() =>
        {
            button.SendMessage("OnClick");
            return CGameWorld.GetApp().LoginNet.GetState() != ENetState.NET_STATE_ZERO;
        }, 100);
    }
}
