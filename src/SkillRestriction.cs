/*
 * A plain string-to-integer dictionary that starts with no entries.
 */
using System.Collections.Generic;
using UnityEngine;


	public class SkillRestriction : Dictionary<string, int>
	{
		public SkillRestriction()
		{ 
		}
	}
