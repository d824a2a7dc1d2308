/*
 * Wraps one text message string for an event.
 */
using System;

public class TextMessageEventArgs : EventArgs
{
	public TextMessageEventArgs(string message)
	{
		Message = message;
	}

	public string Message { get; set; }
}
