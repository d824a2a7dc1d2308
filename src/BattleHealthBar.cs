/*
 * Sets a progress bar to the inspector value and labels it out of 100; for example, a value of
 * 0.75 shows "75/100".
 */
using UnityEngine;

public class BattleHealthBar : MonoBehaviour
{
	public UIProgressBar health;
	public float value;

	void Start()
	{
		health.Value = value;
		health.Text = string.Format("{0}/{1}", value*100, "100");
	}
}
