// Stand-in for EZ GUI (Above and Beyond Software): UIScrollList and EZAnimation's easing; items are laid out in a row, nothing is clipped or drawn.
using System.Collections.Generic;
using UnityEngine;

public delegate void ItemSnappedDelegate(IUIListObject item);

public abstract class EZAnimation
{
    public enum EASING_TYPE
    {
        Linear,
        ExponentialOut
    }

    public delegate float Interpolator(float time, float start, float delta, float duration);

    public static Interpolator GetInterpolator(EASING_TYPE type)
    {
        if (type == EASING_TYPE.ExponentialOut)
        {
            return ExponentialOut;
        }
        return Linear;
    }

    private static float Linear(float time, float start, float delta, float duration)
    {
        return delta * time / duration + start;
    }

    private static float ExponentialOut(float time, float start, float delta, float duration)
    {
        if (time >= duration)
        {
            return start + delta;
        }
        return delta * (1f - Mathf.Pow(2f, -10f * time / duration)) + start;
    }
}

public class UIScrollList : MonoBehaviour, IUIObject
{
    public enum ORIENTATION
    {
        HORIZONTAL,
        VERTICAL
    }

    public enum DIRECTION
    {
        TtoB_LtoR,
        BtoT_RtoL,
        NORMAL = TtoB_LtoR
    }

    public ORIENTATION orientation;
    public DIRECTION direction;
    /// <summary>
    /// Neither doItemEasing nor extraEndSpacing has any effect in this stub; in EZ GUI the first
    /// eases items into place as they are positioned, and the second adds space after the last
    /// item.
    /// </summary>
    public bool doItemEasing;
    public float itemSpacing;
    public float extraEndSpacing;
    public Camera renderCamera;

    protected List<IUIListObject> items = new List<IUIListObject>();
    protected List<IUIListObject> newItems = new List<IUIListObject>();
    protected bool itemsInserted;
    protected IUIListObject snappedItem;
    protected ItemSnappedDelegate itemSnappedDel;
    protected bool isScrolling;
    protected bool autoScrolling;
    protected float scrollPos;
    protected float scrollDelta;
    // Distance from the first item to the last one, which a scroll position of 1 reaches.
    protected float amtOfPlay;
    protected float autoScrollPos;
    protected float autoScrollStart;
    protected float autoScrollDelta;
    protected float autoScrollDuration;
    protected float autoScrollTime;
    protected EZAnimation.Interpolator autoScrollInterpolator;

    public bool DropHandled { get; set; }

    public int Count
    {
        get { return items.Count; }
    }

    public float ScrollPosition
    {
        get { return scrollPos; }
        set { ScrollListTo(value); }
    }

    protected virtual void Start()
    {
    }

    public virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    private void Update()
    {
        if (!autoScrolling)
        {
            return;
        }
        autoScrollTime += Time.deltaTime;
        if (autoScrollTime >= autoScrollDuration)
        {
            scrollPos = autoScrollPos;
            autoScrolling = false;
        }
        else
        {
            scrollPos = autoScrollInterpolator(autoScrollTime, autoScrollStart, autoScrollDelta, autoScrollDuration);
        }
        UpdateCamera();
    }

    public void AddItem(GameObject itemGO)
    {
        IUIListObject item = itemGO.GetComponent(typeof(IUIListObject)) as IUIListObject;
        if (item == null)
        {
            Debug.LogError("GameObject \"" + itemGO.name + "\" does not have a list item component and cannot be added to the list.");
            return;
        }
        AddItem(item);
    }

    public void AddItem(IUIListObject item)
    {
        item.transform.parent = transform;
        item.Index = items.Count;
        items.Add(item);
        newItems.Add(item);
        PositionNewItems();
    }

    public IUIListObject GetItem(int index)
    {
        if (index < 0 || index >= items.Count)
        {
            return null;
        }
        return items[index];
    }

    public void ClearList(bool destroy)
    {
        foreach (IUIListObject item in items)
        {
            if (destroy)
            {
                Destroy(item.gameObject);
            }
            else
            {
                item.transform.parent = null;
            }
        }
        items.Clear();
        newItems.Clear();
        itemsInserted = false;
        snappedItem = null;
        autoScrolling = false;
        amtOfPlay = 0f;
        scrollPos = 0f;
    }

    public void PositionItems()
    {
        RepositionItems();
    }

    protected void PositionNewItems()
    {
        RepositionItems();
    }

    // Items sit in a row from the list's origin, each following the previous one by that item's size (sprite
    // size or box collider) plus itemSpacing: rightwards (horizontal) or downwards (vertical) for
    // DIRECTION.NORMAL, the other way otherwise.
    protected void RepositionItems()
    {
        bool horizontal = orientation == ORIENTATION.HORIZONTAL;
        float sign = direction == DIRECTION.NORMAL ? 1f : -1f;
        float offset = 0f;
        float last = 0f;
        for (int i = 0; i < items.Count; i++)
        {
            IUIListObject item = items[i];
            item.Index = i;
            item.transform.localPosition = horizontal ? new Vector3(sign * offset, 0f, 0f) : new Vector3(0f, -sign * offset, 0f);
            last = offset;
            offset += Extent(item, horizontal) + itemSpacing;
        }
        amtOfPlay = last;
        newItems.Clear();
        itemsInserted = false;
    }

    private static float Extent(IUIListObject item, bool horizontal)
    {
        SpriteRoot sprite = item.gameObject.GetComponent<SpriteRoot>();
        if (sprite != null)
        {
            return horizontal ? sprite.width : sprite.height;
        }
        BoxCollider box = item.gameObject.GetComponent<BoxCollider>();
        if (box != null)
        {
            return horizontal ? box.size.x : box.size.y;
        }
        return 0f;
    }

    public void UpdateCamera()
    {
        // EZ GUI moves the list's view and clips items here; the stand-in only keeps scrollPos.
    }

    public void SetupCameraAndSizes()
    {
        if (renderCamera == null)
        {
            return;
        }
        foreach (IUIListObject item in items)
        {
            foreach (Component c in item.gameObject.GetComponentsInChildren(typeof(IUseCamera), true))
            {
                ((IUseCamera)c).RenderCamera = renderCamera;
            }
        }
    }

    public void ScrollListTo(float pos)
    {
        autoScrolling = false;
        scrollPos = Mathf.Clamp01(pos);
        UpdateCamera();
    }

    public void ScrollToItem(int index, float scrollTime)
    {
        ScrollToItem(index, scrollTime, EZAnimation.EASING_TYPE.ExponentialOut);
    }

    public void ScrollToItem(int index, float scrollTime, EZAnimation.EASING_TYPE easing)
    {
        if (index < 0 || index >= items.Count)
        {
            return;
        }
        ScrollToItem(items[index], scrollTime, easing);
    }

    // Scrolls over scrollTime seconds (run by Update) until the item is at the start of the list.
    public virtual void ScrollToItem(IUIListObject item, float scrollTime, EZAnimation.EASING_TYPE easing)
    {
        snappedItem = item;
        if (newItems.Count != 0)
        {
            PositionNewItems();
        }
        float offset = orientation == ORIENTATION.HORIZONTAL ? item.transform.localPosition.x : -item.transform.localPosition.y;
        if (direction != DIRECTION.NORMAL)
        {
            offset = -offset;
        }
        autoScrollPos = amtOfPlay > 0f ? Mathf.Clamp01(offset / amtOfPlay) : 0f;
        autoScrollInterpolator = EZAnimation.GetInterpolator(easing);
        autoScrollStart = scrollPos;
        autoScrollDelta = autoScrollPos - scrollPos;
        autoScrollDuration = scrollTime;
        autoScrollTime = 0f;
        autoScrolling = true;
        scrollDelta = 0f;
        isScrolling = false;
        if (itemSnappedDel != null)
        {
            itemSnappedDel(snappedItem);
        }
        UpdateCamera();
    }
}
