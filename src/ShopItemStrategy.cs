/*
 * Input handler for shop item icons. Drag and drop does nothing. A tap opens the item's details in
 * the shop controller and asks it to scroll the list when the tapped icon is clipped.
 */
using UnityEngine;

public class ShopItemStrategy : IDroppable
{
    public ShopItemStrategy(ShopController controller)
    {
        this.ShopController = controller;
    }

    public ShopController ShopController { get; private set; }

    public void OnEZDragDrop(EZDragDropParams param, ItemView item)
    {
        // do nothing
    }

    public void OnInput(POINTER_INFO ptr, ItemView item)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            bool moveList = false;
            if (item.Clipped)
            {
                moveList = true;
            }
            this.ShopController.ShowItemInfo(item.Item, moveList);
            SoundPlayer.PlaySound("ButtonClick");
        }    
    }
}
