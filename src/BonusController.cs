/*
 * Runs the bonus bar of the lab mini-game: a scroll list of bonus buttons that turns button clicks
 * and grid cell selections into power use. Initialize registers this object as the match-three
 * controller's power controller, adds the selected bonus views and starts a coroutine that turns
 * each button on or off from its validation against the player's pet. UsePower keeps a pending
 * power between calls, so a power that validates but still lacks context waits until a grid
 * selection supplies the cell.
 */
using System.Collections;
using System.Collections.Generic;
using games.BattleForNiria.Client;
using UnityEngine;

public class BonusController : UIScrollList, IPowerController
{
    private LabMiniGameLocation location;
    private IPower selectedPower;
    private Dictionary<string, PowerView> views = new Dictionary<string, PowerView>();
    private ContextData validateData = new ContextData();

    public BonusController()
    {
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each subscription here is removed in OnDisable, so a disabled list does not react to
        // cell selections.
        GridView.ItemSelected += GridView_ItemSelected;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GridView.ItemSelected -= GridView_ItemSelected;
    }
    
    protected override void Start()
    {
        base.Start();
        Initialize();
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    {
        // The cast throws if the current location is not a LabMiniGameLocation.
        location = (LabMiniGameLocation)Game.CurrentLocation;
        location.Match3Controller.PowerController = this;
        Component[] components = gameObject.GetComponentsInChildren(typeof(IUseCamera), true);
        foreach (IUseCamera c in components)
        {
            c.RenderCamera = UIManager.instance.uiCameras[0].camera;
        }

        foreach (PowerView p in location.SelectedBonuses)
        {
            AddItem(p.gameObject);
            p.transform.localPosition = new Vector3(p.transform.localPosition.x, p.transform.localPosition.y, p.transform.localPosition.z - 1);
            p.Controller = this;
            // The cast throws for a power that is not a Bonus, and Add throws if two views share a
            // bonus Id.
            views.Add(((Bonus)p.Power).Id, p);
        }

        // Bonus.Validate reads only "PlayerPet", so this context is enough for the periodic
        // checks.
        validateData.Set("PlayerPet", Game.MyPet);
        StartCoroutine(ValidateBonuses());
    }

    /// <summary>
    /// Uses the power.
    /// </summary>
    /// <param name="power">The power.</param>
    /// <param name="data">The data.</param>
    public void UsePower(IPower power, ContextData data)
    {
        AssertUtils.NotNull(power, "power");
        AssertUtils.NotNull(data, "data");
        // Choosing a different power drops the context gathered for the one pending before.
        if (selectedPower != null && selectedPower != power)
        {
            data.Clear();
        }

        selectedPower = power;
        data.Set("Location", location);
        data.Set("PlayerPet", Game.MyPet);
        // Invalid means reset; valid and applicable means used and reset; valid but not
        // applicable, such as a cross effect with no "Point" yet, keeps the power pending for
        // GridView_ItemSelected.
        if (selectedPower.Validate(data))
        {
            if (selectedPower.CanApply(data))
            {
                location.Match3Controller.UsePower(power, data);
                selectedPower = null;
                data.Clear();
            }
        }
        else
        {
            selectedPower = null;
            data.Clear();
        }
    }

    /// <summary>
    /// Gets the selected power.
    /// </summary>
    public IPower SelectedPower
    {
        get 
        {
            return selectedPower;
        }
    }

    /// <summary>
    /// Grids the view_ item selected.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="ItemSelectedEventArgs"/> instance containing the event data.</param>
    private void GridView_ItemSelected(object sender, ItemSelectedEventArgs e)
    {
        // Cell selections are ignored unless a power is pending.
        if (selectedPower != null)
        {
            ContextData data = new ContextData();
            data.Set("Point", e.Item);
            UsePower(selectedPower, data);
        }
    }

    /// <summary>
    /// Validates the bonuses.
    /// </summary>
    /// <returns></returns>
    private IEnumerator ValidateBonuses()
    {
        while (true)
        {
            foreach (PowerView power in views.Values)
            {
                power.controlIsEnabled = power.Power.Validate(validateData);
            }
            // Rechecks every 0.5 seconds until the coroutine is stopped.
            yield return new WaitForSeconds(.5f);
        }
    }
}
