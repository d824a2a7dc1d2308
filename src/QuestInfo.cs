/*
 * Tracks a quest's ID and state, plus progress for each of its tasks.
 */
using System.Collections.Generic;
using Games.BattleForNiria.Common.DataContracts;

public class QuestInfo
{
    public string QuestId { get; set; }
    public QuestState State { get; set; }
    public List<QuestTaskInfo> Tasks { get; set; }

    public QuestTaskInfo GetTaskInfo(ActionType type, string targetId)
    {
        // Returns the first task matching both the target ID and the action type, or null; `Tasks`
        // must be non-null.
        foreach (QuestTaskInfo taskInfo in Tasks)
        {
            if (taskInfo.TargetId == targetId && taskInfo.TaskType == type)
            {
                return taskInfo;
            }
        }

        return null;
    }
}
