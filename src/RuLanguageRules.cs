/*
 * Picks a Russian noun form from the key's rule data using the number's last digits.
 */
using System;

public class RuLanguageRules : ILanguageRules
{
    #region ILanguageRules implementation
    public string GetNounAfterNumber(string key, int number)
    {
        string rules = LocalizedData.GetRuleData(key);
        string[] nouns = rules.Split(';');
        // For example, 21 has last digit 1 and last two digits 21, giving form 0. 23 gives form 1,
        // while 12, 11, 25 and 0 give form 2. Negative numbers have negative remainders and fall
        // to form 2.
        int lastIntNumber = number % 10;
        int lastIntNumberAfter10 = number % 100;

        if (lastIntNumber == 1 && lastIntNumberAfter10 != 11)
        { 
            return nouns[0];
        }
        else if ((lastIntNumber == 2 && lastIntNumberAfter10 != 12) || (lastIntNumber == 3 && lastIntNumberAfter10 != 13) || (lastIntNumber == 4 && lastIntNumberAfter10 != 14))
        {
            return nouns[1];
        }
        else
        {
            return nouns[2];
        }
    }
    #endregion
}
