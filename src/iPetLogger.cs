/*
 * Writes timestamped, category-tagged messages to the Unity log, but only for categories enabled
 * in LOG_CONFIG.
 */
using System;
using UnityEngine;

public class iPetLogger
{
    [Flags]
    public enum LogTypes
    {
        PhotonServer = 0x01,
        Strategy     = 0x02,
        UI           = 0x04,
        Configs      = 0x08,
        Domain       = 0x10,
        Social       = 0x20,
    }

    /// <summary>
    /// All six categories are enabled; removing one here silences it.
    /// </summary>
    private const LogTypes LOG_CONFIG = LogTypes.PhotonServer | LogTypes.Strategy | LogTypes.UI |
        LogTypes.Configs | LogTypes.Domain | LogTypes.Social;

    public static void Log(LogTypes logType, string message, params object[] parameters)
    {
        // A combined logType passes only if every flag in it is enabled, so UI | Social needs
        // both. The message is formatted with its parameters first, then wrapped as "time.  type:
        // message."
        if ((LOG_CONFIG & logType) == logType)
        {
            Debug.Log(string.Format("{0}.  {1}: {2}.", DateTime.Now.ToLongTimeString(), logType, string.Format(message, parameters)));
        }
    }

    public static void LogWarning(LogTypes logType, string message, params object[] parameters)
    {
        if ((LOG_CONFIG & logType) == logType)
        {
            Debug.LogWarning(string.Format("{0}.  {1}: {2}.", DateTime.Now.ToLongTimeString(), logType, string.Format(message, parameters)));
        }
    }
}
