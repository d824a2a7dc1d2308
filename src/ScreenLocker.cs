using UnityEngine;

/// <summary>
/// Locks the screen with a message while the game waits, for example for the server. A later
/// Lock replaces the message and the timeout. With a timeout the lock ends by itself.
/// </summary>
public static class ScreenLocker
{
    private static bool locked;
    private static float unlockTime;

    public static string Message { get; private set; }

    public static bool IsLocked
    {
        get
        {
            if (locked && unlockTime > 0 && Time.realtimeSinceStartup >= unlockTime)
            {
                Unlock();
            }

            return locked;
        }
    }

    public static void Lock(string message)
    {
        Lock(message, 0);
    }

    /// <summary>
    /// A timeout of 0 or less keeps the lock until Unlock.
    /// </summary>
    public static void Lock(string message, float timeout)
    {
        locked = true;
        Message = message;
        unlockTime = timeout > 0 ? Time.realtimeSinceStartup + timeout : 0;
    }

    public static void Unlock()
    {
        locked = false;
        Message = null;
        unlockTime = 0;
    }
}
