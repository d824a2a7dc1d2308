/*
 * Plays one looping background track through a single shared player. The first instance takes the
 * static `instance`, and any later copy drops out in `Awake`. `Awake` reads
 * `Game.Settings.MusicOn` and either configures the `AudioSource` or releases the clip and
 * destroys the object. The static `isPlaying` and `time` connect `OnDisable` to the next
 * `OnEnable`, so playback resumes from the saved position.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class BackgroundMusic : MonoBehaviour
{
    public AudioClip clip;
    public bool playOnAwake = true;

    private AudioSource audioSource;
    /// <summary>
    /// Static, so every instance shares these and they keep their values after an instance is
    /// destroyed.
    /// </summary>
    private static bool isPlaying = false;
    private static float time = 0;

    public static BackgroundMusic instance = null;
    
    /// <summary>
    /// Setting `isPlaying` makes later `OnEnable` calls resume playback even when `playOnAwake` is
    /// false.
    /// </summary>
    public void Play()
    {
        isPlaying = true;
        audioSource.Play();
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second music object removes its own player and stays silent.
            Destroy(this);
            return;
        }

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        // Adds an `AudioListener` to the main camera if it has none, so the music can be heard;
        // this needs `Camera.main` to exist.
        AudioListener listener = Camera.main.GetComponent<AudioListener>();
        if (listener == null)
        {
            Camera.main.gameObject.AddComponent<AudioListener>();
        }

        if (Game.Settings.MusicOn)
        {
            Setup();
        }
        else
        {
            // With music off, the clip asset is released and the whole game object is destroyed,
            // not just this component.
            Resources.UnloadAsset(clip);
            Destroy(gameObject);
        }
    }

    private void Setup()
    {
        audioSource.clip = clip;
        audioSource.loop = true;
        audioSource.playOnAwake = playOnAwake;
        // Dividing by `100f` keeps the result in floating point, so a configured value of 40 gives
        // a volume of 0.4.
        audioSource.volume = Game.Configuration.AudioConfig.MusicVolume / 100f;
    }

    void OnEnable()
    {
        // `audioSource` is null on a duplicate that returned early from `Awake`, so it never
        // starts playing; otherwise playback resumes only after `Play` was called or when
        // `playOnAwake` is set.
        if (audioSource != null && (isPlaying || playOnAwake))
        {
            if (Game.Settings.MusicOn)
            {
                audioSource.time = time;
                audioSource.Play();
            }
        }
    }

    void OnDisable()
    {
        if (audioSource != null)
        {
            // Saves the playback position so the next `OnEnable` continues from the same point.
            time = audioSource.time;
        }
    }
}
