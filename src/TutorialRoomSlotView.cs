/*
 * In tutorial design mode, accepts a dropped chest item of this slot's type into an empty slot,
 * destroys the dragged view and advances the tutorial.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TutorialRoomSlotView : RoomSlotView
{
    [SerializeField]
    private TutorialViewsController controller;

    //------------------------------------PUBLIC METHODS------------------------------------
    protected void OnEZDragDrop(EZDragDropParams param)
    {
        // Outside design mode every drag event is ignored.
        if(!TutorialDesignModController.InDesignMode)
        {
            return;
        }
        
        if (param.evt == EZDragDropEvent.Dropped)
        {
            ItemView item = param.dragObj.transform.GetComponent<ItemView>();

            if (item != null && item.Item is ChestItem)
            {
                ChestItem chestItem = (ChestItem) item.Item;

                if (chestItem.SlotType == this.slotType && Item == null)
                {
                    param.dragObj.DropHandled = true;

                    PlaceItemInSlot(chestItem);
                    Destroy(item.gameObject);

                    controller.MoveNext();
                }   
            }

            // The highlight is cleared after any drop, accepted or not.
            Dehighlight();
        }
    }
}
