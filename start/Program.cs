// The host's part: builds the scene, then runs the engine stand-in's frame loop headless until
// GAME_FRAMES frames have run (default 300) or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames;
        if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_FRAMES"), out frames))
            frames = 300;
        GameScene.Build();
        int ran = EngineLoop.RunFrames(frames);
        IcLog.Log(string.Format("start: {0} frames run", ran));
        return 0;
    }
}
