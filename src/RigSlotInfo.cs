/// <summary>
/// Describes one rig slot: its rig type, the item ID it holds, its index and its lock state.
/// </summary>
public class RigSlotInfo 
{
    public RigType RigType { get; set; }

    public string ItemID { get; set; }
    
    public short Index { get; set; }
    
    public bool IsLocked { get; set; }
}
