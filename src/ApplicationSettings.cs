using UnityEngine;

/// <summary>
/// User settings stored as JSON in PlayerPrefs. Music and sound effects start on.
/// </summary>
public class ApplicationSettings
{
    public ApplicationSettings()
    {
        MusicOn = true;
        SfxOn = true;
    }

    public ApplicationSettings(SystemLanguage language)
        : this()
    {
        Language = language;
    }

    public SystemLanguage Language { get; private set; }
    public bool MusicOn { get; set; }
    public bool SfxOn { get; set; }
}
