/// <summary>
/// Gender values, with Mob as a third, numbered 0 to 2.
/// </summary>
public enum Gender
{
	Male,
	Female,
    Mob
}
