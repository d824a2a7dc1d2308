/// <summary>
/// Describes one chest slot as an item ID plus how many of that item it holds.
/// </summary>
public class ChestSlotInfo
{
    public string ItemID { get; set; }

    public int ItemsCount { get; set; }
}
