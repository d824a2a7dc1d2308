/// <summary>
/// Contract that returns the noun form for a key placed after a number.
/// </summary>
public interface ILanguageRules
{
	string GetNounAfterNumber(string key, int number);
}
