/*
 * Runs two endless coroutines, started from Start, that raise static events. EnergyUpdateTick
 * fires after a delay looked up by pet level, and BigTick fires every bigTickInterval seconds.
 * While tickerEnabled is false, both loops yield one frame and check again, so ticks pause but the
 * coroutines keep running.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Ticks each interval in seconds
/// </summary>
public class Timer : BaseGenericSingleton<Timer> 
{
	
	
	private int ticker = 0;
	public bool tickerEnabled = true;
	public float bigTickInterval = 10.0f;
	
	public static event EventHandler BigTick;
	public static event EventHandler EnergyUpdateTick;
	
	// Update Pet Energy
	private IEnumerator EnergyUpdate()
	{
		while (true)
		{
			if(tickerEnabled && Game.MyPet!=null && Game.Configuration!=null)
			{
				 int[] energyRecoverFlow = Game.Configuration.LevelDependentStatsConfig.EnergyRecoverFlow;
				// Level 1 reads index 0, so EnergyRecoverFlow needs one entry per pet level.
				yield return new WaitForSeconds(energyRecoverFlow[Game.MyPet.Level - 1]);
				if (EnergyUpdateTick != null)
				            EnergyUpdateTick(this, new EventArgs());
			}
			else
			{
				yield return null;
			}
		}
	}
	
	private IEnumerator BigTickUpdate()
	{
		while (true)
		{		
			if (tickerEnabled)
			{
				yield return new WaitForSeconds(bigTickInterval);
				
				if (BigTick != null)
					BigTick(this, new EventArgs());
			}
			else
			{
				yield return null;
			}
		}
	}
	
	#region Unity
	
	private void Start()
	{
		StartCoroutine("EnergyUpdate");
		StartCoroutine("BigTickUpdate");
	}
	#endregion
}
