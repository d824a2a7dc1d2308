/*
 * Button handlers for the main menu. Each location button asks LocationManager to change to a
 * named location and plays the click sound, and Exit returns to the start menu. Park shows a
 * message box instead of travelling. Friends sends a friend-list refresh to the server only when a
 * Facebook token is available.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class UIMainMenuController : UIRiggingViewController
{
    public void Park()
    {
        MessageBoxInfo mbi = new MessageBoxInfo("Эта локация скоро будет доступна!", false);
        MessageBox.Show(mbi);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Arena()
    {
        LocationManager.ChangeLocation(LocationNames.Arena);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Tower()
    {
        // Tower is the only location entered with an extra argument, 1.
        LocationManager.ChangeLocation(LocationNames.Tower, 1);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Training()
    {
        LocationManager.ChangeLocation(LocationNames.Training);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Shop()
    {
        LocationManager.ChangeLocation(LocationNames.Shop);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void House()
    {
        LocationManager.ChangeLocation(LocationNames.House_Room00);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Lab()
    {
        LocationManager.ChangeLocation(LocationNames.Lab);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Bank()
    {
        LocationManager.ChangeLocation(LocationNames.Bank);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Exit()
    {
        LocationManager.ExitToStartMenu();
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Friends()
    {       
        string fbToken = FacebookUtility.GetFacebookToken();

        // Without a token no request is made and no sound plays.
        if (fbToken != null)
        {
            PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().RefreshFriendList(fbToken);
        }
    }
}
