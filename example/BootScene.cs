// The engine's part of the start: the boot scene (scene 0) as the game's code implies it. Unity would
// load it from the project; here its objects and the singletons' prefabs are made by code.
using System;
using System.Reflection;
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
            // The store bridge InAppUtility rides on the purchase manager, which survives scene loads.
            Prefab<PurchaseManager>("Boot/PurchaseManager", p =>
            {
                typeof(PurchaseManager).GetField("billingWindowPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(p, Resources.Load("UI/BillingWindow"));
                p.gameObject.AddComponent<InAppUtility>();
            }),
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

    /// <summary>
    /// The StartMobile scene, which GameTypeManager loads on phones: the start screen's controller with its
    /// config loader, panels "00-Start" and "01-Login", text fields and buttons (each named after the
    /// controller method it calls). Register it as Application.LevelBuilders["StartMobile"].
    /// </summary>
    public static void BuildStartMobile()
    {
        var panels = new GameObject("PanelManager");
        panels.tag = "PanelManager";
        panels.AddComponent<UIPanelManager>();
        GameObject start = Child(panels, "00-Start");
        start.AddComponent<UIPanel>();
        GameObject login = Child(panels, "01-Login");
        login.AddComponent<UIPanel>().index = 1;

        // Inactive until its fields are set, as a scene object is deserialized before Awake and OnEnable.
        var root = new GameObject("StartController");
        root.active = false;
        UIStartController controller = root.AddComponent<UIStartController>();
        typeof(UIStartController).GetField("configLoaderBehaviour", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(controller, root.AddComponent<ConfigLoaderBehaviour>());
        controller.infoText = Child(start, "Info").AddComponent<SpriteText>();
        controller.dontHaveGo = Child(start, "NewUser");
        controller.doHaveGo = Child(start, "SavedUser");
        controller.updateView = Child(start, "Update");
        controller.loginName = Child(login, "Name").AddComponent<SpriteText>();
        controller.loginPass = Child(login, "Password").AddComponent<SpriteText>();
        controller.loginErrorText = Child(login, "Error").AddComponent<SpriteText>();
        Button(controller.dontHaveGo, controller, "FastReg");
        Button(controller.dontHaveGo, controller, "GoToLogin");
        Button(controller.dontHaveGo, controller, "GoToTutor");
        Button(controller.doHaveGo, controller, "TryResume");
        Button(controller.doHaveGo, controller, "ClearSaves");
        Button(login, controller, "ServerLogin");
        login.SetActiveRecursively(false);
        root.active = true;
    }

    /// <summary>
    /// The StartVkontakte scene, which GameTypeManager loads in the web player: the VK start controller with its
    /// status label and gear, and the VK SDK's requests object that VKUtility.Init finds. The wall posts' picture
    /// "VK/AppIcon" loads as a texture. Register it as Application.LevelBuilders["StartVkontakte"].
    /// </summary>
    public static void BuildStartVkontakte()
    {
        Resources.PlaceholderTypes["VK/"] = typeof(Texture2D);
        new GameObject("VKRequests").AddComponent<VK.VKApi.VKRequests>();
        var root = new GameObject("StartVkController");
        root.active = false;
        UIStartVkController controller = root.AddComponent<UIStartVkController>();
        typeof(UIStartVkController).GetField("label", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(controller, Child(root, "Label").AddComponent<SpriteText>());
        typeof(UIStartVkController).GetField("gear", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(controller, Child(root, "Gear"));
        root.active = true;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static void Button(GameObject parent, MonoBehaviour script, string method)
    {
        UIButton button = Child(parent, method).AddComponent<UIButton>();
        button.scriptWithMethodToInvoke = script;
        button.methodToInvoke = method;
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
