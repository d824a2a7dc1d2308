/// <summary>
/// Kinds of bonus configuration; their order sets the values, with RealMoney as 0.
/// </summary>
public enum BonusConfigurationType
{
    RealMoney,
    VirtualMoney,
    Item
}
