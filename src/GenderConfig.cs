/// <summary>
/// Groups the male and female part-config arrays for one age stage.
/// </summary>
public class GenderConfig
{
    public PartsConfig[] MaleParts { get; set; }

    public PartsConfig[] FemaleParts { get; set; }
}
