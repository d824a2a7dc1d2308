/*
 * Event data with a timer's elapsed value and its maximum, for computing a progress fraction.
 */
using System;

public class TimerTickEventArgs: EventArgs
{
	public TimerTickEventArgs()
	{
	}

	public float Ticks { get; set; }

	public int MaxValue { get; set; }
}
