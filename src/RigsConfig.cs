/*
 * Extends the item configuration with an extra list of rig items.
 */
using System.Collections.Generic;
using UnityEngine;

public class RigsConfig : ItemsConfig
{
    public List<RigItem> Rigs { get; set; }
}
