/*
 * Rolls a random kid genom from the parts config. It picks a gender of 0 or 1, then a body index
 * within that gender's part list and a texture index within that body's textures, and leaves
 * DetailId at 0.
 */
using System;
using UnityEngine;

public class GenomGenerator : MonoBehaviour
{
    
    /// <summary>
    /// Generates the genom.
    /// </summary>
    /// <returns>The genom.</returns>
    public static Genom GenerateGenom(PetPartsConfig cfg)
    {
        Genom genom = new Genom();
        // The integer Random.Range excludes its maximum, so the roll is 0 or 1, and the default
        // branch logs and returns null only if neither value maps to Male or Female.
        genom.Gender = UnityEngine.Random.Range(0, 2);
        switch ((Gender)genom.Gender)
        {
            case Gender.Male:
                {
                    // The upper bound is excluded here too, so with 3 male parts BodyId is 0, 1 or
                    // 2.
                    genom.BodyId = UnityEngine.Random.Range(0, cfg.Kid.MaleParts.Length);
                    genom.TextureId = UnityEngine.Random.Range(0, cfg.Kid.MaleParts[genom.BodyId].Textures.Length);
                    break;
                }

            case Gender.Female:
                {
                    genom.BodyId = UnityEngine.Random.Range(0, cfg.Kid.FemaleParts.Length);
                    genom.TextureId = UnityEngine.Random.Range(0, cfg.Kid.FemaleParts[genom.BodyId].Textures.Length);
                    break;
                }

            default:
                Debug.LogError("Invalid gender");
                return null;
        }

        return genom;
    }
}
