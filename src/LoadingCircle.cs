/*
 * Spins the object about its local forward axis every frame, by the RealTime instance's
 * independent time scaled by multiplier.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour
{
    private RealTime realTime;

    public float multiplier = 1;

    protected void Awake()
    {
        realTime = new RealTime();
    }

    protected void Update()
    {
        transform.RotateAroundLocal(Vector3.forward, realTime.independentTime * multiplier);
    }
}
