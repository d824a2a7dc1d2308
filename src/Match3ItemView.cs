/*
 * Adds highlight, destroy and swipe behaviour to a grid tile. Highlight moves the select effect
 * under the tile or back to the grid's pool parent. Boom disables the button through a short
 * coroutine. While enabled, each tile listens for swipes and forwards only those that start on its
 * own collider to GridView.
 */
using UnityEngine;
using System.Collections;

public class Match3ItemView : Match3BaseItemView
{
	public GameObject selectEffect;
	public BoomEmiter deleteEffect;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		FingerGestures.OnSwipe += FingerGestures_OnSwipe;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		FingerGestures.OnSwipe -= FingerGestures_OnSwipe;
	}
	
	public void Highlight(bool enable)
	{
		if(selectEffect != null)
		{
			if(enable)
			{
				selectEffect.transform.parent = transform;
				selectEffect.transform.localPosition = new Vector3 (0, 0, -1);
				
				selectEffect.GetComponent<PackedSprite>().DoAnim(0);
			}
			else if(selectEffect.transform.parent == transform)
			{
				// Only the tile that currently holds the effect hands it back to the pool, so
				// unhighlighting another tile leaves the effect where it is.
				selectEffect.transform.parent = GridView.poolParent;
				selectEffect.transform.localPosition = Vector3.zero;
				
				selectEffect.GetComponent<PackedSprite>().StopAnim();
			}
		}
	}

	private IEnumerator DoDestroyAnimation()
	{
		SetState((int)ButtonStates.Disabled);
		
		// The coroutine ends after this 0.7 second wait.
		yield return new WaitForSeconds(0.7f);
	}

	public void Boom()
	{
		StartCoroutine(DoDestroyAnimation());
	}

	/// <summary>
	/// Leaves a star trace where the tile is, through its delete effect's emitter.
	/// </summary>
	public void SpendTraceOfStar()
	{
		if (deleteEffect != null)
		{
			deleteEffect.Boom();
		}
	}

	private void FingerGestures_OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
	{
		// The swipe's start point is raycast into the scene, and only the tile whose transform is
		// hit reacts.
		Ray ray = renderCamera.ScreenPointToRay(startPos);
		RaycastHit hit = new RaycastHit();
		Physics.Raycast(ray, out hit);
		
		if (hit.transform == transform)
		{
			// GridView receives two calls in this order: the tile with no direction, then the tile
			// with the swipe direction.
			GridView.SelectItem(this, FingerGestures.SwipeDirection.None);
			GridView.SelectItem(this, direction);
		}
	}
}
