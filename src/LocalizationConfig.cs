/*
 * Loads the string table for one language from a Resources text asset, falling back to the Russian
 * table when that language has none. It deserializes the asset into a map from key to text plus
 * optional noun-form rule data.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationConfig
{
    public LocalizationConfig(SystemLanguage language)
    {
        this.ReadConfig(language);
    }

    public Dictionary<string, LocalizedString> Data
    {
        get;
        private set;
    }

    private void ReadConfig(SystemLanguage language)
    {
        TextAsset localizedTextAsset = Resources.Load("Localization/" + language) as TextAsset ?? (Resources.Load("Localization/Russian") as TextAsset);

        this.Data = ConfigsSerializer.DeserializeConfig<Dictionary<string, LocalizedString>>(localizedTextAsset.bytes);
    }

    public class LocalizedString
    {
        public string Value
        {
            get;
            set;
        }

        public string RuleData
        {
            get;
            set;
        }
    }
}
