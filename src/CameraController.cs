/*
 * Base camera component that caches its camera's transform on Awake and registers itself as the
 * game's current camera controller.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public bool Locked { get; set; }

    protected Transform targetTransform;
    public Camera targetCamera;

    protected virtual void Awake()
    {
        Locked = false;
		targetTransform = targetCamera.transform;
        Game.CurrentCameraController = this;
    }
}
