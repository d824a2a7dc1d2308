/*
 * Builds a skill from the global skills configuration. The effect comes from EffectFactory, and
 * the level entry is chosen by clamping the requested level.
 */
using Games.BattleForNiria.Common;

using UnityEngine;

///<summary>
/// Factory для создания умений.
///</summary>
public static class SkillFactory
{
    /// <summary>
    /// Создает умение
    /// </summary>
    /// <param name="id">Идентификатор умения.</param>
    /// <param name="level">Уровень умения.</param>
    /// <returns>Умение.</returns>
    public static Skill CreateSkill( string id, int level )
    {
        AssertUtils.NotEmpty( id, "id" );

        SkillsConfig.SkillConfig conf = Game.Configuration.SkillsConfig[id];

        IEffect effect = EffectFactory.CreateEffect( conf.EffectConfig );
         
        Skill skill;
        SkillsConfig.LevelSkillConfig levelConfig;
        
        // Levels are 1-based, and values out of range are clamped. With three level entries, level
        // 0 or below uses Levels[0], level 2 uses Levels[1] and level 5 uses Levels[2]. The skill
        // still receives the unclamped level.
        if ( level <= 0 )
        {
            levelConfig = conf.Levels[0];
        }
        else if ( level > conf.Levels.Count )
        {
            levelConfig = conf.Levels[conf.Levels.Count - 1];
        }
        else
        {
            levelConfig = conf.Levels[level - 1];
        }

        // Only active skills get a cooldown and a mana cost.
        if ( conf.Active )
        {
            skill = new ActiveSkill( conf.Id, conf.Name, levelConfig.Description, level, conf.Levels.Count, effect, levelConfig.Cost, levelConfig.PetLevel ) { 
                Cooldown = levelConfig.Cooldown, ManaCost = levelConfig.ManaCost
            };
        }
        else
        {
            skill = new PassiveSkill( conf.Id, conf.Name, levelConfig.Description, level, conf.Levels.Count, effect, levelConfig.Cost, levelConfig.PetLevel );
        }

        return skill;
    }
}
