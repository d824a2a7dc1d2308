/*
 * Records the positions of placed diamonds, how many there are, and when the last drop happened.
 */
using System;
using System.Collections.Generic;

public class ObjectPos
{
    public float x { get; set; }
    public float y { get; set; }
    public float z { get; set; }
}

public class MapEnergyBonusInfo
{
    public MapEnergyBonusInfo()
    {
        DiamondsPos = new List<ObjectPos>();
        // Zero ticks is the smallest `DateTime`, so any real drop time compares as later.
        LastDrop = new DateTime(0);
        DiamondsCount = 0;
    }

    public DateTime LastDrop { get; set; }
    public int DiamondsCount { get; set; }
    public List<ObjectPos> DiamondsPos { get; set; }
}
