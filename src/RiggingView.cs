/*
 * Runs the pet equipment screen: rig slots for equipped items, a scroll list of bag or chest slots
 * in rows of two, a preview model of the pet, stat labels and an item details panel. Each Select
 * method destroys the item views it created, clears the details, rebuilds the rig slots and then
 * fills the list for one category. Created views are collected in itemViews so ClearViews can
 * destroy them. Stats refresh on StatsUpdated, and any chest change rebuilds the food view. The
 * handlers are attached only if Game.MyPet exists when the view is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Games.BattleForNiria.Common.Serialization;
using UnityEngine;

public class RiggingView : BaseItemController
{
    public RecyclebinView recycler;
    [SerializeField]
    private UIButton backButton;

    [SerializeField]
    private UIScrollListExtended ItemsList;

    [SerializeField]
    private GameObject locker;

    [SerializeField]
    private GameObject bagSlotPrefab;

    [SerializeField]
    private GameObject chestSlotPrefab;

    [SerializeField]
    private Transform defaultPetPosition;

    [SerializeField]
    private Transform rigSlotsPositions;

    [SerializeField]
    private UISlider slider;

    [SerializeField]
    private SpriteText statLabel;

    [SerializeField]
    private SpriteText levelLabel;

    [SerializeField]
    private SpriteText expLabel;

    [SerializeField]
    private SpriteText itemName;

    [SerializeField]
    private SpriteText itemDetails;

    [SerializeField]
    private UIProgressBar expProgress;

    [SerializeField]
    private ItemIconDetails iconDetails;

    /// <summary>
    /// Slots per list row. Capacities are divided by it with integer division, so a bag capacity of
    /// 7 gives 3 rows of 2.
    /// </summary>
    private const int ItemsInRow = 2;

    private const int VisibleItems = 2;

    /// <summary>
    /// Together with ItemSpacing this puts the two slots of a row at x = ±46, which is half of 90 +
    /// 2.
    /// </summary>
    private const int ItemWidth = 90;

    private const int ItemSpacing = 2;

    /// <summary>
    /// Set by whichever list fill ran last: the padded chest count or the bag capacity.
    /// </summary>
    private int currentInventoryCapacity;

    /// <summary>
    /// Every ItemView created for rig, bag or chest slots, so that ClearViews can destroy them
    /// before a rebuild.
    /// </summary>
    private List<GameObject> itemViews = new List<GameObject>();

    private PreviewPet previewPet;

    private SlotView selectedSlotView;

    /// <summary>
    /// Scale used for ages other than Teen and Adult. InitializePetView overwrites it with the
    /// young or adult value, which then stays in place for later calls.
    /// </summary>
    public float petScale = 30;
    public float petScaleYoung = 26;
    public float petScaleAdult = 22;

    // Properties

    public List<RigSlotView> RigSlotViews
    {
        get;
        set;
    }

    // Methods

    protected void Start()
    {
        // The back button is wired at runtime to the first UIRiggingViewController in the scene,
        // and it calls CloseInventory by name.
        UIRiggingViewController viewController = (UIRiggingViewController)FindObjectOfType(typeof(UIRiggingViewController));
        this.backButton.scriptWithMethodToInvoke = viewController;
        this.backButton.methodToInvoke = "CloseInventory";

        // The locker starts hidden. LockViewForTime shows it for a given time.
        this.locker.SetActiveRecursively(false);

        // List settings are applied before SelectRigItems adds rows, so the new rows use the
        // configured spacing and orientation.
        this.InitializeList();
        this.SelectRigItems();
        this.UpdateStats();
    }

    protected void OnEnable()
    {
        // If there is no pet when the view is enabled, no handlers are attached, and OnDisable
        // makes the same check.
        if (Game.MyPet != null)
        {
            Game.MyPet.StatsUpdated += this.MyPet_StatsUpdated;
            Game.MyPet.Chest.ChestChanged += 
                this.Chest_ChestChanged;
        }
    }

    protected void OnDisable()
    {
        if (Game.MyPet != null)
        {
            Game.MyPet.StatsUpdated -= this.MyPet_StatsUpdated;
            Game.MyPet.Chest.ChestChanged -=
                this.Chest_ChestChanged;
        }
    }

    public void LockViewForTime(float time)
    {
        StartCoroutine(this.LockUnlockViewWithDelay(time));
    }

    public void UnlockSlots()
    {
        // The loop bound comes from the model's slot count, but it indexes RigSlotViews. That list
        // must already have been filled by InitializeRigSlotViews from the same slot list.
        for (int i = 0; i < Game.MyPet.Rigging.RigSlots.Count; i++)
        {
            RigSlotViews[i].RigSlot.Unlock();
            RigSlotViews[i].SetNormalState();
        }
    }

    public void DressItem(RigItem item)
    {
        // Dresses only when the item is not already worn. The layer is reset on every call so that
        // newly added pieces render on the UI layer.
        if (!previewPet.PetView.IsDressed(item))
        {
            previewPet.PetView.Dress(item);
        }
		previewPet.PetView.transform.SetLayerRecursively("UI");
    }

    public void UndressItem(RigItem item)
    {
        // Undresses only when the item is actually worn.
        if (previewPet.PetView.IsDressed(item))
        {
            previewPet.PetView.Undress(item);
        }
    }

    public void ApplyRigItems()
    {
        previewPet.PetView.DressAll();
		previewPet.PetView.transform.SetLayerRecursively("UI");
    }

    public void RepositionBagItems()
    {
        // The slider value is saved and restored around the rebuild, so the list keeps its scroll
        // position. Only the bag rows are rebuilt.
        float sliderPosition = this.slider.Value;
        this.ItemsList.ClearList(true);
        this.InitializeBagSlotViews();
        this.slider.Value = sliderPosition;
    }

    public void RepositionBagItems(float time)
    {
        // The rebuild is deferred by the given number of seconds through a coroutine.
        StartCoroutine(this.RepositionWithDelay(time));
    }

    /// <summary>
    /// This is the only category that also rebuilds the pet preview.
    /// </summary>
    public void SelectRigItems()
    {
        this.ClearViews();
        this.DeselectItem();
        this.InitializeRigSlotViews();
        this.InitializeBagSlotViews();
        this.InitializePetView();
    }

    public void SelectFoodItems()
    {
        this.ClearViews();
        this.DeselectItem();
        this.InitializeRigSlotViews();
        // Food gets draggable views with ChestItemStrategy. Resources and elixirs below pass null
        // and get simple views instead.
        this.InitializeChestSlots(
            Game.MyPet.Chest.Food,
            new ChestItemStrategy());
    }

    public void SelectResoursesItems()
    {
        this.ClearViews();
        this.DeselectItem();
        this.InitializeRigSlotViews();
        this.InitializeChestSlots(
            Game.MyPet.Chest.Resources,
            null);
    }

    public void SelectElicsItems()
    {
        this.ClearViews();
        this.DeselectItem();
        this.InitializeRigSlotViews();
        this.InitializeChestSlots(
            Game.MyPet.Chest.Elixirs,
            null);
    }

    public void SaveSelectedSlot(SlotView slotView)
    {
        // Only the slot is remembered here. UnselectSlot later re-enables its control.
        this.selectedSlotView = slotView;
    }

    public void UnselectSlot()
    {
        // Does nothing when no slot was saved. Otherwise it re-enables the slot's control, forgets
        // it and clears the details panel.
        if (this.selectedSlotView != null)
        {
            this.selectedSlotView.controlIsEnabled = true;
            this.selectedSlotView = null;
            this.DeselectItem();
        }
    }

    public void DisplayItemInfo(Item item)
    {
        // Fills the icon, name and description from the item. DeselectItem clears the same three.
        this.iconDetails.ShowIcons(item);
        this.itemName.Text = item.Name;
        this.itemDetails.Text = item.Description;
    }

    // Private methods

    private void MyPet_StatsUpdated(object sender, EventArgs e)
    {
        UpdateStats();
    }

    private void UpdateStats()
    {
        PlayerPet myPet = Game.MyPet;
        // Five lines: health, energy out of maximum, defence and attack. The int casts cut off
        // fractions, so a defence of 12.7 shows as 12.
        statLabel.Text = string.Format(
            "{0}\n{1}/{2}\n{3}\n{4}", 
            myPet.HealthWithEffects,
            myPet.Energy,
            myPet.MaxEnergyWithEffects,
            (int)myPet.DefenceWithEffects,
            (int)myPet.AttackWithEffects);

        this.expLabel.Text = string.Format(
            "{0}/{1}", 
            myPet.Experience, 
            myPet.MaxLevelExperience);
        
        this.levelLabel.Text = myPet.Level.ToString();
        // The progress bar takes the pet's experience percentage as computed by GetExpPercentage.
        this.expProgress.Value = myPet.GetExpPercentage();
    }

    private IEnumerator LockUnlockViewWithDelay(float t)
    {
        this.locker.SetActiveRecursively(true);
        yield return new WaitForSeconds(t);
        this.locker.SetActiveRecursively(false);
    }

    private IEnumerator RepositionWithDelay(float time)
    {
        yield return new WaitForSeconds(time);
        this.RepositionBagItems();
    }

    private void Chest_ChestChanged(object sender, ChestChangedEventArgs e)
    {
        // Any chest change switches the list to food items, whichever category was showing.
        this.SelectFoodItems();
    }

    private void InitializePetView()
    {
        // Teen uses petScaleYoung and Adult uses petScaleAdult. Any other age keeps the current
        // petScale.
        switch(Game.MyPet.Age)
        {
            case Age.Teen:
                petScale = petScaleYoung;
                break;
            case Age.Adult:
                petScale = petScaleAdult;
                break;
            default:
                break;
        }
        
        // An existing preview is destroyed and the method calls itself once. The second call finds
        // no preview and builds a fresh one from the current pet.
        if (this.previewPet == null)
        {
            this.previewPet = PetLoader.InstantiatePreviewPetView(
                Game.MyPet, 
                this.defaultPetPosition.position,
                this.defaultPetPosition.rotation);
            // The preview is parented before scaling, so the scale is relative to
            // defaultPetPosition.
            this.previewPet.PetView.transform.parent = this.defaultPetPosition;
            
            this.previewPet.PetView.transform.localScale = new Vector3(petScale, petScale, petScale);
            this.previewPet.PetView.transform.SetLayerRecursively(LayerMask.NameToLayer("UI"));
        }
        else
        {
            Destroy(this.previewPet.PetView.gameObject);
            this.previewPet = null;
            this.InitializePetView();
        }
    }

    private void InitializeChestSlots(IList<ChestSlot> chestSlots, IDroppable dropStrategy = null)
    {
        // Pads the capacity to at least 8 and to an even number. For example, 5 slots become 8, or
        // 4 rows, and 9 slots become 10, or 5 rows; the extra slots stay empty.
        this.currentInventoryCapacity = chestSlots.Count;

        if (this.currentInventoryCapacity < 8)
        {
            this.currentInventoryCapacity = 8;
        }

        if (this.currentInventoryCapacity % 2 != 0)
        {
            this.currentInventoryCapacity++;
        }

        int count = this.currentInventoryCapacity / RiggingView.ItemsInRow;

        // Advances only when a slot is filled. Since slots are filled in order, it matches index
        // while chest slots remain.
        int currentSlotIndex = 0;

        for (int i = 0; i < count; i++)
        {
            GameObject item = new GameObject("Group#" + i);
            item.AddComponent<UIListItemContainer>();

            for (int j = 0; j < RiggingView.ItemsInRow; j++)
            {
                int index = i * RiggingView.ItemsInRow + j;
                GameObject slotGameObject = (GameObject)Instantiate(
                    this.chestSlotPrefab);
                slotGameObject.transform.parent = item.transform;

                // For j = 0 this gives x = -46 and for j = 1 it gives +46, so the first slot is on
                // the left. Bag rows below use the opposite sign.
                float x = -1.0f * Mathf.Pow(-1.0f, j) * (RiggingView.ItemWidth + RiggingView.ItemSpacing) * 0.5f;
                slotGameObject.transform.position = new Vector3(x, 0, 0);
                slotGameObject.name = "Slot#" + index;

                // Positions beyond the chest's slot count are left as empty placeholders with no
                // slot data.
                if (chestSlots.Count > currentSlotIndex)
                {
                    ChestSlotView slotView = slotGameObject.GetComponent<ChestSlotView>();

                    slotView.RiggingView = this;
                    slotView.ChestSlot = chestSlots[currentSlotIndex];
                    slotView.ItemsCount = slotView.ChestSlot.ItemsCount;
                    ItemView itemView = dropStrategy == null ?
                                        this.CreateSimpleItemView(slotView.ChestSlot.ChestItem) :
                                        this.CreateDraggableItemView(slotView.ChestSlot.ChestItem, dropStrategy);

                    // The selector links the view to its slot view and to this screen for
                    // selection handling.
                    itemView.Selector = new RiggingSelector(slotView, this);

                    itemView.transform.parent = slotView.transform;
                    // A local z of -1 places the item in front of its slot.
                    itemView.transform.localPosition = new Vector3(0, 0, -1);
                    this.itemViews.Add(itemView.gameObject);

                    currentSlotIndex++;
                }
            }

            this.ItemsList.AddItem(item);
        }
    }

    private void InitializeBagSlotViews()
    {
        // The bag capacity is used without padding. Slot index i*2+j reads BagSlots directly, so
        // BagSlots must hold at least the capacity rounded down to even.
        this.currentInventoryCapacity = Game.MyPet.Bag.CurrentCapacity;
        int count = this.currentInventoryCapacity / RiggingView.ItemsInRow;

        for (int i = 0; i < count; i++)
        {
            GameObject item = new GameObject("Group#" + i);
            item.AddComponent<UIListItemContainer>();

            for (int j = 0; j < RiggingView.ItemsInRow; j++)
            {
                int index = i * RiggingView.ItemsInRow + j;
                GameObject slotGameObject = (GameObject)Instantiate(
                    this.bagSlotPrefab);
                slotGameObject.name = "Slot#" + index;
                slotGameObject.transform.parent = item.transform;

                BagSlotView slotView = slotGameObject.GetComponent<BagSlotView>();

                float x = Mathf.Pow(-1.0f, j) * (RiggingView.ItemWidth + RiggingView.ItemSpacing) * 0.5f;
                slotGameObject.transform.position = new Vector3(x, 0, 0);

                slotView.RiggingView = this;
                slotView.BagSlot = Game.MyPet.Bag.BagSlots[index];

                // Empty bag slots get no item view.
                if (slotView.BagSlot.RigItem != null)
                {
                    ItemView itemView = this.CreateDraggableItemView(
                        slotView.BagSlot.RigItem, new RiggingItemStrategy(this));
                    itemView.Selector = new RiggingSelector(slotView, this);

                    itemView.transform.parent = slotView.transform;
                    itemView.transform.localPosition = new Vector3(0, 0, -1);
                    this.itemViews.Add(itemView.gameObject);
                }
            }

            this.ItemsList.AddItem(item);
        }
    }

    private void InitializeRigSlotViews()
    {
        // The list is replaced on every call. Slot views are the pre-placed children of
        // rigSlotsPositions, with child i used for rig slot i, so there must be at least as many
        // children as rig slots.
        this.RigSlotViews = new List<RigSlotView>();

        List<RigSlot> slots = Game.MyPet.Rigging.RigSlots;
        for (int i = 0; i < slots.Count; i++)
        {
            RigSlot rigSlot = slots[i];
            Transform rigSlotTransform = this.rigSlotsPositions.GetChild(i);
            RigSlotView slotView = rigSlotTransform.GetComponent<RigSlotView>();
            
            this.RigSlotViews.Add(slotView);

            slotView.RiggingView = this;
            slotView.RigSlot = rigSlot;

            if (rigSlot.RigItem != null)
            {
                ItemView itemView = this.CreateDraggableItemView(
                    rigSlot.RigItem, new RiggingItemStrategy(this));
                itemView.Selector = new RiggingSelector(slotView, this);
                // Equipped items are parented to the rig slot's transform, not to the scroll list.
                itemView.transform.parent = rigSlotTransform.transform;
                itemView.transform.localPosition = new Vector3(0, 0, -1);
                this.itemViews.Add(itemView.gameObject);
            }

            // Every rig slot is reset to its normal colour, whether or not it holds an item.
            slotView.SetNormalState();
        }
    }

    private void InitializeList()
    {
        this.ItemsList.itemSpacing = RiggingView.ItemSpacing;
        // Two rows are visible at once, laid out vertically.
        this.ItemsList.visibleItemsCount = RiggingView.VisibleItems;
        this.ItemsList.orientation = UIScrollList.ORIENTATION.VERTICAL;
        this.ItemsList.extraEndSpacing = -1;
    }

    private void ClearViews()
    {
        if (this.itemViews.Count > 0)
        {
            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet. ClearList then removes the rows themselves.
            for (int i = this.itemViews.Count - 1; i >= 0; i--)
            {
                Destroy(this.itemViews[i]);
                this.itemViews.RemoveAt(i);
            }
        }

        this.itemViews.Clear();
        this.ItemsList.ClearList(true);
    }

    private ItemView CreateSimpleItemView(Item itemToCreate)
    {
        GameObject itemObj =
            Resources.Load("Items/" + itemToCreate.Id) as GameObject;
        AssertUtils.NotNull(itemObj, itemToCreate.Id);

        GameObject item = Instantiate(itemObj) as GameObject;
        ItemView itemView = item.GetComponent<ItemView>();

        itemView.DragOffset = 250;
        itemView.Item = itemToCreate;
        // Simple views get a SimpleIconStrategy and are not flagged as draggable, unlike the views
        // made below.
        itemView.DropStrategy = new SimpleIconStrategy(itemView);
        itemView.transform.name = itemToCreate.Name;

        return itemView;
    }

    private ItemView CreateDraggableItemView(Item itemToCreate, IDroppable dropStrategy)
    {
        GameObject itemObj =
            Resources.Load("Items/" + itemToCreate.Id) as GameObject;
        AssertUtils.NotNull(itemObj, itemToCreate.Id);

        GameObject item = Instantiate(itemObj) as GameObject;
        ItemView itemView = item.GetComponent<ItemView>();

        itemView.DragOffset = 250;
        itemView.Item = itemToCreate;
        // The caller picks the drop behaviour, such as RiggingItemStrategy or ChestItemStrategy.
        itemView.DropStrategy = dropStrategy;
        itemView.isDraggable = true;
        itemView.transform.name = itemToCreate.Name;

        return itemView;
    }

    private void DeselectItem()
    {
        this.iconDetails.HideIcons();
        this.itemName.Text = string.Empty;
        this.itemDetails.Text = string.Empty;
    }
}
