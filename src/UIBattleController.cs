/*
 * Drives the battle screen's display by listening to static battle and grid events while enabled
 * and recording the health and mana each event reports. Event handlers call AccumulateHealth and
 * AccumulateMana, which add the change since the previous event to pending deltas. UpdateUI then
 * redraws the labels from location.BattleInfo, sets the input lock for whoever's turn it is, and
 * shows health, mana and turn hints; the hint methods zero the deltas. Pet animations also read
 * the deltas, so GridView_TurnAnimationCompleted plays them before UpdateUI clears them. Chat
 * messages slide a panel in and back out on a timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Games.BattleForNiria.Common;
using System;
using Games.BattleForNiria.Common.Serialization;

public class UIBattleController : MonoBehaviour
{
    public SpriteText myGreenManaLabel;
    public SpriteText myRedManaLabel;
    public SpriteText myBlueManaLabel;
    public SpriteText enemyGreenManaLabel;
    public SpriteText enemyRedManaLabel;
    public SpriteText enemyBlueManaLabel;
    public SpriteText myNicknameLabel;
    public SpriteText enemyNicknameLabel;

    public UIProgressBar myHealthBar;
    public UIProgressBar enemyHealthBar;

    public UIButton myTurnSphere;
    public UIButton enemyTurnSphere;

    public Match3Timer timer;

    public GameObject lockUI;
    public GameObject lockUITexturedPlane;

    public GameObject myStonesRed;
    public GameObject myStonesGreen;
    public GameObject myStonesBlue;
    public GameObject enemyStonesRed;
    public GameObject enemyStonesGreen;
    public GameObject enemyStonesBlue;

    public GameObject myHealthObject;
    public GameObject enemyHealthObject;

    public GameObject gridObject;
    public Transform pivotTextMessagePopUp;

    public Renderer backgroundRenderer;

    public Transform skilsController;
    public Transform itemsController;

    public GameObject chatButton;

    public Transform textMessageStartPosition;
    public Transform textMessageEndPosition;
    public GameObject textMessage;
    public SpriteText textMessageLabel;

    /// <summary>
    /// Current location, cast to BattleLocation in Start; the handlers and UpdateUI all read it, so
    /// it has to be set before any battle event arrives.
    /// </summary>
    private BattleLocation location;
    /// <summary>
    /// Maximum health, taken from the battle's starting health in Start. It is the denominator of
    /// the health bar and is shown after the slash: 30 of 120 gives a bar value of 0.25 and the
    /// text "30/120".
    /// </summary>
    private float myMaxHealth;
    private float enemyMaxHealth;

    /// <summary>
    /// Seconds each slide of the chat message panel takes, both in and out.
    /// </summary>
    private const float MessageAppearePeriod = 1;
    /// <summary>
    /// Seconds HideTextMessage waits before sliding the panel back, counted from when the slide-in
    /// starts. With the one-second slide, the panel is fully in view for about three seconds.
    /// </summary>
    public const float ShowMessageTime = 4;

    /// <summary>
    /// Last mana per color seen by AccumulateMana. It is the baseline each new event is compared
    /// against, and it is kept apart from location.BattleInfo, which the labels read.
    /// </summary>
    private IDictionary<BattleManaTypes, int> myMana;
    private IDictionary<BattleManaTypes, int> enemyMana;

    /// <summary>
    /// Mana change per color gathered since the last ShowManaHint. All three keys are present from
    /// the start, so the += in AccumulateMana never hits a missing key.
    /// </summary>
    private IDictionary<BattleManaTypes, int> myManaDelta = new Dictionary<BattleManaTypes, int>()
        {
            { BattleManaTypes.Red, 0 },
            { BattleManaTypes.Green, 0 },
            { BattleManaTypes.Blue, 0 },
        };

    private IDictionary<BattleManaTypes, int> enemyManaDelta = new Dictionary<BattleManaTypes, int>()
        {
            { BattleManaTypes.Red, 0 },
            { BattleManaTypes.Green, 0 },
            { BattleManaTypes.Blue, 0 },
        };

    /// <summary>
    /// Last health values seen by AccumulateHealth, seeded in Start from the battle's starting
    /// health.
    /// </summary>
    private int myHealth;
    private int enemyHealth;

    /// <summary>
    /// Health change summed over the events since the last hint; reset to zero by ShowHealthHint.
    /// </summary>
    private int myHealthDelta;
    private int enemyHealthDelta;

    /// <summary>
    /// Position where the visible skills or items panel sits; the hidden panel is parked at z =
    /// 10000 rather than deactivated.
    /// </summary>
    private Vector3 controllersPosition;
    private EZKeyboardCommitDelegate OnCommit { get; set; }

    #region Unity MonoBehaviour methods

    /// <summary>
    /// Records the panel position before SwitchToSkills runs, because that call moves
    /// skilsController to this stored value. When no current location exists, only the panel switch
    /// runs and the battle fields stay unset.
    /// </summary>
    protected void Start()
    {
        controllersPosition = skilsController.position;

        SwitchToSkills();

        if (Game.CurrentLocation != null)
        {
            location = (BattleLocation)Game.CurrentLocation;
            myMaxHealth = location.BattleInfo.ClientHealth;
            enemyMaxHealth = location.BattleInfo.EnemyHealth;

            myNicknameLabel.Text = Game.MyPet.Name;
            enemyNicknameLabel.Text = location.BattleInfo.EnemyPet.Name;

            // For mob fights, the background comes from the tower level of the first mob whose ID
            // matches the enemy pet, falling back to 1 when none matches; level 3 loads the
            // resource "Tower/3". Chat is hidden in these fights.
            if (location.BattleInfo.EnemyPet.Gender == Gender.Mob)
            {
                MobsConfig config = Game.Configuration.MobsConfig;
                int towerLvl = 1;

                foreach (MobsConfig.MobConfig mob in config.Mobs)
                {
                    if (mob.ID == location.BattleInfo.EnemyPet.Id)
                    {
                        towerLvl = mob.TowerLevel;
                        break;
                    }
                }

                chatButton.SetActiveRecursively(false);
                backgroundRenderer.material.mainTexture = Resources.Load("Tower/" + towerLvl) as Texture;
            }
            else
            {
                backgroundRenderer.material.mainTexture = Resources.Load("Arena/Background") as Texture;
            }


            // Copies the starting mana into new dictionaries, so the baselines used for the deltas
            // are separate objects from BattleInfo's.
            myMana = new Dictionary<BattleManaTypes, int>(location.BattleInfo.ClientMana);
            enemyMana = new Dictionary<BattleManaTypes, int>(location.BattleInfo.EnemyMana);

            myHealth = location.BattleInfo.ClientHealth;
            enemyHealth = location.BattleInfo.EnemyHealth;

            // On the opponent's turn, input is both blocked and darkened; on the client's turn,
            // both are cleared.
            SetUILock(!location.IsClientTurn, !location.IsClientTurn);

            UpdateLabels();

            timer.StartTimer();
        }
    }

    /// <summary>
    /// Subscribes to static events, so the handlers run only while this component is enabled;
    /// OnDisable removes the same handlers.
    /// </summary>
    protected void OnEnable()
    {
        BattleController.BattleOperationPerformed += BattleController_BattleOperationPerformed;
        BattleController.TurnTimeout += BattleController_TurnTimeout;
        BattleController.BattleObjectsCollected += BattleController_BattleObjectsCollected;
        BattleController.BattleSkillUsed += BattleController_BattleSkillUsed;
        BattleController.BattleItemUsed += BattleController_BattleItemUsed;
        BattleController.BattleEnded += BattleController_BattleEnded;
        BattleController.MessageReceived += BattleController_MessageReceived;

        GridView.TurnAnimationCompleted += new EventHandler(GridView_TurnAnimationCompleted);
        GridView.GameExit += GridView_GameExit;
    }



    protected void OnDisable()
    {
        BattleController.BattleOperationPerformed -= BattleController_BattleOperationPerformed;
        BattleController.TurnTimeout -= BattleController_TurnTimeout;
        BattleController.BattleObjectsCollected -= BattleController_BattleObjectsCollected;
        BattleController.BattleSkillUsed -= BattleController_BattleSkillUsed;
        BattleController.BattleItemUsed -= BattleController_BattleItemUsed;
        BattleController.BattleEnded -= BattleController_BattleEnded;
        BattleController.MessageReceived -= BattleController_MessageReceived;

        // A freshly built delegate still removes the earlier subscription, because delegates
        // compare equal by target and method.
        GridView.TurnAnimationCompleted -= new EventHandler(GridView_TurnAnimationCompleted);
        GridView.GameExit -= GridView_GameExit;
    }

    #endregion

    #region Controll buttons events handlers

    public void BackButton()
    {
        LocationManager.ChangeLocation(LocationNames.Arena);
    }

    /// <summary>
    /// Brings the skills panel to the stored position and parks the items panel at z = 10000;
    /// SwitchToItems does the reverse.
    /// </summary>
    public void SwitchToSkills()
    {
        skilsController.position = controllersPosition;
        itemsController.position = new Vector3(0, 0, 10000);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void SwitchToItems()
    {
        itemsController.position = controllersPosition;
        skilsController.position = new Vector3(0, 0, 10000);
        SoundPlayer.PlaySound("ButtonClick");
    }

    #endregion

    #region TextMessage related methods

    /// <summary>
    /// Opens the on-screen keyboard and lets ShowKeyboard wait for it across frames.
    /// </summary>
    public void SendMessage()
    {
        StartCoroutine(ShowKeyboard(TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false)));
    }

    #endregion

    #region Events handlers
    /// <summary>
    /// Blocks input without darkening while an operation is in progress; UpdateUI later resets the
    /// lock from the turn owner.
    /// </summary>
    private void BattleController_BattleOperationPerformed(object sender, EventArgs e)
    {
        SetUILock(true, false);
    }

    /// <summary>
    /// Restarts the turn timer, records the new health and mana, plays the acting pet's idle
    /// animation and shows who used which skill.
    /// </summary>
    void BattleController_BattleSkillUsed(object sender, BattleSkillUsedEventArgs e)
    {
        UpdateTimer();
        AccumulateMana(e.ClientMana, e.EnemyMana);
        AccumulateHealth(e.ClientHealth, e.EnemyHealth);

        string message = string.Empty;
        if (e.PetId != Game.MyPet.Id)
        {
            EnemyPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle);
            message = string.Format(LocalizedData.GetString("Code.UIBattleController.EnemyUsedBattleItem"), location.BattleInfo.EnemyPet.Name, e.ActiveSkill.Name);
        }
        else
        {
            PlayerPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle);
            message = string.Format(LocalizedData.GetString("Code.UIBattleController.IveUsedBattleItem"), e.ActiveSkill.Name);
        }

        // The color uses the pending deltas, which may include earlier events not yet shown. My +5
        // with enemy 0 gives green, while any enemy loss, such as -3, keeps it red.
        Color textColor = Color.red;
        if (enemyHealthDelta >= 0 && myHealthDelta > 0) //Восстановление здоровья
        {
            textColor = Color.green;
        }
        TextHint.ShowHint(message, pivotTextMessagePopUp.localPosition, HintType.MessageBold, textColor, true);

        // When the skill has an effect, the deltas stay pending until a later UpdateUI, such as
        // the one run when the grid's turn animation completes.
        if (e.ActiveSkill.Effect is EmptyEffect) //Если нету эффекта, то ждать не требуется
            UpdateUI();
    }

    /// <summary>
    /// Same flow as a skill, except that the turn timer is not restarted and the UI is updated at
    /// once.
    /// </summary>
    void BattleController_BattleItemUsed(object sender, BattleItemUsedEventArgs e)
    {
        AccumulateMana(e.ClientMana, e.EnemyMana);
        AccumulateHealth(e.ClientHealth, e.EnemyHealth);

        string message = string.Empty;
        if (e.PetId != Game.MyPet.Id)
        {
            EnemyPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle);
            message = string.Format(LocalizedData.GetString("Code.UIBattleController.EnemyUsedBattleItem"), location.BattleInfo.EnemyPet.Name, e.Item.Name);
        }
        else
        {
            PlayerPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle);
            message = string.Format(LocalizedData.GetString("Code.UIBattleController.IveUsedBattleItem"), e.Item.Name);
        }

        // The color depends on the item's stated Health effect, not on the health change the event
        // actually reports.
        Color textColor = Color.white;

        if (e.Item.Effects["Health"] > 0)
        {
            textColor = Color.green;
        }

        TextHint.ShowHint(message, pivotTextMessagePopUp.localPosition, HintType.MessageBold, textColor, true);

        UpdateUI();
    }

    /// <summary>
    /// Collecting objects only restarts the timer and records the new values; the hints wait until
    /// the turn animation finishes.
    /// </summary>
    void BattleController_BattleObjectsCollected(object sender, BattleObjectsCollectedEventArgs e)
    {
        UpdateTimer();
        AccumulateMana(e.ClientMana, e.EnemyMana);
        AccumulateHealth(e.ClientHealth, e.EnemyHealth);
    }

    /// <summary>
    /// A timed-out turn has no animation to wait for, so the UI is updated immediately.
    /// </summary>
    void BattleController_TurnTimeout(object sender, BattleOperationEventArgs e)
    {
        UpdateTimer();

        AccumulateMana(e.ClientMana, e.EnemyMana);
        AccumulateHealth(e.ClientHealth, e.EnemyHealth);

        UpdateUI();
    }

    /// <summary>
    /// Animations run before UpdateUI because ShowHealthHint and ShowManaHint zero the deltas these
    /// methods read.
    /// </summary>
    void GridView_TurnAnimationCompleted(object sender, EventArgs e)
    {
        PlayClientAnimations();

        PlayEnemyAnimations();

        UpdateUI();
    }

    /// <summary>
    /// Only stops the timer; the lock and labels stay as the last update set them.
    /// </summary>
    void BattleController_BattleEnded(object sender, EventArgs e)
    {
        timer.StopTimer();
    }

    /// <summary>
    /// Returns to whichever location Game recorded as the last one.
    /// </summary>
    void GridView_GameExit(object sender, EventArgs e)
    {
        LocationManager.ChangeLocation(Game.LastLocationName, false);
    }

    void BattleController_MessageReceived(object sender, TextMessageEventArgs e)
    {
        ShowTextMessage(textMessageLabel, textMessage, e.Message);
    }
    #endregion

    /// <summary>
    /// Polls once per frame until the keyboard reports done, then sends the text through the
    /// match-3 controller; empty text sends nothing.
    /// </summary>
    private IEnumerator ShowKeyboard(TouchScreenKeyboard keyb)
    {
        while (!keyb.done)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(keyb.text))
        {
            location.Match3Controller.SendMessage(keyb.text);
        }
    }

    /// <summary>
    /// Called by the skill, collection and timeout handlers; using an item does not restart the
    /// timer.
    /// </summary>
    private void UpdateTimer()
    {
        timer.RestartTimer();
    }

    /// <summary>
    /// Order matters here: labels and lock come first, then the health and mana hints, which also
    /// reset the pending deltas, then the turn hint.
    /// </summary>
    private void UpdateUI()
    {
        UpdateLabels();

        SetUILock(!location.IsClientTurn, !location.IsClientTurn);

        ShowHealthHint();

        ShowManaHint();

        ShowTurnHint();
    }

    /// <summary>
    /// Reads from location.BattleInfo rather than the cached fields, so it shows whatever the
    /// battle state holds now. Clamp01 keeps the bar between 0 and 1: 150 of 120 shows a full bar
    /// while the text reads "150/120".
    /// </summary>
    private void UpdateLabels()
    {
        myRedManaLabel.Text = location.BattleInfo.ClientMana[BattleManaTypes.Red].ToString();
        myBlueManaLabel.Text = location.BattleInfo.ClientMana[BattleManaTypes.Blue].ToString();
        myGreenManaLabel.Text = location.BattleInfo.ClientMana[BattleManaTypes.Green].ToString();

        enemyRedManaLabel.Text = location.BattleInfo.EnemyMana[BattleManaTypes.Red].ToString();
        enemyBlueManaLabel.Text = location.BattleInfo.EnemyMana[BattleManaTypes.Blue].ToString();
        enemyGreenManaLabel.Text = location.BattleInfo.EnemyMana[BattleManaTypes.Green].ToString();

        myHealthBar.Value = Mathf.Clamp01(location.BattleInfo.ClientHealth / myMaxHealth);
        myHealthBar.Text = location.BattleInfo.ClientHealth + "/" + myMaxHealth;

        enemyHealthBar.Value = Mathf.Clamp01(location.BattleInfo.EnemyHealth / enemyMaxHealth);
        enemyHealthBar.Text = location.BattleInfo.EnemyHealth + "/" + enemyMaxHealth;

        // Only the sphere of the side whose turn it is is enabled.
        myTurnSphere.controlIsEnabled = location.IsClientTurn;
        enemyTurnSphere.controlIsEnabled = !location.IsClientTurn;
    }

    /// <summary>
    /// Plays one idle animation for the user's pet if its health fell, any of its mana rose, or the
    /// enemy's health fell. The returns prevent a second play when several of these apply, and
    /// nothing plays when none does.
    /// </summary>
    private void PlayClientAnimations()
    {
        if (myHealthDelta < 0)
        {
            PlayerPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle); 
            return;
        }

        if (myManaDelta[BattleManaTypes.Blue] > 0 || myManaDelta[BattleManaTypes.Green] > 0 || myManaDelta[BattleManaTypes.Red] > 0)
        {
            PlayerPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle); 
            return;
        }

        if (enemyHealthDelta < 0)
        {
            PlayerPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle); 
            return;
        }
    }

    /// <summary>
    /// Mirror of PlayClientAnimations for the enemy pet: it plays when enemy health fell, enemy
    /// mana rose, or the user's health fell.
    /// </summary>
    private void PlayEnemyAnimations()
    {
        if (enemyHealthDelta < 0)
        {
            EnemyPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle); 
            return;
        }

        if (enemyManaDelta[BattleManaTypes.Blue] > 0 || enemyManaDelta[BattleManaTypes.Green] > 0 || enemyManaDelta[BattleManaTypes.Red] > 0)
        {
            EnemyPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle); 
            return;
        }

        if (myHealthDelta < 0)
        {
            EnemyPetController.PlayRandomAnimation(AnimationPlayMode.Stop, AnimationType.Idle); 
            return;
        }
    }

    /// <summary>
    /// Picks one of four localized messages from whose turn it is and whether it is an extra turn,
    /// and shows it over the grid.
    /// </summary>
    private void ShowTurnHint()
    {
        if (location.IsClientTurn)
        {
            if (location.IsOvertravel)
            {
                TextHint.ShowHint(LocalizedData.GetString("Code.UIBattleController.ExtraTurn"), gridObject.transform.position, HintType.MessageBold, Color.white, true);
            }
            else
            {
                TextHint.ShowHint(LocalizedData.GetString("Code.UIBattleController.YourTurn"), gridObject.transform.position, HintType.MessageBold, Color.white, true);
            }
        }
        else
        {
            if (location.IsOvertravel)
            {
                TextHint.ShowHint(LocalizedData.GetString("Code.UIBattleController.ExtraTurnOpponent"), gridObject.transform.position, HintType.MessageBold, Color.white, true);
            }
            else
            {
                TextHint.ShowHint(LocalizedData.GetString("Code.UIBattleController.YourTurnOpponent"), gridObject.transform.position, HintType.MessageBold, Color.white, true);
            }
        }
    }

    /// <summary>
    /// locked toggles the input-blocking object and darken toggles the textured overlay; the two
    /// can differ, as they do during an operation.
    /// </summary>
    public void SetUILock(bool locked, bool darken)
    {
        lockUI.SetActiveRecursively(locked);
        lockUITexturedPlane.SetActiveRecursively(darken);
    }

    /// <summary>
    /// Example: stored health is 100, then events report 90 and then 95. The delta becomes -10,
    /// then -5, and ShowHealthHint displays "-5".
    /// </summary>
    private void AccumulateHealth(int clientHealthValue, int enemyHealthValue)
    {
        // Adds to the pending delta, so every event before UpdateUI is shown.
        myHealthDelta += clientHealthValue - myHealth;
        enemyHealthDelta += enemyHealthValue - enemyHealth;

        myHealth = clientHealthValue;
        enemyHealth = enemyHealthValue;
    }

    /// <summary>
    /// Per color, adds the difference from the last seen mana to the pending delta. For example,
    /// red going from 3 to 7 and then to 6 makes the delta +4 and then +3.
    /// </summary>
    private void AccumulateMana(IDictionary<BattleManaTypes, int> clientManaValue, IDictionary<BattleManaTypes, int> enemyManaValue)
    {
        myManaDelta[BattleManaTypes.Red] += clientManaValue[BattleManaTypes.Red] - myMana[BattleManaTypes.Red];
        myManaDelta[BattleManaTypes.Green] += clientManaValue[BattleManaTypes.Green] - myMana[BattleManaTypes.Green];
        myManaDelta[BattleManaTypes.Blue] += clientManaValue[BattleManaTypes.Blue] - myMana[BattleManaTypes.Blue];

        enemyManaDelta[BattleManaTypes.Red] += enemyManaValue[BattleManaTypes.Red] - enemyMana[BattleManaTypes.Red];
        enemyManaDelta[BattleManaTypes.Green] += enemyManaValue[BattleManaTypes.Green] - enemyMana[BattleManaTypes.Green];
        enemyManaDelta[BattleManaTypes.Blue] += enemyManaValue[BattleManaTypes.Blue] - enemyMana[BattleManaTypes.Blue];

        // The event's own dictionaries become the baseline for the next comparison.
        myMana = clientManaValue;
        enemyMana = enemyManaValue;
    }

    /// <summary>
    /// Shows each side's net health change at its health object, with a "+" for gains; negative
    /// numbers carry their own minus sign, and zero shows nothing. Both deltas are zeroed
    /// afterwards.
    /// </summary>
    private void ShowHealthHint()
    {
        if (myHealthDelta > 0)
        {
            TextHint.ShowHint("+" + myHealthDelta, myHealthObject.transform.position, HintType.Heal);
        }

        if (myHealthDelta < 0)
        {
            TextHint.ShowHint("" + myHealthDelta, myHealthObject.transform.position, HintType.Damage);
        }

        if (enemyHealthDelta > 0)
        {
            TextHint.ShowHint("+" + enemyHealthDelta, enemyHealthObject.transform.position, HintType.Heal);
        }

        if (enemyHealthDelta < 0)
        {
            TextHint.ShowHint("" + enemyHealthDelta, enemyHealthObject.transform.position, HintType.Damage);
        }

        myHealthDelta = 0;
        enemyHealthDelta = 0;
    }

    /// <summary>
    /// Shows only gains, one hint per color and side. Spent mana produces no hint and is discarded
    /// when every delta is reset to zero.
    /// </summary>
    private void ShowManaHint()
    {
        if (myManaDelta[BattleManaTypes.Red] > 0)
        {
            TextHint.ShowHint("+" + myManaDelta[BattleManaTypes.Red], myStonesRed.transform.position, HintType.RedStone);
        }

        if (myManaDelta[BattleManaTypes.Green] > 0)
        {
            TextHint.ShowHint("+" + myManaDelta[BattleManaTypes.Green], myStonesGreen.transform.position, HintType.GreenStone);
        }

        if (myManaDelta[BattleManaTypes.Blue] > 0)
        {
            TextHint.ShowHint("+" + myManaDelta[BattleManaTypes.Blue], myStonesBlue.transform.position, HintType.BlueStone);
        }

        if (enemyManaDelta[BattleManaTypes.Red] > 0)
        {
            TextHint.ShowHint("+" + enemyManaDelta[BattleManaTypes.Red], enemyStonesRed.transform.position, HintType.RedStone);
        }

        if (enemyManaDelta[BattleManaTypes.Green] > 0)
        {
            TextHint.ShowHint("+" + enemyManaDelta[BattleManaTypes.Green], enemyStonesGreen.transform.position, HintType.GreenStone);
        }

        if (enemyManaDelta[BattleManaTypes.Blue] > 0)
        {
            TextHint.ShowHint("+" + enemyManaDelta[BattleManaTypes.Blue], enemyStonesBlue.transform.position, HintType.BlueStone);
        }

        myManaDelta[BattleManaTypes.Red] = 0;
        myManaDelta[BattleManaTypes.Green] = 0;
        myManaDelta[BattleManaTypes.Blue] = 0;
        enemyManaDelta[BattleManaTypes.Red] = 0;
        enemyManaDelta[BattleManaTypes.Green] = 0;
        enemyManaDelta[BattleManaTypes.Blue] = 0;
    }

    /// <summary>
    /// Sets the text, plays the sound, slides the panel to the end position over
    /// MessageAppearePeriod, and starts the coroutine that slides it back. A second message within
    /// ShowMessageTime replaces the text, while the first coroutine still slides the panel back at
    /// its own time.
    /// </summary>
    private void ShowTextMessage(SpriteText label, GameObject messageObject, string message)
    {
        SoundPlayer.PlaySound("PrivateMessage");

        label.Text = message;
        Debug.Log("StartMoving");
        iTween.MoveTo(messageObject, iTween.Hash("position", textMessageEndPosition.position, "time", MessageAppearePeriod));
        Debug.Log("After");

        StartCoroutine(HideTextMessage(messageObject));
    }

    /// <summary>
    /// Starts the slide back after ShowMessageTime seconds, counted from when the slide-in began.
    /// </summary>
    private IEnumerator HideTextMessage(GameObject messageObject)
    {
        yield return new WaitForSeconds(ShowMessageTime);

        iTween.MoveTo(messageObject
            , iTween.Hash("position", textMessageStartPosition.position, "time", MessageAppearePeriod));
    }

    /// <summary>
    /// ContextMenu lets this run from the component's menu in the editor to preview a message.
    /// </summary>
    [ContextMenu("ShowMessage")]
    private void ShowMessageTest()
    {
        ShowTextMessage(textMessageLabel, textMessage, "Hello world");
    }
}
