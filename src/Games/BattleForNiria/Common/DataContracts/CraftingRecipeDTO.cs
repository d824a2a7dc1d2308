/*
 * A recipe on the wire: source ids and result, without CraftingRule's Energy.
 */
using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    public class CraftingRecipeDTO
    {
        public string ResultItemId { get; set; }

        public List<string> SourceItemIds { get; set; }
    }
}
