/*
 * Event data carrying the grid Point of one item.
 */
using System;

public class ItemSelectedEventArgs : EventArgs 
{
	public ItemSelectedEventArgs (Point item)
	{
		Item = item;
	}

	public Point Item { get; set; }
}
