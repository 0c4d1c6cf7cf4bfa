using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene, runs the frames on simulated time, reads a player's actions
/// from standard input and prints what the screen shows. `people` runs the People example instead;
/// any other argument is GameManager's run mode.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        if (args.Length > 0 && args[0] == "people")
        {
            PeopleExample.Run();
            return 0;
        }
        var mode = args.Length > 0 ? Enum.Parse<GameManager.RunMode>(args[0]) : GameManager.RunMode.SDKFunc;
        var game = new Game(mode);
        Console.WriteLine(game.Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(game.Do(line));
        }
        return 0;
    }
}
