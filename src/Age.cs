/// <summary>
/// Age stages with default numbering, so Kid is 0 and Adult is 2.
/// </summary>
public enum Age
{
    Kid,
    Teen,
    Adult,
}
