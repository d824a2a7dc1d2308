/*
 * Variant of the timer whose start time comes from the pet's level and whose count drops by frame
 * time, shown rounded up.
 */
using UnityEngine;
using System;
using System.Collections;

public class Match3TimerLab : Match3Timer
{
	public override void StartTimer ()
	{
		var petStatsConfig = Game.Configuration.LevelDependentStatsConfig;
		
		// When the pet's level is beyond the table's length, the previous defaultTime is kept.
		if (petStatsConfig.LabGameTimeFlow.Length >= Game.MyPet.Level)
		{
			defaultTime = petStatsConfig.LabGameTimeFlow[Game.MyPet.Level - 1];
		}
		
		base.StartTimer ();
	}

	protected override IEnumerator Countdown()
	{
		while(currentTick > 0)
		{
			// A count of 2.3 is shown as 3.
			int tmp = Mathf.CeilToInt(currentTick);
			Text = tmp.ToString();
			
			OnTimerTick(new TimerTickEventArgs(){Ticks = currentTick, MaxValue = defaultTime});
			
			currentTick -= Time.deltaTime;
			
			yield return null;
		}
		
		Text = "0";
		
		OnTimeEnds(new EventArgs());
	}
}
