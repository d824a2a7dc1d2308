
/// <summary>
/// English noun form: returns the key's rule data and ignores the number.
/// </summary>
public class EnLanguageRules : ILanguageRules
{
    #region ILanguageRules implementation
    public string GetNounAfterNumber(string key, int number)
    {
        return LocalizedData.GetRuleData(key);
    }
    #endregion
}
