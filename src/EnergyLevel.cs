/// <summary>
/// Four energy levels, Level1 through Level4, numbered 0 to 3.
/// </summary>
public enum EnergyLevel
{
    Level1,
    Level2,
    Level3,
    Level4
}
