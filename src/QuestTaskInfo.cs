/*
 * Records progress on one quest task, identified by action type and target ID.
 */
using Games.BattleForNiria.Common.DataContracts;
public class QuestTaskInfo
{
    public ActionType TaskType { get; set; }
    public string TargetId { get; set; }
    public int CurrentProgress { get; set; }
}
