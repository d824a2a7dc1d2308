/*
 * Tutorial animation for a skull match, run as a Start coroutine. It swaps the two switch stones,
 * shrinks and destroys the matched stones, and, if a new-stones group is assigned, slides it into
 * place. Each step waits animTime for its tweens, and MoveNext advances the tutorial when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleUseSkulls : MonoBehaviour
{

	public Transform switchStone1;
	public Transform switchStone2;
	public Transform[] destroyStones;
	public Transform newStones;
	public Vector3 newStonesTargetPos;
	public float animTime = 0.5f;

	IEnumerator Start()
	{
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

		// newStones is optional; without it the coroutine skips both the slide and its wait and
		// advances the tutorial straight away.
		if (newStones != null){
			iTween.MoveTo(newStones.gameObject, newStonesTargetPos, animTime);

			yield return new WaitForSeconds(animTime);
		}

		TutorialViewsController.Instance.MoveNext();
	}
}
