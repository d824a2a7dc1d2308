/*
 * Counts a displayed number down once per second from defaultTime and broadcasts progress through
 * static events. StartTimer and RestartTimer reset the count and launch Countdown by name.
 * Countdown raises Tick each second and TimeEnds once the count falls below zero. While enabled,
 * the timer adds seconds each time the controller raises AddTime.
 */
using UnityEngine;
using System;
using System.Collections;

public class Match3Timer : SpriteText
{
	public int defaultTime;
	
	public float TimeLeft
	{
		get
		{
			return currentTick;
		}
	}
	
	public static event EventHandler<TimerTickEventArgs> Tick;
	
	public static event EventHandler TimeEnds;

	protected float currentTick;

	protected virtual void OnEnable()
	{
		Match3Controller.AddTime += Match3Controller_AddTime;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Match3Controller.AddTime -= Match3Controller_AddTime;
	}
	
	public virtual void StartTimer()
	{
		currentTick = defaultTime;
		// The coroutine is started by name so that StopTimer and RestartTimer can stop it with the
		// same string.
		StartCoroutine("Countdown");
	}

	public void StopTimer()
	{
		StopCoroutine("Countdown");
	}

	public void AddTime(int time)
	{
		currentTick += time;
	}
	
	public void RestartTimer()
	{
		StopCoroutine("Countdown");
		currentTick = defaultTime;
		StartCoroutine("Countdown");
	}

	protected virtual IEnumerator Countdown()
	{
		// With defaultTime 3 the loop shows 3, 2, 1, 0 and raises Tick for each, so it lasts
		// defaultTime plus one seconds.
		while(currentTick >= 0)
		{
			Text = currentTick.ToString();
			
			OnTimerTick(new TimerTickEventArgs(){Ticks = currentTick, MaxValue = defaultTime});
			
			currentTick--;
			
			yield return new WaitForSeconds(1);
		}
		
		Text = "0";
		
		OnTimeEnds(new EventArgs());
	}

	protected virtual void OnTimeEnds(EventArgs args)
	{
		if (TimeEnds != null)
		{
			TimeEnds(this, args);
		}
	}

	protected virtual void OnTimerTick(TimerTickEventArgs args)
	{
		if (Tick != null)
		{
			Tick(this, args);
		}
	}

	private void Match3Controller_AddTime(object sender, AddTimeEventArgs e)
	{
		AddTime(e.Seconds);
	}
}
