/// <summary>
/// An EnemyPet is a Pet with a settable UserID string, and Pet handles all of its construction.
/// </summary>
public class EnemyPet : Pet
{
    #region Properties
    public string UserID { get; set; }
    #endregion

    #region Constructors
    public EnemyPet(string name, Genom genom)
        : base(name, genom)
    {
    }
    #endregion
}
