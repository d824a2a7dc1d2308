/*
 * Shows the player's pet stats: the energy and experience sliders, the level, the nickname and
 * both balances. It redraws when the pet reports a stats update and checks the name again after a
 * profile update. Both subscriptions are made on enable and removed on disable. Guest accounts get
 * a button that opens the profile update window.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;
using System.Text.RegularExpressions;

public class UIPetStats : MonoBehaviour
{
    public NUISlider energy;
    public NUISlider experience;
    public SpriteText realLabel;
    public SpriteText virtLabel;
    public SpriteText levelLabel;
    public SpriteText nicknameLabel;
    public UIButton updateProfile;

    protected void Start()
    {
        CheckGuestName();
        Refresh();
    }

    protected void OnEnable()
    {
        Game.MyPet.StatsUpdated += PlayerPet_OnStatsUpdate;
        PetUpdateStrategy.UpdateProfileSuccess += PetUpdateStrategy_UpdateProfileSuccess;
    }

    private void CheckGuestName()
    {
        // Matches Guest or guest followed only by digits, e.g. "Guest" and "guest42", but not
        // "Guest_1" or "MyGuest1".
        if (Regex.IsMatch(Game.UserInfo.Username, @"^[Gg]uest[0-9]{0,}$"))
        {
            updateProfile.gameObject.SetActiveRecursively(true);
            updateProfile.scriptWithMethodToInvoke = this;
            updateProfile.methodToInvoke = "UpdateProfile";
        }
        else
        {
            updateProfile.gameObject.SetActiveRecursively(false);
            nicknameLabel.Text = Game.UserInfo.Username;
        }
    }

    protected void OnDisable()
    {
        Game.MyPet.StatsUpdated -= PlayerPet_OnStatsUpdate;
        PetUpdateStrategy.UpdateProfileSuccess -= PetUpdateStrategy_UpdateProfileSuccess;
    }

    void PlayerPet_OnStatsUpdate(object sender, System.EventArgs e)
    {
        Refresh();
    }

    private void Refresh()
    {
        experience.sliderValue = Game.MyPet.GetExpPercentage();
        energy.sliderValue = Game.MyPet.GetEnergyPercentage();
        levelLabel.Text = Game.MyPet.Level.ToString();
        nicknameLabel.Text = Game.UserInfo.Username;
        // With no balance, the currency labels keep whatever text they showed before.
        if (Game.MyPet.Balance != null)
        {
            realLabel.Text = Game.MyPet.Balance.Real.ToString();
            virtLabel.Text = Game.MyPet.Balance.Virtual.ToString();
        }
    }

    private void AddMoney()
    {
        BaseGenericSingleton<PurchaseManager>.Instance.BuyMoney(true);
        SoundPlayer.PlaySound("ButtonClick");
    }

    private void UpdateProfile()
    {
        var uiPrefab = Resources.Load("UI/UpdateProfileWindow") as GameObject;

        // A missing prefab is logged and skipped, so pressing the button then opens nothing.
        if (!uiPrefab)
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.Domain, "Could not find UI/UpdateProfileWindow.prefab in Resources folder");
            return;
        }

        Instantiate(uiPrefab);
    }

    void PetUpdateStrategy_UpdateProfileSuccess(object sender, System.EventArgs e)
    {
        CheckGuestName();
    }

}
