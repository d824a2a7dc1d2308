/*
 * Reports a started quest by id, with the server timestamp from the base class.
 */
using System;
using games.BattleForNiria.Client.Networking;

public class QuestStartedEventArgs : TimestampEventArgs
{
	public QuestStartedEventArgs(string questId, DateTime timestamp)
		: base(timestamp)
	{
		QuestId = questId;
	}

	public string QuestId { get; private set; }
}
