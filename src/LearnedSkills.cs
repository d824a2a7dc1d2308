/*
 * Holds the pet's learned skills in one list. The list is built from saved id and level pairs
 * through SkillFactory. It offers lookup by id and filtered views of the active and passive
 * skills. When Learn gets a skill whose id is already present, it replaces that entry in place, so
 * ids added through Learn stay unique.
 */
using System.Collections;
using System.Collections.Generic;



public class LearnedSkills : IEnumerable<Skill>
{
	private List<Skill> learnedSkills = new List<Skill>();

	public LearnedSkills(IEnumerable<SkillInfo> skills)
	{
		foreach (SkillInfo info in skills)
		{
			Skill skill = SkillFactory.CreateSkill(info.Id, info.Level);
			learnedSkills.Add(skill);
		}
	}

	public LearnedSkills()
	{

	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return learnedSkills.GetEnumerator();
	}

	/// <summary>
	/// Returns the internal list itself, so changes made through it bypass Learn's replace-by-id
	/// rule.
	/// </summary>
	public List<Skill> Learned
	{
		get { return this.learnedSkills; }
	}

	/// <summary>
	/// Builds a new list on every read, so changing the result does not change the learned set.
	/// </summary>
	public IList<ActiveSkill> ActiveSkills 
	{
		get 
		{
			List<ActiveSkill> activeSkills = new List<ActiveSkill>();
			foreach (Skill skill in this.learnedSkills)
			{ 
				if (skill is ActiveSkill)
				{ 
					activeSkills.Add((ActiveSkill)skill); 
				}
			} 
			return activeSkills;
		}
	}

	public IList<PassiveSkill> PassiveSkills 
	{ 
		get 
		{ 
			List<PassiveSkill> passiveSkills = new List<PassiveSkill>(); 
			foreach (Skill skill in this.learnedSkills) 
			{ 
				if (skill is PassiveSkill) 
				{ 
					passiveSkills.Add((PassiveSkill)skill); 
				} 
			} 
			return passiveSkills; 
		}
	}

	public int Count
	{
		get { return this.learnedSkills.Count; }
	}

	public void Learn(Skill skill)
	{
		AssertUtils.NotNull(skill, "skill");
		for (int i = 0; i < learnedSkills.Count; i++)
		{
			if (learnedSkills[i].Id == skill.Id)
			{
				learnedSkills[i] = skill;
				return;
			}
		}
		learnedSkills.Add(skill);
	}

	/// <summary>
	/// Linear search that returns null when no learned skill has the id.
	/// </summary>
	public Skill GetSkillById(string id)
	{
		foreach (Skill skill in learnedSkills)
		{
			if (skill.Id == id)
			{
				return skill;
			}
		}
		return null;
	}

	public IEnumerator<Skill> GetEnumerator()
	{
		return learnedSkills.GetEnumerator();
	}
}
