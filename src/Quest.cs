/*
 * Quest data: identity, texts, NPC, state, level requirement, tasks and prerequisite quest ids,
 * with a deep-copy constructor and task lookups.
 */
using System.Collections.Generic;
using Games.BattleForNiria.Common.DataContracts;

public class Quest : IEntity<string>
{
	public Quest()
	{
	}

	/// <summary>
	/// Copies field by field. Tasks are cloned one by one and RequiredQuests go into a new list, so
	/// editing the copy's lists leaves the source untouched. A null list in the source becomes an
	/// empty list.
	/// </summary>
	public Quest(Quest other)
	{
		Name = other.Name;
		Story = other.Story;
		Id = other.Id;
		NpcId = other.NpcId;
		State = other.State;
		RequiredPetLevel = other.RequiredPetLevel;

		Tasks = new List<QuestTask>();
		if (other.Tasks != null)
		{
			foreach (QuestTask task in other.Tasks)
			{
				Tasks.Add(task.Clone());
			}
		}

		AwardText = other.AwardText;

		RequiredQuests = new List<string>();
		if (other.RequiredQuests != null)
		{
			foreach (string questId in other.RequiredQuests)
			{
				RequiredQuests.Add(questId);
			}
		}
	}

	public string Name { get; set; }
	public string Story { get; set; }
	public string Id { get; set; }
	public string NpcId { get; set; }
	public QuestState State { get; set; }
	public int RequiredPetLevel { get; set; }

	public List<QuestTask> Tasks { get; set; }

	public string AwardText { get; set; }

	public List<string> RequiredQuests { get; set; }

	/// <summary>
	/// Quests are equal by Id alone, and GetHashCode is based on Id alone.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is Quest)
		{
			Quest other = (Quest)obj;
			return other.Id == Id;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return Id != null ? Id.GetHashCode() : 0;
	}

	/// <summary>
	/// Returns the first task whose target id matches, or null when none does.
	/// </summary>
	public QuestTask GetTaskByTargetId(string targetId)
	{
		foreach (QuestTask task in Tasks)
		{
			if (task.TargetId == targetId)
			{
				return task;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns a new list of matching tasks, empty when none match.
	/// </summary>
	public List<QuestTask> GetTasksOfType(ActionType type)
	{
		List<QuestTask> ret = new List<QuestTask>();

		foreach (QuestTask task in Tasks)
		{
			if (task.TaskType == type)
			{
				ret.Add(task);
			}
		}

		return ret;
	}

	public Quest Clone()
	{
		return new Quest(this);
	}
}
