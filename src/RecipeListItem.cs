/*
 * A recipe entry in a list that forwards taps to its controller. It also shows or hides a child
 * highlight object.
 */
using UnityEngine;

public class RecipeListItem : UIListItemContainer
{
    public RecipeItem recipeItem;
    public BookRecipiesController controller;
    public SpriteText title;
    GameObject highlight;

    bool highlighted;

    protected override void Awake ()
    {
        // The highlight child is found by name in Awake, so the prefab must contain a child with
        // that name.
        highlight = transform.FindChild("BookRecipieHighlight").gameObject;
        base.Awake ();
    }

	public override void OnInput (POINTER_INFO ptr)
	{
		base.OnInput (ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
		    // Only the TAP event selects; other pointer events pass through to the base class
		    // alone.
		    controller.SelectRecipe (this);
		    SoundPlayer.PlaySound ("ButtonClick");
		}
    }

    public override void OnEnable()
    {
        base.OnEnable();
        this.Highlight(highlighted);
    }

	public void Highlight (bool value)
	{
		highlighted = value;
		// Before m_started is set, only the flag is stored. OnEnable then reapplies it.
		if (!m_started) {
			return;
		}
		highlight.SetActiveRecursively (value);
	}
}
