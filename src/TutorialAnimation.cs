/*
 * Moves its object from pos_start to pos_end with an iTween exponential ease-out over TimeToMove
 * seconds while enable is set. iTween's oncomplete calls MoveEnd, which clears moved, so Update
 * starts the move again and it loops.
 */
using UnityEngine;
using System.Collections;

public class TutorialAnimation : MonoBehaviour
{
	public int TimeToMove = 2;
	
	public Vector3 pos_start;
	public Vector3 pos_end;
	public bool    enable = false;

	private bool   moved = false;
	
	void Start(){}
	
	private void MoveEnd()
	{
		moved = false;
	}
	
	private void Move()
	{
		transform.position = pos_start;
		moved = true;		

		iTween.MoveTo
		(
			gameObject,
			new Hashtable()
			{
				{
					"position",
					pos_end
				},
				{
					"easetype",
					iTween.EaseType.easeOutExpo
				},
				{
					"time",
					TimeToMove
				},
				{
					"oncomplete",
					"MoveEnd"
				},
				{
					"oncompletetarget",
					gameObject
				},
			}
		);
	}
	
	// Update is called once per frame
    void Update()
    {
		if(enable)
		{
			if(!moved)
			{
				Move();
			}
		}
    }
}
