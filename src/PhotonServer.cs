/*
 * Owns the client's Photon peer, keeps it serviced and reconnecting every frame, and routes its
 * callbacks into a current State object. Awake initializes only the unique instance. It registers
 * each data contract type with its serializer, builds the UDP peer and the states configuration,
 * and enters the Disconnected state. Update then pumps the peer and, while it is disconnected and
 * not offline, retries Connect at most once per second. Status changes, operation responses and
 * events are logged and passed to CurrentState. SetCurrentState swaps states and raises static
 * events for the Connected, Disconnected and Synchronized states.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common.DataContracts;
using Games.BattleForNiria.Common.Serialization;
using UnityEngine;

public class PhotonServer : BaseGenericSingleton<PhotonServer>, IPhotonPeerListener
{
	/// <summary>
	/// Minimum number of seconds between reconnect attempts, measured in real time by Update.
	/// </summary>
	private const float connectAttemtDelta = 1;
	
	public string ExternalServerAddress = "203.0.113.10:5055";
	
	public string ExternalNightlyServerAddress = "203.0.113.10:5056";
	
	public string ServerAddress;
	
	/// <summary>
	/// When both external and externalNightly are set, external wins because Connect checks it
	/// first.
	/// </summary>
	public bool external;
	
	public bool externalNightly;
	
	/// <summary>
	/// When set, Update neither services the peer nor tries to reconnect.
	/// </summary>
	public bool offline;
	
	public string ApplicationName;

	/// <summary>
	/// Starts at zero, so the first automatic attempt comes only after one second of real time has
	/// passed since startup.
	/// </summary>
	private float lastConnectAttemptTime;

	/// <summary>
	/// Set only at the end of Initialize. The peer methods check it and log an error instead of
	/// using Peer, which stays null until then.
	/// </summary>
	private bool isInitialised;
	
	private StatesConfiguration statesConfiguration;

	public static event EventHandler<StateChangedEventArgs> StateChanged;
	
	public static event EventHandler ServerConnected;
	
	public static event EventHandler ServerDisconnected;
	
	public static event EventHandler ClientSynchronized;

	public PhotonPeer Peer { get; protected set; }

	public StatusCode LastStatusCode { get; private set; }

	/// <summary>
	/// Reads Peer without the initialization check, so Initialize must already have run.
	/// </summary>
	public bool IsConnected
	{
		get
		{
			return Peer.PeerState == PeerStateValue.Connected;
		}
	}

	public State CurrentState { get; private set; }

	protected override void Awake()
	{
		// Initialization runs only when IsUnique is true, and it runs before the base Awake.
		if (IsUnique())
		{
			Initialize();
		}
		
		base.Awake();
	}

	protected void Update()
	{
		if (!isInitialised)
		{
			Debug.LogError("Photon server is not initialized");
			return;
		}
		
		if (!offline)
		{
			if (Peer.PeerState != PeerStateValue.Disconnected)
			{
				// Service sends and dispatches the peer's queued traffic, which is what calls back
				// into this listener's methods below.
				Peer.Service();
			}
			
			// NOTE: use of realtimeSinceStartup to avoid conflicts with timeScale = 0;
			if (Peer.PeerState == PeerStateValue.Disconnected && Time.realtimeSinceStartup - lastConnectAttemptTime > connectAttemtDelta)
			{
				// The time is stamped before Connect, so even a Connect that throws waits a full
				// second before the next try.
				lastConnectAttemptTime = Time.realtimeSinceStartup;
				
				try
				{
					Connect();
				}
				catch (Exception ex)
				{
					// A throwing Connect is only logged, so Update keeps running and retries on
					// later frames.
					Debug.LogError(ex);
				}
			}
		}
	}

	private void OnApplicationQuit()
	{
		Disconnect();
	}
	
	public void Connect()
	{
		if (!isInitialised)
		{
			Debug.LogError("Photon server is not initialized");
			return;
		}
		
		// The address is chosen in priority order: external, then externalNightly, then
		// ServerAddress.
		if (external)
		{
			Peer.Connect(ExternalServerAddress, ApplicationName);
		}
		else if (externalNightly)
		{
			Peer.Connect(ExternalNightlyServerAddress, ApplicationName);
		}
		else
		{
			Peer.Connect(ServerAddress, ApplicationName);
		}
	}

	public void Disconnect()
	{
		if (!isInitialised)
		{
			Debug.LogError("Photon server is not initialized");
			return;
		}
		Peer.Disconnect();
	}

	/// <summary>
	/// Wraps one DTO in a parameter dictionary keyed by its data contract code and sends it
	/// reliably on channel 0.
	/// </summary>
	public void SendCustomOperation(byte operationCode, byte dataContractsCode, object requestDto, bool encrypt)
	{
		AssertUtils.NotNull(requestDto, "requestDto");

		if (!isInitialised)
		{
			Debug.LogError("Photon server is not initialized");
			return;
		}
		
		iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, 
		               "Sending custom opperation request. OperationCode: '{0}', dataContractsCode '{1}', requestDto type '{2}', encrypt: '{3}'", 
		               operationCode, dataContractsCode, requestDto.GetType(), encrypt);

		Peer.OpCustom(operationCode, new Dictionary<byte, object>() { { dataContractsCode, requestDto } }, true, 0, encrypt);
	}

	/// <summary>
	/// Same as the overload above, always unencrypted.
	/// </summary>
	public void SendCustomOperation(byte operationCode, byte dataContractsCode, object requestDto)
	{
		AssertUtils.NotNull(requestDto, "requestDto");

		SendCustomOperation(operationCode, dataContractsCode, requestDto, false);
	}

	/// <summary>
	/// Sends a dictionary built by the caller as it is, reliably on channel 0.
	/// </summary>
	public void SendCustomOperation(byte operationCode, Dictionary<byte, object> requests, bool encrypt)
	{
		AssertUtils.NotNull(requests, "requests");

		if (!isInitialised)
		{
			Debug.LogError("Photon server is not initialized");
			return;
		}

		iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, 
		               "Sending custom opperation request. OperationCode: '{0}'.", operationCode);
		
		Peer.OpCustom(operationCode, requests, true, 0, encrypt);
	}
	
	public void SendCustomOperation(byte operationCode, Dictionary<byte, object> requests)
	{
		AssertUtils.NotNull(requests, "requests");

		SendCustomOperation(operationCode, requests, false);
	}

	/// <summary>
	/// Sends the operation with an empty parameter dictionary, unencrypted.
	/// </summary>
	public void SendCustomOperation(byte operationCode)
	{
		SendCustomOperation(operationCode, new Dictionary<byte, object>());
	}
	
	/// <summary> 
	/// Sets the current state.
	/// </summary>
	public State SetCurrentState(StateType stateType)
	{
		iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "Setting current state to {0}", stateType);

		// The old state is captured before the swap so listeners get both. The call from
		// Initialize passes a null previous state, and setting the same type again still raises
		// the events.
		State previusState = CurrentState;
		CurrentState = statesConfiguration.GetState(stateType);
		
		OnStateChanged(new StateChangedEventArgs(CurrentState, previusState));

		return CurrentState;
	}

	public T GetStrategy<T>() where T : Strategy
	{
		// The result depends on which state is current.
		return CurrentState.GetStateStrategy<T>();
	}

	public void DebugReturn(DebugLevel level, string message)
	{
		iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "DebugReturn event. Level: {0}, message: {1}",
		               level, message);
	}

	public void OnStatusChanged(StatusCode statusCode)
	{
		// An encryption failure is only warned about. It leaves LastStatusCode unchanged and never
		// reaches the current state.
		if (statusCode == StatusCode.EncryptionFailedToEstablish)
		{
			iPetLogger.LogWarning(iPetLogger.LogTypes.PhotonServer, "Failed to establish encryption");
		}
		else
		{
			iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, 
			               "OnStatusChanged event. Previous status  {0}, new status {1}", LastStatusCode, statusCode);
			
			// LastStatusCode is updated before the state reacts, so the state's handler already
			// sees the new code.
			LastStatusCode = statusCode;
			CurrentState.OnStatusChanged(statusCode);
		}
	}

	public void OnOperationResponse(OperationResponse operationResponse)
	{
		iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, 
		               "OnOperationResponse event. OperationCode: {0}, debugMessage {1}.", 
		               operationResponse.OperationCode, operationResponse.DebugMessage);
		
		// Each response or event is wrapped in a HandlingData object that carries an IsHandled
		// flag for the state's handlers.
		CurrentState.HandleOperationResponse(new OperationHandlingData(operationResponse));
	}

	public void OnEvent(EventData eventData)
	{
		iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "OnEvent event. Event code {0}", eventData.Code);
		CurrentState.HandleEvent(new EventHandlingData(eventData));
	}

	private void Initialize()
	{
		// A second call only logs and returns, so types are never registered twice and no second
		// peer is built.
		if (isInitialised)
		{
			Debug.LogError("Photon server is already initialized");
			return;
		}

		// Every DTO type is registered under its contract code before the peer is created. A
		// failed registration is logged as a warning and initialization carries on.
		RegisterCustomType<RegistrationRequestDTO>(DataContractsCodes.RegistrationRequestDTO);
		RegisterCustomType<LoginRequestDTO>(DataContractsCodes.LoginRequestDTO);
		RegisterCustomType<UserDTO>(DataContractsCodes.UserDTO);
		RegisterCustomType<PetDTO>(DataContractsCodes.PetDTO);
		RegisterCustomType<DateTimeDTO>(DataContractsCodes.DateTimeDTO);
		RegisterCustomType<InventoryUpdateActionDTO>(DataContractsCodes.InventoryUpdateActionDTO);
		RegisterCustomType<BattleStateDTO>(DataContractsCodes.BattleStateDTO);
		RegisterCustomType<CollectBattleObjectsDTO>(DataContractsCodes.CollectBattleObjectsDTO);
		RegisterCustomType<BattleObjectsSwapDTO>(DataContractsCodes.BattleObjectsSwapDTO);
		RegisterCustomType<SkillDTO>(DataContractsCodes.SkillDTO);
		RegisterCustomType<UseBattleSkillDTO>(DataContractsCodes.UseBattleSkillDTO);
		RegisterCustomType<GeoLocationDTO>(DataContractsCodes.GeoLocationDTO);
		RegisterCustomType<LabGameStatisticsDTO>(DataContractsCodes.LabGameStatisticsDTO);
		RegisterCustomType<BattleStatisticsDTO>(DataContractsCodes.BattleStatisticsDTO);
		RegisterCustomType<ContextDataDTO>(DataContractsCodes.ContextDataDTO);
		RegisterCustomType<CraftingRecipeDTO>(DataContractsCodes.CraftingRecipeDTO);
		RegisterCustomType<ProductDTO>(DataContractsCodes.ProductDTO);
		RegisterCustomType<BattleStatsDTO>(DataContractsCodes.BattleStatsDTO);
		RegisterCustomType<UseBattleItemDTO>(DataContractsCodes.UseBattleItemDTO);
		RegisterCustomType<ClientConfigsDTO>(DataContractsCodes.ClientConfigsDTO);
		RegisterCustomType<BonusDTO>(DataContractsCodes.BonusDTO);
		RegisterCustomType<NewsDTO>(DataContractsCodes.NewsDTO);
		RegisterCustomType<RiggingUpdateDTO>(DataContractsCodes.RiggingUpdateDTO);
		RegisterCustomType<PetFriendDTO>(DataContractsCodes.PetFriendDTO);
		RegisterCustomType<ActionProgressDTO>(DataContractsCodes.ActionProgressDTO);
		RegisterCustomType<QuestRewardDTO>(DataContractsCodes.QuestRewardDTO);

		// The peer reports all status changes, responses and events to this object as its
		// listener.
		Peer = new PhotonPeer(this, ConnectionProtocol.Udp);
		// Disconnect timeout in milliseconds, here 20 seconds.
		Peer.DisconnectTimeout = 20000;
		Peer.SentCountAllowance = 15; 
		
		// Matches the Disconnected state entered below.
		LastStatusCode = StatusCode.Disconnect;
		
		// The states configuration is built around this instance. Entering Disconnected here
		// already raises StateChanged and ServerDisconnected during Awake.
		statesConfiguration = new StatesConfiguration(this);
		SetCurrentState(StateType.Disconnected);

		// Set last, so if any step above throws, Update and the send methods stay inert.
		isInitialised = true;
	}

	private void RegisterCustomType<T>(DataContractsCodes code) where T : class
	{
		// Every type is bound to the same generic serializer pair, and its type code is the enum
		// value cast to a byte.
		if (PhotonPeer.RegisterType(typeof(T), (byte)code, DataContractsSerializer.SerializeDataContract<T>, DataContractsSerializer.DeserializeDataContract<T>))
		{
			iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "{0} custom type registered.", typeof(T));
		}
		else
		{
			iPetLogger.LogWarning(iPetLogger.LogTypes.PhotonServer, "{0} custom type was not registered.", typeof(T));
		}
	}
	
	private void OnStateChanged(StateChangedEventArgs args)
	{
		if (StateChanged != null)
		{
			// StateChanged fires on every transition. The checks below test one property against
			// three different values, so at most one of the specific events follows it.
			StateChanged(this, args);
		}
		
		if (args.CurrentState.StateType == StateType.Connected)
		{
			iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "Server Connected");
			if (ServerConnected != null)
			{
				ServerConnected(this, new EventArgs());
			}
		}
		
		if (args.CurrentState.StateType == StateType.Disconnected)
		{
			iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "Server disconnected");
			if (ServerDisconnected != null)
			{
				ServerDisconnected(this, new EventArgs());
			}
		}
		
		if (args.CurrentState.StateType == StateType.Synchronized)
		{
			iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "Client synchronized");
			if (ClientSynchronized != null)
			{
				ClientSynchronized(this, new EventArgs());
			}
		}
	}
}
