/*
 * Moves the tutorial home scene into and out of a design (editing) mode. Awake stores the
 * instance, and Start makes the bed a draggable chest item and records where the pet stats, back
 * button, main menu, inventory and camera pivots start. EnterDesignMode tweens these to their
 * target transforms, pushes the pet view back, makes the radio button call LeaveDesignMode next,
 * and raises EnteringDesignMode. LeaveDesignMode undoes each step. InDesignMode reads false while
 * no instance exists.
 */
using System;
using System.Collections;

using UnityEngine;


public class TutorialDesignModController : MonoBehaviour
{
	public static event EventHandler EnteringDesignMode;
	public static event EventHandler LeavingDesignMode;
	

	public ItemView bed;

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
	
	public float tweenTime = 1f;

	public UIRadioBtn designModeButton;

	/// <summary>
	/// Set in Awake; both mode methods do nothing while it is null.
	/// </summary>
	static TutorialDesignModController instance;

	Vector3 petStatsInitial;

	Vector3 backButtonInitial;

	Vector3 mainMenuInitial;

	Vector3 inventoryInitial;

	Vector3 cameraInitial;
	

	/// <summary>
	/// Переключение режимов игры
	/// </summary>
	static bool inDesignMode = false; // редактирование

	/// <summary>
	/// Режимы игры
	/// </summary>
	public static bool InDesignMode
	{
		// Reports false until an instance has run Awake, regardless of the static flag.
		get
		{
			if (instance != null)
				return inDesignMode;
			else
				return false;
		}
		private set
		{
			inDesignMode = value;
		}
	}

	#region Methods

	[ContextMenu("Enter")]
	public void EnterDesignMode()
	{
		if (instance == null)
			return;

		InDesignMode = true;

		// The radio button calls its method by name, so swapping methodToInvoke makes the same
		// button toggle between the two modes.
		designModeButton.methodToInvoke = "LeaveDesignMode";
		designModeButton.Value = false;
		HideUI();
		// Moves the pet 10000 units back out of view; LeaveDesignMode moves it forward by the same
		// amount, so enter and leave calls must alternate for the pet to return to its place.
		TutorialPetController.petView.transform.Translate(Vector3.back * 10000);

		OnEnterDesignMode();
	}

	[ContextMenu("Leave")]
	public void LeaveDesignMode()
	{
		if (instance == null)
			return;

		InDesignMode = false;

		designModeButton.methodToInvoke = "EnterDesignMode";
		designModeButton.Value = true;
		ShowUI();
		TutorialPetController.petView.transform.Translate(Vector3.forward * 10000);

		OnLeavingDesignMode();
	}

	private void ShowUI()
	{
		// Tweens back to the positions captured in Start; all five moves share one ease and
		// tweenTime, so they finish together.
		iTween.MoveTo(
			petStatsPivot.gameObject,
			new Hashtable()
			{
				{ "position", petStatsInitial },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			backButtonPivot.gameObject,
			new Hashtable()
			{
				{ "position", backButtonInitial },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			mainMenuPivot.gameObject,
			new Hashtable()
			{
				{ "position", mainMenuInitial },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			inventory.gameObject,
			new Hashtable()
			{
				{ "position", inventoryInitial },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			cameraPivot.gameObject,
			new Hashtable()
			{
				{ "position", cameraInitial },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);
	}

	private void HideUI()
	{
		// Targets are read from the target transforms at call time, so moving a target in the
		// scene changes where the UI goes.
		iTween.MoveTo(
			petStatsPivot.gameObject,
			new Hashtable()
			{
				{ "position", petStatsTarget.position },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			backButtonPivot.gameObject,
			new Hashtable()
			{
				{ "position", backButtonTarget.position },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			mainMenuPivot.gameObject,
			new Hashtable()
			{
				{ "position", mainMenuTarget.position },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			inventory.gameObject,
			new Hashtable()
			{
				{ "position", MountsInventoryTarget.position },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);

		iTween.MoveTo(
			cameraPivot.gameObject,
			new Hashtable()
			{
				{ "position", cameraTarget.position },
				{ "easetype", iTween.EaseType.easeInCubic },
				{ "time", tweenTime }
			}
		);
	}

	#endregion

	#region Events

	private void Awake()
	{
		instance = this;
	}

	void Start()
	{
		bed.DropStrategy = new ChestItemStrategy();
		bed.isDraggable = true;

		// The bed's chest item comes from ItemsFactory by a fixed id.
		bed.Item = ItemsFactory.GetChestItemByID("4ef33c18c182f81ec4f6e836");

		// The back button is placed on screen before its position is recorded, so
		// backButtonInitial holds the placed position.
		backButtonPivot.GetComponent<EZScreenPlacement>().PositionOnScreen();

		// World positions are recorded to match the world-space positions the MoveTo tweens use.
		petStatsInitial = petStatsPivot.position;
		backButtonInitial = backButtonPivot.position;
		mainMenuInitial = mainMenuPivot.position;
		inventoryInitial = inventory.transform.position;
		cameraInitial = cameraPivot.position;
	}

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

	#endregion
}
