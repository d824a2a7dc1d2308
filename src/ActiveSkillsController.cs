/*
 * Builds the battle skill bar for the player's pet and decides when each active skill button can
 * be pressed. Initialize creates one view per learned active skill in the scroll list and
 * registers this controller with the battle location's match-3 controller. The handlers subscribed
 * in OnEnable then re-run CheckActiveSkills after turn animations, timeouts, skill use and item
 * use. Cooldowns are kept in cooldownedSkills as remaining turn counts: they are added when the
 * player's own pet uses a skill and counted down each time the turn switches to the client.
 * UsePower is reached from a skill view or from a grid tap while a power is selected, and it
 * checks mana, cooldown and target before passing the skill to the match-3 controller.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using games.BattleForNiria.Client;

public class ActiveSkillsController : UIScrollList, IPowerController
{
	/// <summary>
	/// Skill views keyed by skill Id, filled in Initialize; cooldown and enable updates index this
	/// map directly, so every Id they use must have been added here.
	/// </summary>
	private IDictionary<string, PowerView> skillViews;
	
	private IList<ActiveSkill> activeSkills;

	private BattleLocation location;

	/// <summary>
	/// Remaining cooldown turns per skill Id. The presence of a key alone marks the skill as
	/// blocked, whatever its count.
	/// </summary>
	Dictionary<string, int> cooldownedSkills = new Dictionary<string, int>();

    /// <summary>
    /// The power waiting for a target. It stays set when Validate passes but CanApply fails, so the
    /// next grid tap retries it with the tapped point.
    /// </summary>
    private IPower selectedPower;
	
	protected override void Start()
	{	
		base.Start();
		Initialize();	
	}
	
	public override void OnEnable()
	{
		base.OnEnable();

		GridView.TurnAnimationCompleted += GridView_TurnAnimationComplete;
		GridView.ItemSelected += GridView_ItemSelected;
		BattleController.TurnTimeout += BattleController_TurnTimeout;
		BattleController.BattleSkillUsed += BattleController_BattleSkillUsed;
		BattleController.TurnSwitched += BattleController_TurnSwitched;
        BattleController.BattleItemUsed += BattleController_BattleItemUsed;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		GridView.TurnAnimationCompleted -= GridView_TurnAnimationComplete;
		GridView.ItemSelected -= GridView_ItemSelected;
		BattleController.TurnTimeout -= BattleController_TurnTimeout;
		BattleController.BattleSkillUsed -= BattleController_BattleSkillUsed;
		BattleController.TurnSwitched -= BattleController_TurnSwitched;
        BattleController.BattleItemUsed -= BattleController_BattleItemUsed;
	}

    public IPower SelectedPower
    {
        get { return selectedPower; }
    }
    
    public void UsePower(IPower power, ContextData data)
    {
        AssertUtils.NotNull(power, "power");
        AssertUtils.NotNull(data, "data");
		// Direct cast: any power that is not an ActiveSkill throws InvalidCastException here.
		ActiveSkill skill = (ActiveSkill)power;

        if (selectedPower != null && selectedPower != power)
        {
            //clear context data if new power selected
            data.Clear();
        }

        selectedPower = power;
        // Location is set after any clear, so Validate and CanApply always see the current battle
        // location.
        data.Set("Location", location);
        // Checks run in order: Validate first (its failure is reported as missing mana), then
        // cooldown, then CanApply. When CanApply fails, the selection and data are kept so a later
        // tap can supply the missing context.
        if (skill.Validate(data) == true)
        {
			if (!IsSkillCooldowned(skill))
			{
	            if (power.CanApply(data))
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

				iPetLogger.LogWarning(iPetLogger.LogTypes.Domain, "Умение \"{0}\" временно заморожено", skill.Name);
		        MessageBoxInfo msg = new MessageBoxInfo(
		            string.Format(LocalizedData.GetString("Code.ActiveSkillsController.SkillBlocked"), skill.Name),
		            false
		        );
		        MessageBox.Show(msg);
			}
        }
        else
        {
            selectedPower = null;
			data.Clear();
			iPetLogger.LogWarning(iPetLogger.LogTypes.Domain, "Нужно больше маны для \"{0}\".", skill.Name);
	        MessageBoxInfo msg = new MessageBoxInfo(
	            string.Format(LocalizedData.GetString("Code.ActiveSkillsController.NeedMana"), skill.Name),
	            false
	        );
	        MessageBox.Show(msg);
        }
    }
	
	private void GridView_TurnAnimationComplete(object sender, System.EventArgs e)
	{
		CheckActiveSkills(location.IsClientTurn);
	}
	
	private void BattleController_TurnTimeout(object sender, BattleOperationEventArgs e)
	{
		CheckActiveSkills(location.IsClientTurn);
	}
	
	private void BattleController_BattleSkillUsed(object sender, BattleSkillUsedEventArgs e)
	{
		// Only the client's own pet starts a cooldown here. A skill with Cooldown 0 adds nothing
		// and stays usable.
		if (Game.MyPet.Id == e.PetId)
		{
			if (e.ActiveSkill.Cooldown > 0)
			{
				cooldownedSkills.Add(e.ActiveSkill.Id, e.ActiveSkill.Cooldown);
				skillViews[e.ActiveSkill.Id].UpdateCooldown(e.ActiveSkill.Cooldown);
			}
		}

		// Runs for either pet's skill, re-evaluating every button against the current turn.
		CheckActiveSkills(location.IsClientTurn);
	}

	private void BattleController_TurnSwitched(object sender, System.EventArgs e)
	{
		// Cooldowns tick only when the turn passes to the client. Example: a skill with Cooldown 2
		// used on the client's turn becomes 1 at the client's next turn, then 0 at the one after,
		// when it is removed and no longer blocks.
		if (location.IsClientTurn)
		{
			RefreshSkillsCooldown();
		}
	}
	
	private void GridView_ItemSelected(object sender, ItemSelectedEventArgs e)
	{
        if (selectedPower != null)
        {
			// A fresh context holding only the tapped grid item; UsePower adds Location and
			// re-runs all checks.
			ContextData data = new ContextData();
		    data.Set("Point", e.Item);
			UsePower(this.selectedPower, data);
        }
	}

    private void BattleController_BattleItemUsed(object sender, BattleItemUsedEventArgs e)
    {
        // Uses the turn flag carried by the event rather than the location's own flag.
        CheckActiveSkills(e.IsClientTurn);
	}
	
	private void Initialize()
	{
		// Without a pet, this returns early and leaves activeSkills, skillViews and location
		// unset.
		if(Game.MyPet == null)
		{
			iPetLogger.LogWarning(iPetLogger.LogTypes.Domain, "Game.MyPet is null. Try to run app from start scene");
			return;
		}
		
		activeSkills = Game.MyPet.LearnedSkills.ActiveSkills;
		skillViews = new Dictionary<string, PowerView>();
		
		foreach(ActiveSkill skill in activeSkills)
		{
			GameObject skillView = new GameObject(skill.Id + " Container");
			UIListItemContainer skillContainer = skillView.AddComponent<UIListItemContainer>();
			// Each skill's view prefab is loaded from Resources at "Skills/" plus its Id, so every
			// learned skill needs a prefab at that path.
			GameObject skillViewModel = (GameObject)Object.Instantiate(Resources.Load("Skills/" + skill.Id));
			skillViewModel.transform.parent = skillView.transform;
			skillViewModel.transform.localPosition = Vector3.zero;
			PowerView view = skillViewModel.GetComponent<PowerView>();	
			// Cooldown display starts at 0; cooldownedSkills is only filled when a skill is used.
			view.UpdateCooldown(0);
			
			skillViews.Add(skill.Id, view);
			
			AddItem(skillView);
			// Items are repositioned after every add so each new container gets its place in the
			// list.
			PositionItems();
			
			// skillViewModel render config
			skillViewModel.transform.localPosition = new Vector3(skillViewModel.transform.localPosition.x, skillViewModel.transform.localPosition.y, skillViewModel.transform.localPosition.z - 1);
			
			//Initialize disabled state
			view.controlIsEnabled = false;

			view.Controller = this;
			view.Power = skill;			
			
			SkillView skillViewController = skillViewModel.GetComponent<SkillView>();
			// ManaCost is indexed by the mana type's name, so Red, Green and Blue keys must each
			// be present.
			skillViewController.redLabel.Text = skill.ManaCost[BattleManaTypes.Red.ToString()].ToString();
			skillViewController.greenLabel.Text = skill.ManaCost[BattleManaTypes.Green.ToString()].ToString();
			skillViewController.blueLabel.Text = skill.ManaCost[BattleManaTypes.Blue.ToString()].ToString();

			// выдираем рендер камеру из старой отрендренной модели (без параметров. рендерил все модели и камеру)
			Component[] models = skillViewModel.GetComponentsInChildren(typeof(IUseCamera), true);
			IUseCamera model;
			// Every IUseCamera in the model, including inactive children, is pointed at the UI
			// manager's camera.
			foreach (Component component in models){
				model = (IUseCamera)component;
				model.RenderCamera = UIManager.instance.camera;
			}

		}
		
		// Location binding and the first button check happen only when a current location exists;
		// the cast throws if it is not a BattleLocation.
		if(Game.CurrentLocation != null)
		{
			location = (BattleLocation)Game.CurrentLocation;
			location.Match3Controller.PowerController = this;
			CheckActiveSkills(location.IsClientTurn);
		}
	}

	void RefreshSkillsCooldown()
	{
		// Keys are copied first because the loop below changes and removes dictionary entries.
		string [] keys  = new string[cooldownedSkills.Keys.Count];
		cooldownedSkills.Keys.CopyTo(keys, 0);

		foreach(string key in keys)
		{
			cooldownedSkills[key]--;
			skillViews[key].UpdateCooldown(cooldownedSkills[key]);
			// The view has already been given the new value (0 at this point) before the entry is
			// removed.
			if (cooldownedSkills[key] <= 0)
			{
				cooldownedSkills.Remove(key);
			}
		}
	}

	bool IsSkillCooldowned(ActiveSkill skill)
	{
		return cooldownedSkills.ContainsKey(skill.Id);
	}
	
	/// <summary>
	/// A view is enabled only when Validate passes on a context holding just the location, it is
	/// the client's turn, and the skill has no cooldown entry. Otherwise it is disabled.
	/// </summary>
	private void CheckActiveSkills(bool isClientTurn)
	{
		ContextData data = new ContextData();
		data.Set("Location", location);

		foreach(ActiveSkill skill in activeSkills)
		{
			bool validation = skill.Validate(data);

			if (validation)
			{
				//Check cooldown 
				skillViews[skill.Id].controlIsEnabled = isClientTurn && !IsSkillCooldowned(skill);
			}
			else
			{
				skillViews[skill.Id].controlIsEnabled = false;
			}
		}
	}
}
