/*
 * Event data that carries one ChatMessageEntry, built directly or from sender, receiver and text.
 */
using System;

public class ChatMessageReceivedEventArgs : EventArgs
{
    public ChatMessageReceivedEventArgs(ChatMessageEntry messageEntry)
    {
        MessageEntry = messageEntry;
    }

    public ChatMessageReceivedEventArgs(string from, string to, string message)
        : this(new ChatMessageEntry(from, to, message))
    { }

    public ChatMessageEntry MessageEntry { get; private set; } 
}
