/*
 * Button that acts as a bin for rigging items dragged onto it. Drag enter and exit toggle the
 * pre-opened look; a drop of an item from a bag slot hides the item and shows a confirmation box.
 * YesResult then empties the bag slot and destroys the item, while NoResult puts it back. Update
 * spins a circle that speeds up after PreOpen and slows down after Close.
 */
using UnityEngine;

public class RecyclebinView : UIButton
{
    [SerializeField]
    private RiggingView riggingView;
    [SerializeField]
    private GameObject messageBox;
    private GameObject objectToDelete;
    [SerializeField]
    private GameObject closedState;
    [SerializeField]
    private GameObject preOpenedState;
    [SerializeField]
    private Transform circle;
    private float multiplier;
    private bool animateCircle;
    private RealTime realTime=new RealTime();
	// Use this for initialization
	public override void Start () {
        base.Start();
        // The confirmation box starts hidden and is shown only by a drop that takes an item.
        messageBox.SetActiveRecursively(false);
	}
    /// <summary>
    /// Hides the closed look and starts the circle speeding up.
    /// </summary>
    public void PreOpen()
    {
        closedState.SetActiveRecursively(false);
        animateCircle = true;
    }
    /// <summary>
    /// Restores the closed and pre-opened looks and lets the circle slow to a stop.
    /// </summary>
    public void Close()
    {
        animateCircle = false;
        closedState.SetActiveRecursively(true);
        preOpenedState.SetActiveRecursively(true);
    }
	// Update is called once per frame
	void Update () {
        // Runs only after Start has run and only in play mode.
        if(m_started&&Application.isPlaying)
        {
            if (animateCircle)
            {
                circle.Rotate(circle.forward, multiplier * realTime.independentTime);
                // Speed rises 5 per frame while it is at most 200, so it tops out at 205.
                multiplier += multiplier <= 200 ? 5 : 0;
            }
            else
            {
                circle.Rotate(circle.forward, multiplier * realTime.independentTime);
                // Slows by 2 per frame; from 205 it goes 205, 203, … 1, -1, then is held at 0.
                if(multiplier<=0)
                {
                    multiplier = 0;
                }
                else
                {
                    multiplier -= 2;
                }
                
            }
        }
	}
    /// <summary>
    /// EasyTouch event
    /// </summary>
    /// <param name="parms"></param>
    protected
    void OnEZDragDrop(EZDragDropParams parms)
    {
      
        // Entering hides the pre-opened look; leaving restores it.
        if(parms.evt==EZDragDropEvent.DragEnter)
        {
            preOpenedState.SetActiveRecursively(false);
        }
        if (parms.evt == EZDragDropEvent.DragExit)
        {
            preOpenedState.SetActiveRecursively(true);
        }

        if (parms.evt == EZDragDropEvent.Dropped)
        {
            ItemView item = parms.dragObj.gameObject.GetComponent<ItemView>();
            // Only items moved by a RiggingItemStrategy whose last slot is not a RigSlot are
            // taken; YesResult and NoResult treat that slot as a BagSlot.
            if ((item.DropStrategy as RiggingItemStrategy) != null)
            {
                RigSlot lastSlot = (item.DropStrategy as RiggingItemStrategy).lastSlot as RigSlot;
                if (lastSlot == null)
                {
                    // Both the bin and the dragged object mark the drop handled; the item is only
                    // hidden until the user answers.
                    DropHandled = true;
                    parms.dragObj.DropHandled = true;

                    objectToDelete = parms.dragObj.gameObject;
                    objectToDelete.SetActiveRecursively(false);
                    messageBox.SetActiveRecursively(true);

                    riggingView.UnlockSlots();

                }
            }
            // Every drop closes the bin, whether or not the item was taken.
            Close();
        }
    }

    /// <summary>
    /// Ok! - Delete the object
    /// </summary>
    protected
    void YesResult()
    {
        // Needs objectToDelete, set by a drop that took an item.
        ItemView item = objectToDelete.GetComponent<ItemView>();
        BagSlot lastSlot = (BagSlot)(item.DropStrategy as RiggingItemStrategy).lastSlot;
        // Empties the bag slot before the bag is laid out again; the hidden object is destroyed
        // afterwards.
        lastSlot.RigItem = null;
        riggingView.RepositionBagItems();
        Destroy(objectToDelete);
        messageBox.SetActiveRecursively(false);
        Close();
    }
    /// <summary>
    /// Cancel delete.Put item to the box
    /// </summary>
    protected
    void NoResult()
    {
        // Re-shows the item and links it and its bag slot to each other again before the bag is
        // laid out.
        objectToDelete.SetActiveRecursively(true);
        ItemView item = objectToDelete.GetComponent<ItemView>();
        BagSlot lastSlot = (BagSlot)(item.DropStrategy as RiggingItemStrategy).lastSlot;
        lastSlot.RigItem = (RigItem)item.Item;
        ((RigItem)item.Item).Slot = lastSlot;
        riggingView.RepositionBagItems();
        messageBox.SetActiveRecursively(false);
        Close();
    }
}
