// Stands in for the game server: starts GameServer (login and map server on 127.0.0.1) and runs
// until the process is stopped.
using System;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        int loginPort = GameServer.PortFromSetting("GAME_SERVER_PORT", GameServer.DEFAULT_LOGIN_PORT);
        int mapPort = GameServer.PortFromSetting("GAME_SERVER_MAP_PORT", loginPort == 0 ? 0 : loginPort + 1);
        GameServer server = new GameServer(loginPort, mapPort);
        server.Start();
        Console.WriteLine("game server stand-in: login 127.0.0.1:{0}, map 127.0.0.1:{1}", server.LoginPort, server.MapPort);

        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.WaitOne();
        server.Stop();
        return 0;
    }
}
