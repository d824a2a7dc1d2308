/// <summary>
/// Phrase kinds, numbered by declaration order from BattleWin as 0; inserting a member shifts every
/// later value.
/// </summary>
public enum PhraseType
{
    BattleWin,
    BattleFail,
    EnergyAdded,
    ClothBought,
    ClothDressed,
    EnterGame,
    RatingFirst,
    NewFriend,
    GainedMedal,
    Mounted,
    LearnedRecipe,
    LearnedSkill,
    ItemCreated,
    NotEnoughEnergy,
    NewLevel,
    NewsAdded,
    Tapped,
    Random
}
