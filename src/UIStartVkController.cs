/*
 * Start screen for the VK build; it logs in without user input. Start clears all saves. When the
 * server connects, it sets a new GameConfiguration and initialises VK. The app parameters that
 * come back trigger a user-name request, and the name triggers a VK login with viewer id and auth
 * key. A failed login falls back to registration with the same id, the key and the full name. A
 * version rejection or a registration failure shows an under-construction message and hides the
 * gear. A successful sync enters the game, and readiness for pet creation opens pet selection.
 */
using System;

using UnityEngine;

using VK;
using VKError = VK.VKApi.VKError;
using VKApi = VK.VKApi;
using games.BattleForNiria.Client.Networking;
using Debug = iPetLogger;

public class UIStartVkController : MonoBehaviour
{
    [SerializeField]
    private SpriteText label;

    [SerializeField]
    private GameObject gear;

    private VKApi.VKAppParams vkAppParams;
    /// <summary>
    /// Set by the name handler and used only by TryToRegister, which runs after a failed login.
    /// </summary>
    private string username;

    private void Start()
    {
        SavesManager.ClearAllSaves();
    }
    
    protected void OnEnable()
    {
        VKUtility.AppParamsReceived += VKUtility_AppParamsReceived;
        VKUtility.UserNameReceived += VKUtility_UserNameReceived;
        VKUtility.ErrorOccurred += VKUtility_ErrorOccurred;
        
        SyncManager.SyncSuccessful += this.SyncManager_SyncSuccessful;
        AuthenticationStrategy.ReadyForPetCreation += AuthenticationStrategy_ReadyForPetCreation;
        AuthenticationStrategy.InvalidClientVersion += AuthenticationStrategy_InvalidClientVersion;
        AuthenticationStrategy.LoginFailed += AuthenticationStrategy_LoginFailed;
        // Registration failure goes to the same handler as a version rejection.
        AuthenticationStrategy.RegistrationFailed += AuthenticationStrategy_InvalidClientVersion;
        UnauthorisedStrategy.InvalidClientVersion += AuthenticationStrategy_InvalidClientVersion;

        PhotonServer.ServerConnected += PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected += PhotonServer_ServerDisconnected;
    }

    
    protected void OnDisable()
    {           
        VKUtility.AppParamsReceived -= VKUtility_AppParamsReceived;
        VKUtility.UserNameReceived -= VKUtility_UserNameReceived;
        VKUtility.ErrorOccurred -= VKUtility_ErrorOccurred;
        
        SyncManager.SyncSuccessful -= this.SyncManager_SyncSuccessful;
        AuthenticationStrategy.ReadyForPetCreation -= AuthenticationStrategy_ReadyForPetCreation;
        AuthenticationStrategy.InvalidClientVersion -= AuthenticationStrategy_InvalidClientVersion;
        AuthenticationStrategy.LoginFailed -= AuthenticationStrategy_LoginFailed;
        AuthenticationStrategy.RegistrationFailed -= AuthenticationStrategy_InvalidClientVersion;
        UnauthorisedStrategy.InvalidClientVersion -= AuthenticationStrategy_InvalidClientVersion;

        PhotonServer.ServerConnected -= PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected -= PhotonServer_ServerDisconnected;
    }
    
    private void VKUtility_AppParamsReceived(VKApi.VKAppParamsReceivedEventArgs obj)
    {
       vkAppParams = obj.AppParams;
       // Next step of the chain: the name result arrives in VKUtility_UserNameReceived.
       VKUtility.Instance.GetUserName(vkAppParams.ViewerId, VKApi.NameCase.nom_Default);
       UnityEngine.Debug.Log("ApiId = "   + vkAppParams.ApiId);
    }

    private void VKUtility_UserNameReceived(VK.VKApi.VKUserName obj)
    {
        // First name, a space, then last name; kept for a possible registration.
        username = string.Format("{0} {1}", obj.FirstName, obj.LastName);
        UnityEngine.Debug.Log("username = " + username);
        TryToLogin();
    }

    private void VKUtility_ErrorOccurred(VKError obj)
    {
        // Errors are only logged; no retry or label change follows.
        Debug.Log(Debug.LogTypes.Social, "VKError: " + obj);
    }

    private void SyncManager_SyncSuccessful(object sender, EventArgs e)
    {
		// Same entry rule as the standard start screen: the default location value means the house
		// room.
		if (Game.LastLocationName == default(LocationNames))
		{
			LocationManager.EnterToGame(LocationNames.House_Room00, true);
		}
		else
		{
        	LocationManager.EnterToGame(Game.LastLocationName, true);
		}
    }

    private void AuthenticationStrategy_ReadyForPetCreation(object sender, LoginSuccessEventArgs e)
    {
        LocationManager.LoadPetSelection();
    }

    private void PhotonServer_ServerConnected(object sender, EventArgs e)
    {
        label.Text = LocalizedData.GetString("Code.UIPetSelectorController.EnteringGame");
        VKUtility.Instance.Init();

        // A new GameConfiguration replaces any existing one on every connection.
        GameConfiguration gameConfiguration = new GameConfiguration();
        Game.Configuration = gameConfiguration;
    }

    private void PhotonServer_ServerDisconnected(object sender, EventArgs e)
    {
        label.Text = LocalizedData.GetString("Scene.Common.ConnectingToServer");
    }

    private void AuthenticationStrategy_InvalidClientVersion(object sender, EventArgs e)
    {
        label.Text = LocalizedData.GetString("Code.UIStartVkController.ServerIsUnderconstruction");
        gear.SetActiveRecursively(false);       
    }

    private void AuthenticationStrategy_LoginFailed(object sender, LoginFaildEventArgs e)
    {
        // Any login failure is answered with a registration attempt.
        TryToRegister();
    }

    private void TryToLogin()
    {
        UnityEngine.Debug.Log(string.Format("Login with id:{0}", vkAppParams.ViewerId));
        // Uses vkAppParams from the app-params event; called only after the user name has arrived.
        PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().VKLogin(vkAppParams.ViewerId, vkAppParams.AuthKey);
    }

    private void TryToRegister()
    {
        UnityEngine.Debug.Log(string.Format("Login with id:{0} and username:{1}", vkAppParams.ViewerId, username));
        PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().VKRegistration(vkAppParams.ViewerId, vkAppParams.AuthKey, username);
    }
}
