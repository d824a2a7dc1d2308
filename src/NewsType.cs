/// <summary>
/// News kinds, numbered by declaration order with Info as 0.
/// </summary>
public enum NewsType
{
	Info,
	Promotion,
	Update
}
