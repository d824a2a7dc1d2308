/*
 * Keeps a chat window's log and online-player list as string lists, and rewrites each label from
 * its whole list after every change. Awake points the send and close buttons at Send and Close by
 * method name. Send does not add to the log itself: it hands the entry to MessageLogged
 * subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chat window with the message log, the players online, a message field and a close button.
/// Sending raises MessageLogged; closing raises OnChatClosed and destroys the window.
/// </summary>
public class ChatView : MonoBehaviour
{
    [SerializeField]
    private SpriteText chatLog;
    [SerializeField]
    private SpriteText playersOnline;
    [SerializeField]
    private SpriteText messageInput;

    [SerializeField]
    private UIButton sendButton;
    [SerializeField]
    private UIButton closeButton;

    private readonly List<string> messages = new List<string>();
    private readonly List<string> players = new List<string>();

    public event EventHandler<ChatMessageReceivedEventArgs> MessageLogged;

    public event Action OnChatClosed;

    void Awake()
    {
        // The buttons find their methods by these strings, so they must match the names Send and
        // Close.
        sendButton.scriptWithMethodToInvoke = this;
        sendButton.methodToInvoke = "Send";

        closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "Close";
    }

    public void ClearChatLog()
    {
        messages.Clear();
        chatLog.Text = string.Empty;
    }

    public void ClearPlayersOnlineList()
    {
        players.Clear();
        playersOnline.Text = string.Empty;
    }

    public void AddMessage(ChatMessageEntry message)
    {
        messages.Add(message.ToString());
        // The whole log is joined again on every message, so messages "a" then "b" show as "a\nb".
        chatLog.Text = string.Join("\n", messages.ToArray());
    }

    public void AddPlayer(string userName)
    {
        players.Add(userName);
        ShowPlayers();
    }

    public void RemovePlayer(string userName)
    {
        // List.Remove drops only the first match, so a name added twice still shows once after one
        // removal.
        players.Remove(userName);
        ShowPlayers();
    }

    public void SetPlayersList(List<string> userNames)
    {
        players.Clear();
        players.AddRange(userNames);
        ShowPlayers();
    }

    /// <summary>
    /// The server passes on only the text, so the sender's name goes into it. An empty field sends
    /// nothing.
    /// </summary>
    void Send()
    {
        SoundPlayer.PlaySound("ButtonClick");
        // The click sound plays even when the field is empty.
        if (string.IsNullOrEmpty(messageInput.Text))
        {
            return;
        }

        var entry = new ChatMessageEntry(Game.MyPet.Name, null, messageInput.Text);
        // The field is cleared before the event is raised, so subscribers get the text only
        // through the entry.
        messageInput.Text = string.Empty;

        if (MessageLogged != null)
        {
            MessageLogged(this, new ChatMessageReceivedEventArgs(entry));
        }
    }

    void Close()
    {
        SoundPlayer.PlaySound("ButtonClick");
        if (OnChatClosed != null)
        {
            // Subscribers are told before Destroy, while the window still exists.
            OnChatClosed();
        }

        Destroy(gameObject);
    }

    private void ShowPlayers()
    {
        playersOnline.Text = string.Join("\n", players.ToArray());
    }
}
