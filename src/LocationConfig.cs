/*
 * Describes a named location by its left and right bounds as floats.
 */
using UnityEngine;

public class LocationConfig
{
    public string LocationName { get; set; }

    public float LeftBound { get; set; }

    public float RightBound { get; set; }
}
