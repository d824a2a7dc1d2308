using UnityEngine;

/// <summary>
/// Base for bottom bar buttons. Subclasses decide what a press does, and button input is disabled
/// while the panel is hidden.
/// </summary>
public abstract class GlobalMenuItem : MonoBehaviour
{
	#region Inspector fields
	[SerializeField]
	private UIButton itemButton;

	[SerializeField]
	protected GlobalBottomMenuView mainView;

	[SerializeField]
	private UpdateAnnouncer announcer;
	#endregion

	#region Properties
	protected UpdateAnnouncer Announcer
	{
		get
		{
			return announcer;
		}
		
		private set
		{
			announcer = value;
		}
	}

	#endregion

	#region Unity methods
	protected virtual void OnEnable()
	{
		// mainView must be assigned in the inspector. This subscription is removed in OnDisable.
		mainView.OnMenuPanelTransition += OnPanelTransitionEventHandler;
	}

	protected virtual void OnDisable()
	{
		mainView.OnMenuPanelTransition -= OnPanelTransitionEventHandler;
	}

	/// <summary>
	/// Start is called on the frame when a script is enabled just before
	/// any of the Update methods is called the first time.
	/// </summary>
	protected virtual void Start()
	{
		itemButton.SetValueChangedDelegate(ItemButtonEvtHandler);
	}
	#endregion

	#region Private methods
	private void OnPanelTransitionEventHandler(bool panelIsVisible)
	{
		BlockInput(!panelIsVisible);
	}

	private void BlockInput(bool toBlock)
	{
		itemButton.controlIsEnabled = !toBlock;
	}
	#endregion

	#region Protected methods
	protected void NotifyAboutUpdates()
	{
		// announcer must be assigned in the inspector.
		Announcer.ShowUpdateNotification();
	}

	protected void HideUpdateNotification()
	{
		Announcer.HideUpdateNotification();
	}
	#endregion
	
	#region Abstract methods
	/// <summary>
	/// Handles the item button event.
	/// </summary>
	/// <param name='obj'>
	/// The control that raised the event.
	/// </param>
	protected abstract void ItemButtonEvtHandler(IUIObject obj);
	#endregion
}
