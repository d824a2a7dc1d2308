/*
 * Drives the pet selection screen. The arrow buttons step a PetSelector, and SelectPet locks the
 * screen and sends the chosen pet's genome string to the server as a creation request. The reply
 * arrives through the static PetCreated event, which is subscribed only while the component is
 * enabled. Its handler stores the pet, saves pet and user, and enters the house room.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;
using Debug=iPetLogger;

public class UIPetSelectorController : UIBaseController
{
    public PetSelector petSelector;

    public void NextPet() 
    {
        petSelector.SelectNext();
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void PreviousPet() 
    {
        petSelector.SelectPrevious();
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void SelectPet() 
    {
        PreviewPet selectedPet = petSelector.GetSelectedPet();
        Debug.Log( Debug.LogTypes.Domain, "Sending pet creation request");
        ScreenLocker.Lock(LocalizedData.GetString("Code.UIPetSelectorController.EnteringGame"));
        PhotonServer.Instance.GetStrategy<ProfileSetupStrategy>().CreatePet(selectedPet.Genom.ToString());
        SoundPlayer.PlaySound("ButtonClick");
    }

    private void OnEnable()
    {        
        // Static event, so the handler is removed in OnDisable; otherwise a disabled or destroyed
        // controller would keep receiving it.
        ProfileSetupStrategy.PetCreated += this.ProfileSetupStrategy_PetCreated;
    }

    private void OnDisable()
    {
        ProfileSetupStrategy.PetCreated -= this.ProfileSetupStrategy_PetCreated;
    }

    private void ProfileSetupStrategy_PetCreated(object sender, PetDownloadedEventArgs e)
    {
        Game.MyPet = e.Pet;
        SavesManager.SavePet(e.ServerTimestamp);
        SavesManager.SaveUser();
        LocationManager.EnterToGame(LocationNames.House_Room00, false);
    }
}
