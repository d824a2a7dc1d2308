/// <summary>
/// One bonus. Content is an item id for Item and an int amount for the money types.
/// </summary>
public class BonusConfig
{
    public BonusConfigurationType Type { get; set; }
    public object Content { get; set; }
}
