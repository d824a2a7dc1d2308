/*
 * Handles a rig item view dropped onto a bag slot. The item and the slot are linked both ways, and
 * the view is reparented and tweened onto the slot. The rigging view then undresses the item,
 * unlocks the slots, blocks input during the move and repositions the bag.
 */
using System.Collections;
using UnityEngine;

public class BagSlotView : SlotView
{
    public BagSlot BagSlot
    {
        get { return (BagSlot) Slot; }
        set { Slot = value; }
    }

    public void OnEZDragDrop(EZDragDropParams param)
    {
        if (param.evt == EZDragDropEvent.Dropped)
        {
            const float TimeToMove = 0.5f;

            var srcItemView = param.dragObj as ItemView;

            var srcItem = srcItemView.Item as RigItem;

            param.dragObj.transform.parent = transform;
            BagSlot.RigItem = srcItem;

            srcItem.Slot = BagSlot;
            param.dragObj.DropHandled = true;

            var srcArgs = new Hashtable();
            srcArgs.Add("position", new Vector3(transform.position.x, transform.position.y, transform.position.z - 1));
            srcArgs.Add("easetype", iTween.EaseType.easeOutExpo);
            srcArgs.Add("time", TimeToMove);
            iTween.MoveTo(param.dragObj.gameObject, srcArgs);

            RiggingView.UndressItem(srcItem);

            RiggingView.UnlockSlots();
            // The lock lasts 0.1 s longer than the 0.5 s tween, 0.6 s in all, so input resumes
            // only after the move has ended.
            RiggingView.LockViewForTime(TimeToMove + 0.1f);
            RiggingView.RepositionBagItems();

        }
    }
}
