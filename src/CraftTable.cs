/*
 * A button that acts as the crafting table's drop target and keeps the item views placed on it. An
 * ItemView dropped from elsewhere is handed to LabCraftingController, which takes it out of the
 * chest and calls AddItem back. Whether a view is on the table is decided by its transform parent,
 * not by the list. The collider is shrunk from the size read in Start and reapplied on every input
 * and drag-drop event.
 */
using System.Collections.Generic;
using UnityEngine;

public class CraftTable : UIButton
{
    public LabCraftingController LabCraftingController;

    /// <summary>
    /// The collider size read once in Start. ResizeBoxCollider always derives from this stored
    /// value, so repeated calls do not keep shrinking it; for example, 400x300 always becomes
    /// 300x210.
    /// </summary>
    private Vector3 boxColliderSize;

    private IList<ItemView> items = new List<ItemView>();

    public override void Start()
    {
        base.Start();

        var boxCollider = this.gameObject.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            this.boxColliderSize = boxCollider.size;
            this.ResizeBoxCollider();
        }
    }

    public override void OnInput(POINTER_INFO ptr)
    {
        base.OnInput(ptr);
        this.ResizeBoxCollider();
    }

    public void OnEZDragDrop(EZDragDropParams param)
    {
        this.ResizeBoxCollider();
        // Only the Dropped event acts. A drop of something without an ItemView is left unhandled.
        if (param.evt == EZDragDropEvent.Dropped)
        {
            var itemView = param.dragObj.gameObject.GetComponent<ItemView>();
            if (itemView != null && !this.IsInTable(itemView))
            {
                this.LabCraftingController.MoveItemFromInventoryToTable(itemView);
                param.dragObj.DropHandled = true;
            }
            else if (itemView != null && this.IsInTable(itemView))
            {
                param.dragObj.DropHandled = true;
            }
        }
    }

    public void AddItem(ItemView item)
    {
        AssertUtils.NotNull(item, "item");

        // Reparenting is what IsInTable checks, so from here on the view counts as being on the
        // table.
        item.transform.parent = this.transform;

        this.items.Add(item);
    }

    public void RemoveItem(ItemView item)
    {
        AssertUtils.NotNull(item, "item");

        this.items.Remove(item);
        // The view's GameObject is destroyed, so callers must not use the view after removing it.
        Destroy(item.gameObject);
    }

    public int ItemsCount
    {
        get
        {
            return this.items.Count;
        }
    }

    /// <summary>
    /// Items are indexed in the order they were added; removing one shifts the later ones down.
    /// </summary>
    public ItemView this[int index]
    {
        get
        {
            return this.items[index];
        }
    }

    public bool IsInTable(ItemView itemView)
    {
        AssertUtils.NotNull(itemView, "itemView");

        return 
            itemView.transform.parent == this.transform;
    }

    private void ResizeBoxCollider()
    {
        BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3(this.boxColliderSize.x - 100, this.boxColliderSize.y - 90, this.boxColliderSize.z);
    }
}
