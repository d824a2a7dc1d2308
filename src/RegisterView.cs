/*
 * Registers a new account when tapped, then creates the chosen pet and enters the game. A tap
 * locks the screen and asks the authentication strategy to register. When the server is ready for
 * pet creation, the client version is saved and a pet is requested from the selected pet's genome.
 * When the pet is created, it is saved with the user and the house room is loaded. A failure
 * unlocks the screen and logs the error.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class RegisterView : SimpleTutorialView
{
    public SpriteText errorLabel;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Handlers are added here and removed in OnDisable, so server events reach only an enabled
        // view.
        AuthenticationStrategy.ReadyForPetCreation += AuthenticationStrategy_ReadyForPetCreation;
        AuthenticationStrategy.RegistrationFailed += AuthenticationStrategy_RegistrationFailed;
        ProfileSetupStrategy.PetCreated += ProfileSetupStrategy_PetCreated;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AuthenticationStrategy.ReadyForPetCreation -= AuthenticationStrategy_ReadyForPetCreation;
        AuthenticationStrategy.RegistrationFailed -= AuthenticationStrategy_RegistrationFailed;
        ProfileSetupStrategy.PetCreated -= ProfileSetupStrategy_PetCreated;
    }

    protected override void InputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // In this class the lock is lifted only on a registration failure.
            ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
            PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().ApplicationRegistration();
        }
    }

    private void AuthenticationStrategy_ReadyForPetCreation(object sender, LoginSuccessEventArgs e)
    {
        UpdateVersion();
        // Relies on TutorialData.SelectedPet, which must be set by an earlier step before this
        // event arrives.
        PhotonServer.Instance.GetStrategy<ProfileSetupStrategy>().CreatePet(TutorialData.SelectedPet.Genom.ToString());
    }

    private void AuthenticationStrategy_RegistrationFailed(object sender, RegistrationFailEventArgs e)
    {
        ScreenLocker.Unlock();
        Debug.LogError("RegistrationFailed " + e.ErrorMessage);
    }

    private void UpdateVersion()
    {
        // PlayerPrefs.Save writes the stored version to disk at once.
        PlayerPrefs.SetString("ClientVersion", Game.ClientVersion);
        PlayerPrefs.Save();
    }

    private void ProfileSetupStrategy_PetCreated(object sender, PetDownloadedEventArgs e)
    {
        Game.MyPet = e.Pet;
        SavesManager.SavePet(e.ServerTimestamp);
        SavesManager.SaveUser();

        GoogleAnalyticsHelper.Instance.LogPage("Tutorial.End");

        LocationManager.EnterToGame(LocationNames.House_Room00, false);
    }
}
