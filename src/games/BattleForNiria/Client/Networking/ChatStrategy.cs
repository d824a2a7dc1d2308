/*
 * Extends the logged-on strategy with chat. JoinChat and SendChatMessage send custom operations.
 * HandleEvent turns four incoming chat event codes into static events, after letting the base
 * strategy see every event first. Each incoming handler pulls one required parameter out of the
 * event data, throws InvalidOperationException if it is absent, and raises the matching event
 * through its On method. Because the events are static, subscribers hear every ChatStrategy
 * instance and stay attached until they unsubscribe.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Games.BattleForNiria.Common;

namespace games.BattleForNiria.Client.Networking
{
	/** Strategy that works when user sucessfully logged on. <see cref="GameClient"/>
	**/
	public class ChatStrategy : AuthorisedStrategy
	{
		
		public ChatStrategy(PhotonServer photonServer): base(photonServer)
		{
		}
		
		#region Events
		/// <summary>
		/// Static, so one handler list is shared by all instances, while the sender passed on raise
		/// is the strategy instance that received the event.
		/// </summary>
		public static event EventHandler<ChatUserlistReceivedEventArgs> EnteredToChat;
		public static event Action<string> UserJoinedChat;
		public static event Action<string> UserLeftChat;
		public static event EventHandler<ChatMessageReceivedEventArgs> ChatMessageReceived;
		#endregion Events
		public override void HandleEvent (EventHandlingData eventHandlingData)
		{
			// The base handler runs first on every event, so the switch below still sees codes the
			// base may have handled. IsHandled is set here only for the four chat codes.
			base.HandleEvent (eventHandlingData);
			switch (eventHandlingData.EventData.Code)
			{
				case EventCodes.EnterToChat :
				{
					HandleEnterToChatEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
				
				case EventCodes.PetJoinChat :
				{
					HandlePetJoinChatEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
				
				case EventCodes.PetLeaveChat :
				{
					HandlePetLeaveChatEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
				
				case EventCodes.ChatMessage :
				{
					HandleChatMessageEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
			}
		}
		
		public void SendChatMessage (string message)
		{
			// The message goes through AssertUtils before any operation is built, unlike
			// JoinChat's locale, which is sent without a check.
			AssertUtils.NotEmpty(message, "message");
			SendCustomOperation(
				OperationCode.SendChatMessage, 
				(byte)CommonDataCodes.Text, 
				message);
		}
		
		public void JoinChat (string locale)
		{
			SendCustomOperation(
				OperationCode.JoinChat,
				(byte)CommonDataCodes.Locale,
				locale);
		}
		
		void OnEnteredToChat (ChatUserlistReceivedEventArgs args)
		{
			if (EnteredToChat != null) 
				EnteredToChat (this, args);
		}	
		
		void OnUserJoinedChat (string nickname)
		{
			if (UserJoinedChat != null) 
				UserJoinedChat (nickname);
		}
		void OnUserLeftChat (string nickname)
		{
			if (UserLeftChat != null) 
				UserLeftChat (nickname);
		}
		void OnChatMessageReceived (ChatMessageReceivedEventArgs args)
		{
			if (ChatMessageReceived != null) 
				ChatMessageReceived (this, args);
		}
		
		
		void HandleEnterToChatEvent (EventData eventData)
		{
			object value;
			string[] nicknames;
			if (eventData.Parameters.TryGetValue ((byte)CommonDataCodes.Nickname, out value))
			{
				// The cast expects exactly a string array, so any other payload type throws
				// InvalidCastException before the event is raised.
				nicknames = (string[])value;
			}
			else
			{
				throw new InvalidOperationException ("Could not get Nicknames from Enter To Chat event");
			}	
			
			var eventArgs = new ChatUserlistReceivedEventArgs ();
			// The array is copied into a new list, so subscribers get a List they can change
			// without touching the event data.
			eventArgs.OnlineUsers = nicknames.ToList();
			OnEnteredToChat(eventArgs);
		}
		
		void HandleChatMessageEvent (EventData eventData)
		{
			object value;
			string message;
			if (eventData.Parameters.TryGetValue ((byte)CommonDataCodes.Text, out value))
			{
				// Only the Text parameter is read and wrapped in a ChatMessageEntry; no other
				// parameter of the event is used.
				message = (string)value;
			}
			else
			{
				throw new InvalidOperationException ("Could not get Nickname from Pet Leave Chat event");
			}
			
			var messageEntry = new ChatMessageEntry(message);
			var eventArgs = new ChatMessageReceivedEventArgs(messageEntry);
			OnChatMessageReceived(eventArgs);
		}	
		
		void HandlePetLeaveChatEvent (EventData eventData)
		{
			object value;
			string nickname;
			// A missing nickname throws, and the exception leaves HandleEvent before IsHandled is
			// set for this code.
			if (eventData.Parameters.TryGetValue ((byte)CommonDataCodes.Nickname, out value))
			{
				nickname = (string)value;
			}
			else
			{
				throw new InvalidOperationException ("Could not get Nickname from Pet Leave Chat event");
			}
				
			OnUserLeftChat (nickname);
		}
		
		void HandlePetJoinChatEvent (EventData eventData)
		{
			object value;
			string nickname;
			if (eventData.Parameters.TryGetValue ((byte)CommonDataCodes.Nickname, out value))
			{
				nickname = (string)value;
			}
			else
			{
				throw new InvalidOperationException ("Could not get Nickname from Pet Join Chat event");
			}
				
			OnUserJoinedChat (nickname);
		}
	}
}
