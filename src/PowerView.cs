using UnityEngine;

/// <summary>
/// This class is a base class for all powers in RPG mini game.
/// </summary>
public class PowerView : UIListButton
{
    [SerializeField]
    private SpriteText cooldownLabel;

    [SerializeField]
    private GameObject cooldownParent; 

    [SerializeField]
    protected PackedSprite circle;

    private int cooldownValue;
   
    /// <summary>
    /// Initializes a new instance of the <see cref="PowerView"/> class.
    /// </summary>
    public PowerView()
    {        
    }

    /// <summary>
    /// Gets or sets the power.
    /// </summary>
    /// <value>
    /// The power.
    /// </value>
    public IPower Power
    {
        get; 
        set;
    }

    /// <summary>
    /// Gets or sets the controller.
    /// </summary>
    /// <value>
    /// The controller.
    /// </value>
    public IPowerController Controller
    {
        get;
        set;
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    protected override void Awake()
    {                                
        base.Awake();
        // The button invokes Click through the UI list by method name, so renaming Click breaks
        // it.
        scriptWithMethodToInvoke = this;
        methodToInvoke = "Click";
    }    

    /// <summary>
    /// Handles click event.
    /// </summary>
    public void Click()
    {        
        // Each click starts an empty context; the controller adds location and pet.
        Controller.UsePower(this.Power, new ContextData());
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        // Restores the cooldown display when the view re-enables during play.
        if (m_started && Application.isPlaying)
        {
            UpdateCooldown(cooldownValue);
        }
    }

    /// <summary>
    /// Updates cooldown value.
    /// </summary>
    /// <param name="cooldown">Value of the cooldown.</param>
    public void UpdateCooldown(int cooldown)
    {
        cooldownValue = cooldown;
        if (cooldownLabel != null)
        {
            cooldownLabel.Text = cooldown.ToString();     
        }

        if (cooldownParent != null)
        {
            // The cooldown group shows only while cooldown is above zero.
            cooldownParent.SetActiveRecursively(cooldown > 0);
        }

        // Circle animation restarts on every update, including when the cooldown is zero.
        circle.PlayAnim(0);
    }
}
