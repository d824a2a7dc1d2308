/*
 * Runs the start screen from connection to game entry. Awake clears pet saves when the stored
 * client version differs. Start locks the screen, and the lock is lifted when the config load or
 * sync that a server connection triggers has finished. Login can come from the name and password
 * form, a resume of the last saved user, quick registration or Facebook. Server replies arrive as
 * static events subscribed in OnEnable and removed in OnDisable. A successful sync enters the game
 * and a ready-for-pet-creation reply opens pet selection, both after storing the current client
 * version.
 */
using System;
using games.BattleForNiria.Client.Networking;
using UnityEngine;
using System.Text.RegularExpressions;
using Debug = iPetLogger;

public class UIStartController : UIBaseController
{
    public SpriteText loginName;

    public SpriteText loginPass;
    
    public SpriteText loginErrorText;

    public SpriteText infoText;

    public GameObject dontHaveGo;

    public GameObject doHaveGo;

    public GameObject updateView;

    [SerializeField]
    private ConfigLoaderBehaviour configLoaderBehaviour;

    protected override void Start()
    {
        base.Start();
        ShowInfo();
        // Stays locked until ConfigsSynchronized fires after the server connects; a disconnect
        // locks it again.
        ScreenLocker.Lock(LocalizedData.GetString("Scene.Common.ConnectingToServer"));
        this.updateView.SetActiveRecursively(false);
        this.CheckResumeButton();
        
        // Debug builds prefill the form with a test account, one for the editor and another for
        // devices.
        if (UnityEngine.Debug.isDebugBuild)
        {
			if (Application.isEditor)
			{
				loginName.Text = "tester@test.example";
				loginPass.Text = "EDITOR_TEST_PASSWORD";
			}
			else
			{
	            loginName.Text = "player@test.example";
		        loginPass.Text = "DEVICE_TEST_PASSWORD";	
			}
        }
        
        // Clears any tower level kept from a previous session, so the tower opens at level 1.
        PlayerPrefs.DeleteKey("TowerLevelKey");
    }

    protected void Awake()
    {
        // Runs before Start and OnEnable, so outdated pet saves are cleared before any handler
        // here reads saves.
        ValidateSaves();
    }

    protected void OnEnable()
    {
        // Static events: each subscription here is undone in OnDisable, so a disabled or destroyed
        // screen stops reacting.
        AuthenticationStrategy.ReadyForPetCreation += AuthenticationStrategy_ReadyForPetCreation;
        AuthenticationStrategy.LoginFailed += this.AuthenticationStrategy_LoginFailed;
        AuthenticationStrategy.InvalidClientVersion += this.AuthenticationStrategy_InvalidClientVersion;
        // Version rejections from both strategies share one handler, which shows the update view.
        UnauthorisedStrategy.InvalidClientVersion += this.AuthenticationStrategy_InvalidClientVersion;

        SyncManager.SyncSuccessful += this.SyncManager_SyncSuccessful;
        PhotonServer.ServerConnected += this.PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected += this.PhotonServer_ServerDisconnected;

        this.configLoaderBehaviour.ConfigsSynchronized += this.ConfigLoaderBehaviour_ConfigsSynchronized;

        FacebookUtility.LoginSuccessful += this.FacebookUtility_LoginSuccessful;
        FacebookUtility.LoginFailed += this.FacebookUtility_LoginFailed;
    }

    protected void OnDisable()
    {
        AuthenticationStrategy.ReadyForPetCreation -= AuthenticationStrategy_ReadyForPetCreation;
        AuthenticationStrategy.LoginFailed -= this.AuthenticationStrategy_LoginFailed;
        AuthenticationStrategy.InvalidClientVersion -= this.AuthenticationStrategy_InvalidClientVersion;
        UnauthorisedStrategy.InvalidClientVersion -= this.AuthenticationStrategy_InvalidClientVersion;

        SyncManager.SyncSuccessful -= this.SyncManager_SyncSuccessful;
        PhotonServer.ServerConnected -= this.PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected -= this.PhotonServer_ServerDisconnected;
        this.configLoaderBehaviour.ConfigsSynchronized -= this.ConfigLoaderBehaviour_ConfigsSynchronized;

        FacebookUtility.LoginSuccessful -= this.FacebookUtility_LoginSuccessful;
        FacebookUtility.LoginFailed -= this.FacebookUtility_LoginFailed;
    }

    public void ClearFields()
    {
        ShowInfo();
    }

    public void GoToLogin()
    {
        panelManager.BringIn("01-Login");
    }

    public void FastReg()
    {
        PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().ApplicationRegistration();
    }

   public void GoToTutor()
   {
   		GoogleAnalyticsHelper.Instance.LogPage("Tutorial.Start");
		ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
		LevelLoader.LoadLevel("TutorPetSelection"); 
	}

    public void ServerLogin()
    {
        // The name must be 3 to 20 characters of Latin or Cyrillic letters, digits, underscore or
        // space. For example, "ab" or "name!" fails and shows the error without contacting the
        // server. The password is not checked.
        if (!Regex.IsMatch(loginName.Text, @"^[_a-zA-Z0-9а-яА-Я ]{3,20}$"))
        {
            ShowError(LocalizedData.GetString("Code.UIStartController.IncorrectLogin"));
            return;
        }

        ShowInfo();
        ScreenLocker.Lock(LocalizedData.GetString("Code.UIStartController.Auth"));

        // When not connected, the screen stays locked and no request is sent; analytics and the
        // click sound still run.
        if (PhotonServer.Instance.CurrentState.StateType == StateType.Connected)
        {
            PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().ApplicationLogin(loginName.Text, loginPass.Text);
        }
        
        GoogleAnalyticsHelper.Instance.LogPage("Login.server");
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void FacebookLogin()
    {
       // Logs out before logging in; the outcome comes back through LoginSuccessful or
       // LoginFailed.
       FacebookUtility.Logout();
       FacebookUtility.Login();
    }

    public void CheckResumeButton()
    {
        // Shows the resume group when a user id is saved, otherwise the group without it.
        if(SavesManager.HasUserId)
        {
            dontHaveGo.SetActiveRecursively(false);
            doHaveGo.SetActiveRecursively(true);
        }
        else
        {
            dontHaveGo.SetActiveRecursively(true);
            doHaveGo.SetActiveRecursively(false);
        }
    }

    public void TryResume()
    {
        SoundPlayer.PlaySound("ButtonClick");
        
        StateType state = PhotonServer.Instance.CurrentState.StateType;
        
        // Ignored while disconnected; the click sound has already played.
        if(state != StateType.Connected) return;
        
        // Logs in with the saved username and password; without a saved user it opens the login
        // panel instead.
        if (SavesManager.HasUserId)
        {
            SavesManager.LoadLastUser();
            Debug.Log(Debug.LogTypes.Domain, "Resuming " + SavesManager.LastUserId + " with nickname " + SavesManager.UserSaveData.Username);
            if(PhotonServer.Instance.GetStrategy<AuthenticationStrategy>() != null) 
            {
				ScreenLocker.Lock(LocalizedData.GetString("Code.UIStartController.Auth"));
				PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().ApplicationLogin(SavesManager.UserSaveData.Username,
                                                                                             SavesManager.UserSaveData.Password);
            }
        }
        else 
        {
            panelManager.BringIn("01-Login");
        }
    }

    public void ClearSaves()
    {
        // Also logs out of Facebook and disposes the in-memory pet, then refreshes the resume
        // buttons to match the now empty saves.
        SavesManager.ClearAllSaves();
        FacebookUtility.Logout();
        if(Game.MyPet != null)
        {
            Game.MyPet.Dispose();
            Game.MyPet = null;
        }
        CheckResumeButton();
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Only one of the error and info texts is shown at a time: ShowError shows the error, ShowInfo
    /// hides it.
    /// </summary>
    private void ShowError(string text)
    {
        loginErrorText.Text = text;
        loginErrorText.gameObject.SetActiveRecursively(true);
        infoText.gameObject.SetActiveRecursively(false);
    }

    private void ShowInfo()
    {
        infoText.gameObject.SetActiveRecursively(true);
        loginErrorText.gameObject.SetActiveRecursively(false);
    }

    protected void ClearErrors()
    {
        ShowInfo();
    }

    protected void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/example-game-page");
        SoundPlayer.PlaySound("ButtonClick");
    }

    protected void Twitter()
    {
        Application.OpenURL("https://twitter.com/example_game_page");
        SoundPlayer.PlaySound("ButtonClick");
    }

    private void ValidateSaves()
    {
        // A missing key reads as 0.0.0, so a first launch also clears pet saves unless
        // Game.ClientVersion equals that.
        if(PlayerPrefs.GetString("ClientVersion", "0.0.0") != Game.ClientVersion)
        {
            UnityEngine.Debug.LogWarning("Invalid client version, clearing saves");
            SavesManager.ClearPetSaves();
        }
    }

    /// <summary>
    /// Called only from the pet-creation and sync-success handlers, so the stored version changes
    /// only after one of those replies.
    /// </summary>
    private void UpdateVersion()
    {
        PlayerPrefs.SetString("ClientVersion",Game.ClientVersion);
        PlayerPrefs.Save();
    }

    private void AuthenticationStrategy_ReadyForPetCreation(object sender, LoginSuccessEventArgs e)
    {
        UpdateVersion();
        LocationManager.LoadPetSelection();
    }

    private void AuthenticationStrategy_LoginFailed(object sender, LoginFaildEventArgs e)
    {
        // A failed login unlocks, shows the server's message, wipes saves and the Facebook
        // session, and returns to the login panel.
        ScreenLocker.Unlock();
        ShowError(e.ErrorMessage);
        ClearSaves();
        GoToLogin();
    }

    private void AuthenticationStrategy_InvalidClientVersion(object sender, EventArgs e)
    {
        ScreenLocker.Unlock();
        this.updateView.SetActiveRecursively(true);
    }

    private void SyncManager_SyncSuccessful(object sender, EventArgs e)
    {
        UpdateVersion();
		// The default LocationNames value means there is no last location, so the game starts in
		// the house room; both branches pass true.
		if (Game.LastLocationName == default(LocationNames))
		{
			LocationManager.EnterToGame(LocationNames.House_Room00, true);
		}
		else
		{
        	LocationManager.EnterToGame(Game.LastLocationName, true);
		}
    }

    private void PhotonServer_ServerConnected(object sender, EventArgs e)
    {
        // When a configuration is already loaded, only its version is synced; otherwise full
        // configs are loaded for the current language.
        if (Game.Configuration != null)
        {
            this.configLoaderBehaviour.SyncConfigs(Game.Configuration.Version, Game.Settings.Language.ToString());
        }
        else
        {
            this.configLoaderBehaviour.LoadConfigs(Game.Settings.Language.ToString());
        }
    }

    private void PhotonServer_ServerDisconnected(object sender, EventArgs e)
    {
        ScreenLocker.Lock(LocalizedData.GetString("Scene.Common.ConnectingToServer"));
    }

    private void ConfigLoaderBehaviour_ConfigsSynchronized(object sender, ConfigsSynchronizedEventArgs e)
    {
        // Only an Updated result replaces the configuration; any other result keeps the current
        // one but still unlocks.
        if (e.SynchronizationResult == ConfigsSynchronizationResult.Updated)
        {
            Game.Configuration = e.Configuration;
        }

        ScreenLocker.Unlock();
    }

    private void FacebookUtility_LoginSuccessful(object sender, FBTokenEventArgs e)
    {
        ScreenLocker.Lock(LocalizedData.GetString("Code.UIStartController.Auth"));

        // A Facebook success while disconnected leaves the screen locked and sends no request.
        if (PhotonServer.Instance.CurrentState.StateType == StateType.Connected)
        {
            PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().FacebookLogin(e.Token);
        }
    }

    private void FacebookUtility_LoginFailed(object sender, EventArgs e)
    {
        // Sets the error text without ShowError, so the error object is not activated here.
        this.loginErrorText.Text = LocalizedData.GetString("Code.Facebook.LoginError");
        ScreenLocker.Unlock();
    }
}
