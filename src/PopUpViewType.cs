/// <summary>
/// Pop-up view kinds, numbered by declaration order with GlobalChat as 0.
/// </summary>
public enum PopUpViewType
{
    GlobalChat,
    News,
    Inventory,
    PetBook
}
