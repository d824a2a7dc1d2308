/*
 * Static entry points for moving between locations, exiting to the start scene and entering the
 * game. A change creates the new location through the factory, saves and disposes the current one,
 * then loads the new one with the given parameters. This class never assigns Game.CurrentLocation
 * except to null on exit.
 */
using System;
using System.Diagnostics;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;
using UnityEngine;
using Debug=UnityEngine.Debug;

public static class LocationManager
{
    private static ILocationFactory locationFactory = new LocationFactory();

    /// <summary>
    /// A shortcut that always asks the server to change client state.
    /// </summary>
    public static Location ChangeLocation(LocationNames locationName, params object[] param)
    {
        return ChangeLocation(locationName, true, param);
    }

    /// <summary>
    /// Requires Game.CurrentLocation to be set. The new location is created first; when the factory
    /// gives none, the old location stays current and null is returned. Otherwise the old one is
    /// saved and disposed, so its static event handlers are removed, before the new one loads.
    /// </summary>
    public static Location ChangeLocation(LocationNames locationName, bool changeClientState, params object[] param)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "Changing location from " + Game.CurrentLocation.Name + " to "
                                                   + locationName);

        GoogleAnalyticsHelper.Instance.LogPage("Location." + locationName);

        // The factory returns null for a name with no case or no config.
        Location location = locationFactory.CreateGameLocation(locationName);
        if (location == null)
        {
            return null;
        }

        Game.CurrentLocation.Save();
        Game.CurrentLocation.Dispose();

        location.Load(changeClientState, param);
        return location;
    }

    /// <summary>
    /// Saves and disposes the current location, logs out if the authorised strategy exists, then
    /// loads the start scene for the platform type. Other game types load no scene. Without a
    /// current location it only logs a warning.
    /// </summary>
    public static void ExitToStartMenu()
    {
        if (Game.CurrentLocation != null)
        {
            GoogleAnalyticsHelper.Instance.LogPage("Location.Exit");
            iPetLogger.Log(iPetLogger.LogTypes.Domain, "Exiting to Start menu from " + Game.CurrentLocation.Name);

            Game.CurrentLocation.Save();
            Game.CurrentLocation.Dispose();
            Game.CurrentLocation = null;

            var commonAuthorisedStrategy = PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>();
            if (commonAuthorisedStrategy != null)
            {
                commonAuthorisedStrategy.Logout();
            }

            if (Game.Type == GameType.MobileDevice)
            {
                Application.LoadLevel("StartMobile");
            }
            else if (Game.Type == GameType.Vkontakte)
            {
                Application.LoadLevel("StartVkontakte");
            }
            else if (Game.Type == GameType.Facebook)
            {
                Application.LoadLevel("StartFacebook");
            }
        }
        else
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.Domain,
                "CurrentLocation is null. Try to run app from start scene");
        }
    }

    public static void LoadPetSelection()
    {
        LevelLoader.LoadLevel("PetSelection");
    }

    /// <summary>
    /// Unlike ChangeLocation, nothing is saved or disposed, so this works when no location is
    /// current yet. A null result from the factory is ignored.
    /// </summary>
    public static void EnterToGame(LocationNames locationName, bool changeClientState)
    {
        GoogleAnalyticsHelper.Instance.LogPage("Location.Enter.to.game");
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "Entering to the game. Location name " + locationName);

        Location location = locationFactory.CreateGameLocation(locationName);
        if (location != null)
        {
            location.Load(changeClientState);
        }
    }
}
