/*
 * Row in the quest book list: shows a quest's name, its NPC avatar and a selection mark, and a tap
 * forwards the quest to the controller.
 */
using UnityEngine;

public class QuestListItemView : UIListItemContainer
{
    public Transform avatarPivot;
    public GameObject selection;
    public SpriteText questName;
    public Quest quest;

    [HideInInspector]
    public BookQuestsController controller;

    private bool disabled = false;
    private UIButton avatar;

	public override void OnEnable()
	{
        base.OnEnable();
		
		// Before the base start has run, nothing is re-applied; afterwards the stored selection
		// and enabled flag are restored whenever the row becomes active again.
		if (!m_started)
			return;
		
		Select(selected);
		avatar.controlIsEnabled = !disabled;
	}

	public void Initialize(Quest quest)
	{
        this.quest = quest;
		this.Text = quest.Name;

		// Removes the previous avatar so re-initialising does not stack a second one.
		if (avatarPivot.childCount > 0) {
			Destroy(avatarPivot.GetChild(0).gameObject);
		}
		
		GameObject item = Instantiate(Resources.Load("Items/" + quest.NpcId)) as GameObject;
		avatar = item.GetComponent<UIButton>();
		avatar.controlIsEnabled = !disabled;
		
		item.transform.parent = avatarPivot.transform;
		item.transform.localPosition = Vector3.zero;
	}

	public override void OnInput(POINTER_INFO ptr)
	{
		base.OnInput(ptr);
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			Click();	
		}
	}

	public void Select(bool value)
	{
		selection.SetActiveRecursively(value);
        selected = value;
	}

	public void Enable()
	{
		disabled = false;
		// Before Initialize there is no avatar yet; Initialize applies the flag to it.
		if (avatar != null)
			avatar.controlIsEnabled = true;
	}

	public void Disable()
	{
		disabled = true;
		if (avatar != null)
			avatar.controlIsEnabled = false;
	}

	/// <summary>
	/// Needs controller set, as CreateQuestListItem does.
	/// </summary>
	public void Click()
	{
		controller.ShowQuestInfo(quest);
	}
}
