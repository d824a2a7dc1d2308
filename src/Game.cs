/*
 * Static hub for global game state. The static constructor loads application settings from
 * PlayerPrefs, or from defaults based on the system language. It then initializes localized data
 * with the chosen language, reads the client version from a resource, and on Android or iPhone
 * starts a crash-reporting session. Other code sets and reads the current user, pet, camera
 * controller, location and game type through static properties. Because this loading happens in
 * the static constructor, the first use of any member of Game triggers it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using JsonFx.Json;

using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.Serialization;


public static class Game
{
    public static Dictionary<string, AnimationClip> clipsCache = new Dictionary<string, AnimationClip>();

    static Game()
    {
        LoadApplicationSettings();
        LocalizedData.Initialize(Settings.Language);

        ClientVersion = ReadClientVersion();

        if (Application.platform == RuntimePlatform.Android)
        {
            BugSenseReporter.StartSession("DragonIt", ClientVersion, "YOUR_BUGSENSE_ANDROID_API_KEY");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            BugSenseReporter.StartSession("DragonIt", ClientVersion, "YOUR_BUGSENSE_IOS_API_KEY");
        }

    }

    public static UserInfo UserInfo { get; set; }

    public static PlayerPet MyPet { get; set; }

    public static CameraController CurrentCameraController { get; set; }

    public static Location CurrentLocation { get; set; }

    public static LocationNames LastLocationName { get; set; }

    public static string ClientVersion { get; private set; }

    public static ApplicationSettings Settings { get; private set; }

    public static GameConfiguration Configuration { get; set; }

	public static GameType Type { get; private set; }

    public static void Pause()
    {
        // A timeScale of 0 stops scaled time. Resume always restores 1, not any value that was set
        // before the pause.
        Time.timeScale = 0;
    }

    public static void Resume()
    {
        Time.timeScale = 1;
    }

	public static void SetGameType(GameType type)
	{
		Type = type;
	}

    public static void LoadApplicationSettings()
    {
        // Saved settings win. Only when the key is missing are defaults built, and those are saved
        // at once, so later runs take this branch.
        if (PlayerPrefs.HasKey("ApplicationSettings"))
        {
            string settingsJson = PlayerPrefs.GetString("ApplicationSettings");
            Settings = ConfigsSerializer.DeserializeConfig<ApplicationSettings>(settingsJson);
        }
        else
        {
            LoadDefaultApplicationSettings();
        }
    }

    public static void SaveApplicationSettings()
    {
        string settingsJson = ConfigsSerializer.SerializeConfig(Settings);
        PlayerPrefs.SetString("ApplicationSettings", settingsJson);
        PlayerPrefs.Save();
    }

    private static string ReadClientVersion()
    {
        var json = (TextAsset)Resources.Load("Configs/ClientVersion", typeof(TextAsset));
        return json.text;
    }

    private static void LoadDefaultApplicationSettings()
    {
        // A Russian system language maps to Russian; every other language, English included, gets
        // English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                Settings = new ApplicationSettings(SystemLanguage.Russian);
                break;

            case SystemLanguage.English:
                Settings = new ApplicationSettings(SystemLanguage.English);
                break;

            default:
                Settings = new ApplicationSettings(SystemLanguage.English);
                break;
        }

        Debug.Log("local=" + Application.systemLanguage.ToString());

        SaveApplicationSettings();
    }
}
