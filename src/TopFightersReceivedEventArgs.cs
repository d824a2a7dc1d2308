/*
 * Carries day and total score lists, where the top-players event uses day and month lists instead.
 */
using System;
using System.Collections.Generic;

public class TopFightersReceivedEventArgs : EventArgs
{
	public TopFightersReceivedEventArgs(List<FriendScoreItem> dayScores, List<FriendScoreItem> totalScores)
	{
		DayScores = dayScores;
		TotalScores = totalScores;
	}

	public List<FriendScoreItem> DayScores { get; set; }

	public List<FriendScoreItem> TotalScores { get; set; }
}
