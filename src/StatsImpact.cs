using System.Collections.Generic;
using games.BattleForNiria.Client;


/// <summary>
/// This class contains fixed tokens that specifies what stats the consumable changes
/// </summary>
public class StatsImpact : Dictionary<string, int>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StatsImpact"/> class.
    /// </summary>
    public StatsImpact()
    {
        // Every known stat key starts at 0, so lookups such as Effects["Energy"] find a value for
        // items that leave it unset.
        Add("Attack", 0);   
        Add("Defence", 0);   
        Add("Energy", 0);   
        Add("MaxEnergy", 0);
        Add("Health", 0);
        Add("RedStones", 0);
        Add("GreenStones", 0);
        Add("BlueStones", 0);
        Add("RealMoney", 0);
        Add("VirtualMoney", 0);
    }  
}
