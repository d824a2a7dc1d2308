/// <summary>
/// Tracks a medal by ID with its progress; the parameterless form starts with a null ID and zero
/// progress.
/// </summary>
public class MedalInfo
{
    public MedalInfo()
    {
        Id = null;
        Progress = 0;
    }
    public MedalInfo(string id, int progress)
    {
        Id = id;
        Progress = progress;
    }
    public string Id { get; set; }
    public int Progress { get; set; }
}
