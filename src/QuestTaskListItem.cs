/*
 * List item for a quest task, exposing a pivot for its icon.
 */
using UnityEngine;
using Games.BattleForNiria.Common.DataContracts;

public class QuestTaskListItem : UIListItemContainer
{
	public Transform pivot;
}
