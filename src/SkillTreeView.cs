/*
 * An empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;

using Games.BattleForNiria.Common.Serialization;

public class SkillTreeView : MonoBehaviour
{
}
