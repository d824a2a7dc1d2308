/*
 * Event data carrying one grid Point, settable after construction.
 */
using System;

public class DehighlightedEventArgs : EventArgs
{
	public DehighlightedEventArgs (Point point)
	{
		Point = point;
	}

	public Point Point { get; set; }
}
