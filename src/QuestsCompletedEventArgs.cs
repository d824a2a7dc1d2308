/*
 * Reports a completed quest with its award and server timestamp; all are fixed at construction.
 */
using System;
using games.BattleForNiria.Client.Networking;

public class QuestsCompletedEventArgs : TimestampEventArgs
{
	public QuestsCompletedEventArgs(string id, QuestAward award, DateTime timestamp)
		: base(timestamp)
	{
		QuestId = id;
		Award = award;
	}

	public string QuestId { get; private set; }
	public QuestAward Award { get; private set; }
}
