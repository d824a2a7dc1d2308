/*
 * Mana cost keyed by colour name, with red, green and blue preset to zero.
 */
using System.Collections.Generic;

public class ManaCost : Dictionary<string, int>
	{
		public ManaCost()
		{ 
			this.Add(BattleManaTypes.Red.ToString(), 0);
			this.Add(BattleManaTypes.Green.ToString(), 0);
			this.Add(BattleManaTypes.Blue.ToString(), 0);
		}
	}
