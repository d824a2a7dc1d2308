using System;

/// <summary>
/// Configuration is the new one when the result is Updated, and the current one when Actual.
/// </summary>
public class ConfigsSynchronizedEventArgs : EventArgs
{
    public ConfigsSynchronizedEventArgs(ConfigsSynchronizationResult synchronizationResult, GameConfiguration configuration)
    {
        SynchronizationResult = synchronizationResult;
        Configuration = configuration;
    }

    public ConfigsSynchronizationResult SynchronizationResult { get; private set; }

    public GameConfiguration Configuration { get; private set; }
}
