/*
 * Maps string keys to rig types through a public dictionary field.
 */
using System.Collections.Generic;
using UnityEngine;


public class RigSlotsConfig
{
    public Dictionary<string, RigType> slots;
}
