using System.Collections.Generic;

/// <summary>
/// Item id to its share of the range [0,1).
/// </summary>
public class DropConfig : Dictionary<string, float>
{
}
