using System;

/// <summary>
/// Event data holding the enemy pet for a battle.
/// </summary>
public class EnemyDataReceivedArgs : EventArgs
{
	public EnemyDataReceivedArgs(EnemyPet enemyPet)
	{
		EnemyPet = enemyPet;
	}

	/// <summary>
	/// Gets or sets the enemy pet.
	/// </summary>
	/// <value>
	/// The enemy pet.
	/// </value>
	public EnemyPet EnemyPet { get; set; }
}
