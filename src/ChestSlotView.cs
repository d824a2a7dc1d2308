/*
 * Displays a chest slot's stack count through the number widget and renders with the UI manager's
 * camera. The count setter updates the widget at once, and Start reapplies the stored value so a
 * count set earlier is shown.
 */
using UnityEngine;

public class ChestSlotView : SlotView
{
    [SerializeField]
    private iOsStyleNumber number;

    private int itemsCount;

    public ChestSlot ChestSlot
    {
        get { return (ChestSlot) Slot; }
        set { Slot = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        RenderCamera = UIManager.instance.camera;
    }

    public int ItemsCount
    {
        get { return itemsCount; }
        set
        {
            itemsCount = value;
            SetValue(itemsCount);
        }
    }

    public override void Start()
    {
        base.Start();
        SetValue(itemsCount);
    }

    private void SetValue(int value)
    {
        number.SetValue(value);
    }
}
