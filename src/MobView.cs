/*
 * A packed sprite that carries a mob's id string and a text label for its name, both set from
 * outside.
 */
using UnityEngine;

public class MobView : PackedSprite
{
	public string id;
	public SpriteText mobName;
}
