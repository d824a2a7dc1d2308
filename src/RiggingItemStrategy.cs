/*
 * Drives drag and drop of rig items between bag slots and worn rig slots for the rigging view
 * given at construction. itemView is the view owning this strategy, and param.dragObj is the
 * dragged view. A drag start empties the item's slot, recalculates effects and locks the rig slots
 * the item cannot go to. A drop swaps two bag items, or dresses and undresses when the types match
 * and the target slot is unlocked. A cancel puts the item back in the remembered slot.
 */
using System.Collections;
using UnityEngine;

public class RiggingItemStrategy : IDroppable
{
    /// <summary>
    /// Holds the slot the item left at drag start. It is set back to null once the item is dropped
    /// on another view or restored, so a later cancel has nothing to restore.
    /// </summary>
    public Slot lastSlot;
    private const float TimeToMove = 0.5f;

    private float pressTime = 0;

    public float holdToDelete = 1;

    private RiggingView riggingView;

    public RiggingItemStrategy(BaseItemController controller)
    {
        riggingView = (RiggingView) controller;
    }

    public void OnEZDragDrop(EZDragDropParams param, ItemView itemView)
    {
        var myPet = Game.MyPet;

        var srcItemView = (ItemView) param.dragObj;
        var dstItemView = itemView;

        var srcItem = srcItemView.Item as RigItem;
        var dstItem = (RigItem) dstItemView.Item;

        switch (param.evt)
        {
            case EZDragDropEvent.Begin:

                // The slot is remembered before ClearSlot so that a cancel can refill it; the
                // item's own Slot still points there.
                lastSlot = dstItem.Slot;
                // The recycler is opened only when the item comes from a bag slot, not from a worn
                // rig slot.
                if (!(lastSlot is RigSlot)) riggingView.recycler.PreOpen();
                dstItem.Slot.ClearSlot();

                Game.MyPet.RecalculateEffects();

                if (Game.MyPet.ValidateItem(dstItem))
                {
                    // A valid item leaves only the rig slots of its own type unlocked, and an
                    // invalid one locks all of them; every slot is highlighted in both cases.
                    for (var i = 0; i < myPet.Rigging.RigSlots.Count; i++)
                    {
                        if (dstItem.RigType != myPet.Rigging.RigSlots[i].RigType)
                        {
                            riggingView.RigSlotViews[i].RigSlot.Lock();
                        }
                        riggingView.RigSlotViews[i].HighlightSlot();
                    }
                }
                else
                {
                    for (var i = 0; i < myPet.Rigging.RigSlots.Count; i++)
                    {
                        riggingView.RigSlotViews[i].RigSlot.Lock();
                        riggingView.RigSlotViews[i].HighlightSlot();
                    }
                }

                break;

            case EZDragDropEvent.Dropped:
                riggingView.recycler.Close();

                if (srcItemView != itemView)
                {
                    lastSlot = null;

                    if (srcItem != null && !(srcItem.Slot is RigSlot) && !(dstItem.Slot is RigSlot))
                    {
                        SwapItems(srcItemView, dstItemView, param);
                        break;
                    }

                    if (srcItem != null && srcItem.RigType == dstItem.RigType && !dstItem.Slot.IsLocked && Game.MyPet.ValidateItem(dstItem))
                    {
                        // When the dragged item was worn, it is taken off and the target is put
                        // on; otherwise the target is taken off and the dragged item is put on.
                        // SwapItems then exchanges their slots.
                        if (srcItem.Slot is RigSlot)
                        {
                            riggingView.UndressItem(srcItem);
                            riggingView.DressItem(dstItem);
                        }
                        else
                        {
                            riggingView.UndressItem(dstItem);
                            riggingView.DressItem(srcItem);
                        }

                        SwapItems(srcItemView, dstItemView, param);

                    }
                }

                break;

            case EZDragDropEvent.Cancelled:

                if (srcItem != null && lastSlot != null)
                {
                    // Both branches refill the remembered slot and relink the item to it. RigSlot
                    // derives from BagSlot, so a worn slot also matches the first test.
                    if (lastSlot is RigSlot)
                    {

                        ((RigSlot) lastSlot).RigItem = srcItem;
                        srcItem.Slot = lastSlot;

                        srcItemView.transform.parent = itemView.transform;
                        param.dragObj.DropHandled = true;
                        lastSlot = null;
                    }
                    else if (lastSlot is BagSlot)
                    {

                        ((BagSlot) lastSlot).RigItem = srcItem;
                        srcItem.Slot = lastSlot;

                        srcItemView.transform.parent = itemView.transform;
                        srcItemView.DropHandled = true;
                        lastSlot = null;
                    }

                    riggingView.UnlockSlots();
                    Game.MyPet.RecalculateEffects();
                }
                break;
        }
    }

    public virtual void OnInput(POINTER_INFO ptr, ItemView item)
    {
    }

    private void SwapItems(ItemView srcItemView, ItemView dstItemView, EZDragDropParams param)
    {
        var srcParent = srcItemView.transform.parent;
        var dstParent = dstItemView.transform.parent;

        var srcItem = (RigItem) srcItemView.Item;
        var dstItem = (RigItem) dstItemView.Item;

        Slot srcSlot;
        Slot dstSlot;

        // The view whose parent has the larger z is passed to Z with the smaller parent z before
        // the two views trade parents.
        if (srcParent.position.z < dstParent.position.z)
        {
            dstItemView.transform.Z(srcParent.position.z);
        }
        else
        {
            srcItemView.transform.Z(dstParent.position.z);
        }


        srcItemView.transform.parent = dstParent;

        var srcArgs = new Hashtable();
        // Each view tweens to its new parent's x and y at one unit below its own current z, and
        // iTween calls EasingFinished on that view when done.
        srcArgs.Add("position", new Vector3(dstParent.position.x, dstParent.position.y, srcItemView.transform.position.z - 1));
        srcArgs.Add("easetype", iTween.EaseType.easeOutExpo);
        srcArgs.Add("time", TimeToMove);
        srcArgs.Add("oncomplete", "EasingFinished");
        srcArgs.Add("oncompletetarget", srcItemView.gameObject);
        iTween.MoveTo(srcItemView.gameObject, srcArgs);

        dstItemView.transform.parent = srcParent;

        var dstArgs = new Hashtable();
        dstArgs.Add("position", new Vector3(srcParent.position.x, srcParent.position.y, dstItemView.transform.position.z - 1));
        dstArgs.Add("easetype", iTween.EaseType.easeOutExpo);
        dstArgs.Add("time", TimeToMove);
        dstArgs.Add("oncomplete", "EasingFinished");
        dstArgs.Add("oncompletetarget", dstItemView.gameObject);
        iTween.MoveTo(dstItemView.gameObject, dstArgs);
        
        // Both slots are read before either is written, so neither link is lost; the BagSlot casts
        // also cover RigSlot, which derives from BagSlot.
        srcSlot = srcItem.Slot;
        dstSlot = dstItem.Slot;

        ((BagSlot) srcSlot).RigItem = dstItem;
        ((BagSlot) dstSlot).RigItem = srcItem;

        srcItem.Slot = dstSlot;
        dstItem.Slot = srcSlot;

        riggingView.UnlockSlots();
        Game.MyPet.RecalculateEffects();
        // Input is locked, and the bag is repositioned after 0.5 + 0.1 = 0.6 s, once both tweens
        // have ended.
        riggingView.LockViewForTime(TimeToMove + 0.1f);
        riggingView.RepositionBagItems(TimeToMove + 0.1f);

        param.dragObj.DropHandled = true;
    }
}
