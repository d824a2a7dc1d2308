/*
 * A tutorial step view that adds a drag-and-drop mode to the simple tap-to-advance view. When
 * enabled it shows the arrow, can keep only the dressing button matching the selected pet's gender
 * and make it the trigger, and switches the collider locks on; disabling hides the arrow and
 * switches the locks off. In tap mode a tap on the trigger advances the controller. In drag mode a
 * drag tints the slots red and green, and only a drop that follows DragEnter, with no DragExit
 * since, advances the step.
 */
using UnityEngine;

public class RiggingTutorialView : SimpleTutorialView
{
    /// <summary>
    /// When true the step advances only through a drop: taps are ignored, and with checkGender the
    /// trigger becomes the gender-matching dressing button.
    /// </summary>
    public bool triggerIsDraggable = false;

    /// <summary>
    /// Some actions on menu trigger button should be done
    /// </summary>
    public bool interactWithGlobalMenu = false;
    /// <summary>
    /// When true, OnEnable keeps one of maleDressing and femaleDressing and destroys the other,
    /// based on the selected pet's gender.
    /// </summary>
    public bool checkGender = false;

    [SerializeField]
    private UIButton maleDressing = null;
    [SerializeField]
    private UIButton femaleDressing = null;

    [SerializeField]
    private UIButton menuTriggerBtn = null; // hacking

    [SerializeField]
    private System.Collections.Generic.List<BoxCollider> uiLocks = null; // hacking

    [SerializeField]
    private PackedSprite arrow = null; // hacking tutorial arrow

    [SerializeField]
    private System.Collections.Generic.List<PackedSprite> disabledSlots = null; // hacking

    [SerializeField]
    private PackedSprite accessibleSlot = null; // hacking


    /// <summary>
    /// Set by DragEnter and cleared by DragExit; HandleDrop advances only while it is
    /// true.
    /// </summary>
    private bool canBeDropped; // hacking

    /// <summary>
    /// Slot tints: green for the accessible slot and red for the locked slots during a drag, normal
    /// when no drag is active.
    /// </summary>
    private Color greenColor = new Color(0.660f, 0.84f, 0.00f, 1.00f);
    private Color redColor = new Color(0.79f, 0.04f, 0.04f, 1.00f);
    private Color normalColor = new Color(1.00f, 0.914f, 0.655f, 1.00f);


    /// <summary>
    /// Overrides without calling base, so the trigger's controlIsEnabled is not set here. Awake has
    /// already run by now, so SetupGenderOptions swaps the trigger after the base registered its
    /// delegates on the serialized one.
    /// </summary>
    protected override void OnEnable()
    {
        if (arrow != null)
        {
            arrow.gameObject.active = true; // hacking
        }
        if (checkGender)
        {
            SetupGenderOptions(TutorialData.SelectedPet.Gender); // haking
        }
        ActivateLocks(true); // hacking
    }

    protected override void OnDisable()
    {
        if (arrow != null)
        {
            arrow.gameObject.active = false;
        }
        // The locks are released once the step is left.
        ActivateLocks(false); // hacking
    }

    protected override void InputDelegate(ref POINTER_INFO ptr)
    {
        // Only tap mode advances on a tap; in drag mode the step moves on through HandleDrop
        // instead.
        if (!triggerIsDraggable && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            controller.MoveNext();
            if (interactWithGlobalMenu)
            {
                // Each call turns the button a half turn (π radians) about its local forward axis,
                // so two such calls bring it back to its starting rotation.
                RotateMenuTriggerBtn(); // hacking (almost cheating)
            }
        }
    }

    protected override void DragDropDelegate( EZDragDropParams parms )
    {
        switch (parms.evt)
        {
            // Begin hides the arrow and tints the slots, Cancelled restores the tints, and
            // CancelDone shows the arrow again.
            case EZDragDropEvent.Begin:
                OnDragBegin();
                break;
            case EZDragDropEvent.Cancelled:
                OnDragCanceled();
                break;
            case EZDragDropEvent.CancelDone:
                OnDragEnded();
                break;
            case EZDragDropEvent.DragExit:
                canBeDropped = false;
                break;
            case EZDragDropEvent.DragEnter:
                canBeDropped = true;
                break;
            case EZDragDropEvent.Dropped:
                HandleDrop();
                break;
        }
    }

    private void ActivateLocks( bool toActivate )
    {
        foreach (BoxCollider collider in uiLocks)
        {
            collider.enabled = toActivate;
        }
    }

    private void OnDragBegin()
    {
        if (arrow != null)
        {
            // Only the renderer is turned off, so the arrow object stays active and OnDragEnded
            // can show it again.
            arrow.renderer.enabled = false;
        }
        foreach (PackedSprite locked in disabledSlots)
        {
            locked.Color = redColor;
        }
        accessibleSlot.Color = greenColor;
    }

    private void OnDragCanceled()
    {
        foreach (PackedSprite locked in disabledSlots)
        {
            locked.Color = normalColor;
        }
        accessibleSlot.Color = normalColor;
    }

    private void OnDragEnded()
    {
        if (arrow != null)
        {
            arrow.renderer.enabled = true; // hacking
        }
    }

    private void HandleDrop()
    {
        // A drop made after DragExit, or without any DragEnter, does nothing here.
        if (canBeDropped)
        {
            // Reuses the cancel and end handlers to reset the slot tints and show the arrow before
            // the controller moves to the next step.
            OnDragCanceled(); // hacking (all my hacking is hacking)
            OnDragEnded(); // hacking (and even more hacking)
            DressThePet();
            controller.MoveNext();
        }
    }

    private void DressThePet()
    {
        // Only logs; no pet state changes here.
        Debug.Log("Pet is not neked any more :)");
    }

    private void RotateMenuTriggerBtn()
    {
        menuTriggerBtn.transform.RotateAroundLocal( Vector3.forward, Mathf.PI ); // hacking
    }

    private void SetupGenderOptions( Gender gender )
    {
        // Any gender other than Male is handled as female.
        if (gender == Gender.Male)
        {
            if (triggerIsDraggable)
            {
                trigger = maleDressing; // holy shit
            }
            if (femaleDressing != null)
            {
                Destroy( femaleDressing.gameObject ); // hacking
            }

        }
        else
        {
            if (triggerIsDraggable)
            {
                trigger = femaleDressing; // such mess, oy na!
            }
            if (maleDressing != null)
            {
                Destroy( maleDressing.gameObject ); // hacking
            }
        }
        // The chosen trigger gets DragDropDelegate set again because it was picked after Awake
        // registered delegates on the serialized trigger.
        if(triggerIsDraggable)
        {
            trigger.SetDragDropDelegate( DragDropDelegate ); // hacking! >_<
        }
    }
}
