/*
 * Builds a new IEffect from an EffectConfig by switching on its EffectType. Types that need a
 * value read it from Parameters and throw InvalidOperationException when the key is missing;
 * unhandled types throw NotImplementedException.
 */
using System;
using games.BattleForNiria.Client;
using UnityEngine;

public static class EffectFactory
{
    /// <summary>
    /// Creates the effect.
    /// </summary>
    /// <param name="effectConfig">The effect config.</param>
    /// <returns></returns>
    /// <exception cref="System.InvalidOperationException">
    /// ChangeHitPointsEffect: ChangeConfig key doesnt exist
    /// or
    /// ChangeAttackEffect: ChangeConfig key doesnt exist
    /// or
    /// </exception>
    /// <exception cref="System.NotImplementedException"></exception>
    public static IEffect CreateEffect(EffectConfig effectConfig)
    {
        IEffect effect = null;
        switch (effectConfig.EffectType)
        {
            // None gives an effect whose CanApply is false and whose Apply throws, while Empty
            // gives one that accepts any context and does nothing.
            case EffectType.None:
                effect = new PassiveEffect();
                break;
            case EffectType.Empty:
                effect = new EmptyEffect();
                break;
            case EffectType.ChangeHitPointsEffect:
                object changeConfig;
                if (effectConfig.Parameters.TryGetValue("ChangeConfig", out changeConfig))
                {
                    // The value must be an int array, or the cast throws; both stat effects read
                    // "ChangeConfig" and index it by skill level minus one, so level 1 uses
                    // element 0.
                    effect = new ChangeHitPointsEffect((int[])changeConfig);
                }
                else
                {
                    throw new InvalidOperationException("EffectType.ChangeHitPointsEffect: ChangeConfig key does not exist");
                }

                break;
            case EffectType.ChangeAttackEffect:
                object attackChangeConfig;
                if (effectConfig.Parameters.TryGetValue("ChangeConfig", out attackChangeConfig))
                {
                    effect = new ChangeAttackEffect((int[])attackChangeConfig);
                }
                else
                {
                    throw new InvalidOperationException("EffectType.ChangeAttackEffect: ChangeConfig key does not exist");
                }

                break; 
            case EffectType.AddTime:
                object time;
                if (effectConfig.Parameters.TryGetValue("time", out time))
                {
                    // The unboxing cast needs a boxed int; a boxed long or string throws
                    // InvalidCastException.
                    effect = new AddTimeEffect((int)time);
                }
                else
                {
                    throw new InvalidOperationException("EffectType.AddTime: time key does not exist");
                }

                break;
            case EffectType.CleanField:
                effect = new CleanFieldEffect();
                break;
            case EffectType.DeleteCross:
                effect = new DeleteCrossStonesEffect();
                break;
            case EffectType.DeleteSquare:
                effect = new DeleteSquareStonesEffect();
                break;
            case EffectType.DeleteByType:
                object itemType;
                if (effectConfig.Parameters.TryGetValue("itemType", out itemType))
                {
                    // Any int is converted to the enum, including values with no named
                    // Match3ItemType member.
                    effect = new DeleteByTypeEffect((Match3ItemType)((int)itemType));
                }
                else
                {
                    throw new InvalidOperationException("EffectType.DeleteByType: itemType key does not exist");
                }

                break;
            case EffectType.SwapGreenToRed:
                effect = new SwapGreenToRedEffect();
                break; 
            default:
                throw new NotImplementedException(effectConfig.EffectType + " not implemented yet");
        }

        return effect;
    }
}
