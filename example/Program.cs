// Starts the game as Unity would: the boot scene, then the frame loop until the program is stopped.
// The game server's address is a setting (GAME_SERVER_ADDRESS, default 127.0.0.1:5055); unless
// START_SERVER=0, the game server stand-in is started first on that port of this machine. WEB_PLAYER=1
// runs it as the web player, which starts in the VK scene.
using System;
using GameServerStandIn;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string serverAddress = Environment.GetEnvironmentVariable("GAME_SERVER_ADDRESS") ?? "127.0.0.1:5055";
        bool stopped = false;
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped = true; };

        if (Environment.GetEnvironmentVariable("START_SERVER") != "0")
        {
            new GameServer().Start(int.Parse(serverAddress.Substring(serverAddress.LastIndexOf(':') + 1)));
        }

        Application.isWebPlayer = Environment.GetEnvironmentVariable("WEB_PLAYER") == "1";
        Application.LevelBuilders["StartMobile"] = BootScene.BuildStartMobile;
        Application.LevelBuilders["StartVkontakte"] = BootScene.BuildStartVkontakte;
        BootScene.Build(serverAddress);
        foreach (BaseSingleton singleton in UnityEngine.Object.FindObjectsOfType(typeof(BaseSingleton)))
        {
            Debug.Log("Awake: " + singleton.GetType().Name);
        }
        Debug.Log("Game started: client version " + Game.ClientVersion + ", language " + Game.Settings.Language);
        Engine.Run(() => stopped);
        Engine.Quit();
    }
}
