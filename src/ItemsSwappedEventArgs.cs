/*
 * The two grid points of one swap, passed in the given order.
 */
using System;

public class ItemsSwappedEventArgs : EventArgs
{
	public ItemsSwappedEventArgs (Point first, Point second)
	{
		First = first;
		Second = second;
	}

	public Point First { get; set; }
	public Point Second { get; set; }
}
