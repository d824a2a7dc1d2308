/*
 * Switches the scene between a normal view and a design mode by tweening the pet stats, back
 * button, main menu, inventory and camera pivots to target transforms, and back to the home
 * positions recorded in Start. Enter and Leave set a static flag and point the radio button at the
 * opposite method. They disable that button until the main menu tween completes, move the player
 * pet far away or back, and raise a static event. The instance registers itself in Awake; while
 * none exists, InDesignMode reports false and both methods return at once. Start must run before a
 * transition, because ShowUI tweens back to the positions it captures.
 */
using System.Collections;
using System;
using UnityEngine;

public class DesingModeController : MonoBehaviour
{
    public Transform petStatsPivot;  
    public Transform petStatsTarget;

    public Transform backButtonPivot;
    public Transform backButtonTarget;

    public Transform mainMenuPivot;
    public Transform mainMenuTarget;

    public Transform cameraPivot;
    public Transform cameraTarget;

    public Transform MountsInventoryTarget;

    public MountsInventoryView inventory;

    public UIRadioBtn designModeButton;

    /// <summary>
    /// Set by Awake; the static members use it only to tell whether a controller exists.
    /// </summary>
    static private DesingModeController instance = null;

    /// <summary>
    /// Awake does not reset this flag, so a new instance starts with whatever value was last
    /// stored.
    /// </summary>
    static bool inDesignMode = false;

    public static event EventHandler EnteringDesignMode;
    public static event EventHandler LeavingDesignMode;

    public float tweenTime = 1.0f;

    /// <summary>
    /// Home positions captured once in Start, which ShowUI tweens each pivot back to.
    /// </summary>
    private Vector3 petStatsInitial;
    private Vector3 backButtonInitial;
    private Vector3 mainMenuInitial;
    private Vector3 inventoryInitial;
    private Vector3 cameraInitial;

    public static bool InDesignMode
    {
        get 
        {
            if (instance == null)
                return false;
            else
                return inDesignMode; 
        }
        private set { inDesignMode = value; }
    }

    private void Awake()
    {
        instance = this;
    }

	private void Start ()
    {
        // Places the back button on screen first, so the home position recorded next is the placed
        // one rather than the editor position.
        backButtonPivot.GetComponent<EZScreenPlacement>().PositionOnScreen();
        petStatsInitial = petStatsPivot.position;
        backButtonInitial = backButtonPivot.position; 
        mainMenuInitial = mainMenuPivot.position;
        inventoryInitial = inventory.transform.position;
        cameraInitial = cameraPivot.position;

        inventory.Initialize(Game.MyPet.Chest);
    }

    [ContextMenu("Enter")]
    public void EnterDesignMode()
    { 
        if (instance == null)
            return;

        InDesignMode = true;
        // One button toggles both ways: pointing methodToInvoke at LeaveDesignMode makes the next
        // press exit.
        designModeButton.methodToInvoke = "LeaveDesignMode";
        designModeButton.Value = false;
        // Disables the button until the main menu tween's onComplete enables it again, so a press
        // mid-tween cannot start the opposite transition.
        ModeTransitionIsFinished(false);

        HideUI();
        FingerGestures.Instance.enabled = false;
        // Moves the pet 10000 units back out of view. LeaveDesignMode moves it the same distance
        // forward, so the two calls must stay paired or the pet drifts.
        PlayerPetController.playerPetView.transform.Translate(Vector3.back * 10000);
        OnEnterDesignMode();
    }

    [ContextMenu("Leave")]
    public void LeaveDesignMode()
    {
        if (instance == null)
            return;

        InDesignMode = false;
        designModeButton.methodToInvoke = "EnterDesignMode";
        ModeTransitionIsFinished(false);
        designModeButton.Value = true;

        ShowUI();
        FingerGestures.Instance.enabled = true;
        PlayerPetController.playerPetView.transform.Translate(Vector3.forward * 10000);
        // The pet's idle animation restarts once it has moved back into view.
        PlayerPetController.playerPetView.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle);
        OnLeavingDesignMode();
    }

    private void ShowUI()
    {
        Hashtable statsPivotTarget = new Hashtable();
        statsPivotTarget.Add("position", petStatsInitial);
        statsPivotTarget.Add("easetype", iTween.EaseType.easeInCubic);
        statsPivotTarget.Add("time", tweenTime);

        iTween.MoveTo(petStatsPivot.gameObject, statsPivotTarget);

        Hashtable backButtonTarget = new Hashtable();
        backButtonTarget.Add("position", backButtonInitial);
        backButtonTarget.Add("easetype", iTween.EaseType.easeInCubic);
        backButtonTarget.Add("time", tweenTime);

        iTween.MoveTo(backButtonPivot.gameObject, backButtonTarget);


        Hashtable mainMenuTarget = new Hashtable();
        mainMenuTarget.Add("position", mainMenuInitial);
        mainMenuTarget.Add("easetype", iTween.EaseType.easeInCubic);
        mainMenuTarget.Add("time", tweenTime);
        // Only the main menu tween has a completion callback. It calls
        // ModeTransitionIsFinished(true) on this object, which relies on every tween sharing
        // tweenTime and so ending together.
        mainMenuTarget.Add("onComplete", "ModeTransitionIsFinished");
        mainMenuTarget.Add("onCompleteParams", true);
        mainMenuTarget.Add("onCompleteTarget", gameObject);

        iTween.MoveTo(mainMenuPivot.gameObject, mainMenuTarget);

        Hashtable inventoryTarget = new Hashtable();
        inventoryTarget.Add("position", inventoryInitial);
        inventoryTarget.Add("easetype", iTween.EaseType.easeInCubic);
        inventoryTarget.Add("time", tweenTime);

        iTween.MoveTo(inventory.gameObject, inventoryTarget);

        Hashtable cameraTarget = new Hashtable();
        cameraTarget.Add("position", cameraInitial);
        cameraTarget.Add("easetype", iTween.EaseType.easeInCubic);
        cameraTarget.Add("time", tweenTime);

        iTween.MoveTo(cameraPivot.gameObject, cameraTarget);
    }

    private void HideUI()
    {
        Hashtable statsPivotTarget = new Hashtable();
        // Targets are read from the target transforms at call time, unlike ShowUI, which uses the
        // values captured in Start.
        statsPivotTarget.Add("position", petStatsTarget.position);
        statsPivotTarget.Add("easetype", iTween.EaseType.easeInCubic);
        statsPivotTarget.Add("time", tweenTime);

        iTween.MoveTo(petStatsPivot.gameObject, statsPivotTarget);

        Hashtable backButtonTarget = new Hashtable();
        backButtonTarget.Add("position", this.backButtonTarget.position);
        backButtonTarget.Add("easetype", iTween.EaseType.easeInCubic);
        backButtonTarget.Add("time", tweenTime);

        iTween.MoveTo(backButtonPivot.gameObject, backButtonTarget);

        Hashtable mainMenuTarget = new Hashtable();
        mainMenuTarget.Add("position", this.mainMenuTarget.position);
        mainMenuTarget.Add("easetype", iTween.EaseType.easeInCubic);
        mainMenuTarget.Add("time", tweenTime);
        mainMenuTarget.Add("onComplete", "ModeTransitionIsFinished");
        mainMenuTarget.Add("onCompleteParams", true);
        mainMenuTarget.Add("onCompleteTarget", gameObject);

        iTween.MoveTo(mainMenuPivot.gameObject, mainMenuTarget);

        Hashtable inventoryTarget = new Hashtable();
        inventoryTarget.Add("position", MountsInventoryTarget.position);
        inventoryTarget.Add("easetype", iTween.EaseType.easeInCubic);
        inventoryTarget.Add("time", tweenTime);

        iTween.MoveTo(inventory.gameObject, inventoryTarget);

        Hashtable cameraTarget = new Hashtable();
        cameraTarget.Add("position", this.cameraTarget.position);
        cameraTarget.Add("easetype", iTween.EaseType.easeInCubic);
        cameraTarget.Add("time", tweenTime);

        iTween.MoveTo(cameraPivot.gameObject, cameraTarget);
    }

    /// <summary>
    /// Raises EnteringDesignMode with this controller as the sender; the null check skips the call
    /// when nothing is subscribed.
    /// </summary>
    private void OnEnterDesignMode()
    {
        if (EnteringDesignMode != null)
            EnteringDesignMode(this, EventArgs.Empty);
    }

    private void OnLeavingDesignMode()
    {
        if (LeavingDesignMode != null)
            LeavingDesignMode(this, EventArgs.Empty);
    }

    /// <summary>
    /// Called directly with false when a transition starts, and by the tween callback with true
    /// when it ends.
    /// </summary>
    private void ModeTransitionIsFinished(bool transitionIsFinished)
    {
        designModeButton.controlIsEnabled = transitionIsFinished;
    }
}
