/*
 * One lab game top-list row: the pet, its points and its rank.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class LabGameRatingDTO
    {
        public PetDTO Pet { get; set; }

        public int Points { get; set; }

        public int Position { get; set; }
    }
}
