using System;
using UnityEngine;

/// <summary>
/// The start: loads the main scene, then runs the typed commands one line at a time (see README);
/// the end of input quits the game.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Command(line);
        }
        EngineHost.Quit();
    }
}
