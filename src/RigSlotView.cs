using System.Collections;

using UnityEngine;

/// <summary>
/// Equipment slot view that accepts a dropped RigItem whose type matches and that is not locked.
/// </summary>
public class RigSlotView : SlotView
{

    #region Properties 
    /// <summary>
    /// Rig slot associated to this view. This property is a wrapper above Slot property. 
    /// Throws cast exception if try to set a Slot that is not RigSlot.
    /// </summary>
    public RigSlot RigSlot
    {
        // The cast throws when Slot holds something other than a RigSlot.
        get { return (RigSlot)Slot; }
        set { Slot = value; }
    }
    #endregion

    #region OnEZDragDrop
    /// <summary>
    /// EasyTouch event
    /// </summary>
    /// <param name="param"></param>
    public void OnEZDragDrop(EZDragDropParams param)
    {
        if ( param.evt == EZDragDropEvent.Dropped )
        {
            // The same time drives the move animation and, plus 0.1 s, the bag lock, so the lock
            // outlasts the animation.
            float nicetyAnimTime = 0.5f;
            ItemView itemView = (ItemView)param.dragObj;

            // set rigslot value
            if ( itemView.Item is RigItem )
            {
                RigItem rigItem = (RigItem)itemView.Item;
                // Items of the wrong type or dropped on a locked slot are not marked handled.
                if (rigItem.RigType == RigSlot.RigType && !RigSlot.IsLocked)    // drop the item to the rigslot
                {
                    RigSlot.RigItem = rigItem;
                    // Slot and item point at each other so either side can find the other.
                    rigItem.Slot = RigSlot;

                    // Parenting before the move makes the icon follow this slot.
                    itemView.transform.parent = transform;

                    GameObject go = param.dragObj.gameObject;
                    iTween.MoveTo(go, 
                        new Hashtable {{"position", 
                                new Vector3(transform.position.x, transform.position.y, transform.position.z-1)},
                            {"easetype", iTween.EaseType.easeOutExpo}, {"time", nicetyAnimTime}});

                    // recalculate effects
                    Game.MyPet.RecalculateEffects();

                    // unlock bag slots above riggingView
                    RiggingView.UnlockSlots();

                    // lock bag slots above riggingView for some time (nicety material)
                    RiggingView.LockViewForTime(nicetyAnimTime + 0.1f);

                    // dress a pet with new rig item
                    RiggingView.DressItem(rigItem);

                    // reposition rig view (nicety material too)
                    RiggingView.RepositionBagItems();

                    // Marking the drop handled keeps the item from being returned to where it was
                    // dragged from.
                    param.dragObj.DropHandled = true;
                }
            }
        }
    }
    #endregion
}
