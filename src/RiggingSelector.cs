/// <summary>
/// Selection handler bound to one slot view: selecting an item clears the rigging view's previous
/// slot selection, records this slot, shows the item's info and disables this slot's control.
/// </summary>
public class RiggingSelector : IItemSelectable
{
	public RiggingSelector(SlotView slotView, RiggingView riggingView)
	{
		this.RiggingView = riggingView;
		this.SlotView = slotView;
	}

	public SlotView SlotView
	{
		get; private set;
	}

	public RiggingView RiggingView
	{
		get; private set;
	}

	public void Select (Item item)
	{
		RiggingView.UnselectSlot();
		RiggingView.SaveSelectedSlot(SlotView);		
		RiggingView.DisplayItemInfo(item);

		SlotView.controlIsEnabled = false;
	}
}
