/*
 * Event data that carries the list of users online in the chat.
 */
using System;
using System.Collections.Generic;

public class ChatUserlistReceivedEventArgs : EventArgs
{
    public List<string> OnlineUsers { get; set; }
}
