/*
 * Reports a learned skill with the resulting balance and server timestamp; skill and balance stay
 * settable.
 */
using System;
using games.BattleForNiria.Client.Networking;

public class SkillLearnedEventArgs : TimestampEventArgs
{
	public SkillLearnedEventArgs(DateTime timestamp, Skill skill, Money balance) : base(timestamp)
	{
		this.Skill = skill;
		Balance = balance;
	}

	public Money Balance { get; set; }
	public Skill Skill { get; set; }
}
