/*
 * Lists a house's rooms; the list starts empty, so rooms can be added without a null check.
 */
using System.Collections.Generic;

public class HouseInfo
{
    public HouseInfo()
    {
        Rooms = new List<RoomInfo>();
    }
    public List<RoomInfo> Rooms { get; set; }
}
