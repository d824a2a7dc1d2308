/*
 * A text entry with a phrase type and an integer priority.
 */
using System;

public class Phrase
{
    public Phrase()
    {
    }

    public PhraseType Type { get; set; }
    public string Text { get; set; }
    public int Priority { get; set; }
}
