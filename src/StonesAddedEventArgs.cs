/*
 * Event data listing the items Match3 placed into empty cells during a refill.
 */
using System.Collections.Generic;
using System;

public class StonesAddedEventArgs : EventArgs 
{
	public StonesAddedEventArgs (List<Match3Item> addedItems)
	{
		AddedItems = addedItems;
	}

	public List<Match3Item> AddedItems{ get; set; }
}
