/*
 * List row for one award entry: an icon parent and a label.
 */
using UnityEngine;

public class QuestComplitedSlotView : UIListItemContainer
{
	public Transform icon;
	public SpriteText label;
}
