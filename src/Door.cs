/*
 * A MonoBehaviour that holds the location name a door leads to.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public LocationNames roomName;
}
