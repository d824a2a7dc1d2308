/// <summary>
/// Records a skill by ID together with its level.
/// </summary>
public class SkillInfo
{
    public string Id { get; set; }
    public int Level { get; set; }
}
