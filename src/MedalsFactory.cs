/*
 * Looks medals up in the game configuration, either one by id or all at once.
 */
using System.Collections.Generic;

public class MedalsFactory
{
    public static Medal GetMedalItemByID(string id)
    {
        AssertUtils.NotEmpty(id,"id");
        MedalsConfig medalConfig = Game.Configuration.MedalsConfig;

        if (medalConfig.ContainsKey(id)) {
            return medalConfig[id].Clone() as Medal;
        }
        // An unknown id gives null.
        return null;
    }

    //возвращает все медали
    public static List<Medal> GetAllMedals()
    {
        MedalsConfig medals = Game.Configuration.MedalsConfig;
        List<Medal> returnList = new List<Medal>();

        // Unlike GetMedalItemByID, no Clone is called here; the list holds the configured objects.
        foreach (Medal medal in medals.Values)
        {
            returnList.Add(medal);
        }

        return returnList;

    }
}
