/*
 * Bottom menu bar that slides a panel in and out, routes menu item clicks to locations or pop-up
 * views, and relays news, chat and new-skill counts to the menu items through its events. Every
 * show or hide raises OnMenuPanelTransition, which both this view (through SetPanelSettings) and
 * the items (to block input) listen to. The panel's last state is kept in a static field, so a
 * later instance restores a hidden panel instantly in Start. Start also wires the buttons, finds
 * the inventory and chat controllers by tag and pushes the initial skill and news signals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class GlobalBottomMenuView : MonoBehaviour
{

    #region Fields
    /// <summary>
    /// Z angle of the open button while the panel is hidden; it is 0 while shown.
    /// </summary>
    private const float ButtonZRotationForHiddenPanel = 180f;
    public string inventoryControllerTag;
    public string newsControllerTag;
    public string chatControllerTag;
    /// <summary>
    /// Static so it outlives this component; Start reads it to restore the panel, and
    /// SetPanelSettings writes it on every transition.
    /// </summary>
    private static UIBistateInteractivePanel.STATE lastPanelState;
    [SerializeField]
    private UIButton panelTriggerBtn;
    [SerializeField]
    private float hiddenPanelYPosition = -350;
    [SerializeField]
    private UIBistateInteractivePanel menuPanel;
    [SerializeField]
    private UIButton panelOpenBtn;
    private UIRiggingViewController inventoryControllerInstance;
    private ChatController chatControllerInstance;
    #endregion

    #region Properties
    /// <summary>
    /// The argument is true when the panel comes in and false when it goes out.
    /// </summary>
    public event Action<bool> OnMenuPanelTransition;
    /// <summary>
    /// Carries how many skills can be learned now, zero included, so a listener can clear its
    /// notice.
    /// </summary>
    public event Action<int> OnNewSckillAvailable;
    
    public event Action OnUpToMinuteNewsAppeared;
    
    public event Action OnNewChatMessage;
    public static GlobalBottomMenuView Instance { get; private set; }
    #endregion

    #region Unity methods

    protected void Awake()
    {
        // The most recent instance to wake replaces any earlier one.
        Instance = this;
    }

    /// <summary>
    /// Paired with OnDisable so a disabled view is removed from the static network events and no
    /// longer reacts to them.
    /// </summary>
    private void OnEnable()
    {
        OnMenuPanelTransition += OnPanelTransitionEventHandler;
        CommonAuthorisedStrategy.NewsReceived += NewsReceived;
        ChatStrategy.ChatMessageReceived += ChatStrategy_ChatMessageReceived;
    }

    private void OnDisable()
    {
        OnMenuPanelTransition -= OnPanelTransitionEventHandler;
        CommonAuthorisedStrategy.NewsReceived -= NewsReceived;
        ChatStrategy.ChatMessageReceived -= ChatStrategy_ChatMessageReceived;
    }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        panelTriggerBtn.SetValueChangedDelegate(PanelTriggerEventHandler);
        panelOpenBtn.SetValueChangedDelegate(PanelBtnEventHandler);

        // A hidden state is restored without animation by snapping y to hiddenPanelYPosition, and
        // the menu items hear it so they block their input.
        if (lastPanelState == UIBistateInteractivePanel.STATE.OUT)
        {
            menuPanel.transform.localPosition = new Vector3(menuPanel.transform.localPosition.x, hiddenPanelYPosition, menuPanel.transform.localPosition.z);
            menuPanel.State = UIBistateInteractivePanel.STATE.OUT;
            if (OnMenuPanelTransition != null)
                OnMenuPanelTransition(false);
        }

        // Runs after the hidden-state restore so the button angle and trigger state also match a
        // remembered IN state.
        SetPanelSettings(lastPanelState == UIBistateInteractivePanel.STATE.OUT);

        // Both objects must exist under the configured tags; the asserts then check that the
        // components were found.
        inventoryControllerInstance = GameObject.FindGameObjectWithTag(inventoryControllerTag).GetComponent<UIRiggingViewController>();
        chatControllerInstance = GameObject.FindGameObjectWithTag(chatControllerTag).GetComponent<ChatController>();

        AssertUtils.NotNull(inventoryControllerInstance, "inventoryControllerInstance");
        AssertUtils.NotNull(chatControllerInstance, "chatControllerInstance");
		
		// Raised in Start, after the scene's items have subscribed in OnEnable, so their notices
		// reflect the state at scene start.
		CheckForNewSkillsAvailable();
		CheckForNews();
    }
    #endregion
    

    #region Public methods
    /// <summary>
    /// Tower is entered with the argument 1. Portal loads its own level behind the loading lock
    /// instead of going through LocationManager. Unknown does nothing.
    /// </summary>
    public void LoadLocation(LocationNames targetLocation)
    {
        if (targetLocation == LocationNames.Tower)
        {
			LocationManager.ChangeLocation(LocationNames.Tower, new object[] { 1 });
        }
        else if (targetLocation == LocationNames.Portal)
        {
			ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
            LevelLoader.LoadLevel("Portal");
        }
        else if (targetLocation != LocationNames.Unknown)
        {
            LocationManager.ChangeLocation(targetLocation, new object[] { });
        }
    }

    /// <summary>
    /// Chat and news hide the panel first, while inventory and pet book open with the panel left as
    /// it is; any other view type does nothing.
    /// </summary>
    public void ShowPopUpView(PopUpViewType targetView)
    {
        switch (targetView)
        {
            case PopUpViewType.GlobalChat:
                HidePanel();
                ShowGlobalChat();
                break;
            case PopUpViewType.Inventory:
                ShowInventory();
                break;
            case PopUpViewType.News:
                HidePanel();
                ShowNews();
                break;
            case PopUpViewType.PetBook:
                ShowPetBook();
                break;
        }
    }

    public void ShowPanel()
    {
        menuPanel.BringIn();
        if (OnMenuPanelTransition != null)
            OnMenuPanelTransition(true);
    }
    #endregion

    #region Event handlers
    private void NewsReceived(object sender, NewsReceivedEventArgs evtArgs)
    {
        // An empty batch raises no event.
        if (evtArgs.News.Count == 0)
            return;

        if (OnUpToMinuteNewsAppeared != null)
            OnUpToMinuteNewsAppeared();
    }

    private void ChatStrategy_ChatMessageReceived(object sender, ChatMessageReceivedEventArgs e)
    {
        if (OnNewChatMessage != null)
            OnNewChatMessage();
    }

    /// <summary>
    /// The open button toggles: OUT shows the panel, and any other state hides it.
    /// </summary>
    private void PanelBtnEventHandler(IUIObject obj)
    {
        if (menuPanel.State == UIBistateInteractivePanel.STATE.OUT)
            ShowPanel();
        else
            HidePanel();
    }

    /// <summary>
    /// The trigger only opens the panel; SetPanelSettings enables it only while the panel is
    /// hidden.
    /// </summary>
    private void PanelTriggerEventHandler(IUIObject obj)
    {
        ShowPanel();
    }

    /// <summary>
    /// The view listens to its own event so every show and hide path updates the buttons and the
    /// stored state in one place.
    /// </summary>
    private void OnPanelTransitionEventHandler(bool panelIsShowing)
    {
        SetPanelSettings(!panelIsShowing);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// For each configured skill id, builds the next level to learn (learned level + 1, or 1 if
    /// unlearned) and counts it when the pet's level reaches its PetLevel and SkillLevel - 1 &lt;
    /// MaxLevel. Example with MaxLevel 3: a next skill with SkillLevel 3 passes (2 &lt; 3), one
    /// with SkillLevel 4 fails (3 &lt; 3).
    /// </summary>
    private int GetNewSkillsNumber()
    {
        int newSkillsNumber = 0;
        foreach (string id in Game.Configuration.SkillsConfig.Keys)
        {
            Skill nextSkill = null;
            Skill learnedSkill = Game.MyPet.LearnedSkills.Learned.Find(s => s.Id == id);

            if (learnedSkill != null)
                nextSkill = SkillFactory.CreateSkill(id, learnedSkill.SkillLevel + 1);
            else
                nextSkill = SkillFactory.CreateSkill(id, 1);

            if (Game.MyPet.Level >= nextSkill.PetLevel && nextSkill.SkillLevel - 1 < nextSkill.MaxLevel)
                newSkillsNumber++;
        }

        return newSkillsNumber;
    }

    /// <summary>
    /// Reports stored unseen news at start; it stays silent when the count is zero.
    /// </summary>
    private void CheckForNews()
    {
        int newEntriesCount = NewsStack.GetNewEntriesCount();
        if (newEntriesCount != 0 && OnUpToMinuteNewsAppeared != null)
            OnUpToMinuteNewsAppeared();
    }

    /// <summary>
    /// Raised even for zero so the pet book item can hide a stale notice.
    /// </summary>
    private void CheckForNewSkillsAvailable()
    {
        int newSkillsNumber = GetNewSkillsNumber();
        if (OnNewSckillAvailable != null)
            OnNewSckillAvailable(newSkillsNumber);
    }

    private void ShowGlobalChat()
    {
        chatControllerInstance.ShowChatView();
    }

    private void ShowNews()
    {
        NewsController.Show();
    }

    private void ShowInventory()
    {
        inventoryControllerInstance.ShowInventory();
    }

    private void ShowPetBook()
    {
        BookView.ShowBook();
    }

    /// <summary>
    /// Animated dismissal, whereas HidePanelImmediately snaps y to hiddenPanelYPosition.
    /// </summary>
    private void HidePanel()
    {
        menuPanel.Dismiss();
        if (OnMenuPanelTransition != null)
            OnMenuPanelTransition(false);
    }

    private void HidePanelImmediately()
    {
        menuPanel.transform.localPosition = new Vector3(menuPanel.transform.localPosition.x, hiddenPanelYPosition, menuPanel.transform.localPosition.z);
        menuPanel.State = UIBistateInteractivePanel.STATE.OUT;
        if (OnMenuPanelTransition != null)
            OnMenuPanelTransition(false);
    }

    /// <summary>
    /// Records the state for the next instance, turns the open button 180 degrees while hidden, and
    /// enables the trigger button and its collider only while hidden so a tap on it can bring the
    /// panel back.
    /// </summary>
    private void SetPanelSettings(bool panelIsHidden)
    {
        lastPanelState = panelIsHidden ? UIBistateInteractivePanel.STATE.OUT : UIBistateInteractivePanel.STATE.IN;
        panelOpenBtn.transform.localEulerAngles = new Vector3(0, 0, panelIsHidden ? ButtonZRotationForHiddenPanel : 0);
        panelTriggerBtn.controlIsEnabled = panelIsHidden;
        panelTriggerBtn.collider.enabled = panelIsHidden;
    }
    #endregion
}
