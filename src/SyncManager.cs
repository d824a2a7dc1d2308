/*
 * Keeps the locally saved pet in step with the server by reacting to static events from the
 * networking strategies. When authentication reports it is ready, the manager compares the saved
 * pet's timestamp with the server's. It either marks the client Synchronized at once or asks the
 * synchronization strategy to download the pet. Download, upload, house and item events update
 * Game.MyPet and save it with the server's timestamp, while invalid-update events replace the pet
 * through SetNewPet. A completed download or upload, or matching timestamps, moves PhotonServer to
 * Synchronized and raises SyncSuccessful.
 */
using System;

public class SyncManager : BaseGenericSingleton<SyncManager>
{
	public static event EventHandler SyncSuccessful;
	
	private void OnEnable()
	{
		// Subscriptions last only while the component is enabled, and OnDisable removes exactly
		// the same handlers.
		games.BattleForNiria.Client.Networking.SynchronizationStrategy.PetDownloadedFromServer +=
			SynchronizationStrategy_PetDownloadedFromServer;
		
		games.BattleForNiria.Client.Networking.SynchronizationStrategy.PetUploadedToServer +=
			SynchronizationStrategy_PetUploadedToServer;
		
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.TimestampUpdated += SynchronizationStrategy_TimestampUpdated;
		
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ChestItemMounted += PetUpdateStrategy_ChestItemMounted;
		
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ChestItemUnmounted += PetUpdateStrategy_ChestItemUnmounted;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ChestItemUsed += PetUpdateStrategy_ChestItemUsed;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.InvalidRiggingUpdate += PetUpdateStrategy_InvalidRiggingUpdate;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.InvalidRoomUpdate += PetUpdateStrategy_InvalidRoomUpdate;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.InvalidUseChestItem += PetUpdateStrategy_InvalidUseChestItem;

		games.BattleForNiria.Client.Networking.AuthenticationStrategy.ReadyToSync +=
			AuthenticationStrategy_ReadyToSync;
	}

	private void OnDisable()
	{
		games.BattleForNiria.Client.Networking.SynchronizationStrategy.PetDownloadedFromServer -=
			SynchronizationStrategy_PetDownloadedFromServer;
		
		games.BattleForNiria.Client.Networking.SynchronizationStrategy.PetUploadedToServer -=
			SynchronizationStrategy_PetUploadedToServer;
		
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.TimestampUpdated -= SynchronizationStrategy_TimestampUpdated;
		
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ChestItemMounted -= PetUpdateStrategy_ChestItemMounted;
		
		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ChestItemUnmounted -= PetUpdateStrategy_ChestItemUnmounted;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.ChestItemUsed -= PetUpdateStrategy_ChestItemUsed;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.InvalidRiggingUpdate -= PetUpdateStrategy_InvalidRiggingUpdate;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.InvalidRoomUpdate -= PetUpdateStrategy_InvalidRoomUpdate;

		games.BattleForNiria.Client.Networking.PetUpdateStrategy.InvalidUseChestItem -= PetUpdateStrategy_InvalidUseChestItem;

		games.BattleForNiria.Client.Networking.AuthenticationStrategy.ReadyToSync -=
			AuthenticationStrategy_ReadyToSync;
	}

	/// <summary>
	/// A user without a pet, a missing pet save and any timestamp mismatch all lead to a download.
	/// Only exact equality with ServerTimestamp skips it.
	/// </summary>
	private void AuthenticationStrategy_ReadyToSync(object sender, games.BattleForNiria.Client.Networking.ReadyToSyncEventArgs e)
	{
		// check if user has a pet
		if(SavesManager.UserSaveData.HasPet)
		{
			// check if pet is in sync with server
			if(SavesManager.PetSaveData == null || SavesManager.PetSaveData.Timestamp != e.ServerTimestamp)
			{
				// If the current state has no synchronization strategy, no download starts and
				// SyncSuccessful is not raised.
				UnityEngine.Debug.Log("DownloadPetFromServer");
				
				// download pet from server if not synchronized
				if(PhotonServer.Instance.GetStrategy<games.BattleForNiria.Client.Networking.SynchronizationStrategy>() != null)
				{
					PhotonServer.Instance.GetStrategy<games.BattleForNiria.Client.Networking.SynchronizationStrategy>().DownloadPetFromServer();
				}
			}
			else
			{
				UnityEngine.Debug.Log("Timestamps equal");
				// Equal timestamps mean the saved pet is kept as it is, so the client goes
				// straight to Synchronized, queues the enter-game phrase and reports success.
				PhotonServer.Instance.SetCurrentState(games.BattleForNiria.Client.Networking.StateType.Synchronized);
				PetPhrasesController.EnqeuePhrase(PhraseType.EnterGame);
				OnSyncSuccessful(new EventArgs());
			}
		}
		else
		{
			UnityEngine.Debug.Log("DownloadPetFromServer");
			
			// download pet from server if not synchronized
			if(PhotonServer.Instance.GetStrategy<games.BattleForNiria.Client.Networking.SynchronizationStrategy>() != null)
			{
				PhotonServer.Instance.GetStrategy<games.BattleForNiria.Client.Networking.SynchronizationStrategy>().DownloadPetFromServer();
			}
		}
	}

	private void SynchronizationStrategy_TimestampUpdated(object sender, games.BattleForNiria.Client.Networking.TimestampEventArgs e)
	{
		// Only the save's timestamp changes, and the pet is saved as it stands.
		SavesManager.SavePet(e.ServerTimestamp);
	}

	private void PetUpdateStrategy_ChestItemUnmounted(object sender, games.BattleForNiria.Client.Networking.HouseUpdatedEventArgs e)
	{
		// The local house is changed first and then saved, so the saved data carries the server's
		// timestamp for this change.
		Game.MyPet.UnmountItem(e.RoomIndex, e.SlotIndex);
		
		SavesManager.SavePet(e.ServerTimestamp);
	}

	private void PetUpdateStrategy_ChestItemMounted(object sender, games.BattleForNiria.Client.Networking.HouseUpdatedEventArgs e)
	{
		// The cast throws if the item is not a ChestItem.
		Game.MyPet.MountItem(e.RoomIndex, e.SlotIndex, (ChestItem)e.Item);
		
		SavesManager.SavePet(e.ServerTimestamp);
	}

	private void PetUpdateStrategy_ChestItemUsed(object sender, games.BattleForNiria.Client.Networking.ItemReceivedEventArgs e)
	{
		// The item is applied to the pet before the save, as with the house changes.
		Game.MyPet.UseItem(e.Item);
		
		SavesManager.SavePet(e.ServerTimestamp);
	}

	private void SynchronizationStrategy_PetDownloadedFromServer(object sender, games.BattleForNiria.Client.Networking.PetDownloadedEventArgs e)
	{
		// The pet is replaced before the state change, so listeners of the Synchronized transition
		// already see the downloaded pet.
		SetNewPet(e.Pet, e.ServerTimestamp);
		PhotonServer.Instance.SetCurrentState(games.BattleForNiria.Client.Networking.StateType.Synchronized);
		
		OnSyncSuccessful(new EventArgs());
	}

	private void PetUpdateStrategy_InvalidRiggingUpdate(object sender, games.BattleForNiria.Client.Networking.PetDownloadedEventArgs e)
	{
		// After an invalid update the server's pet replaces the local one. Unlike a download, this
		// changes no state and raises no success event.
		SetNewPet(e.Pet, e.ServerTimestamp);
	}

	private void PetUpdateStrategy_InvalidRoomUpdate(object sender, games.BattleForNiria.Client.Networking.PetDownloadedEventArgs e)
	{
		SetNewPet(e.Pet, e.ServerTimestamp);
	}

	private void PetUpdateStrategy_InvalidUseChestItem(object sender, games.BattleForNiria.Client.Networking.PetDownloadedEventArgs e)
	{
		SetNewPet(e.Pet, e.ServerTimestamp);
	}

	private void SynchronizationStrategy_PetUploadedToServer(object sender, games.BattleForNiria.Client.Networking.PetUploadedEventArgs e)
	{
		// The local pet is kept and saved with the server's new timestamp before the state moves
		// to Synchronized.
		SavesManager.SavePet(e.ServerTimestamp);
		
		PhotonServer.Instance.SetCurrentState(games.BattleForNiria.Client.Networking.StateType.Synchronized);
		
		OnSyncSuccessful(new EventArgs());
	}
	
	private void OnSyncSuccessful(EventArgs args)
	{
		if (SyncSuccessful != null)
		{
			SyncSuccessful(this, args);
		}
	}
	
	/// <summary>
	/// Moves the existing view onto the new pet. The view is undressed, assigned to the new pet and
	/// dressed again with Idle001, and only then is the old pet disposed. With no current pet, the
	/// new pet keeps whatever view it already has.
	/// </summary>
	private void SetNewPet(PlayerPet pet, DateTime timestamp)
	{
		if(Game.MyPet != null)
		{
			if(Game.MyPet.PetView != null)
			{
				var petView = Game.MyPet.PetView;
				petView.UndressAll();
				
				pet.PetView = petView;
				
                pet.PetView.DressAll("Idle001");
			}
			
			Game.MyPet.Dispose();
		}

        // The room and inventory views are rebuilt from the new pet only when their instances
        // exist.
        Game.MyPet = pet;

        if(RoomView.Instance != null)
        {
			RoomView.Instance.RedrawRoom(Game.MyPet.House);
        }

        if(InventoryView.Instance != null)
        {
			InventoryView.Instance.Initialize(Game.MyPet.Chest);
        }

		// The pet and the user are saved last, after Game.MyPet already points at the new pet.
		SavesManager.SavePet(timestamp);
		SavesManager.SaveUser();
	}
}
