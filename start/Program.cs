// The host's part: builds the scene, lets the resource update's check start the game
// (GameScene.StartGame), then runs the engine stand-in's frame loop headless until
// GAME_FRAMES frames have run (default 300) or the game quits. With GAME_ACCOUNT set, the player
// logs in by the login window's button (GAME_PASSWORD, and GAME_ROLE for a new role's name), at the
// server that the shipped server list names, and goes on to the map.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames;
        if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_FRAMES"), out frames))
            frames = 300;
        CGameWorld world = GameScene.Build();
        if (!GameScene.StartGame(world))
            return 1;
        string account = Environment.GetEnvironmentVariable("GAME_ACCOUNT");
        if (!string.IsNullOrEmpty(account))
        {
            if (!EnterMap(world, account, Environment.GetEnvironmentVariable("GAME_PASSWORD") ?? "",
                Environment.GetEnvironmentVariable("GAME_ROLE") ?? account))
                return 1;
        }
        int ran = EngineLoop.RunFrames(frames);
        IcLog.Log(string.Format("start: {0} frames run", ran));
        return 0;
    }

    // The player's part of the login windows: the account window's login button; then a new role is
    // created, or the first role of the list is selected.
    static bool EnterMap(CGameWorld app, string account, string password, string roleName)
    {
        EngineLoop.FrameSleepMs = 2;
        IcLoginPanelManager login = LoginWindow.Open();
        if (login == null || !LoginWindow.Click(login, account, password))
            return false;
        if (!EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole
            || app.NextGameStatus == EGameStatusType.EGameStatusSelectRole, 900))
            return false;
        if (app.NextGameStatus == EGameStatusType.EGameStatusCreateRole)
            CGameWorld.GetGameHandler().CreateRole(roleName, 2, 0, 1);
        else
            CGameWorld.GetGameHandler().SelectRole(0);
        if (!EngineLoop.RunUntil(() => app.LoginAllOk && GameScene.HeroLoaded(), 900))
            return false;
        IcPlayer hero = CGameWorld.MainRole();
        IcLog.Log(string.Format("start: {0} entered map {1} at ({2}, {3})", hero.GetName(), hero.m_iMapId,
            hero.GetPosition().x, hero.GetPosition().z));
        return true;
    }
}
