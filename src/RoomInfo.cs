/*
 * Describes a room by index and name along with its house slots; a new room has no slots, index
 * zero and an empty name.
 */
using System.Collections.Generic;

public class RoomInfo
{
	public RoomInfo()
	{
		HouseSlots = new List<HouseSlotInfo>();
		RoomIndex = 0;
		RoomName = string.Empty;
	}

	public List<HouseSlotInfo> HouseSlots { get; set; }
	public int RoomIndex {get;set;}
	public string RoomName {get;set;}
}
