/*
 * Event data carrying a screen position and a mouse button index, both fixed at construction.
 */
using System;

using UnityEngine;

public class InputEventArgs : EventArgs
{
    public InputEventArgs(Vector2 inputPosition, int mouseButton)
    {
        this.InputPosition = inputPosition;
        this.MouseButton = mouseButton;
    }

    public Vector2 InputPosition { get; private set; }
    public int MouseButton { get; private set; }
}
