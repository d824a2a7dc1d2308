/*
 * A slot in a house room that displays a mounted chest item. In design mode it accepts a dropped
 * chest item of the matching slot type by asking the server's PetUpdateStrategy to mount it. Item
 * changes only through PlaceItemInSlot and UnmountItem. The delete button appears only in design
 * mode while the slot holds an item, and it calls UnMount, which sends an unmount request. Design
 * mode events are handled only while the slot is enabled.
 */
using System;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RoomSlotView : MonoBehaviour
{
    public GameObject mountedObject;
    public int slotIndex;
    public int roomIndex;
    public HouseSlotType slotType;
    private GameObject preview;
	public UIButton deleteButton;
    public ChestItem Item { get; private set; }    

    /// <summary>
    /// Places chest item in slot.
    /// </summary>
    /// <returns>True if successfully placed, else false</returns>
    public bool PlaceItemInSlot(ChestItem item)
    {
        // If the prefab path loads nothing, an error is logged, the slot is left unchanged and
        // false is returned.
        var itemToInstantiate = Resources.Load(item.Prefab);
        if(itemToInstantiate != null)
        {
            this.Item = item;
            // The model is created at the slot's position and rotation but is not parented to the
            // slot.
            mountedObject = (GameObject)Instantiate(
                itemToInstantiate, 
                transform.position, 
                transform.rotation);                                                                         
            // The button only becomes visible if design mode is active.
            ShowDeleteButton();            
            return true;
        }
        else
        {
            Debug.LogError("Error loading : " + item.Prefab);
        }
        return false;
    }

    public void UnmountItem()
    {
        // Item is cleared only when a model is mounted. With no model, nothing changes.
        if(mountedObject != null)
        {
            Item = null;
            Destroy(mountedObject);
            HideDeleteButton();
        }
    }

    void OnEZDragDrop(EZDragDropParams param)
    {
        // Outside design mode drops are ignored entirely, including removal of the preview.
        if(!DesingModeController.InDesignMode)
        {
            return;
        }
        if(param.evt == EZDragDropEvent.Dropped)
        {
            var item = param.dragObj.transform.GetComponent<ItemView>();
            if(item != null && item.Item is ChestItem)
            {
                var chestItem = (ChestItem)item.Item;
                // Only an empty slot with the same slot type accepts the item. Without an update
                // strategy, the drop is left unhandled.
                if(chestItem.SlotType == this.slotType && Item == null)
                {                    
                    PetUpdateStrategy updateStrategy = PhotonServer.Instance.GetStrategy<PetUpdateStrategy>();
                    if(updateStrategy != null)
                    {                        
                        updateStrategy.MountChestItem(chestItem.Id, roomIndex, slotIndex);                        
                        // The drop is marked handled once the request is sent, before any reply.
                        // The item appears later through PlaceItemInSlot.
                        param.dragObj.DropHandled = true;
                    }                    
                }               
            } 
            // The preview is removed after every drop in design mode, whether or not the drop was
            // accepted.
            Dehighlight();
        }
    }

    void OnEnable()
    {
        // The button is hidden on enable and shown again only once design mode is entered with an
        // item present.
        deleteButton.gameObject.SetActiveRecursively(false);
        DesingModeController.EnteringDesignMode += new EventHandler(DesingModeController_EnteringDesignMode);
        DesingModeController.LeavingDesignMode += new EventHandler(DesingModeController_LeavingDesignMode);
    }

    void DesingModeController_LeavingDesignMode(object sender, EventArgs e)
    {
        //Invoked when user exits design mode, hides delete button
        HideDeleteButton();    
    }


    void DesingModeController_EnteringDesignMode(object sender, EventArgs e)
    {
        //Invoked when user enters design mode, shows delete button if slot in not empty        
        ShowDeleteButton();
    }

    void OnDisable()
    {
        DesingModeController.EnteringDesignMode -= DesingModeController_EnteringDesignMode;
        DesingModeController.LeavingDesignMode -= DesingModeController_LeavingDesignMode;
    }

    public void UnMount()
    {
        // Nothing is sent for an empty slot, or when there is no update strategy. The slot itself
        // is only cleared later through UnmountItem.
        if(Item != null)
        {
            PetUpdateStrategy updateStrategy = PhotonServer.Instance.GetStrategy<PetUpdateStrategy>();
            if(updateStrategy != null)
            {               
                updateStrategy.UnmountChestItem(this.Item.Id, roomIndex, slotIndex);
            }    
        }
    }

    public void Highlight(ChestItem item)
    {
        var itemToInstantiate = Resources.Load(item.PreviewPrefab);
        // The preview is created at the slot's position and rotation, and Dehighlight destroys the
        // one stored here.
        preview = (GameObject)Instantiate(itemToInstantiate, transform.position, transform.rotation);
    }

    public void Dehighlight()
    {
        if(preview != null)
        {
            Destroy(preview);
        }
    }

    public void ShowDeleteButton()
    {
        if(Item != null && DesingModeController.InDesignMode)
        {
            deleteButton.gameObject.SetActiveRecursively(true);            
            // The click target is set each time the button is shown, pointing the button at this
            // slot's UnMount.
            deleteButton.scriptWithMethodToInvoke = this;
            deleteButton.methodToInvoke = "UnMount";    
        }        
    }
    
    public void HideDeleteButton()
    {
        deleteButton.gameObject.SetActiveRecursively(false);
    }
}
