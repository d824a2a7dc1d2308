/*
 * Keeps one room view per scene and maps slot indices to slot views for mounting and unmounting
 * items. Awake keeps the first instance and destroys the game object of any later one. RedrawRoom
 * clears every slot, then mounts each taken slot of the room at roomIndex.
 */
using UnityEngine;

public class TutorialRoomView : MonoBehaviour
{
    private int roomIndex;

    public RoomSlotView[] roomSlotViews;

    private static TutorialRoomView instance;
    
    public static TutorialRoomView Instance
    {
		get
		{
			return instance;
		}
    }
    
	private void Awake()
	{
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
	}

    //------------------------------------PUBLIC METHODS------------------------------------
    public RoomSlotView GetHouseSlotView(int slotIndex)
    {
        // Returns the first view with a matching index, or null when none matches.
        foreach (var slotView in roomSlotViews)
        {
            if (slotView.slotIndex == slotIndex)
                return slotView;
        }

        return null;
    }

    public void UnmountItem(int slotIndex)
    {
        var houseSlotView = GetHouseSlotView(slotIndex);

        if (houseSlotView != null)
        {
            houseSlotView.UnmountItem();
        }
        else
        {
            // Unmount and mount throw when no slot view has the index.
            throw new System.InvalidOperationException("Could not find slot to unmount item");
        }
    }

    public void MountItem(HouseSlot houseSlot)
    {
        var houseSlotView = GetHouseSlotView(houseSlot.Index);

        if (houseSlotView != null)
        {
            houseSlotView.PlaceItemInSlot(houseSlot.Item);
        }
        else
        {
            throw new System.InvalidOperationException("Could not find slot to mount item");
        }
    }

    public void RedrawRoom(House house)
    {
        foreach (var slot in roomSlotViews)
        {
            // Every slot is emptied before mounting, so items from an earlier layout do not
            // remain.
            UnmountItem(slot.slotIndex);
        }

        Room room = house.GetRoomByIndex(roomIndex);
        foreach (var slotView in roomSlotViews)
        {
            var slot = room.GetSlotByIndex(slotView.slotIndex);
            if (slot.IsTaken)
            {
                MountItem(slot);
            }
        }
    }
}
