/*
 * Fills one shared static dictionary with a pet's Energy and Level and returns it, so each call
 * overwrites the values returned by earlier calls.
 */
using System;
using System.Collections.Generic;

public static class PetConditionParameters
{
    private static Dictionary<string, Object> petParameters = new Dictionary<string, object>();

    public static Dictionary<string, Object> CreateParameters(Pet pet)
    {
        petParameters["Energy"] = pet.Energy;
        petParameters["Level"] = pet.Level;

        return petParameters;
    }
}
