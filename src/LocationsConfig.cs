/*
 * Collects location configs in insertion order and finds one by exact name.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationsConfig 
{
    private IList<LocationConfig> locationConfigs = new List<LocationConfig>();

    public void AddLocationConfig(LocationConfig config)
    {
        // A null config is rejected, so every stored entry can be dereferenced during lookup.
        AssertUtils.NotNull(config, "config");
        locationConfigs.Add(config);
    }

    public LocationConfig GetLocationConfig(string locationName)
    {
        AssertUtils.NotEmpty(locationName, "locationName");

        // Scans the list in order and returns the first match, so a later entry with the same name
        // is never returned.
        foreach (LocationConfig config in locationConfigs)
        {
            if (config.LocationName == locationName)
            {
                return config;
            }
        }

        // Callers receive null when no location has that name.
        return null;
    }

}
