/// <summary>
/// Chest categories, plus the add or remove action done on a chest.
/// </summary>
public enum ChestCategory
{
	Resources,
	Food,
	Elixirs,
	Recepies,
    Mounts
}

public enum ChestAction{
	Add,
	Remove
}
