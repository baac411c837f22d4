// The host: the engine player's part for this game. It registers the scenes and prefabs, loads
// LOGIN, runs frames and takes typed commands (one a line, from standard input or from the file
// given as the first argument), printing what the screen shows.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        HostGame.Boot(Environment.GetEnvironmentVariable("GAME_PREFS") ?? "game.prefs",
            int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int seed) ? seed : 1);
        Engine.EchoLog = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Commands commands = new Commands(Console.Out);
        Console.WriteLine("Loaded " + Engine.ActiveSceneName + ". Type commands (show, tree, click, call, type, slide, key, hold, axis, look, wait, quit).");
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!commands.Run(line)) break;
        }
        return 0;
    }
}

/// <summary>Starts the game as the engine player would: every scene and prefab registered, then LOGIN.</summary>
public static class HostGame
{
    public static void Boot(string prefsFile, int seed)
    {
        Engine.Configure(prefsFile, seed);
        Assets.Register();
        Engine.RegisterScene("LOGIN", Login.Build);
        MainMenu.Register();
        SingleplayerMenus.Register();
        SingleplayerMaps.Register();
        MultiplayerMaps.Register();
        Engine.LoadFirstScene("LOGIN");
        Engine.Step();
    }
}
