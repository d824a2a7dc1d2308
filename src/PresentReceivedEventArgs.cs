/*
 * Holds a received present item and timestamp, both set after construction.
 */
using System;

public class PresentReceivedEventArgs : EventArgs
{
	public PresentReceivedEventArgs()
	{
	}

	public Item Item { get; set; }
	public DateTime Timestamp { get; set; }
}
