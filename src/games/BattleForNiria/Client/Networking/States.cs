/*
 * Defines the wrappers that carry Photon events and operation responses to the current state,
 * together with three states that differ only in the StateType they report. Each wrapper adds an
 * IsHandled flag to the data it holds. Each state is built around its PhotonServer and inherits
 * all other behaviour from State.
 */
namespace games.BattleForNiria.Client.Networking
{
	using ExitGames.Client.Photon;

	public class EventHandlingData : HandlingData
	{
		private EventData eventData;

		public EventHandlingData(EventData eventData)
		{
			this.eventData = eventData;
		}

		public EventData EventData
		{ 
			get
			{
				return this.eventData;
			}
		}
	}	
		
	public abstract class HandlingData
	{
		protected HandlingData() 
		{ 
		}

		/// <summary>
		/// Starts false, and a handler sets it to mark the data as dealt with.
		/// </summary>
		public bool IsHandled
		{ 
			get; 
			set; 
		}
	}	
		
	public class OperationHandlingData : HandlingData
	{
		private OperationResponse operationResponse;

		public OperationHandlingData(OperationResponse operationResponse) 
		{
			this.operationResponse = operationResponse;
		}

		public OperationResponse OperationResponse
		{ 
			get
			{
				return this.operationResponse;
			}
		}
	}	
		
	public class AuthenticatedState : State
	{
		public AuthenticatedState(PhotonServer photonServer) 
			: base(photonServer) 
		{ 
		}

		/// <summary>
		/// PhotonServer.OnStateChanged compares this type to pick a specific event, and
		/// Authenticated matches none of them.
		/// </summary>
		public override StateType StateType
		{ 
			get
			{
				return StateType.Authenticated;
			}
		}
	}	
		
	public class ConnectedState : State
	{
		public ConnectedState(PhotonServer photonServer) 
			: base(photonServer) 
		{ 
		}

		public override StateType StateType
		{ 
			get
			{
				return StateType.Connected;
			}
		}
	}	
		
	public class DisconnectedState : State
	{
		public DisconnectedState(PhotonServer photonServer) 
			: base(photonServer) 
		{ 
		}

		public override StateType StateType
		{ 
			get
			{
				return StateType.Disconnected;
			}
		}
	}	
}
