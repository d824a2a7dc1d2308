/*
 * Keeps chat state for the whole game in static lists of online users and messages that outlive
 * any chat window. After a successful sync or a new pet it joins the chat in the game's language.
 * Server events update the lists and, when a window exists, the window too. ShowChatView creates
 * the window once and fills it from the lists. Text typed there goes to the server through
 * SendChatMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using games.BattleForNiria.Client.Networking;

public class ChatController : BaseGenericSingleton<ChatController>
{
    public GameObject chatViewPrefab;
	public int maxMessagesInStack;

	public bool ViewIsActive { get; private set; }
	
	/// <summary>
	/// Static, so the lists survive when the chat window is closed; EnteredToChat replaces both of
	/// them.
	/// </summary>
	public static List<string> OnlineUsers = new List<string>();
    public static List<ChatMessageEntry> MessageEntries = new List<ChatMessageEntry>();
	
	private ChatView chatView;
	
	private void OnEnable()
	{
		ChatStrategy.EnteredToChat += EnteredToChat;
		// Two handlers on one event run in the order they were added: first the lists are reset,
		// then the open window gets the new user list.
		ChatStrategy.EnteredToChat += OnlineUsersReceived;
		ChatStrategy.UserLeftChat += UserLeftChat;
		ChatStrategy.UserJoinedChat += UserJoinedChat;
		ChatStrategy.ChatMessageReceived += ChatMessageReceived;
		SyncManager.SyncSuccessful += OnSyncSuccessful;
	    ProfileSetupStrategy.PetCreated += OnPetCreated;
	}
	
	private void OnDisable()
	{
		ChatStrategy.EnteredToChat -= EnteredToChat;
		ChatStrategy.EnteredToChat -= OnlineUsersReceived;
		ChatStrategy.UserLeftChat -= UserLeftChat;
		ChatStrategy.UserJoinedChat -= UserJoinedChat;
		ChatStrategy.ChatMessageReceived -= ChatMessageReceived;
		SyncManager.SyncSuccessful -= OnSyncSuccessful;
        ProfileSetupStrategy.PetCreated -= OnPetCreated;
	}
	
    public void SendChatMessage(string message)
    {
        Debug.Log("Send Chat message");
        if (PhotonServer.Instance == null)
        {
            // Cannot show chat project started without server
            return;
        }

        if (BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<ChatStrategy>() != null)
        {
            BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<ChatStrategy>().SendChatMessage(message);
        }
    }

    [ContextMenu("ShowChatView")]
	public void ShowChatView()
	{
	    if (chatView == null)
		{	
			// The window is created only when none exists and is filled from the stored lists
			// before its events are hooked up.
			chatView = ((GameObject)GameObject.Instantiate(chatViewPrefab)).GetComponent<ChatView>();
		    InitializeChat();

			chatView.MessageLogged += MessageLogged;
			chatView.OnChatClosed += OnChatClosed;
			
			ViewIsActive = true;
		}
	}

	public void InitializeChat()
	{
		if (chatView != null)
		{
			chatView.ClearChatLog();
			chatView.ClearPlayersOnlineList();

			foreach (var user in OnlineUsers)
			{
				chatView.AddPlayer(user);	
			}
			
			foreach (var message in MessageEntries)
			{
				chatView.AddMessage(message);	
			}
		}
	}
	

    public void AddMessage(ChatMessageEntry message)
	{
        // Removes the oldest entry when the list is full, so it holds at most maxMessagesInStack
        // messages; with 0 or less nothing is ever removed.
        if (maxMessagesInStack > 0 && MessageEntries.Count == maxMessagesInStack)
		{
            MessageEntries.RemoveAt(0);
		}
		
		MessageEntries.Add(message);
	}
	
	void OnSyncSuccessful(object sender, EventArgs args)
	{
		JoinChat();
	}
    
    void OnPetCreated(object sender, PetDownloadedEventArgs args)
    {
        JoinChat();
    }
    
    void JoinChat()
    {
        if (PhotonServer.Instance == null)
        {
            // Cannot show chat project started without server
            return;
        }

        if (BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<ChatStrategy>() != null)
        {
            BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<ChatStrategy>().JoinChat(Game.Settings.Language.ToString());
        }
    }
	
    void EnteredToChat(object sender, ChatUserlistReceivedEventArgs e)
	{
        // The stored list is the same object as the one in the event, and later join and leave
        // events change it.
        OnlineUsers = e.OnlineUsers;
        // Entering the chat starts a fresh message history.
        MessageEntries = new List<ChatMessageEntry>();
	}
	
	void ChatMessageReceived(object sender, ChatMessageReceivedEventArgs e)
	{
	    AddMessage(e.MessageEntry);

        if (chatView != null)
	    {
	        chatView.AddMessage(e.MessageEntry);
	    }
        else if (e.MessageEntry.Message.Contains(Game.MyPet.Name))
        {
            SoundPlayer.PlaySound("PrivateMessage");
        }
    }
	
	void OnlineUsersReceived(object sender, ChatUserlistReceivedEventArgs e)
	{
		if (chatView != null)
		{
			chatView.SetPlayersList(e.OnlineUsers);	
		}
	}
	
    void UserJoinedChat(string userName)
	{
		// Duplicate joins are ignored, so each name is listed once.
		if (!OnlineUsers.Contains(userName))
		{
			OnlineUsers.Add(userName);
			
			if (chatView != null)
			{
				chatView.AddPlayer(userName);	
			}
		}
	}
	
	void UserLeftChat(string userName)
	{
		if (OnlineUsers.Contains(userName))
		{
			OnlineUsers.Remove(userName);
			
			if (chatView != null)
			{
				chatView.RemovePlayer(userName);
			}
		}
	}
	
	void MessageLogged(object sender, ChatMessageReceivedEventArgs e)
	{
        // The server receives the entry's formatted text, including any sender and receiver
        // prefix.
        SendChatMessage(e.MessageEntry.ToString());
	}
	
    void OnChatClosed()
	{
		ViewIsActive = false;
		
		chatView.MessageLogged -= MessageLogged;
		chatView.OnChatClosed -= OnChatClosed;
	}
	
	[ContextMenu("TestMessage")]
    void TestMessage()
	{
        // Context-menu helper that feeds a made-up message through the normal receive path.
        ChatMessageReceived(this, new ChatMessageReceivedEventArgs("SenderUser", "ReceiverUser", "blabla test message"));
	}
	
	[ContextMenu("TestAddUser")]
    void TestAddUser()
	{
        // Adds a user named "User" plus a random number between 0 and 100.
        UserJoinedChat("User " + UnityEngine.Random.value * 100);
	}
}
