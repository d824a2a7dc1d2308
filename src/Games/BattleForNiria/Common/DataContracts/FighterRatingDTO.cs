/*
 * One top-list row: the pet, its ELO score and its rank.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class FighterRatingDTO
    {
        public PetDTO Pet { get; set; }

        public int ELO { get; set; }

        public int Position { get; set; }
    }
}
