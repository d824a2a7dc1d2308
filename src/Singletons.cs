/*
 * Keeps one live instance per singleton type across scene loads. BaseSingleton.Awake checks
 * whether its type already has a stored instance. If it has none, the object stores itself and is
 * marked DontDestroyOnLoad; otherwise it destroys itself. BaseGenericSingleton<T> keeps that
 * instance in a static field per T, and SingletonManager instantiates listed prefabs only for
 * types with no instance yet.
 */
using UnityEngine;
using System;

/// <summary>
/// Each closed type T gets its own static Instance, so SoundPlayer and StatTracker do not share
/// one.
/// </summary>
public class BaseGenericSingleton<T> : BaseSingleton
where T : BaseGenericSingleton<T>
{
    public static T Instance { get; private set; }

    protected override void StoreInstance()
    {
        BaseGenericSingleton<T>.Instance = (T)this;
    }

    protected override BaseSingleton GetInstance()
    {
        return BaseGenericSingleton<T>.Instance;
    }
}

public abstract class BaseSingleton : MonoBehaviour
{
    protected abstract BaseSingleton GetInstance();
    protected abstract void StoreInstance();

    protected virtual void Awake()
    {
        if (IsUnique())
        {
            StoreInstance();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Debug.LogWarning(string.Format("There is another instance of the {0} in the scene. Destroying excess object.", gameObject.name));
            Destroy(gameObject);
        }
    }

    public bool IsUnique()
    {
        // Unique when no instance is stored or the stored one is this object; called on a prefab,
        // it tells whether that type still lacks an instance.
        if(GetInstance() != null && !GetInstance().Equals(this)) return false;
        return true;
    }
}

public class SingletonManager : MonoBehaviour
{
    public BaseSingleton[] singletons;

	public void Awake()
    {
        foreach(var singleton in singletons) InitialiseSingleton(singleton);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    static void InitialiseSingleton(BaseSingleton singleton)
    {
        AssertUtils.NotNull(singleton, "Singleton prefab");

        // Skipping types that are already present stops a reloaded scene with this manager from
        // creating duplicates, which Awake would otherwise have to destroy.
        if(singleton.IsUnique()) Instantiate(singleton.gameObject);
    }
}

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : BaseGenericSingleton<SoundPlayer>
{
	#region Members

	public AudioClip[] sounds;

	#endregion

	public enum SoundID
	{
		ButtonClick
	}

    /// <summary>
    /// With sound effects off, the clips are unloaded and the player object is destroyed right
    /// after it registers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

		if (Game.Settings.SfxOn == false)
        {
			if (sounds.Length > 0)
            {
				foreach (AudioClip clip in sounds)
                {
					Resources.UnloadAsset(clip);
				}
			}

			Destroy(gameObject);
		}
	}

	public static void PlaySound(SoundID sound)
	{
		PlaySound(sound.ToString());
	}

	public static void PlaySound(string soundName)
	{
		if (!Game.Settings.SfxOn)
		{
			return;
		}

		AudioClip clip = FindSound(soundName);

		AudioSource audio = CreateSource();
		audio.clip = clip;
		audio.PlayOneShot(clip);


        // The configured value is divided by 100, so 75 becomes 0.75; without configuration the
        // source keeps its default volume.
        if (Game.Configuration != null) audio.volume = Game.Configuration.AudioConfig.SfxVolume / 100.0f;

        // Each call makes its own temporary source object, which is removed once the clip has had
        // time to finish.
        Destroy(audio.gameObject, clip.length);
	}

    /// <summary>
    /// Matches names case-insensitively, so SoundID.ButtonClick finds a clip named "buttonclick";
    /// throws if no clip matches.
    /// </summary>
    private static AudioClip FindSound(string soundName)
    {
		foreach (AudioClip sound in Instance.sounds)
        {
			if (sound.name.ToLowerInvariant() == soundName.ToLowerInvariant())
            {
				return sound;
			}
		}
        throw new Exception("Could not find sound: " + soundName);
	}

	private static AudioSource CreateSource()
    {
		GameObject gameObject = new GameObject("AudioSource");
		AudioSource source = gameObject.AddComponent<AudioSource>();
		return source;
	}
}
