/*
 * Handles drag-drop and taps for items on the lab crafting table. Dropping one table item onto
 * another asks the crafting controller to combine them, and a quick double tap on a table item
 * sends it back to the inventory. The item controller passed in must be a LabCraftingController,
 * because the constructor casts it.
 */
using UnityEngine;

public class CraftItemStrategy : IDroppable
{
    private int tap_count;
    private float pressTime;

    private CraftTable craftTable;
    private LabCraftingController labCraftingController;

    public CraftItemStrategy(BaseItemController itemController)
    {
        this.labCraftingController = (LabCraftingController)itemController;
        this.craftTable = this.labCraftingController.Table;
    }

    #region IDroppable implementation
    public void OnEZDragDrop(EZDragDropParams param, ItemView item)
    {
        // Only a cancelled drag that ended over some drop target is considered. DropHandled stays
        // unset when CraftItem returns false.
        if (param.evt == EZDragDropEvent.CancelDone && item.DropTarget != null)
        {
            var anotherItem = item.DropTarget.GetComponent<ItemView>();
            if (anotherItem != null && this.craftTable.IsInTable(item) && this.craftTable.IsInTable(anotherItem))
            {
                var result = this.labCraftingController.CraftItem(anotherItem, item);
                if (result)
                {
                    item.DropHandled = true;
                }
            }
        }
    }
    #endregion

    #region IInputHandler implementation
    public void OnInput(POINTER_INFO ptr, ItemView item)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            tap_count++;

            // For example, presses at 1.0 s and 1.3 s give tap_count 2 and a 0.3 s gap, so the
            // item moves. A gap over 0.4 s does nothing, and tap_count keeps growing because it is
            // reset only after a move.
            if (tap_count > 1 && Time.time - pressTime <= 0.4f && this.craftTable.IsInTable(item))
            {
                this.labCraftingController.MoveItemFromTableToInventory(item);
                tap_count = 0;
            }
            pressTime = Time.time;
        }
    }
    #endregion
}
