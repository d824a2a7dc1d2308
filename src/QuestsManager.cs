/*
 * Keeps a static list of the quests the pet can see. These are the quests already on the pet, plus
 * configured quests whose prerequisites are finished and whose level requirement is met, marked
 * Open. Initialize rebuilds the list on Start, on RefreshQuests and after each completed quest.
 * Handlers subscribed while enabled react to pet update events. A started quest becomes InProgress
 * and is added to the pet, progress updates go to matching tasks, and completion applies the
 * award. Each handler then saves the pet with the server timestamp.
 */
using System;
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class QuestsManager : BaseGenericSingleton<QuestsManager>
{
    /// <summary>
    /// Static so readers need no instance. Initialize clears and refills it.
    /// </summary>
    private static List<Quest> quests = new List<Quest>();
    
    public static List<Quest> Quests
    {
        get
        {
            return quests;
        }
    }

    public static bool HasOpenQuests
    {
        get
        {
            foreach (Quest quest in quests)
            {
                if (quest.State == QuestState.Open)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public static event EventHandler QuestStarted;

    public static Quest GetFirstOpenQuest()
    {
        foreach (Quest quest in quests)
        {
            if (quest.State == QuestState.Open)
            {
                return quest;
            }
        }
        return null;
    }

    public static Quest GetQuestById(string id)
    {
        foreach (Quest quest in quests)
        {
            if (quest.Id == id)
            {
                return quest;
            }
        }

        return null;
    }

    public static void RefreshQuests()
    {
        BaseGenericSingleton<QuestsManager>.Instance.Initialize();
    }

	public void Initialize()
	{
        // With no pet loaded, nothing is rebuilt and the previous list is kept.
        if (Game.MyPet == null)
        {
            return;
        }

        quests.Clear();

		foreach (Quest quest in Game.Configuration.QuestsConfig.Quests)
		{
		    // A quest the pet already holds is used in place of the configuration entry, so its
		    // own state is kept.
		    Quest petQuest = Game.MyPet.GetQuest(quest.Id);
			if (petQuest != null)
			{
				quests.Add(petQuest);
			}
            else if (this.CheckAvailable(quest))
			{
				// The state is set on the configuration object before cloning, so the clone starts
				// Open, and the configuration entry is also left marked Open.
				quest.State = QuestState.Open;
				quests.Add(quest.Clone());
			}
		}
	}

    void Start()
    {
        this.Initialize();
    }

    private void OnEnable()
    {
        PetUpdateStrategy.QuestsCompleted += this.PetUpdateStrategy_QuestsCompleted;
        PetUpdateStrategy.QuestsProgressUpdated += this.PetUpdateStrategy_QuestsProgressUpdated;
        PetUpdateStrategy.QuestStarted += this.PetUpdateStrategy_QuestStarted;
    }
    
    private void OnDisable()
    {
        PetUpdateStrategy.QuestsCompleted -= this.PetUpdateStrategy_QuestsCompleted;
        PetUpdateStrategy.QuestsProgressUpdated -= this.PetUpdateStrategy_QuestsProgressUpdated;
        PetUpdateStrategy.QuestStarted -= this.PetUpdateStrategy_QuestStarted;
    }

    /// <summary>
    /// A quest is available only when every required quest is on the pet and Finished, and the pet
    /// level is at least RequiredPetLevel. A null RequiredQuests means no prerequisites. For
    /// example, required quests A (Finished) and B (InProgress) give false.
    /// </summary>
    private bool CheckAvailable(Quest quest)
    {
		bool available = true;
        if (quest.RequiredQuests != null)
        {
            foreach(string requiredQuestId in quest.RequiredQuests)
            {
                Quest requiredQuest = Game.MyPet.GetQuest(requiredQuestId);
                if (requiredQuest != null)
                {
                    if (requiredQuest.State != QuestState.Finished)
                    {
                        available = false;
                        break;
                    }
                }
                else
                {
                    available = false;
                    break;
                }
            }
        }

        if (available && Game.MyPet.Level >= quest.RequiredPetLevel)
        {
            return true;
        }

        return false;
    }

    private void PetUpdateStrategy_QuestsProgressUpdated(object sender, QuestsProgressUpdatedEventArgs e)
    {
        // Progress is applied to the pet's own quests, not the visible list. Only InProgress
        // quests whose task type matches the event's action type are updated.
        foreach (Quest quest in Game.MyPet.Quests)
        {
            if (quest.State == QuestState.InProgress)
            {
                foreach (QuestTask task in quest.Tasks)
                {
                    if (task.TaskType == e.ActionType)
                    {
                        task.ApplyUpdate(e.Context);
                    }
                }
            }
        }

        SavesManager.SavePet(e.ServerTimestamp);
	}

    private void PetUpdateStrategy_QuestsCompleted(object sender, QuestsCompletedEventArgs e)
    {
        // The pet must already hold the completed quest. All its tasks are pushed to their target
        // progress before the rewards are added.
        Quest quest = Game.MyPet.GetQuest(e.QuestId);
        quest.State = QuestState.Finished;
        foreach (QuestTask task in quest.Tasks)
        {
            task.CurrentProgress = task.TargetProgress;
        }

        Game.MyPet.Balance.Add(new Money(e.Award.RealMoney, e.Award.VirtualMoney));
        Game.MyPet.TotalExperience += e.Award.Experience;
        Game.MyPet.PortalProgress += e.Award.PortalProgress;

        foreach (AwardItem item in e.Award.ChestItems)
        {
            Game.MyPet.Chest.AddItem(ItemsFactory.GetChestItemByID(item.ItemId), item.Quantity);
        }

        foreach (AwardItem item in e.Award.RigItems)
        {
            Game.MyPet.Bag.AddRig(ItemsFactory.GetRigItemByID(item.ItemId));
        }

        // Rebuilding after completion lets quests that required this one appear as Open.
        this.Initialize();

        GameObject newObject = Instantiate(Resources.Load("UI/QuestComletedWindow")) as GameObject;
        QuestComplitedWindow questComplitedWindow = newObject.GetComponent<QuestComplitedWindow>();
        questComplitedWindow.Initialize(e.Award, quest.Name, quest.NpcId);
        
        SavesManager.SavePet(e.ServerTimestamp);
    }

    private void PetUpdateStrategy_QuestStarted(object sender, QuestStartedEventArgs e)
    {
        // Visible entries are pet quest objects or clones, so after this the same object is shared
        // by this list and the pet's quests.
        foreach (Quest quest in quests)
        {
            if (quest.Id == e.QuestId)
            {
                quest.State = QuestState.InProgress;
                Game.MyPet.Quests.Add(quest);
            }
        }

        SavesManager.SavePet(e.ServerTimestamp);
        this.OnQuestStarted();
    }

    private void OnQuestStarted()
    {
        if (QuestStarted != null)
        {
            QuestStarted(this, EventArgs.Empty);
        }
    }
}
