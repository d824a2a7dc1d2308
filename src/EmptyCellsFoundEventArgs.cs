using System;
using System.Collections.Generic;

/// <summary>
/// Empty cells found event arguments.
/// </summary>
public class EmptyCellsFoundEventArgs : EventArgs
{
	/// <summary>
	/// Holds the empty cells found by one shift scan, in scan order.
	/// </summary>
	public EmptyCellsFoundEventArgs (List<Point> emptyCells)
	{
		EmptyCells = emptyCells;
	}

	public List<Point> EmptyCells { get; set; }
}
