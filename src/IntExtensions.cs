/// <summary>
/// Numbers with the noun form that fits them, from the Code.Common.Days and Code.Common.Points rule data.
/// </summary>
public static class IntExtensions
{
    public static string ToDaysString(this int number)
    {
        return string.Format("{0} {1}", number, LocalizedData.LanguageRules.GetNounAfterNumber("Code.Common.Days", number));
    }

    public static string ToPointsString(this int number)
    {
        return string.Format("{0} {1}", number, LocalizedData.LanguageRules.GetNounAfterNumber("Code.Common.Points", number));
    }
}
