/*
 * Plain list item used as a category header in the quest list.
 */
using UnityEngine;

public class CategoryNameView : UIListItemContainer
{
}
