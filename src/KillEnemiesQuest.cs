/*
 * Quest subtype adding no members beyond the base quest.
 */
using UnityEngine;

public class KillEnemiesQuest : Quest
{

}
