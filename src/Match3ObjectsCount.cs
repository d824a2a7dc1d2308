/*
 * Per-type item counter. Reading a type that was never set returns zero, so callers can increment
 * any type without adding it first.
 */
using System.Collections.Generic;

public class Match3ObjectsCount
{
	Dictionary<Match3ItemType, int> objectsCount = new Dictionary<Match3ItemType, int> ();

	public Match3ObjectsCount ()
	{
	}

	public int this[Match3ItemType itemType]
	{
		get
		{
			int count;
			objectsCount.TryGetValue(itemType, out count);
			return count;
		}
		set
		{
			objectsCount[itemType] = value;
		}
	}
}
