/*
 * Scene singleton view of the pet's house room chosen by roomIndex. Start runs only if the pet and
 * its house exist, then collects every RoomSlotView in the scene and mounts the item of each taken
 * slot into the view with the matching index. RedrawRoom empties every slot view and refills them
 * from the given house. Mounting or unmounting throws when no view matches the index.
 */
using UnityEngine;
using games.BattleForNiria.Client.Networking;
using System;

public class RoomView : MonoBehaviour
{

    [SerializeField]
    int roomIndex = 0;

    private static RoomView instance;
    public static RoomView Instance
    {
        get
        {
            return instance;
        }
    }

    public RoomSlotView[] roomSlotViews;

    void Awake()
    {
        // The first instance wins. A later one removes only this component, not its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("Only one RoomView handler allowed in scene");
            Destroy(this);
            return;
        }
    }

    void Start()
    {
        if (Game.MyPet != null)
        {
            if (Game.MyPet.House != null)
            {
                Initialize();
            }
            else
            {
                iPetLogger.LogWarning(iPetLogger.LogTypes.UI, "HouseView: Critical error! Pet's house is not initialized yet!");
            }
        }
        else
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.UI, "HouseView: Critical error! Pet is not initialized yet!");
        }
    }

    void Initialize()
    {
        // Finds slot views across the whole scene, so slot indices must not repeat among them.
        roomSlotViews = (RoomSlotView[])FindObjectsOfType(typeof(RoomSlotView));

        InitMountSlots();

        iPetLogger.Log(iPetLogger.LogTypes.UI, "HouseView: Initializing mount slots");
    }

    void InitMountSlots()
    {
        if (Game.MyPet.House != null)
        {
            Room room = Game.MyPet.House.GetRoomByIndex(roomIndex);

            foreach (HouseSlot houseSlot in room.HouseSlots)
            {
                if (houseSlot.IsTaken)
                    MountItem(houseSlot);
            }
        }
        else
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.UI, "HouseView: Pet's house is null!");
        }
    }

    /// <summary>
    /// Linear search that returns the first view with that index, or null. It needs Initialize to
    /// have filled roomSlotViews.
    /// </summary>
    public RoomSlotView GetHouseSlotView(int slotIndex)
    {
        foreach (RoomSlotView roomSlotView in roomSlotViews)
        {
            if (roomSlotView.slotIndex == slotIndex)
            {
                return roomSlotView;
            }
        }

        return null;
    }

    public void UnmountItem(int slotIndex)
    {
        RoomSlotView houseSlotView = GetHouseSlotView(slotIndex);
        if (houseSlotView != null)
        {
            houseSlotView.UnmountItem();
        }
        else
        {
            throw new InvalidOperationException("Could not find slot to unmount item");
        }
    }

    public void MountItem(HouseSlot houseSlot)
    {
        RoomSlotView houseSlotView = GetHouseSlotView(houseSlot.Index);
        if (houseSlotView != null)
        {
            houseSlotView.PlaceItemInSlot(houseSlot.Item);
        }
        else
        {
            throw new InvalidOperationException("Could not find slot to mount item");
        }
    }

    /// <summary>
    /// The house comes from the caller, not from Game.MyPet.House.
    /// </summary>
    public void RedrawRoom(House house)
    {
        foreach (var item in roomSlotViews)
        {
            // Every slot is emptied before any slot is refilled, so items don't carry over from
            // the previous layout.
            UnmountItem(item.slotIndex);
        }

        Room room = house.GetRoomByIndex(roomIndex);
        foreach (var slotView in roomSlotViews)
        {
            HouseSlot houseSlot = room.GetSlotByIndex(slotView.slotIndex);
            if (houseSlot.IsTaken)
                MountItem(houseSlot);
        }
    }

}
