/// <summary>
/// A PowerView with three extra text labels named by colour.
/// </summary>
public class SkillView : PowerView
{
    public SpriteText redLabel;
    public SpriteText greenLabel;
    public SpriteText blueLabel;
}
