using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the player's pet saying phrases from PhrasesConfig, one at a time in a bubble over the
/// pet. The phrase with the highest Priority goes first; equal priorities keep their order.
/// Phrases wait while no pet is on screen.
/// </summary>
public class PetPhrasesController : MonoBehaviour
{
    private const float ShowTime = 3f;

    private static PetPhrasesController instance;
    private static readonly List<Phrase> queue = new List<Phrase>();

    private bool showing;
    private float hideTime;

    public static void EnqeuePhrase(PhraseType type)
    {
        // Without a config or a phrase of this type there is nothing to say.
        if (Game.Configuration == null || Game.Configuration.PhrasesConfig == null
            || Game.Configuration.PhrasesConfig.GetPhrasesByType(type).Count == 0)
        {
            return;
        }

        Phrase phrase = Game.Configuration.PhrasesConfig.GetPhraseByType(type);

        int index = queue.Count;
        while (index > 0 && queue[index - 1].Priority < phrase.Priority)
        {
            index--;
        }

        queue.Insert(index, phrase);

        if (instance == null)
        {
            var controllerObject = new GameObject("PetPhrasesController", typeof(PetPhrasesController));
            instance = controllerObject.GetComponent<PetPhrasesController>();
            DontDestroyOnLoad(controllerObject);
        }
    }

    protected void Update()
    {
        // Real time, so phrases still end while the game is paused.
        if (showing && Time.realtimeSinceStartup >= hideTime)
        {
            Bubble.Close();
            showing = false;
        }

        if (!showing && queue.Count > 0 && PlayerPetController.playerPetView != null)
        {
            Phrase phrase = queue[0];
            queue.RemoveAt(0);

            Bubble.Spawn(PlayerPetController.playerPetView.transform).Show(phrase.Text);
            showing = true;
            hideTime = Time.realtimeSinceStartup + ShowTime;
        }
    }
}
