using System.Collections.Generic;

/// <summary>
/// Visit bonuses keyed by the day number as a string, "1" to "5".
/// </summary>
public class BonusesConfig
{
    public Dictionary<string, BonusConfig> Bonuses { get; set; }
}
