/*
 * Drives the skill page of the book: it builds one BookSkillView per child of skillsGroup and
 * keeps the selected skill's name, cost, required level, mana cost and learn button up to date.
 * Start must run first, because it fills the views dictionary that every later lookup relies on,
 * and it selects the first skill through UsePower. Learn starts a purchase and locks selection.
 * Either the training events (learned or levelled up) or the purchase-cancel event then unlocks it
 * and refreshes the labels and the arrows.
 */
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class BookSkillController : MonoBehaviour, IPowerController
{
    [SerializeField]
    private GameObject stonesGroup;

    [SerializeField]
    private Transform skillSelection;

    [SerializeField]
    private Transform skillsGroup;

    [SerializeField]
    private SpriteText nameLabel;

    [SerializeField]
    private SpriteText costLevelLabel;

    [SerializeField]
    private SpriteText descriptionLevelLabel;

    [SerializeField]
    private UIButton learnButton;

    [SerializeField]
    private SpriteText stoneRedLabel;

    [SerializeField]
    private SpriteText stoneGreenLabel;

    [SerializeField]
    private SpriteText stoneBlueLabel;

    [SerializeField]
    private SpriteText requiredLevelLabel;

    [SerializeField]
    private GameObject stoneGroup;

    [SerializeField]
    private GameObject passiveLabel;

    [SerializeField]
    private UIScrollList scroolList;

    /// <summary>
    /// The skill shown in the detail labels; it stays null until Start selects the first skill, and
    /// Learn does nothing while it is null.
    /// </summary>
    private Skill selectedSkill;
    /// <summary>
    /// Maps each skill id to its view; Dictionary.Add throws on a duplicate id, so every child view
    /// in skillsGroup needs a distinct skillId.
    /// </summary>
    private Dictionary<string, BookSkillView> views = new Dictionary<string, BookSkillView>();

    /// <summary>
    /// The events are static, so they are unsubscribed in OnDisable to keep a disabled controller
    /// from handling them.
    /// </summary>
    protected void OnEnable()
    {
        TrainingStrategy.SkillLearned += TrainingStrategy_SkillUpdated;
        TrainingStrategy.SkillLevelUp += TrainingStrategy_SkillUpdated;
        PurchaseManager.PurchaseCanceled += OnPurchaseCanceled;
    }

    protected void OnDisable()
    {
        TrainingStrategy.SkillLearned -= TrainingStrategy_SkillUpdated;
        TrainingStrategy.SkillLevelUp -= TrainingStrategy_SkillUpdated;
        PurchaseManager.PurchaseCanceled -= OnPurchaseCanceled;
    }



    protected void Start()
    {
        bool firstSkill = true;
        stoneRedLabel.Text = string.Empty;
        learnButton.controlIsEnabled = false;

        // Each pass reads child 0 while skillsGroup still has children, so each handled child has
        // to leave skillsGroup for the loop to move on.
        while (skillsGroup.childCount > 0)
        {
            Transform transform = skillsGroup.GetChild(0);
            BookSkillView view = transform.GetChild(0).GetComponent<BookSkillView>();
            Skill skill = Game.MyPet.LearnedSkills.GetSkillById(view.skillId);

            // A skill the pet has not learned gets a level-0 instance, so every view has a Power
            // with a usable Id and level.
            if (skill == null)
            {
                skill = SkillFactory.CreateSkill(view.skillId, 0);
            }

            view.Power = skill;
            view.Controller = this;
            view.UpdateLabelLevel();
            
            // Level 0 means not learned yet; the view is greyed out but can still be selected.
            if (skill.SkillLevel == 0)
            {
                view.Disable();
            }

            views.Add(view.skillId, view);
            scroolList.AddItem(transform.gameObject);

            // Only the first child is selected, which fills the detail labels and gives
            // selectedSkill a value before UpdateSkillAvailability.
            if (firstSkill)
            {
                firstSkill = false;
                UsePower(skill, new ContextData());
            }
        }

        UpdateSkillAvailability();
    }

    public void Learn()
    {
        if (selectedSkill != null)
        {
            // The purchase carries the current level, while the cost comes from selectedSkill.
            Purchase purchase = new SkillPurchase(new Money(0, selectedSkill.Cost), selectedSkill.Name, selectedSkill.Id, selectedSkill.SkillLevel);
            PurchaseManager.Instance.BuyProduct(purchase, Game.MyPet.Balance, true);
            // Disable skill selection while buying one.
            views[selectedSkill.Id].SetCircleVisible(true);
            // Turning off the collider blocks further clicks until OnPurchaseCanceled or a
            // training event re-enables it.
            learnButton.collider.enabled = false;
            
            BookSkillView skillView = views[selectedSkill.Id];
            skillView.SetCircleVisible(true);
            skillView.SetArrowVisible(false);
        }
    }

    /// <summary>
    /// Shows the next level's data: for a skill at level 2 it builds a level-3 instance and shows
    /// that level's name, required pet level and cost.
    /// </summary>
    private void UpdateUI(Skill skill)
    {
        Skill descriptionSkill = SkillFactory.CreateSkill(skill.Id, skill.SkillLevel + 1);
        nameLabel.Text = LocalizedData.CultureInfo.TextInfo.ToTitleCase(descriptionSkill.Name);
        requiredLevelLabel.Text = LocalizedData.GetString("Code.BookSkillsController.RequiredLevel") + descriptionSkill.PetLevel;
        costLevelLabel.Text = descriptionSkill.Cost.ToString();

        // In both branches the collider stays on and only controlIsEnabled decides whether the
        // button works.
        if (Game.MyPet.Level >= descriptionSkill.PetLevel)
        {
            learnButton.collider.enabled = true;
            learnButton.controlIsEnabled = true;
        }
        else
        {
            learnButton.collider.enabled = true;
            learnButton.controlIsEnabled = false;
        }

        if (skill.SkillLevel > 0)
        {
            views[skill.Id].Enable();
            // At max level (for example level 3 of 3) the button shows the max-level text and is
            // turned off, which overrides the pet-level check above.
            if (skill.SkillLevel >= skill.MaxLevel)
            {
                learnButton.Text = LocalizedData.GetString("Code.BookSkillsController.MaxLevel");
                learnButton.collider.enabled = true;
                learnButton.controlIsEnabled = false;
            }
            else
            {
                learnButton.Text = LocalizedData.GetString("Code.BookSkillsController.ImproveButton");
            }
        }
        else
        {
            learnButton.Text = LocalizedData.GetString("Code.BookSkillsController.LearnButton");
        }
    }

    private void UpdateSkillAvailability()
    {
        // Show the arrow only for skills the pet can learn or improve now.
        foreach (var item in views)
        {
            // A skill at level L is checked against its level L+1 data.
            Skill skill = SkillFactory.CreateSkill(item.Key, ((Skill)item.Value.Power).SkillLevel + 1);

            // With max 3: a skill at level 2 gives 3 - 1 = 2 < 3, so it shows the arrow if the pet
            // level is high enough; a skill at level 3 gives 3 < 3, so the arrow is hidden.
            if (Game.MyPet.Level >= skill.PetLevel && skill.SkillLevel - 1 < skill.MaxLevel)
            {
                item.Value.SetArrowVisible(true);
            }
            else
            {
                item.Value.SetArrowVisible(false);
            }
        }
    }

    /// <summary>
    /// Handles both learning and levelling up. The updated skill becomes selectedSkill, and its
    /// view gets the new Power and level and stops the busy circle.
    /// </summary>
    private void TrainingStrategy_SkillUpdated(object sender, SkillLearnedEventArgs e)
    {
        selectedSkill = e.Skill;
        BookSkillView skillView = views[selectedSkill.Id];
        skillView.Power = selectedSkill;
        skillView.UpdateLabelLevel();
        skillView.SetCircleVisible(false);

        descriptionLevelLabel.Text = selectedSkill.Description;

        if (selectedSkill is ActiveSkill)
        {
            stonesGroup.SetActiveRecursively(true);
            passiveLabel.SetActiveRecursively(false);

            ActiveSkill activeSkill = (ActiveSkill)selectedSkill;
            // ManaCost is looked up by the enum names, so it needs Red, Green and Blue keys.
            stoneRedLabel.Text = activeSkill.ManaCost[BattleManaTypes.Red.ToString()].ToString();
            stoneGreenLabel.Text = activeSkill.ManaCost[BattleManaTypes.Green.ToString()].ToString();
            stoneBlueLabel.Text = activeSkill.ManaCost[BattleManaTypes.Blue.ToString()].ToString();
        }

        UpdateUI(selectedSkill);
        UpdateSkillAvailability();
        PetPhrasesController.EnqeuePhrase(PhraseType.LearnedSkill);
    }

    /// <summary>
    /// Undoes Learn's lock on selectedSkill's view and on the button; the arrow is shown again
    /// without rechecking availability.
    /// </summary>
    private void OnPurchaseCanceled(object sender, System.EventArgs args)
    {
        Debug.Log("Canceled Purchase");
        // Enable skill selection.
        BookSkillView skillView = views[selectedSkill.Id];
        skillView.SetCircleVisible(false);
        skillView.SetArrowVisible(true);
        learnButton.collider.enabled = true;
    }

    /// <summary>
    /// Part of IPowerController; returns null before Start selects a skill.
    /// </summary>
    public IPower SelectedPower
    {
        get
        {
            return selectedSkill;
        }
    }

    /// <summary>
    /// Selecting a skill in the book goes through this IPowerController call; the cast fails for
    /// any power that is not a Skill.
    /// </summary>
    public void UsePower(IPower power, ContextData data)
    {
        Skill skill = (Skill)power;

        if (selectedSkill != null)
        {
            // Clears the highlight of the previously selected view before the new one is marked.
            views[selectedSkill.Id].Select(false);
        }

        if (skill is ActiveSkill)
        {
            stonesGroup.SetActiveRecursively(true);
            passiveLabel.SetActiveRecursively(false);

            ActiveSkill activeSkill = (ActiveSkill)skill;
            stoneRedLabel.Text = activeSkill.ManaCost[BattleManaTypes.Red.ToString()].ToString();
            stoneGreenLabel.Text = activeSkill.ManaCost[BattleManaTypes.Green.ToString()].ToString();
            stoneBlueLabel.Text = activeSkill.ManaCost[BattleManaTypes.Blue.ToString()].ToString();
        }
        else
        {
            passiveLabel.SetActiveRecursively(true);
            stonesGroup.SetActiveRecursively(false);
        }

        selectedSkill = skill;
        BookSkillView view = views[skill.Id];
        view.Select(true);

        descriptionLevelLabel.Text = skill.Description;
        UpdateUI(skill);
    }
}
