/// <summary>
/// Internal string keys, each equal to its member name, usable only within this assembly.
/// </summary>
internal static class PowerContextDataKeys
{
    public const string Location = "Location";
    public const string PlayerPet = "PlayerPet";
    public const string Point = "Point";
    public const string SkillLevel = "SkillLevel";
}
