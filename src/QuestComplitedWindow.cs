/*
 * Popup for a completed quest. Initialize fills a scroll list with one slot per award part, places
 * the NPC icon and sets the caption. The buttons close the window or post a share message naming
 * the quest.
 */
using UnityEngine;

public class QuestComplitedWindow : MonoBehaviour
{
	[SerializeField]
    private UIScrollList scrollList;
	[SerializeField]
	private GameObject slotPrefab;
	[SerializeField]
	private SpriteText captionLabel;
	[SerializeField]
	private Transform iconPivot;
	[SerializeField]
	private UIButton okButton;
	[SerializeField]
	private UIButton twButton;
	[SerializeField]
	private UIButton fbButton;

	private GameObject icon;
	private string questName;

	/// <summary>
	/// Buttons call handlers by method name, so these strings must match the method names below.
	/// </summary>
	protected void Start () {
		okButton.methodToInvoke = "CloseWindow";
		okButton.scriptWithMethodToInvoke = this;

		twButton.methodToInvoke = "TwitterButtonHandler";
		twButton.scriptWithMethodToInvoke = this;

		fbButton.methodToInvoke = "FacebookButtonHandler";
		fbButton.scriptWithMethodToInvoke = this;
	}

	protected void CloseWindow()
	{
		SoundPlayer.PlaySound("ButtonClick");
		// Destroys the whole window object, not just this component.
		Destroy(gameObject);
	}

	/// <summary>
	/// Creates a slot and sets its label. Then it loads the icon prefab at path from Resources,
	/// parents it under the slot's icon transform at local z -1, and appends the slot.
	/// </summary>
	private void CreateAndPushItemToList(string path, string info)
	{
		GameObject asset = Instantiate(slotPrefab) as GameObject;
		QuestComplitedSlotView slot = asset.GetComponent<QuestComplitedSlotView>();
		slot.label.Text = info;

		GameObject icon = Instantiate(Resources.Load(path)) as GameObject;
		icon.transform.parent = slot.icon;
		icon.transform.localPosition = new Vector3(0f, 0f, -1f);

		scrollList.AddItem(asset);
	}

	private void FacebookButtonHandler()
	{
		SoundPlayer.PlaySound("ButtonClick");
		// The share text is built from questName stored by Initialize; before Initialize the name
		// is null and formats as empty.
		FacebookUtility.PostMessageWithLinkAndImage(string.Format(LocalizedData.GetString("Code.Quests.QuestComplitedShare"), questName),
		                                            "https://cdn.example/images/quest-share.png");
	}

	private void TwitterButtonHandler()
	{
		SoundPlayer.PlaySound("ButtonClick");
		TwitterUtility.PostMessage(string.Format(LocalizedData.GetString("Code.Quests.QuestComplitedShare"), questName));
	}

	/// <summary>
	/// Slots are added in a fixed order: coins, diamonds, experience, rig items, chest items,
	/// portal progress. Amounts of zero or less are skipped, but every listed item gets a slot.
	/// Example: VirtualMoney 50 and an item with Quantity 3 give "+50" and "x3"; PortalProgress 10
	/// gives "+10%".
	/// </summary>
	public void Initialize(QuestAward award, string questName, string npcId)
	{
		if (award.VirtualMoney > 0) {
			CreateAndPushItemToList("UI/Coin", string.Format("+{0}", award.VirtualMoney));
		}

		if (award.RealMoney > 0) {
			CreateAndPushItemToList("UI/Diamond", string.Format("+{0}", award.RealMoney));
		}

		if (award.Experience > 0) {
			CreateAndPushItemToList("UI/Exp", string.Format("+{0}", award.Experience));
		}

		foreach (AwardItem item in award.RigItems) {
			CreateAndPushItemToList(string.Format("Items/{0}", item.ItemId), string.Format("x{0}", item.Quantity));
		}

		foreach (AwardItem item in award.ChestItems){
			CreateAndPushItemToList(string.Format("Items/{0}", item.ItemId), string.Format("x{0}", item.Quantity));
		}

		if(award.PortalProgress > 0)
		{
			CreateAndPushItemToList("UI/Portal", string.Format("+{0}%", award.PortalProgress));
		}

		GameObject icon = Instantiate(Resources.Load(string.Format("Items/{0}", npcId))) as GameObject;
		icon.transform.parent = iconPivot;
		icon.transform.localPosition = new Vector3(0f, 0f, -1f);

		captionLabel.Text = string.Format(LocalizedData.GetString("Code.Book.FinishedText"), questName);
		this.questName = questName;
	}
}
