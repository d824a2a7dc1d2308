/*
 * Event data naming the skill whose animation finished, which must not be null.
 */
using System;

public class SkillAnimationCompletedEventArgs : EventArgs
{
    public SkillAnimationCompletedEventArgs(Skill skill)
    {
        AssertUtils.NotNull(skill, "skill");
        this.Skill = skill;
    }

    public Skill Skill { get; set; }
}
