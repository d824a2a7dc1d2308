/*
 * Reward data for a finished quest: money, experience, portal progress and two item lists, each
 * item being an id with a quantity.
 */
using System.Collections.Generic;

public class QuestAward
{
    /// <summary>
    /// Both lists start empty so readers can iterate them without null checks.
    /// </summary>
    public QuestAward()
    {
        RigItems = new List<AwardItem>();
        ChestItems = new List<AwardItem>();
    }

    public List<AwardItem> RigItems { get; set; }
    public List<AwardItem> ChestItems { get; set; }
    public int Experience { get; set; }
    public int RealMoney { get; set; }
    public int VirtualMoney { get; set; }
    public int PortalProgress { set; get; }
}

public class AwardItem
{

    public AwardItem()
    {
    }

    public string ItemId { get; set; }

    public int Quantity { get; set; }
}
