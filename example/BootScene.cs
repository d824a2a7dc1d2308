// The engine's part of the start: the boot scene (scene 0) as the game's code implies it. Unity would
// load it from the project; here its objects and the singletons' prefabs are made by code.
using System;
using UnityEngine;

public static class BootScene
{
    public const string ApplicationName = "PetGame";

    /// <summary>
    /// Creates the boot scene: SingletonManager with its singleton prefabs, and GameTypeManager,
    /// which loads the start scene. serverAddress is "host:port" of the game server.
    /// </summary>
    public static void Build(string serverAddress)
    {
        SingletonManager manager = Prefab<SingletonManager>("Boot/SingletonManager", m => m.singletons = new BaseSingleton[]
        {
            Prefab<PhotonServer>("Boot/PhotonServer", p => { p.ServerAddress = serverAddress; p.ApplicationName = ApplicationName; }),
            Prefab<SoundPlayer>("Boot/SoundPlayer", s => s.sounds = new[] { Sound("ButtonClick"), Sound("PrivateMessage"), Sound("BuyInShop"), Sound("JewelsCrash") }),
            Prefab<SyncManager>("Boot/SyncManager", null),
            Prefab<ServerEventListener>("Boot/ServerEventListener", null),
            Prefab<PurchaseManager>("Boot/PurchaseManager", null),
            Prefab<ChatController>("Boot/ChatController", c => { c.chatViewPrefab = (GameObject)Resources.Load("UI/ChatView"); c.maxMessagesInStack = 50; }),
            Prefab<NewsController>("Boot/NewsController", n => n.newsViewPrefab = (GameObject)Resources.Load("UI/NewsView")),
            Prefab<QuestsManager>("Boot/QuestsManager", null),
            Prefab<FacebookUtility>("Boot/FacebookUtility", null),
            Prefab<TwitterUtility>("Boot/TwitterUtility", null),
            Prefab<StatTracker>("Boot/StatTracker", null),
            Prefab<Timer>("Boot/Timer", null),
        });
        UnityEngine.Object.Instantiate(manager.gameObject);
        new GameObject("GameTypeManager").AddComponent<GameTypeManager>();
    }

    private static T Prefab<T>(string path, Action<T> setUp) where T : Component
    {
        Resources.PrefabBuilders[path] = go =>
        {
            go.AddComponent<AudioSource>();
            T component = go.AddComponent<T>();
            if (setUp != null)
            {
                setUp(component);
            }
        };
        return ((GameObject)Resources.Load(path)).GetComponent<T>();
    }

    private static AudioClip Sound(string name)
    {
        var clip = (AudioClip)Resources.Load("Sounds/" + name, typeof(AudioClip));
        clip.name = name;
        return clip;
    }
}
