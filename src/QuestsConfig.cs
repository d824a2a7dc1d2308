/*
 * Lists quest definitions, starting empty, and finds one by ID.
 */
using System.Collections.Generic;

public class QuestsConfig
{
    public List<Quest> Quests { get; set; }

    public QuestsConfig()
    {
        Quests = new List<Quest>();
    }

    public Quest GetById(string questId)
    {
        // Linear scan that returns the first quest with an equal ID, or null when none matches.
        foreach (Quest quest in Quests)
        {
            if (quest.Id == questId)
            {
                return quest;
            }
        }

        return null;
    }
}
