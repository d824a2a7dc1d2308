/*
 * Shows the chest's mount items in a scroll list on a panel that slides up and down. Initialize
 * binds a chest, caches the scroll list and reveal button, subscribes to ChestChanged and fills
 * the list; every later chest change rebuilds the whole list. ShowHide flips isVisible and starts
 * the Reveal coroutine, which reads that flag to pick the direction, while busy drops new toggles
 * until the slide ends. ScrollLeft and ScrollRight page through the list by its visible item
 * count, tracked in focusedItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MountsInventoryView : MonoBehaviour
{
    // Configurable Parameters
    public float hideTime = 1.0f;
    /// <summary>
    /// Maps normalized time 0..1 to the lerp fraction; the default eases in and out between 0 and
    /// 1.
    /// </summary>
    public AnimationCurve hideCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

    // Rig pivot (to calculate hide/show shifting)
    public Transform upPivot;
    /// <summary>
    /// The vertical distance from downPivot up to upPivot is how far the panel slides; both must be
    /// assigned before Reveal or HideImmediate runs.
    /// </summary>
    public Transform downPivot;

    // patterns
    public GameObject chestItemPatern;
    public GameObject chestSlotPatern;

    // Singleton implementation
    private static MountsInventoryView instance;

    // prototype state
    private UIScrollListExtended uiScrollList;
    private Vector2 listAreaSize;
    private float screenWidth;
    private float screenHeight;

    /// <summary>
    /// Starts true, so Show does nothing until the panel has been hidden once, and the first
    /// ShowHide slides it down.
    /// </summary>
    private bool isVisible = true;
    /// <summary>
    /// True for the length of a Reveal animation; ShowHide returns early while it is set, so
    /// toggles during a slide are ignored.
    /// </summary>
    public bool busy { get; private set; }


    /// <summary>
    /// The child named HideButton, rotated 0 degrees when the panel is shown and 180 when hidden.
    /// </summary>
    private Transform revealButton;

    /// <summary>
    /// Index that ScrollLeft and ScrollRight move by whole pages before scrolling the list to it.
    /// </summary>
    private int focusedItem;

    // handled chest
    private Chest chest;

    #region Unity Events
    /// <summary>
    /// Unsubscribes so the chest stops calling back into this view once it is destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (chest != null)
        {
            chest.ChestChanged -= new EventHandler<ChestChangedEventArgs>(Chest_ChestChanged);
        }
    }

    /// <summary>
    /// Keeps the first instance as the singleton; a later one logs an error and removes only this
    /// component, leaving its GameObject in place.
    /// </summary>
    private void Awake()
    {
        if (MountsInventoryView.instance == null)
        {
            MountsInventoryView.instance = this;
        }
        else
        {
            Debug.LogError("Only one InventoryView handler allowed in scene");
            Destroy(this);
        }
    }

    /// <summary>
    /// Any chest change rebuilds the mounts list from scratch.
    /// </summary>
    private void Chest_ChestChanged(object sender, EventArgs e)
    {
        FillMountsList();
    }
    #endregion

    /// <summary>
    /// Fill prototypes for particular category by given rule
    /// </summary>
    private void FillMountsList()
    {
        // The list is emptied first so a refill does not add entries on top of old ones.
        uiScrollList.ClearList(true);

        if (chest != null)
        {
            // load chest items and fill placeholders
            foreach (ChestSlot slot in chest.Slots)
            {  
                // Only Mounts slots are shown; slots of every other category are skipped.
                if (slot.ChestCategory == ChestCategory.Mounts)
                {
                    // instantiate holder
                    GameObject holder = Instantiate(chestSlotPatern) as GameObject;
                    // The slot holder is wrapped in a new container placed at the holder's
                    // position, and that container is what the scroll list manages.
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
                    // The item prefab, loaded from Resources as Items/ plus the item id, is
                    // parented to the holder and offset -3 on local z.
                    chestItem.transform.parent = holder.transform;
                    chestItem.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);

                    ItemView item = chestItem.GetComponent<ItemView>();
                    item.Item = slot.ChestItem;
                    item.ScrollListContainer = uiScrollList;
                    item.IsDraggable = true;
                    item.IncludeTextInAutoCollider = false;
                    // Each item gets its own new ChestItemStrategy, replacing the
                    // SimpleIconStrategy that ItemView.Awake creates.
                    item.DropStrategy = new ChestItemStrategy();
                    item.dragOffset = 0;

                    uiScrollList.AddItem(container);
                }
            }

            // After all items are added the list is scrolled back to the start and laid out once.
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
        // Subtracts half the screen size: with screenWidth 800 and screenHeight 600, (0,0,0)
        // becomes (-400,-300,0).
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
        float delta = upPivot.position.y - downPivot.position.y;
        Vector3 hidePosition;
        Quaternion angle;

        // isVisible already holds the new state set by ShowHide: true moves the panel up by delta,
        // false moves it down by delta and turns the button 180 degrees.
        if (isVisible)
        {
            hidePosition = transform.position - Vector3.down * delta;
            angle = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            hidePosition = transform.position + Vector3.down * delta;
            angle = Quaternion.Euler(0, 0, 180);
        }

        revealButton.rotation = angle;

        // Advances by frame time and feeds t/hideTime through hideCurve into the lerp; with
        // hideTime 1 at 60 frames a second the slide takes about 60 frames.
        for (float t = 0; t < hideTime; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(originalPosition, hidePosition, hideCurve.Evaluate(t / hideTime));
            yield return null;
        }

        // The loop stops before t reaches hideTime, so the end position is set exactly here; with
        // hideTime 0 or less the panel jumps straight to it.
        transform.position = hidePosition;

        busy = false;

        yield break;
    }

    /// <summary>
    /// Returns the first instance that ran Awake, or null if none has.
    /// </summary>
    public static MountsInventoryView Instance
    {
        get { return MountsInventoryView.instance; }
    }

    /// <summary>
    /// Must run before ShowHide, paging or a chest change, since it sets uiScrollList and
    /// revealButton that they use; the chest must not be null.
    /// </summary>
    public void Initialize(Chest chest)
    {
        AssertUtils.NotNull(chest, "chest");

        // The previous chest's subscription is removed, so only the given chest rebuilds the list.
        if (this.chest != null)
        {
            this.chest.ChestChanged -= new EventHandler<ChestChangedEventArgs>(Chest_ChestChanged);
        }

        this.chest = chest;
        this.chest.ChestChanged += new EventHandler<ChestChangedEventArgs>(Chest_ChestChanged);

        // Uses the first UIScrollListExtended found on this object or its children.
        uiScrollList = transform.GetComponentInChildren<UIScrollListExtended>();
        uiScrollList.SetupCameraAndSizes();

        revealButton = transform.Find("HideButton");

        FillMountsList();
    }
    /// <summary>
    /// Shows a rig if it's hidden and hides it if it's visible
    /// </summary>
    public void ShowHide()
    {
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
        // Only toggles when hidden, so calling Show on a shown panel plays no sound and starts no
        // animation.
        if (isVisible) return;

        ShowHide();
    }

    /// <summary>
    /// Scrolls one Page left
    /// </summary>
    public void ScrollLeft()
    {

        // Pages back by the visible count and stops at 0: from 9 with 4 visible, 9 → 5 → 1 → 0.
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

        // Pages forward and stops at the last index: with 10 items and 4 visible, 0 → 4 → 8 → 9.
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
        // Instant version of Reveal; the panel is marked hidden first, so it moves down as Reveal
        // does when hiding.
        float delta = upPivot.position.y - downPivot.position.y;
        isVisible = false;

        // Looked up here as well, so this works before Initialize has run.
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

        // Unlike Reveal, the move happens in one step and busy is not set.
        transform.position = hidePosition;
    }
}
