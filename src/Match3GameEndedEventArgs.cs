/*
 * Event data for a game end: message box view data and a flag.
 */
using System;

public class Match3GameEndedEventArgs : EventArgs
{
    public Match3GameEndedEventArgs()
    {
    }

	public MessageBoxViewData ViewData { get; set;}

	public bool IsImpotrant { get; set; }
}
