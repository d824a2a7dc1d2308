/// <summary>
/// Shop categories. ShopGroupButton stores the value in scenes, so the order must stay.
/// </summary>
public enum ShopGroupType
{
    RigItems,
    FoodItems,
    ResoursesItems,
    ElixirItems,
    RecepiesItems,
    MountItems
}
