/*
 * Event data carrying one whole-number count of seconds.
 */
using System;

public class AddTimeEventArgs : EventArgs
{
	public AddTimeEventArgs (int seconds)
	{
		Seconds = seconds;
	}

	public int Seconds { get; set; }
}
