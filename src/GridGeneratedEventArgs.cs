/*
 * Passes a newly generated jagged grid of match-3 items to listeners.
 */
using System;

public class GridGeneratedEventArgs : EventArgs
{
	public GridGeneratedEventArgs(Match3Item[][] battleGrig)
	{
		BattleGrid = battleGrig;
	}

	public Match3Item[][] BattleGrid { get; set; }
}
