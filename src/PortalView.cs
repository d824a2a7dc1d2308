/*
 * Shows the pet's portal progress as a label and as a number of activated portal parts, reading it
 * once in Start. It also handles connection loss in the portal location. On disconnect it locks
 * the screen and pauses the game; on reconnect it logs in again. Once the client is synchronized
 * it unlocks and resumes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortalView : MonoBehaviour
{
	[SerializeField]
	private SpriteText progressText;

	[SerializeField]
	private List<GameObject> portalParts;

	void Start()
	{
		UpdateQuestsProgress();		
	}
	
	void OnEnable()
	{
		PhotonServer.ServerConnected += PhotonServer_ServerConnected;
		PhotonServer.ServerDisconnected += PhotonServer_ServerDisconnected;
		PhotonServer.ClientSynchronized += PhotonServer_ClientSynchronized;	
	}
	
	void OnDisable()
	{
		PhotonServer.ServerConnected -= PhotonServer_ServerConnected;
		PhotonServer.ServerDisconnected -= PhotonServer_ServerDisconnected;
		PhotonServer.ClientSynchronized -= PhotonServer_ClientSynchronized;
	}

	private int GetPreciseQuestsProgress()
	{
		return Game.MyPet.PortalProgress;
	}

	private void UpdateQuestsProgress()
	{
		SetProgressText();
		// Each full ten points activates one more part through integer division: progress 47 gives
		// 4 parts, indices 0 to 3. Parts are only switched on here, never off.
		ActivatePortalParts(GetPreciseQuestsProgress() / 10);
	}

	private void SetProgressText()
	{
		progressText.Text = string.Format(LocalizedData.GetString("Code.Portal.Progress"), GetPreciseQuestsProgress());
	}

	private void ActivatePortalParts(int number)
	{
		// number must not exceed the count of portalParts.
		for (int i = 0; i < number; i++) {
			portalParts[i].SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Returns to the last recorded location, or to the house room when none is known, behind a
	/// loading lock.
	/// </summary>
	void ExitPortal()
	{
		ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
		if (Game.LastLocationName != LocationNames.Unknown)
		{
			LevelLoader.LoadLevel(Game.LastLocationName.ToString());
		}
		else
		{
			LevelLoader.LoadLevel(LocationNames.House_Room00.ToString());
		}
	}

	void PhotonServer_ServerDisconnected(object sender, System.EventArgs e)
	{
		iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleServerDisconnected in Location: Portal");
		ScreenLocker.Lock(LocalizedData.GetString("Scene.Common.ConnectingToServer"));
		Game.Pause();
	}
	
	void PhotonServer_ServerConnected(object sender, System.EventArgs e)
	{
		iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleServerConnected in Location: Portal");
		// Logging in again leads to ClientSynchronized, whose handler releases the lock set on
		// disconnect.
		PhotonServer.Instance.GetStrategy<games.BattleForNiria.Client.Networking.AuthenticationStrategy>().ReLogin();
	}
	
	void PhotonServer_ClientSynchronized(object sender, System.EventArgs e)
	{
		iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleClientSynchronized in Location: Portal");
		ScreenLocker.Unlock();		
		Game.Resume();
	}
}
