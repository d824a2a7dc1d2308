/*
 * Menu item that opens a pop-up view and, depending on the view it is bound to, shows or hides its
 * update notice for new skills, news or chat messages.
 */
using UnityEngine;

public class GlobalMenuItemForPopUp : GlobalMenuItem
{
	
	#region Fields
	[SerializeField]
	private PopUpViewType boundedView;
	#endregion
	
	#region Unity methods
	
	/// <summary>
	/// Only the event matching boundedView is subscribed, and OnDisable must remove the same one.
	/// </summary>
	protected override void OnEnable()
	{	
		base.OnEnable();
		if (boundedView == PopUpViewType.PetBook)
		    mainView.OnNewSckillAvailable += CheckNewSkillsNumber;
		if (boundedView == PopUpViewType.News)
			mainView.OnUpToMinuteNewsAppeared += NotifyAboutNews;
		if (boundedView == PopUpViewType.GlobalChat)
			mainView.OnNewChatMessage += ChatMessageReceived;
	}
	
	protected override void OnDisable()
	{	
		base.OnDisable();
		if (boundedView == PopUpViewType.PetBook)
		    mainView.OnNewSckillAvailable -= CheckNewSkillsNumber;
		if (boundedView == PopUpViewType.News)
			mainView.OnUpToMinuteNewsAppeared -= NotifyAboutNews;
		if (boundedView == PopUpViewType.GlobalChat)
			mainView.OnNewChatMessage -= ChatMessageReceived;
	}
	
	/// <summary>
	/// Start is called on the frame when a script is enabled just before
	/// any of the Update methods is called the first time.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		
		// The chat item starts with its notice hidden.
		if (boundedView == PopUpViewType.GlobalChat)
			HideUpdateNotification();
	}
	
	
	#endregion
	
	#region Methods
	/// <summary>
	/// Opening news or chat clears that notice; the pet book notice stays until a zero skill count
	/// arrives.
	/// </summary>
	protected override void ItemButtonEvtHandler(IUIObject obj)
	{
		mainView.ShowPopUpView(boundedView);
		if (boundedView == PopUpViewType.News && Announcer.IsShowing)
			HideUpdateNotification();
		
		if (boundedView == PopUpViewType.GlobalChat && Announcer.IsShowing)
			HideUpdateNotification();
	}
	
	/// <summary>
	/// No notice is shown while the news view is already open.
	/// </summary>
	private void NotifyAboutNews()
	{
		if (!NewsController.Instance.ViewIsActive)
			NotifyAboutUpdates();
	}
	
	private void CheckNewSkillsNumber(int newSkillsNumber)
	{
		if (newSkillsNumber != 0)
			NotifyAboutUpdates();
		else
			HideUpdateNotification();
	}
		
	/// <summary>
	/// Skipped while the chat view is open; otherwise the notice is shown once.
	/// </summary>
	private void ChatMessageReceived()
	{
		if (ChatController.Instance.ViewIsActive)
			return;
		
		if (!Announcer.IsShowing)
			Announcer.ShowUpdateNotification();
	}
	#endregion
}
