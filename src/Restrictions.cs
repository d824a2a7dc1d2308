/// <summary>
/// Restriction kinds, numbered by declaration order with RequiredLevel as 0.
/// </summary>
public enum Restrictions
{
	RequiredLevel,
	Eatable,
	Alive
}
