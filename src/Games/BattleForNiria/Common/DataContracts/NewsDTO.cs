/*
 * A news entry: its kind, title, body text and the time it was created.
 */
using System;

namespace Games.BattleForNiria.Common.DataContracts
{
    public class NewsDTO
    {
        public NewsType Type { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
