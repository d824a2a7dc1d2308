using System;

/// <summary>
/// Позволяет добавить соответствующего наблюдателя по метке при регистрации типа в <see cref="Watch"/>
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class WatchableAttribute : Attribute
{
    /// <summary>
    /// With no name given, DisplayName is an empty string, never null.
    /// </summary>
    public WatchableAttribute()
    {
        DisplayName = "";
    }

    public WatchableAttribute(string displayName)
    {
        DisplayName = displayName;
    }

    public string DisplayName { get; private set; }
}
