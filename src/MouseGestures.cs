/*
 * Feeds mouse buttons into FingerGestures as fingers: button i is finger i, up to maxMouseButtons,
 * and every finger shares the cursor position.
 */
using UnityEngine;

public class MouseGestures : FingerGestures
{
	// total number of simulated fingers (based on mouse buttons)
	public int maxMouseButtons = 3;

	#region GameObject Methods

	protected override void Start()
	{
		base.Start();
	}

	#endregion

	#region Override-able methods

	public override int MaxFingers
	{
		get { return maxMouseButtons; }
	}

	protected override FingerPhase GetPhase( Finger finger )
	{
		int buttonId = finger.Index;

		if( Input.GetMouseButton( buttonId ) )
		{
			// began?
			if( Input.GetMouseButtonDown( buttonId ) )
				return FingerPhase.Began;

			// check if mouse has moved
			if( ( GetPosition( finger ) - finger.Position ).sqrMagnitude < 1.0f)
				return FingerPhase.Stationary;

			// The button is held and the cursor moved at least one unit (squared distance 1 or
			// more) from the finger's stored position.
			return FingerPhase.Moved;
		}
		else if( Input.GetMouseButtonUp( buttonId ) )
		{
			return FingerPhase.Ended;
		}
		
		// The button was neither held nor released this frame.
		return FingerPhase.None;
	}

	protected override Vector2 GetPosition( Finger finger )
	{
		return Input.mousePosition;
	}

	#endregion
}
