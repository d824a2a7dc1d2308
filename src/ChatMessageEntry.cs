/*
 * One chat message, holding its sender, receiver, text and the local time it was created; the
 * properties can only be set by the constructors.
 */
using System;
using System.Text;

public class ChatMessageEntry
{
    public ChatMessageEntry(string message)
    {
        TimeStamp = DateTime.Now;
        Message = message;
    }

    public ChatMessageEntry(string from, string to, string message)
    {
        TimeStamp = DateTime.Now;
        From = from;
        To = to;
        Message = message;
    }

    public DateTime TimeStamp { get; private set; }

    public string From { get; private set; }

    public string To { get; private set; }

    public string Message { get; private set; }

    /// <summary>
    /// From "A", To "B", text "hi" gives "A -&gt; B: hi"; without a receiver it gives "A: hi"; with
    /// neither it gives just "hi".
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        if (!string.IsNullOrEmpty(From))
        {
            builder.Append(From);
        }

        if (!string.IsNullOrEmpty(To))
        {
            builder.Append(" -> ");
            builder.Append(To);
            builder.Append(": ");
        }
        else if (!string.IsNullOrEmpty(From))
        {
            builder.Append(": ");
        }

        builder.Append(Message);

        return builder.ToString();
    }
}
