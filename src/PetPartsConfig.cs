/*
 * Resolves a pet's asset paths. `GetPartsConfig` picks the `PartsConfig` array for the pet's age
 * and gender, and each lookup then indexes that array by `Genom.BodyId`. Meshes come straight from
 * the chosen body; textures and details are indexed by `TextureId` and `DetailId`. Animations are
 * read from an `AnimationsConfig` as name-to-path entries, either by name or at random. Only the
 * idle type, and for names and paths also the talk type, is handled; every other type returns
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetPartsConfig 
{
    /// <summary>
    /// The three age groups start non-null, but their `MaleParts` and `FemaleParts` arrays stay
    /// null until something assigns them.
    /// </summary>
    public PetPartsConfig()
    {
        Kid = new GenderConfig();
        Teen = new GenderConfig();
        Adult = new GenderConfig();
    }

    public GenderConfig Kid { get; set; }

    public GenderConfig Teen { get; set; }

    public GenderConfig Adult { get; set; }

    public string GetMainMeshPath(Pet pet)
    {
        var partsConfigs = GetPartsConfig(pet.Age, pet.Gender);
        // `BodyId` 2 picks the third `PartsConfig`. An out-of-range id throws
        // `IndexOutOfRangeException`, and a null array from `GetPartsConfig` throws
        // `NullReferenceException`.
        return partsConfigs[pet.Genom.BodyId].MainMesh;
    }

    public string GetTexturePath(Pet pet)
    {
        var partsConfigs = GetPartsConfig(pet.Age, pet.Gender);
        // `TextureId` indexes within the chosen body's own `Textures` array, not a shared list.
        return partsConfigs[pet.Genom.BodyId].Textures[pet.Genom.TextureId];
    }

    public string GetDetailPath(Pet pet)
    {
        var partsConfigs = GetPartsConfig(pet.Age, pet.Gender);
        return partsConfigs[pet.Genom.BodyId].DetailParts[pet.Genom.DetailId];
    }

    public AnimationsConfig GetAnimations(Pet pet, AnimationType type)
    {
        var partsConfigs = GetPartsConfig(pet.Age, pet.Gender);
        switch (type)
        {
            case AnimationType.Idle:
                return partsConfigs[pet.Genom.BodyId].IdleAnims;
        }

        return null;
    }

    public string GetRandomAnimPath(Pet pet, AnimationType type)
    {
        var partsConfig = GetPartsConfig(pet.Age, pet.Gender);

        switch (type)
        {
            case AnimationType.Idle:
                // The keys are copied to a list so a random position can be picked. The integer
                // `Random.Range` excludes its maximum, so the index runs from 0 to Count-1.
                List<string> idleKeys = new List<string>(partsConfig[pet.Genom.BodyId].IdleAnims.Keys);
                // With no idle entries, `Random.Range(0, 0)` returns 0 and indexing the empty list
                // throws `ArgumentOutOfRangeException`.
                string idleKey = idleKeys[Random.Range(0, idleKeys.Count)];
                return partsConfig[pet.Genom.BodyId].IdleAnims[idleKey];
        }

        return null;
    }

    public string GetRandomAnimName(Pet pet, AnimationType type)
    {
        var partsConfig = GetPartsConfig(pet.Age, pet.Gender);
        // This starting list is replaced in each handled case and unused otherwise.
        List<string> keys = new List<string>();

        switch (type)
        {
            case AnimationType.Idle:
                keys = new List<string>(partsConfig[pet.Genom.BodyId].IdleAnims.Keys);
                // Returns only the name; passing it to `GetAnimPath` with the same type gives the
                // matching path.
                return keys[Random.Range(0, keys.Count)];
            case AnimationType.Talk:
                keys = new List<string>(partsConfig[pet.Genom.BodyId].TalkAnims.Keys);
                return keys[Random.Range(0, keys.Count)];
        }

        return null;
    }

    public string GetAnimPath(Pet pet, string name, AnimationType type)
    {
        var partsConfig = GetPartsConfig(pet.Age, pet.Gender);

        switch (type)
        {
            case AnimationType.Idle:
                // Looks up the name in the same body's set that `GetRandomAnimName` drew it from,
                // so the name and path stay paired.
                return partsConfig[pet.Genom.BodyId].IdleAnims[name];
            case AnimationType.Talk:
                return partsConfig[pet.Genom.BodyId].TalkAnims[name];
        }

        return null;
    }

    /// <summary>
    /// Nested switch over age then gender; for example, `Age.Teen` with `Gender.Female` returns
    /// `Teen.FemaleParts`. An unmatched gender hits `break`, which leaves the outer switch and
    /// falls through to the error log.
    /// </summary>
    public PartsConfig[] GetPartsConfig(Age age, Gender gender)
    {
        switch (age)
        {
            case Age.Kid:
                switch (gender)
                {
                    case Gender.Male:
                        return Kid.MaleParts;
                    case Gender.Female:
                        return Kid.FemaleParts;
                }
                break;
            case Age.Teen:
                switch (gender)
                {
                    case Gender.Male:
                        return Teen.MaleParts;
                    case Gender.Female:
                        return Teen.FemaleParts;
                }
                break;
            case Age.Adult:
                switch (gender)
                {
                    case Gender.Male:
                        return Adult.MaleParts;
                    case Gender.Female:
                        return Adult.FemaleParts;
                }
                break;
        }

        Debug.LogError(string.Concat("Could not fing required parts config for ", gender.ToString(), ", ", age.ToString(), "."));
        // Callers that index the result throw on this null.
        return null;
    }
}
