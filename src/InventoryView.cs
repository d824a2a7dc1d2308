using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Singleton panel that lists chest slots of the active tab's category and slides between two
/// positions one pivot distance apart.
/// </summary>
public class InventoryView : MonoBehaviour
{
    // Configurable Parameters
    public float hideTime = 1.0f;
    public AnimationCurve hideCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

    // Rig pivot (to calculate hide/show shifting)
    public Transform upPivot;
    public Transform downPivot;

    // tabs
    public UIButton[] tabs;
    public EZInputDelegate OnTabSwitch;
    public int activeTab; // current active tab

    // patterns
    public GameObject chestItemPatern;
    public GameObject chestSlotPatern;

    // reference to drop strategy
    private IDroppable dropStrategy;

    // Singleton implementation
    private static InventoryView instance;

    // prototype state
    private UIScrollListExtended uiScrollList;
    private Vector2 listAreaSize;
    private float screenWidth;
    private float screenHeight;
    private int tabsNumber = 5;

    private bool isVisible;
    public bool busy { get; private set; }
    private bool firstUpdate = true;

    private Transform revealButton;

    private int focusedItem;

    // handled chest
    private Chest chest;

    #region Unity Events
    protected virtual void OnEnable()
    {
        // Subscribed before Initialize runs so the delegate passed to each tab already contains
        // ButtonPressed.
        OnTabSwitch += new EZInputDelegate(ButtonPressed);
    }

    protected virtual void OnDisable()
    {
        // Removing a new delegate instance works because delegate equality compares target and
        // method, not the wrapper object.
        OnTabSwitch -= new EZInputDelegate(ButtonPressed);
    }

    protected virtual void OnDestroy()
    {
        if (chest != null)
        {
            // Unsubscribing keeps the chest from calling Recalculate on a destroyed view.
            chest.ChestChanged -= new EventHandler<ChestChangedEventArgs>(Chest_ChestChanged);
        }
    }

    private void Awake()
    {
        // The first instance to wake wins; later ones remove only this component, not their
        // GameObject.
        if (InventoryView.instance == null)
        {
            InventoryView.instance = this;
        }
        else
        {
            Debug.LogError("Only one InventoryView handler allowed in scene");
            Destroy(this);
        }
    }

    private void Update()
    {
        // Hiding is deferred to the first frame so pivots and the HideButton child are positioned
        // before the shift is computed.
        if (firstUpdate)
        {
            HideImmediate();
            firstUpdate = false;
        }
    }

    private void Chest_ChestChanged(object sender, EventArgs e)
    {
        Recalculate();
    }
    #endregion

    /// <summary>
    /// Event handler for right panel tabs
    /// </summary>
    private void ButtonPressed(ref POINTER_INFO ptrInfo)
    {
        if (ptrInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // Tab names are set to their indices in Initialize, so the name parses back to the tab
            // number; a renamed tab throws here.
            int target = Int32.Parse(ptrInfo.targetObj.name);

            // update active view
            activeTab = target;
            Recalculate();

            // show inventory view
            if (!isVisible)
            {
                // Opening the panel already plays the click sound inside ShowHide, so the sound is
                // played here only when already visible.
                Show();
            }
            else
            {
                SoundPlayer.PlaySound("ButtonClick");
            }
        }
    }

    /// <summary>
    /// Fill prototypes for particular category by given rule
    /// </summary>
    private void FillActiveCategory()
    {
        // The list is rebuilt from scratch on every change, so any per-item state such as scroll
        // focus is lost.
        uiScrollList.ClearList(true);

        if (chest != null)
        {
            // load chest items and fill placeholders
            foreach (ChestSlot slot in chest.Slots)
            {  
                // Tab index must match the ChestCategory enum value; tab 2 lists slots whose
                // category casts from 2.
                if (slot.ChestCategory == (ChestCategory)activeTab)
                {
                    // instantiate holder
                    GameObject holder = Instantiate(chestSlotPatern) as GameObject;
                    // The holder is wrapped in a plain container because the scroll list takes
                    // UIListItemContainer entries.
                    GameObject container = new GameObject("container");
                    container.transform.position = holder.transform.position;
                    holder.transform.parent = container.transform;
                    UIListItemContainer uiHolder = container.AddComponent<UIListItemContainer>();
                    uiHolder.IncludeTextInAutoCollider = false;

                    ChestSlotView chestSlotView = holder.GetComponent<ChestSlotView>();
                    chestSlotView.IsDraggable = false;
                    chestSlotView.ItemsCount = slot.ItemsCount;
                    chestSlotView.RenderCamera = uiScrollList.renderCamera;

                    // instantiate item prefab
                    GameObject chestItem = Instantiate(Resources.Load("Items/" + slot.ChestItem.Id)) as GameObject;
                    chestItem.transform.parent = holder.transform;
                    // A z of -3 puts the icon in front of its slot holder.
                    chestItem.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);

                    ItemView item = chestItem.GetComponent<ItemView>();
                    item.Item = slot.ChestItem;
                    item.ScrollListContainer = uiScrollList;
                    item.IsDraggable = true;
                    item.IncludeTextInAutoCollider = false;
                    // Overrides the SimpleIconStrategy that ItemView assigns in Awake.
                    item.DropStrategy = dropStrategy;
                    item.dragOffset = 0;

                    uiScrollList.AddItem(container);
                }
            }

            uiScrollList.ScrollListTo(0);
            uiScrollList.PositionItems();
        }
        else
        {
            Debug.LogError("InventoryView is not initialized. Chest is null.");
        }
    }

    /// <summary>
    /// Shift position half of the screens width and height
    /// </summary>
    /// <param name="position"></param>
    private Vector3 HalfScreenShift(Vector3 position)
    {
        // Moves the point by half the screen to the left and down, e.g. 800x600 shifts by (-400,
        // -300).
        position += Vector3.left * screenWidth / 2.0f;
        position += Vector3.down * screenHeight / 2.0f;
        return position;
    }

    /// <summary>
    /// Makes a game rig reveal or hide with animation
    /// </summary>
    private IEnumerator Reveal()
    {
        busy = true;

        Vector3 originalPosition = transform.position;
        // The slide distance is the vertical gap between the pivots; with pivots at y 5 and y 1
        // the panel moves 4 units.
        float delta = upPivot.position.y - downPivot.position.y;
        Vector3 hidePosition;
        Quaternion angle;

        if (isVisible)
        {
            // isVisible was already flipped by ShowHide, so true here means showing: subtracting
            // Vector3.down moves the panel up.
            hidePosition = transform.position - Vector3.down * delta;
            angle = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            hidePosition = transform.position + Vector3.down * delta;
            angle = Quaternion.Euler(0, 0, 180);
        }

        revealButton.rotation = angle;

        // The loop stops short of hideTime, so the final position is set exactly after it.
        for (float t = 0; t < hideTime; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(originalPosition, hidePosition, hideCurve.Evaluate(t / hideTime));
            yield return null;
        }

        transform.position = hidePosition;

        busy = false;

        yield break;
    }

    public static InventoryView Instance
    {
        get { return InventoryView.instance; }
    }

    /// <summary>
    /// Inits the view with the given chest and drop strategy.
    /// </summary>
    /// <param name="chest"></param>
    public void Initialize(Chest chest)
    {
        // The strategy set by an earlier Initialize is reused; the first call gets a
        // ChestItemStrategy.
        AssertUtils.NotNull(chest, "chest");

        // use drop strategy if assigned
        if (this.dropStrategy != null)
        {
            Initialize(chest, this.dropStrategy);
        }
        // use default drop strategy
        else
        {
            Initialize(chest, new ChestItemStrategy());
        }
    }

    /// <summary>
    /// Inits the view with the given drop strategy.
    /// Fills booty depending on the type of chest.
    /// </summary>
    /// <param name="chest"></param>
    /// <param name="dropStrategy"></param>
    public void Initialize(Chest chest, IDroppable dropStrategy)
    {
        AssertUtils.NotNull(chest, "chest");
        AssertUtils.NotNull(dropStrategy, "dropStrategy");

        // The previous chest's subscription is removed, so only the given chest rebuilds the list.
        if (this.chest != null)
        {
            this.chest.ChestChanged -= new EventHandler<ChestChangedEventArgs>(Chest_ChestChanged);
        }

        this.chest = chest;
        this.chest.ChestChanged += new EventHandler<ChestChangedEventArgs>(Chest_ChestChanged);
        this.dropStrategy = dropStrategy;

        // tabsNumber must follow the tabs array because Recalculate indexes tabs with it.
        tabsNumber = tabs.Length;

        uiScrollList = transform.GetComponentInChildren<UIScrollListExtended>();
        uiScrollList.SetupCameraAndSizes();

        revealButton = transform.Find("HideButton");

        for (int i = 0; i < tabsNumber; i++)
        {
            tabs[i].name = i.ToString();
            // OnTabSwitch is copied as it is now; handlers added to it later are not seen by the
            // tabs. The copy added by an earlier call is removed first.
            tabs[i].RemoveInputDelegate(OnTabSwitch);
            tabs[i].AddInputDelegate(OnTabSwitch);
        }

        Recalculate();
    }

    /// <summary>
    /// Reload all chest view
    /// </summary>
    public void Recalculate()
    {
        for (int i = 0; i < tabsNumber; i++)
        {
            if (i == activeTab)
            {
                // The active tab shows its first child and hides its own renderer, inactive tabs
                // the reverse.
                tabs[i].transform.GetChild(0).gameObject.SetActiveRecursively(true);
                tabs[i].renderer.enabled = false;
            }
            else
            {
                tabs[i].transform.GetChild(0).gameObject.SetActiveRecursively(false);
                tabs[i].renderer.enabled = true;
            }
        }

        FillActiveCategory();
    }



    /// <summary>
    /// Shows a rig if it's hidden and hides it if it's visible
    /// </summary>
    public void ShowHide()
    {
        // Toggles are ignored while a slide runs, so isVisible and the position cannot drift
        // apart.
        if (busy) return;

        isVisible = !isVisible;

        StartCoroutine(Reveal());
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Shows a rig if it's hidden
    /// </summary>
    public void Show()
    {
        if (isVisible) return;

        ShowHide();
    }

    /// <summary>
    /// Scrolls one Page left
    /// </summary>
    public void ScrollLeft()
    {

        // Moves back one page of visible items, clamped at the first item.
        focusedItem -= uiScrollList.visibleItemsCount;
        if (focusedItem < 0)
            focusedItem = 0;

        uiScrollList.ScrollToItem(focusedItem, .5f, EZAnimation.EASING_TYPE.ExponentialOut);

        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Scrolls one Page right
    /// </summary>
    public void ScrollRight()
    {

        // Moves forward one page, clamped at the last item; on an empty list this clamps to -1.
        focusedItem += uiScrollList.visibleItemsCount;
        if (focusedItem > uiScrollList.Count - 1)
            focusedItem = uiScrollList.Count - 1;

        uiScrollList.ScrollToItem(focusedItem, .5f, EZAnimation.EASING_TYPE.ExponentialOut);

        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Hides the inventory view instantly
    /// </summary>
    public void HideImmediate()
    {
        // Same shift as Reveal without animation; the direction depends on isVisible, which starts
        // false, so the first call moves the panel down.
        float delta = upPivot.position.y - downPivot.position.y;

        if (revealButton == null)
        {
            revealButton = transform.Find("HideButton");
        }

        Vector3 hidePosition;

        if (isVisible)
        {
            hidePosition = transform.position - Vector3.down * delta;
            revealButton.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            hidePosition = transform.position + Vector3.down * delta;
            revealButton.rotation = Quaternion.Euler(0, 0, 180);
        }

        transform.position = hidePosition;
    }
}
