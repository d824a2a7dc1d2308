/*
 * Base class for a game location that ties scene loading to server connection events. The
 * constructor subscribes to static events, so each instance keeps reacting until Dispose detaches
 * it. Load either loads the level directly or calls ChangeClientState to ask the server for the
 * new state, and the ClientStateChanged handler then loads the level. A disconnect locks the
 * screen and pauses the game. A reconnect re-logs in, and synchronization re-enters the state,
 * unlocks the screen and resumes.
 */
using System;
using System.Text;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class Location : IDisposable
{
    public Location()
    {
        PhotonServer.ServerConnected += PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected += PhotonServer_ServerDisconnected;
        PhotonServer.ClientSynchronized += PhotonServer_ClientSynchronized;
        AuthenticationStrategy.InvalidClientVersion += AuthenticationStrategy_InvalidClientVersion;
        AuthorisedStrategy.OperationNotSupported += AuthorisedStrategy_OperationNotSupported;
        CommonAuthorisedStrategy.ClientStateChanged += CommonAuthorisedStrategy_ClientStateChanged;
    }

    public LocationNames Name { get; set; }
    public float LeftBound { get; set; }
    public float RightBound { get; set; }

    public virtual void Save()
    {
        /* do nothing */
    }

    public virtual void ChangeClientState()
    {
        /* do nothing */
    }

    public virtual void Load(bool changeClientState, params object[] param)
    {
        // A location that is already current with the same Name is not reloaded and the screen is
        // not locked.
        if ((Game.CurrentLocation != null) && (Game.CurrentLocation.Name == Name))
            return;

        // This lock is released by the synchronization or OperationNotSupported handlers.
        ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));

        if (changeClientState)
        {
            // The base ChangeClientState does nothing, so a location that doesn't override it only
            // locks the screen here.
            ChangeClientState();
        }
        else
        {
            // CurrentLocation is set before loading, which keeps ClientStateChanged from loading
            // this level a second time.
            Game.CurrentLocation = this;
            LevelLoader.LoadLevel(Name.ToString());
        }
    }

    protected virtual void HandleServerDisconnected(object sender, EventArgs e)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleServerDisconnected in Location: " + Name);
        ScreenLocker.Lock(LocalizedData.GetString("Scene.Common.ConnectingToServer"));
        Game.Pause();
    }

    protected virtual void HandleServerConnected(object sender, EventArgs e)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleServerConnected in Location: " + Name);
        PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().ReLogin();
    }
    
    protected virtual void HandleClientSynchronized(object sender, EventArgs e)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleClientSynchronized in Location: " + Name);
        // Asks the server again for this location's state after a reconnect, before the screen is
        // unlocked.
        ChangeClientState();
        ScreenLocker.Unlock();
        Game.Resume();
    }

    private void CommonAuthorisedStrategy_ClientStateChanged(object sender, EventArgs e)
    {
        // Each undisposed instance receives this event, and each one that isn't current makes
        // itself current and loads its own level.
        if (Game.CurrentLocation != this)
        {
            // Stores this location's own Name, not the name of the location it replaces.
            Game.LastLocationName = Name;
            Game.CurrentLocation = this;
            LevelLoader.LoadLevel(Name.ToString());
        }
    }

    private void PhotonServer_ServerConnected(object sender, EventArgs e)
    {
        HandleServerConnected(sender, e);
    }

    private void PhotonServer_ServerDisconnected(object sender, EventArgs e)
    {
        HandleServerDisconnected(sender, e);
    }

    private void PhotonServer_ClientSynchronized(object sender, EventArgs e)
    {
        HandleClientSynchronized(sender, e);
    }

    private void AuthorisedStrategy_OperationNotSupported(object sender, EventArgs e)
    {
        ScreenLocker.Unlock();
    }

    private void AuthenticationStrategy_InvalidClientVersion(object sender, EventArgs e)
    {
        LocationManager.ExitToStartMenu();
    }

    #region IDisposable

    #region Методы

    /// <summary>
    /// Detaches every static handler the constructor attached. Overrides must call base, as
    /// Match3Location does.
    /// </summary>
    public virtual void Dispose()
    {
        PhotonServer.ServerConnected -= PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected -= PhotonServer_ServerDisconnected;
        PhotonServer.ClientSynchronized -= PhotonServer_ClientSynchronized;
        AuthenticationStrategy.InvalidClientVersion -= AuthenticationStrategy_InvalidClientVersion;
        AuthorisedStrategy.OperationNotSupported -= AuthorisedStrategy_OperationNotSupported;
        CommonAuthorisedStrategy.ClientStateChanged -= CommonAuthorisedStrategy_ClientStateChanged;
    }

    #endregion

    #endregion
}
