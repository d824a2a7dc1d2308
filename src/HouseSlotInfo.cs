/// <summary>
/// Places one item ID into a numbered slot of a numbered room, along with the slot's type.
/// </summary>
public class HouseSlotInfo
{
	public string ItemID {get; set;}
	public int SlotIndex {get;set;}
	public int RoomIndex {get;set;}
	public HouseSlotType SlotType {get;set;}
}
