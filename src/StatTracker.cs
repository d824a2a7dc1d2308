/*
 * Restores the energy the pet would have regained while the app was away. On pause or quit it
 * stores the current UTC time under "CradleTimeStamp". On start, scene load or resume it turns the
 * elapsed time into energy ticks, adds them, deletes the key and saves the new energy. It also
 * shows the level-up dialog for the static Pet.LevelUp event.
 */
using UnityEngine;
using System;

public class StatTracker : BaseGenericSingleton<StatTracker>
{
    public event Action OnEnergyUpdated;

    /// <summary>
    /// Toggled by every OnApplicationPause call, which ignores the paused flag, so the code relies
    /// on calls alternating between pause and resume.
    /// </summary>
    bool wasInCradle;

    protected void OnEnable()
    {
        Pet.LevelUp += PlayerPet_LevelUp;
    }

    protected void OnDisable()
    {
        Pet.LevelUp -= PlayerPet_LevelUp;
    }

    void Start()
    {
        TryUpdateStats();
    }

    protected void OnLevelWasLoaded(int level)
    {
        TryUpdateStats();
    }

    protected void OnApplicationQuit()
    {
        SaveSleepTimestamp();
    }

    protected void OnApplicationPause()
    {
        if (!wasInCradle)
        {
            wasInCradle = true;
            SaveSleepTimestamp();
        }
        else
        {
            wasInCradle = false;
            TryUpdateStats();
        }
    }

    void TryUpdateStats()
    {
        if (PlayerPrefs.HasKey("CradleTimeStamp") && Game.MyPet != null)
        {
            var data = PlayerPrefs.GetString("CradleTimeStamp");
            DateTime cradleDateTime = DateTime.Parse(data);
            TimeSpan timeInterval = DateTime.UtcNow.Subtract(cradleDateTime);
            // Ticks are the whole elapsed seconds divided by the current level's recovery
            // interval, so 600 s at a 60 s interval gives 10 ticks; level 1 uses the first entry.
            int ticks = (int)timeInterval.TotalSeconds / Game.Configuration.LevelDependentStatsConfig.EnergyRecoverFlow[Game.MyPet.Level - 1];
            IncreaseEnergy(ticks);
            PlayerPrefs.DeleteKey("CradleTimeStamp");

            SavesManager.SaveEnergy();
        }
    }

    void SaveSleepTimestamp()
    {
        PlayerPrefs.SetString("CradleTimeStamp", DateTime.UtcNow.ToString());
        PlayerPrefs.Save(); 

        SavesManager.SaveEnergy();
    }

    void PlayerPet_LevelUp(object sender, LevelUpEventArgs e)
    {
        var dialog = new MessageBoxInfo(string.Format(LocalizedData.GetString("Code.StatTracker.LevelUp"), e.Level), true, string.Format(LocalizedData.GetString("Code.StatTracker.LevelUpSocial"), e.Level));
        MessageBox.Show(dialog, true);

        PetPhrasesController.EnqeuePhrase(PhraseType.NewLevel);
    }

    void IncreaseEnergy(int ticks)
    {
        // Adds one point per tick but stops at MaxEnergyWithEffects, so 10 ticks at 95/100 give
        // only 5 points; listeners are notified even when nothing changed.
        for (; ticks > 0 && Game.MyPet.Energy < Game.MyPet.MaxEnergyWithEffects; ticks--)
        {
            Game.MyPet.Energy++;
        }

        if(OnEnergyUpdated != null)
            OnEnergyUpdated();
    }
}
