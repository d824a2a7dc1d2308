/*
 * Holds a list of phrases and picks from it by type or at random using Unity's `Random.Range`.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhrasesConfig 
{
    public List<Phrase> Phrases { get; set; }

    public List<Phrase> GetPhrasesByType(PhraseType type)
    {
        var result = new List<Phrase>();

        // Filters in list order, returning a new list that is empty when no phrase has the type.
        foreach (Phrase phrase in Phrases)
        {
            if (phrase.Type == type)
            {
                result.Add(phrase);
            }
        }

        return result;
    }

    public Phrase GetPhraseByType(PhraseType type)
    {
        var relatedPhrases = GetPhrasesByType(type);
        // If no phrase has this type, `Random.Range(0, 0)` returns 0 and indexing the empty list
        // throws `ArgumentOutOfRangeException`.
        return relatedPhrases[Random.Range(0, relatedPhrases.Count)];
    }

    public Phrase GetRandomPhrase()
    {
        return Phrases[Random.Range(0, Phrases.Count)];
    }
}
