/*
 * Tutorial animation for using a skill, run as a Start coroutine. The first stone group shrinks
 * and is destroyed, then the second group does the same, and then the new-stones group slides to
 * newStonesTargetPos. Each step waits animTime for its tweens to finish, and MoveNext advances the
 * tutorial at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleUseSkill : MonoBehaviour {

	public Transform[] destroyStones1;
	public Transform[] destroyStones2;
	public Transform newStones;
	public Vector3 newStonesTargetPos;
	public float animTime = 0.5f;
	
	IEnumerator Start()
	{
		foreach (Transform stone in destroyStones1)
		{
			iTween.ScaleTo(stone.gameObject, new Vector3(0, 0, 0), animTime);
		}

		yield return new WaitForSeconds(animTime);

		// Stones are destroyed only after their shrink tween has had animTime to finish.
		foreach (Transform stone in destroyStones1)
		{
			Destroy(stone.gameObject);
		}

		foreach (Transform stone in destroyStones2)
		{
			iTween.ScaleTo(stone.gameObject, new Vector3(0, 0, 0), animTime);
		}

		yield return new WaitForSeconds(animTime);

		foreach (Transform stone in destroyStones2)
		{
			Destroy(stone.gameObject);
		}

		iTween.MoveTo(newStones.gameObject, newStonesTargetPos, animTime);

		yield return new WaitForSeconds(animTime);

		TutorialViewsController.Instance.MoveNext();
	}
}
