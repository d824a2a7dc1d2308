using UnityEngine;

/// <summary>
/// List icon for an Item whose drag, drop and tap behaviour is delegated to DropStrategy and
/// Selector.
/// </summary>
public class ItemView : UIListItem
{
    #region Properties
    public Item Item 
    {
        get;
        set;
    }

    public UIScrollList ScrollListContainer
    {
        get;
        set;
    }

    /// <summary>
    /// Reference to strategy class. Strategy changes behaviour of DragDrop.
    /// </summary>
    public IDroppable DropStrategy
    {
        get;
        set;
    }

    /// <summary>
    /// Reference to inventory panel view that scrolls the inventory view.
    /// </summary>
    public IItemSelectable Selector
    {
        get;
        set;
    }
    #endregion

    #region Unity Methods

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // Default strategy; list builders replace it after instantiation.
        DropStrategy = new SimpleIconStrategy(this);
    }


    protected void OnEZDragDrop(EZDragDropParams param)
    {
        if (DropStrategy != null)
        {
            DropStrategy.OnEZDragDrop(param, this);
        }

        if (param.evt == EZDragDropEvent.Begin)
        {
            // Clipping is turned off at drag start so the icon stays drawn when dragged outside
            // the scroll list's area.
            Clipped = false;
        }
    }

    public override void OnInput(POINTER_INFO ptr)
    {
        base.OnInput(ptr);
        if (DropStrategy != null)
        {
            DropStrategy.OnInput(ptr, this);
        }

        // Taps are forwarded to Selector only when one is assigned.
        if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && Selector != null)
        {
            Selector.Select(Item);
        }
        
    }

    #endregion

    /// <summary>
    /// Destroy the game object when destroied the item.
    /// </summary>
    public void DestroyItem()
    {
        DestroyObject(gameObject);
    }

    public void EasingFinished()
    {
        ZCoordFix();
    }

    // Fix for dragndrop item z coord bug
    public void ZCoordFix()
    {
        // Each call pushes the icon one unit nearer the camera, so repeated calls accumulate.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 1);
    }
}
