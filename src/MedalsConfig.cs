/*
 * Maps medal IDs to medals; `GetById` returns null instead of throwing for an unknown ID.
 */
using System.Collections.Generic;

public class MedalsConfig : Dictionary<string, Medal> 
{	
	public Medal GetById(string id)
	{
		if (ContainsKey(id))
			return this[id];

		return null;
	}
}
