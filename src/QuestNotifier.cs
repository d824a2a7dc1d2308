/*
 * Slide-in button announcing an open or finished quest with an NPC avatar. The first instance to
 * wake is stored statically so Show and Hide can be called without a reference. Start records the
 * on-screen position and then moves the button off by hideOffset. Show and Hide tween between
 * those positions over revealTime. Tapping hides it and opens the book.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class QuestNotifier : UIButton
{
	public GameObject questAvailableGo;
	public GameObject questFinishedGo;
	public Transform avatarPivot;

	private static QuestNotifier instance;

	public float hideOffset = 150f;

	public float revealTime = 0.5f;

	private static Vector3 initialPosition = default(Vector3);

	public static void Show(bool questDone, string iconId)
	{
		instance.Initialize(questDone, iconId);
        iTween.MoveTo(instance.gameObject, initialPosition, instance.revealTime);
	}

	public static void Hide()
	{
        // Moves left by hideOffset from the current position, not from initialPosition.
        iTween.MoveTo(instance.gameObject, 
		              instance.transform.position + (Vector3.left * instance.hideOffset), 
		              instance.revealTime);
	}

	public void SetDone(bool isDone)
	{
		questAvailableGo.SetActiveRecursively(!isDone);
		questFinishedGo.SetActiveRecursively(isDone);
	}

	public void Initialize(bool questDone, string avatarId)
	{
		SetDone(questDone);

        if (avatarPivot.childCount > 0)
        {
            // Replaces the previous avatar instead of stacking a new one.
            Destroy(avatarPivot.GetChild(0).gameObject);
        }

        GameObject item = Instantiate(Resources.Load("Items/" + avatarId)) as GameObject;

		item.transform.parent = avatarPivot;
		item.transform.localPosition = Vector3.zero;
	}

	private void Click()
	{
		Hide();
		BookView.ShowBook(2);
	}

	protected override void Awake()
	{
		// Skips setup outside play mode.
		if (!Application.isPlaying)
			return;
		
		base.Awake();
		
		if (instance == null)
		{
			instance = this;
		}
		
		scriptWithMethodToInvoke = this;
		methodToInvoke = "Click";
	}

	public override void Start()
	{
		if (!Application.isPlaying)
			return;
		
		base.Start();
		
		EZScreenPlacement ez = GetComponent<EZScreenPlacement>();
		ez.PositionOnScreen();

		initialPosition = transform.position;
		// Starts hidden; Show tweens it back to initialPosition.
		transform.Translate(Vector3.left * hideOffset);

        // Announces the first open quest on start when any exists.
        if (QuestsManager.HasOpenQuests)
        {
            Show(false, QuestsManager.GetFirstOpenQuest().NpcId);
        }
	}
}
