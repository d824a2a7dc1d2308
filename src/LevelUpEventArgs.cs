/*
 * Holds event data carrying the new level number that is passed to Pet's LevelUp handlers.
 */
using System;

public class LevelUpEventArgs : EventArgs
{
    public LevelUpEventArgs(int level)
    {
        Level = level;
    }

    public int Level
    {
        get;
        set;
    }
}
