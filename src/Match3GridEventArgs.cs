/*
 * Event data carrying a jagged item grid, the shape Match3 uses.
 */
using System;

public class Match3GridEventArgs : EventArgs
{
	public Match3GridEventArgs(Match3Item[][] grid)
	{
	    this.Grid = grid;
	}

	public Match3Item[][] Grid { get; set; }
}
