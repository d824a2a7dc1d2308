using System;
using UnityEngine;
using games.BattleForNiria.Client.Networking;

/// <summary>
/// Asks the server for the configs and raises ConfigsSynchronized with a new configuration, or
/// with the current one when the server says it is still actual.
/// </summary>
public class ConfigLoaderBehaviour : MonoBehaviour
{
    public event EventHandler<ConfigsSynchronizedEventArgs> ConfigsSynchronized;

    protected void OnEnable()
    {
        UnauthorisedStrategy.ConfigsContentLoaded += this.UnauthorisedStrategy_ConfigsContentLoaded;
        UnauthorisedStrategy.ConfigsContentActual += this.UnauthorisedStrategy_ConfigsContentActual;
        UnauthorisedStrategy.InvalidClientVersion += this.UnauthorisedStrategy_InvalidClientVersion;
    }

    protected void OnDisable()
    {
        UnauthorisedStrategy.ConfigsContentLoaded -= this.UnauthorisedStrategy_ConfigsContentLoaded;
        UnauthorisedStrategy.ConfigsContentActual -= this.UnauthorisedStrategy_ConfigsContentActual;
        UnauthorisedStrategy.InvalidClientVersion -= this.UnauthorisedStrategy_InvalidClientVersion;
    }

    public void LoadConfigs(string locale)
    {
        PhotonServer.Instance.GetStrategy<UnauthorisedStrategy>().LoadConfigs(locale);
    }

    /// <summary>
    /// A configuration built from resources alone has no version, so it is loaded in full instead.
    /// </summary>
    public void SyncConfigs(string configsVersion, string locale)
    {
        if (string.IsNullOrEmpty(configsVersion))
        {
            this.LoadConfigs(locale);
            return;
        }

        PhotonServer.Instance.GetStrategy<UnauthorisedStrategy>().SyncConfigs(configsVersion, locale);
    }

    protected virtual void OnConfigsSynchronized(ConfigsSynchronizedEventArgs args)
    {
        var handler = this.ConfigsSynchronized;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    private void UnauthorisedStrategy_ConfigsContentLoaded(object sender, ConfigsContentLoadedEventArgs e)
    {
        var configuration = new GameConfiguration(e.Version, e.ConfigurationContent);
        this.OnConfigsSynchronized(new ConfigsSynchronizedEventArgs(ConfigsSynchronizationResult.Updated, configuration));
    }

    private void UnauthorisedStrategy_ConfigsContentActual(object sender, EventArgs e)
    {
        this.OnConfigsSynchronized(new ConfigsSynchronizedEventArgs(ConfigsSynchronizationResult.Actual, Game.Configuration));
    }

    /// <summary>
    /// The start screen handles this event itself; no configuration is raised.
    /// </summary>
    private void UnauthorisedStrategy_InvalidClientVersion(object sender, EventArgs e)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Configs, "The configs were not synchronized: the client version is invalid.");
    }
}
