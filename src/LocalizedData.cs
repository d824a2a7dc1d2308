/*
 * Static localization lookup. Initialize loads the table for a language and picks noun-form rules
 * and a culture. Lookups need Initialize to have run first, and a missing key returns a visible
 * placeholder and logs a warning.
 */
using System.Globalization;
using UnityEngine;

public static class LocalizedData
{
    private static LocalizationConfig config;

    public static ILanguageRules LanguageRules { get; private set; }
    public static CultureInfo CultureInfo { get; private set; }

    public static void Initialize(SystemLanguage language)
    {
        config = new LocalizationConfig(language);
        CreateLanguageRules(language);
    }

    private static void CreateLanguageRules(SystemLanguage language)
    {
        // Russian gets Russian rules and the ru-RU culture; every other language, English
        // included, gets English rules and en-US.
        switch (language)
        {
            case SystemLanguage.Russian:
                LanguageRules = new RuLanguageRules();
                CultureInfo = new CultureInfo("ru-RU");
                break;
            case SystemLanguage.English:
                LanguageRules = new EnLanguageRules();
                CultureInfo = new CultureInfo("en-US");
                break;
            default:
                LanguageRules = new EnLanguageRules();
                CultureInfo = new CultureInfo("en-US");
                break;
        }
    }

    public static string GetString(string key)
    {
        AssertUtils.NotNull(key, "key");

        LocalizationConfig.LocalizedString val;
        // A key that is present with a null Value returns null, not the placeholder.
        if (config.Data.TryGetValue(key, out val))
        {
            return val.Value;
        }

        Debug.LogWarning(string.Format("The localization value for Key:\"{0}\" is missing.", key));
        return "#####";
    }

    public static string GetRuleData(string key)
    {
        AssertUtils.NotNull(key, "key");

        LocalizationConfig.LocalizedString val;
        if (config.Data.TryGetValue(key, out val))
        {
            // RuLanguageRules splits this value on ';' and reads three parts from it.
            return val.RuleData;
        }

        Debug.LogWarning(string.Format("The localization rule data for Key:\"{0}\" is missing.", key));
        return "#####";
    }
}
