/// <summary>
/// Volumes in percent, 0 to 100.
/// </summary>
public class AudioConfig
{
    public int MusicVolume { get; set; }
    public int SfxVolume { get; set; }
}
