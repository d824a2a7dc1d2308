// Starts the game as Unity would: the boot scene, then the frame loop until the program is stopped.
// The game server's address is a setting (GAME_SERVER_ADDRESS, default 127.0.0.1:5055).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string serverAddress = Environment.GetEnvironmentVariable("GAME_SERVER_ADDRESS") ?? "127.0.0.1:5055";
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Engine.Quit(); };

        BootScene.Build(serverAddress);
        foreach (BaseSingleton singleton in UnityEngine.Object.FindObjectsOfType(typeof(BaseSingleton)))
        {
            Debug.Log("Awake: " + singleton.GetType().Name);
        }
        Debug.Log("Game started: client version " + Game.ClientVersion + ", language " + Game.Settings.Language);
        Engine.Run();
    }
}
