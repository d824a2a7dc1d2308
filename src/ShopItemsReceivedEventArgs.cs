/*
 * Passes a list of shop item ids; the given list is stored as is.
 */
using System;
using System.Collections.Generic;

public class ShopItemsReceivedEventArgs : EventArgs
{
	public ShopItemsReceivedEventArgs(IList<string> itemIds)
	{
		ItemIds = itemIds;
	}

	public IList<string> ItemIds { get; private set; }
}
