/*
 * Quest variant that adds a list of item identifiers.
 */
using System.Collections.Generic;

public class GetItemsQuest : Quest
{
    public List<string> ItemIds { get; set; }
}
