/*
 * Event data naming a chest action, an id string and a count.
 */
using System;

public class ChestChangedEventArgs:EventArgs
{
	public ChestAction Action { get; set; }
	
	public string Id { get; set; }

	public int Count { get; set; }
}
