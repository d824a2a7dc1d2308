/*
 * Plays the tutorial's first match-3 move as a Start coroutine. The two switch stones swap places,
 * the matched stones shrink to zero and are destroyed, then the new-stones group slides to
 * newStonesTargetPos. Each step waits animTime so its tweens finish before the next step starts,
 * and the tutorial then advances with MoveNext.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleFirstMove : MonoBehaviour
{
	public Transform switchStone1;
	public Transform switchStone2;
	public Transform[] destroyStones;
	public Transform newStones;
	public Vector3 newStonesTargetPos;
	public float animTime = 0.5f;

	IEnumerator Start()
	{
		// Both positions are read at call time, before either tween has moved its stone, so the
		// two stones swap.
		iTween.MoveTo(switchStone1.gameObject, switchStone2.position, animTime);
		iTween.MoveTo(switchStone2.gameObject, switchStone1.position, animTime);

		yield return new WaitForSeconds(animTime);

		foreach (Transform stone in destroyStones)
		{
			iTween.ScaleTo(stone.gameObject, new Vector3(0, 0, 0), animTime);
		}

		yield return new WaitForSeconds(animTime);

		foreach (Transform stone in destroyStones)
		{
			Destroy(stone.gameObject);
		}

		iTween.MoveTo(newStones.gameObject, newStonesTargetPos, animTime);

		yield return new WaitForSeconds(animTime);
		TutorialViewsController.Instance.MoveNext();
	}
}
