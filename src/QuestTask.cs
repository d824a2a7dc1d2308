/*
 * One quest objective: a type, a target id and progress counted toward a target. ApplyUpdate
 * advances the progress from a server parameter dictionary according to the type, and IsReady
 * reports completion.
 */
using Games.BattleForNiria.Common.DataContracts;
using System.Collections.Generic;


public class QuestTask
{
    public QuestTask()
    {
    }

    public QuestTask(QuestTask other)
    {
        TaskType = other.TaskType;
        TargetId = other.TargetId;
        CurrentProgress = other.CurrentProgress;
        TargetProgress = other.TargetProgress;
    }

    public ActionType TaskType { get; set; }
    public string TargetId { get; set; }
    public int CurrentProgress { get; set; }
    public int TargetProgress { get; set; }

    /// <summary>
    /// ApplyUpdate never moves progress past TargetProgress. FindItem and KillEnemy add one when
    /// the reported id equals TargetId. CollectItem adds the reported count without checking an id
    /// and clamps, so 3 of 5 plus 4 gives 5. VisitRoom adds one per call. The key for the task's
    /// type must be in context, since the dictionary indexer throws otherwise; other types are
    /// ignored.
    /// </summary>
    public void ApplyUpdate(Dictionary<byte, object> context)
    {
        switch (TaskType)
        {
            case ActionType.FindItem:
                {
                    string itemId = (string)(context[(byte)Games.BattleForNiria.Client.Logic.ParameterKeys.RigItemFindable] as GenericTypeDTO<string>);

					if (TargetId == itemId && TargetProgress > CurrentProgress)
                    {
                        CurrentProgress++;
                    }
                    break;
                }
            case ActionType.CollectItem:
                {
                    int count = (int)(context[(byte)Games.BattleForNiria.Client.Logic.ParameterKeys.RigItemConfirmed] as GenericTypeDTO<int>);
                    CurrentProgress += count;
                    if(CurrentProgress > TargetProgress)
                    {
                        CurrentProgress = TargetProgress;
                    }
                    break;
                }
            case ActionType.KillEnemy:
                {
                    string itemId = (string)(context[(byte)Games.BattleForNiria.Client.Logic.ParameterKeys.EnemyKill] as GenericTypeDTO<string>);
					if (TargetId == itemId && TargetProgress > CurrentProgress)
					{
                        CurrentProgress++;
                    }
                    break;
                }
            case ActionType.VisitRoom:
                {
                    if (CurrentProgress < TargetProgress)
                    {
                        ++CurrentProgress;
                    } 
                   
                    break;
                }
            default:
                break;
        }
    }

    public bool IsReady()
    {
        // ApplyUpdate keeps progress at or below the target, so equality marks completion.
        return CurrentProgress == TargetProgress;
    }

    /// <summary>
    /// Copies the four values into a new task.
    /// </summary>
    public QuestTask Clone()
    {
        return new QuestTask(this);
    }
}
