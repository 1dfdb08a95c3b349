// The start: a console program that plays the engine's part for the game. It starts the game's
// server stand-in, points the engine's WWW at it, builds the scene and reads commands from input.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Environment.SetEnvironmentVariable("KM_SERVER_URL", GameServer.Start());
        GameScene.Build();
        Console.WriteLine("The game's scene is loaded. Commands: wait SECONDS, tap BUTTON, key Escape, tilt X, touch down|up, gui TEXT, gui FIELD=VALUE, screen, quit");
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
            {
                Console.WriteLine("> " + line.Trim());
            }
            Console.Write(Player.Run(line));
        }
        if (!Player.quit)
        {
            Console.Write(Player.Run("quit"));
        }
        GameServer.Stop();
    }
}
