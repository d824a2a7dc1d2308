using UnityEngine;

public abstract class SlotView : UIButton
{
    // Fields

    private static readonly Color greenColor = new Color(0.66f, 0.84f, 0.0f, 1.0f);
    private static readonly Color redColor = new Color(0.79f, 0.04f, 0.04f, 1.0f);
    private static readonly Color normalColor = new Color(1.0f, 0.914f, 0.655f, 1.0f);

    // Properties

    public RiggingView RiggingView { get; set; }

    protected Slot Slot { get; set; }

    // Methods

    /// <summary>
    /// Sets a slot color depenging on the item that
    /// is over the slot. If item can be placed in the slot,
    /// background is colored green. Otherwise, red.
    /// </summary>
    public void HighlightSlot()
    {
        // A locked slot turns red and any other slot turns green. The shader color and the button
        // Color are set together.
        if (this.Slot.IsLocked)
        {
            this.renderer.material.SetColor("_Color", redColor);
            this.Color = redColor;
        }
        else
        {
            this.renderer.material.SetColor("_Color", greenColor);
            this.Color = greenColor;
        }
    }

    /// <summary>
    /// Sets slot color back to normal.
    /// </summary>
    public void SetNormalState()
    {
        // The shader color and the button Color are reset together, as HighlightSlot sets them.
        this.renderer.material.SetColor("_Color", normalColor);
        this.Color = normalColor;
    }
}
