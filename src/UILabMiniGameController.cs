/*
 * Runs the lab match-3 mini game screen. Start loads the top-ten lists, and StartGame spends
 * energy, spawns the grid, gives it the UI camera and starts the timer. Leaving the grid destroys
 * it, resets the score and returns to the lobby. While a move is being processed input is locked,
 * and once its animation finishes the score label is refreshed and the lock is lifted. The static
 * properties expose the remaining time and a ten-second flag, both refreshed in Update, plus a
 * bonus flag cleared at each start.
 */
using UnityEngine;
using Games.BattleForNiria.Common;

public class UILabMiniGameController : UIRiggingViewController
{
    public TopTenView topTenView;
    public GameObject gridViewPrefab;
    public GameObject bonusControllerPrefab;
    public SpriteText score;
    public TopTenController topTenController;

    public GameObject lockUI;
    public Match3TimerLab timer;

    private LabMiniGameLocation location;
    private GameObject gridViewInstance;

    /// <summary>
    /// True while the timer shows less than ten seconds, such as 9.5; at exactly 10 or more it is
    /// false. Only Update and StartGame change it.
    /// </summary>
    public static bool TenSecondsLeft
    {
        get;
        private set;
    }
    public static float Timer
    {
        get;
        set;
    }

    public static bool TimeBonusHasGenerated
    {
        get; 
        set;
    }

    #region Unity MonoBehaviour methods

    /// <summary>
    /// When no current location exists, location stays unset; the top-ten request is sent either
    /// way.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (Game.CurrentLocation != null)
        {
            location = (LabMiniGameLocation)Game.CurrentLocation;
        }

        topTenController.TopPlayersReceived += TopTenController_TopPlayersReceived;
        topTenController.GetTopPlayers();
    }

    protected void OnEnable()
    {
        LabMatch3Controller.LabOperationPerformed += new System.EventHandler<System.EventArgs>(LabMatch3Controller_LabOperationPerformed);

        GridView.TurnAnimationCompleted += new System.EventHandler(GridView_TurnAnimationCompleted);
        GridView.GameExit += new System.EventHandler<System.EventArgs>(GridView_GameExit);
    }

    protected void OnDisable()
    {
        LabMatch3Controller.LabOperationPerformed -= new System.EventHandler<System.EventArgs>(LabMatch3Controller_LabOperationPerformed);

        GridView.TurnAnimationCompleted -= new System.EventHandler(GridView_TurnAnimationCompleted);
        GridView.GameExit -= new System.EventHandler<System.EventArgs>(GridView_GameExit);
    }

    /// <summary>
    /// Skips the refresh until the user's pet is loaded.
    /// </summary>
    protected void Update()
    {
        if (Game.MyPet == null)
        {
            return;
        }

        Timer = timer.TimeLeft;

        if (timer.TimeLeft < 10)
        {
            if (TenSecondsLeft == false)
            {
                TenSecondsLeft = true;
            }
        }

        else
        {
            if (TenSecondsLeft == true)
            {
                TenSecondsLeft = false;
            }
        }
    }
    #endregion

    #region Controls Buttons event handlers
    public void StartGame()
    {
        TenSecondsLeft = false;
        TimeBonusHasGenerated = false;

        // Проверяем, хватает ли энергии для перехода
        int energyToSpend = Game.Configuration.LevelDependentStatsConfig.LabEnergyFlow[Game.MyPet.Level - 1];
		// Energy costs are indexed by level minus one, so level 1 reads element 0. Without enough
		// energy, the purchase flow opens and no game starts, though the click sound still plays.
		if (Game.MyPet.Energy >= energyToSpend)
		{
            Game.MyPet.Energy -= energyToSpend;

            location.InitializeMiniGame();

            Camera mainCamera = UIManager.instance.uiCameras[0].camera;

            gridViewInstance = (GameObject)Object.Instantiate(gridViewPrefab);

            SetUILock(false);

            //Поиск всех компонент, в которых требуется ссылка на камеру, для рендеринга спрайтов.
            Component[] useCameras = gridViewInstance.GetComponentsInChildren(typeof(IUseCamera), true);
            IUseCamera useCamera;
            // Inactive children are included as well, and each IUseCamera gets the first UI camera
            // to render its sprites with.
            foreach (Component component in useCameras)
            {
                useCamera = (IUseCamera)component;
                useCamera.RenderCamera = mainCamera;
            }

            panelManager.BringIn("01-Game");

            GoogleAnalyticsHelper.Instance.LogPage("Minigame.Start");

            timer.StartTimer();
        }
        else
        {
            BaseGenericSingleton<PurchaseManager>.Instance.BuyEnergy();
        }

        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Resets the counts before UpdateLabels so the score label shows 0, then disposes the match-3
    /// controller.
    /// </summary>
    public void StopGame()
    {
        Object.Destroy(gridViewInstance);

        ResetTotalCollected();
        UpdateLabels();

        location.Match3Controller.Dispose();
    }

    private void ResetTotalCollected()
    {
        location.TotalCollected[Match3ItemType.Red] = 0;
        location.TotalCollected[Match3ItemType.Green] = 0;
        location.TotalCollected[Match3ItemType.Blue] = 0;
        location.TotalCollected[Match3ItemType.Yellow] = 0;
    }

    public void BackToLab()
    {
        LocationManager.ChangeLocation(LocationNames.Lab, false);

        SoundPlayer.PlaySound("ButtonClick");
    }

    public void ToLobby()
    {
        panelManager.BringIn("00-Lobby");

        SoundPlayer.PlaySound("ButtonClick");
    }
    #endregion

    #region Event handlers

    private void TopTenController_TopPlayersReceived(object sender, TopPlayersReceivedEventArgs e)
    {
        topTenView.InitializeLists(e.DayScores, e.MonthScores);
    }

    /// <summary>
    /// After stopping, the top-ten lists are requested again so the lobby shows fresh scores.
    /// </summary>
    private void GridView_GameExit(object sender, System.EventArgs e)
    {
        StopGame();

        panelManager.BringIn("00-Lobby");

        topTenController.GetTopPlayers();
    }

    private void GridView_TurnAnimationCompleted(object sender, System.EventArgs e)
    {
        UpdateLabels();
        SetUILock(false);
    }

    /// <summary>
    /// Blocks input until the turn animation completes and GridView_TurnAnimationCompleted lifts
    /// the lock.
    /// </summary>
    private void LabMatch3Controller_LabOperationPerformed(object sender, System.EventArgs e)
    {
        SetUILock(true);
    }
    #endregion

    private void SetUILock(bool isLocked)
    {
        lockUI.SetActiveRecursively(isLocked);
    }

    /// <summary>
    /// The score is the sum of all four collected colors, for example 5 + 3 + 0 + 2 = 10.
    /// </summary>
    private void UpdateLabels()
    {
        score.Text = (location.TotalCollected[Match3ItemType.Red] +
            location.TotalCollected[Match3ItemType.Green] +
            location.TotalCollected[Match3ItemType.Blue] +
            location.TotalCollected[Match3ItemType.Yellow]).ToString();
    }
}
