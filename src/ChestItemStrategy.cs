/*
 * While a chest item is dragged, each empty room slot whose slot type matches the item's SlotType
 * is highlighted. When the drag is dropped, cancelled or finishes cancelling, every room slot is
 * dehighlighted. Pointer input is ignored.
 */
using UnityEngine;

public class ChestItemStrategy : IDroppable
{
    public void OnEZDragDrop(EZDragDropParams param, ItemView itemView)
    {
        if (param.evt == EZDragDropEvent.Begin)
        {
            foreach (var view in RoomView.Instance.roomSlotViews)
            {
                if (itemView.Item is ChestItem)
                {
                    var item = (ChestItem) itemView.Item;
                    if (item.SlotType == view.slotType && view.Item == null)
                    {
                        view.Highlight(item);                        
                    }
                }
            }
        }

        if (param.evt == EZDragDropEvent.CancelDone || param.evt == EZDragDropEvent.Cancelled || param.evt == EZDragDropEvent.Dropped)
        {
			foreach (var view in RoomView.Instance.roomSlotViews)
			{
				view.Dehighlight();
			}
        }
    }

    public void OnInput(POINTER_INFO ptr, ItemView item)
    {
    }
}
