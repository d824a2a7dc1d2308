/*
 * Pairs a Match3EventType with its EventArgs, so an event and its data travel as one value.
 */
using System;
using UnityEngine;

public class Match3Event
{
    public Match3Event(Match3EventType eventType, EventArgs eventArgs)
    {
        EventType = eventType;
        EventArgs = eventArgs;
    }
    
    public Match3EventType EventType { get; set; }
    public EventArgs EventArgs { get; set; }
}
