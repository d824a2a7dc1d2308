/*
 * Builds the quest book screen: a scroll list of quests grouped under active, available and
 * finished headers, plus a details panel for the selected quest. Initialize rebuilds the list from
 * QuestsManager and re-shows a selection. ShowQuestInfo fills the details panel, and the rows call
 * it when tapped. The accept button sends a start request and locks the screen. Quest-state events
 * from the network and QuestsManager trigger a rebuild; the start result events also release that
 * lock.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Games.BattleForNiria.Common.DataContracts;

public class BookQuestsController : MonoBehaviour
{
	public UIScrollList questsList;
	public UIScrollList tasksList;
	public UIScrollList descrList;
	public SpriteText titleLabel;
	public UIListItem storyLabel;
	public UIButton acceptButton;
	public GameObject CategoryNamePrefab;
	public GameObject taskItemPrefab;
	public GameObject questItemPrefab;

	/// <summary>
	/// Row views in display order: active, then available, then finished. Rebuilt by every
	/// Initialize and scanned by ShowQuestInfo to move the selection mark.
	/// </summary>
	private List<QuestListItemView> listItems = new List<QuestListItemView>();
	/// <summary>
	/// Quest shown in the details panel and sent by AcceptSelectedQuest. Kept across Initialize
	/// calls, so a rebuild re-shows it instead of choosing a new one.
	/// </summary>
	private Quest selectedQuest = null;

	void Start()
	{   	
		Initialize();		
	}
	
	/// <summary>
	/// Subscribes to static events; OnDisable removes the same handlers so the events stop calling
	/// this controller while it is disabled or destroyed.
	/// </summary>
	void OnEnable()
	{
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.QuestsCompleted += PetUpdateStrategy_QuestsCompleted;
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.QuestsProgressUpdated += PetUpdateStrategy_QuestsProgressUpdated;
		QuestsManager.QuestStarted += QuestsManager_QuestStarted;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ImpossibleStartQuest += PetUpdateStrategy_ImpossibleStartQuest;
	}

	void OnDisable()
	{
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.QuestsCompleted -= PetUpdateStrategy_QuestsCompleted;
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.QuestsProgressUpdated -= PetUpdateStrategy_QuestsProgressUpdated;
		QuestsManager.QuestStarted -= QuestsManager_QuestStarted;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ImpossibleStartQuest -= PetUpdateStrategy_ImpossibleStartQuest;
	}

	void PetUpdateStrategy_QuestsCompleted(object sender, QuestsCompletedEventArgs e)
	{
		Initialize();
    }

	void PetUpdateStrategy_QuestsProgressUpdated(object sender, QuestsProgressUpdatedEventArgs e)
	{
		Initialize();
	}

	/// <summary>
	/// This handler and the impossible-start handler both rebuild the list before releasing the
	/// screen lock taken by AcceptSelectedQuest.
	/// </summary>
	void QuestsManager_QuestStarted(object sender, System.EventArgs e)
	{
		Initialize();

		ScreenLocker.Unlock();
    }

	void PetUpdateStrategy_ImpossibleStartQuest(object sender, System.EventArgs e)
	{
		Initialize();

		ScreenLocker.Unlock();
	}

	public void Initialize()
	{
		// The old rows are cleared first so repeated rebuilds from events don't stack duplicates.
		questsList.ClearList(true);
		listItems.Clear();

		// Refreshes before reading QuestsManager.Quests so the three passes below see current
		// states.
		QuestsManager.RefreshQuests();

		CategoryNameView theCategory = (Instantiate(CategoryNamePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<CategoryNameView>();
		theCategory.Text = LocalizedData.GetString("Code.Book.ActiveQuests");
		questsList.AddItem(theCategory.gameObject);

		// Three passes over the same collection, one per state, each under its own header; quests
		// in any other state are not listed.
		foreach (Quest quest in QuestsManager.Quests) {
			if (quest.State == QuestState.InProgress) {
				QuestListItemView item = CreateQuestListItem(quest);
				listItems.Add(item);
				questsList.AddItem(item);
			}
		}

		theCategory = (Instantiate(CategoryNamePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<CategoryNameView>();
		theCategory.Text = LocalizedData.GetString("Code.Book.AvailableQuests");
		questsList.AddItem(theCategory.gameObject);

		foreach (Quest quest in QuestsManager.Quests) {
			if (quest.State == QuestState.Open) {
				QuestListItemView item = CreateQuestListItem(quest);
				listItems.Add(item);
				questsList.AddItem(item);
			}
		}

		theCategory = (Instantiate(CategoryNamePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<CategoryNameView>();
		theCategory.Text = LocalizedData.GetString("Code.Book.ComplitedQuests");
		questsList.AddItem(theCategory.gameObject);

		foreach (Quest quest in QuestsManager.Quests)
		{
			if (quest.State == QuestState.Finished)
			{
				QuestListItemView item = CreateQuestListItem(quest);
				listItems.Add(item);
				questsList.AddItem(item);
			}
		}

		questsList.PositionItems();
		questsList.UpdateCamera();

		// Picks the quest to show: the kept selection if there is one, else the first listed row's
		// quest, which is the first in-progress quest when one exists. Example: with A in
		// progress, B open and nothing selected, A is chosen. The loop stops at the first row once
		// a quest is known, and ShowQuestInfo marks the matching row.
		foreach (QuestListItemView item in listItems) {
			if (selectedQuest == null && item.quest.State == QuestState.Open) {
				selectedQuest = item.quest;
			}

			if (selectedQuest == null && item.quest.State == QuestState.InProgress) {
				selectedQuest = item.quest;
			}

			if (selectedQuest == null && item.quest.State == QuestState.Finished) {
				selectedQuest = item.quest;
			}

			if (selectedQuest != null) {
				ShowQuestInfo(selectedQuest);
				item.Select(item.quest.Equals(selectedQuest));
				break;
			} else {
				acceptButton.controlIsEnabled = false;
			}
		}

		// Resets the description scroll to its top for the new content.
		descrList.ScrollListTo(0f);
	}

	/// <summary>
	/// Builds one row. The view gets the quest, a back reference used by its tap handler, and an
	/// NPC avatar created in its Initialize; finished quests then get a disabled avatar.
	/// </summary>
	public QuestListItemView CreateQuestListItem(Quest quest)
	{
		QuestListItemView quesItem = (Instantiate(questItemPrefab) as GameObject).GetComponent<QuestListItemView>();

		quesItem.questName.Text = quest.Name;
		quesItem.quest = quest;
		quesItem.controller = this;
		quesItem.Initialize(quest);

		if (quest.State == QuestState.Finished) {
			quesItem.Disable();
		} else {
			quesItem.Enable();
		}

		quesItem.ScanChildren();

		return quesItem;
	}

	/// <summary>
	/// Loads the prefab at Quests/Mobs/&lt;enemyId&gt; from Resources and instantiates it at the
	/// world origin, returning its transform.
	/// </summary>
	public Transform CreateEnemyAvatar(string enemyId)
	{
		GameObject mobs = Instantiate(Resources.Load("Quests/Mobs/" + enemyId)) as GameObject;
		mobs.transform.position = Vector3.zero;

		return mobs.transform;
	}

	public QuestTaskListItem CreateTaskListItem(QuestTask task)
	{
		GameObject taskItemObject = Instantiate(taskItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// The icon comes from Items/<TargetId> and is parented under the row's pivot, centred on
		// it.
		GameObject asset = Instantiate(Resources.Load("Items/" + task.TargetId)) as GameObject;

		QuestTaskListItem questTask = taskItemObject.GetComponent<QuestTaskListItem>();

		// Progress reads current over target; for example, 2 of 5 gives "2 / 5".
		questTask.Text = string.Format("{0} / {1}", task.CurrentProgress, task.TargetProgress);

		asset.transform.parent = questTask.pivot;
		asset.transform.localPosition = Vector3.zero;

		questTask.ScanChildren();

		return questTask;
	}

	/// <summary>
	/// Rebuilds the details panel for one quest. It clears the old task rows, sets the title and
	/// story, and sets up the accept button by state. It then marks the matching row and adds one
	/// row per task.
	/// </summary>
	public void ShowQuestInfo(Quest quest)
	{
		tasksList.ClearList(true);

		selectedQuest = quest;
		titleLabel.Text = quest.Name;
		storyLabel.Text = quest.Story;
	
		switch (quest.State) {
		case QuestState.Open:
			{
				acceptButton.Text = LocalizedData.GetString("Code.Book.AcceptQuest");
				// The button calls back by method name, so renaming AcceptSelectedQuest breaks
				// this link.
				acceptButton.scriptWithMethodToInvoke = this;
				acceptButton.methodToInvoke = "AcceptSelectedQuest";
				acceptButton.controlIsEnabled = true;
				break;
			}
		case QuestState.InProgress:
			{
				acceptButton.Text = LocalizedData.GetString("Code.Book.InProgress");
				acceptButton.controlIsEnabled = false;
				break;
			}
		case QuestState.Finished:
			{
				acceptButton.Text = LocalizedData.GetString("Code.Book.Finished");
				acceptButton.controlIsEnabled = false;
				// Finished quests show the award text in place of the story.
				storyLabel.Text = quest.AwardText;
				break;
			}
		default:
			break;
		}

		foreach (QuestListItemView item in listItems) {
			// Compared by reference here, so only rows holding this same Quest object are marked.
			item.Select(item.quest == quest);
		}

		foreach (QuestTask task in quest.Tasks) {
			QuestTaskListItem questItem = CreateTaskListItem(task);
			tasksList.AddItem(questItem);
		}

		questsList.PositionItems();
		questsList.UpdateCamera();
		descrList.ScrollListTo(0f);
	}

	/// <summary>
	/// Sends a start request for the selected quest and locks the screen until the QuestStarted or
	/// ImpossibleStartQuest handler unlocks it. Wired to the accept button, which ShowQuestInfo
	/// enables only for open quests.
	/// </summary>
	public void AcceptSelectedQuest()
	{
		PhotonServer.Instance.GetStrategy<games.BattleForNiria.Client.Networking.PetUpdateStrategy>().StartQuest(selectedQuest.Id);

		ScreenLocker.Lock(string.Empty);
	}
}
