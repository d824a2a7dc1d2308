using System.Collections.Generic;

/// <summary>
/// Animation name to the Resources path of its AnimationClip.
/// </summary>
public class AnimationsConfig : Dictionary<string, string>
{
}
