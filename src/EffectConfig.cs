using System.Collections.Generic;

/// <summary>
/// A skill's effect and its parameters: "ChangeConfig" (int[] by level), "time" or "itemType"
/// (int).
/// </summary>
public class EffectConfig
{
    public EffectType EffectType { get; set; }
    public Dictionary<string, object> Parameters { get; set; }
}
