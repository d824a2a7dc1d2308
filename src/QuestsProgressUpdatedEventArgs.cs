/*
 * Reports a quest-progress action with a byte-keyed context dictionary and a server timestamp, all
 * fixed at construction.
 */
using System;
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common.DataContracts;

public class QuestsProgressUpdatedEventArgs : TimestampEventArgs
{
	public QuestsProgressUpdatedEventArgs(ActionType actionType, Dictionary<byte, object> context, DateTime timestamp) : base(timestamp)
	{
		Context = context;
		ActionType = actionType;
	}

	public ActionType ActionType { get; private set; }
	public Dictionary<byte, object> Context { get; private set; }

	/// <summary>
	/// Nothing in QuestUpdate assigns ActionType, so it always holds the enum's default value.
	/// </summary>
	public class QuestUpdate
	{
		public QuestUpdate()
		{
		}

		public ActionType ActionType { get; private set; }
	}
}
