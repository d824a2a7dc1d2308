/*
 * Carries day and month leader lists; LabStrategy supplies both non-null, and empty when the
 * server sends none.
 */
using System;
using System.Collections.Generic;

public class TopPlayersReceivedEventArgs : EventArgs
{
	public TopPlayersReceivedEventArgs(List<FriendScoreItem> dayScores, List<FriendScoreItem> monthScores)
	{
		DayScores = dayScores;
		MonthScores = monthScores;
	}

	public List<FriendScoreItem> DayScores { get; set; }

	public List<FriendScoreItem> MonthScores { get; set; }
}
