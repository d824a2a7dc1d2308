/*
 * Scroll list that centres the chosen item when it scrolls to it. With an odd visibleItemsCount it
 * aims at the item itself. With an even count it aims between the item and the one before it, and
 * at the ends of the list it holds to the first or last pair.
 */
using System;
using UnityEngine;

public class UIScrollListExtended : UIScrollList
{
    public int visibleItemsCount = 3;
    public int HalfOfVisibleItemsCount { get; private set; }

    protected override void Start()
    {
        base.Start();

        HalfOfVisibleItemsCount = Mathf.FloorToInt(visibleItemsCount / 2f);
    }

    public override void ScrollToItem(IUIListObject item, float scrollTime,
            EZAnimation.EASING_TYPE easing)
    {
        snappedItem = item;
        // Pending new items are placed first, so item positions are current before the target is
        // measured.
        if (this.newItems.Count != 0)
        {
            if (itemsInserted || doItemEasing)
            {
                RepositionItems();
            }
            else
            {
                PositionNewItems();
            }
            itemsInserted = false;
            newItems.Clear();
        }
        autoScrollPos = GetPosition(item);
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

    /// <summary>
    /// Converts the item's local offset along the scroll axis into a scroll position. It divides by
    /// amtOfPlay and clamps to 0..1, with the sign set by orientation and direction.
    /// </summary>
    private float GetAutoScrollPos(IUIListObject item)
    {
        float num;
        if (orientation == ORIENTATION.HORIZONTAL)
        {
            if (direction == DIRECTION.NORMAL)
            {
                num = Mathf.Clamp01((item.transform.localPosition.x / amtOfPlay));
            }
            else
            {
                num = Mathf.Clamp01((-item.transform.localPosition.x / amtOfPlay));
            }
        }
        else if (direction == DIRECTION.NORMAL)
        {
            num = Mathf.Clamp01((-item.transform.localPosition.y / amtOfPlay));
        }
        else
        {
            num = Mathf.Clamp01((item.transform.localPosition.y / amtOfPlay));
        }
        return num;
    }

    private float GetPosition(IUIListObject item)
    {
        if (items.Count <= 1) { return 0; }
        float num;

        if (visibleItemsCount % 2 != 0)
        {
            num = GetAutoScrollPos(item);
        }
        else
        {
            // E.g. visibleItemsCount 4 gives a half of 2. With Count 6, indices 0 to 2 use
            // items[1] with items[0], indices 4 and 5 use items[5] with items[4], and index 3 uses
            // itself with items[2].
            if (item.Index <= HalfOfVisibleItemsCount)
            {
                item = items[1];
            }
            else if (item.Index >= Count - HalfOfVisibleItemsCount)
            {
                item = items[Count - 1];
            }
            num = (GetAutoScrollPos(item) + GetAutoScrollPos(items[item.Index - 1])) / 2;
        }
        return num;
    }
}
