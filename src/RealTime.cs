/*
 * Each read of independentTime returns the real seconds since the previous read, or since
 * construction, and then resets the mark.
 */
using UnityEngine;

public class RealTime
{
    private float time;

    public RealTime() { time = Time.realtimeSinceStartup; }

    public float independentTime
    {
        get
        {
            float deltaTime = Time.realtimeSinceStartup - time;
            time = Time.realtimeSinceStartup;
            return deltaTime;
        }
    }
}
