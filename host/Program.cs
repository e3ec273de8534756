// The start: does Unity's part for the game's scripts. It loads the first scene (or --scene N),
// then runs frames and feeds the devices from typed commands, one a line (see README.md).
using System;
using UnityEngine;
using UnityEngine.Hosting;

public static class Program
{
    public static int Main(string[] args)
    {
        int scene = Level.Splash;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene" && i + 1 < args.Length) scene = int.Parse(args[++i]);
            else if (args[i] == "--development") Engine.Development = true;
        }
        Scenes.Start(scene);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Commands.Execute(line); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
        }
        return 0;
    }
}
