
/// <summary>
/// This class stores data between tutorial scenes.
/// </summary>
public static class TutorialData
{
    /// <summary>
    /// Gets or sets the selected pet for a new user .
    /// </summary>
    /// <value>
    /// The selected pet.
    /// </value>
    public static Pet SelectedPet { get; set; }

    /// <summary>
    /// Gets or sets the name of the pet(temporaryly).
    /// </summary>
    /// <value>
    /// The name of the pet.
    /// </value>
    public static string PetName { get; set; }

    /// <summary>
    /// Gets the user password.
    /// </summary>
    /// <value>
    /// The password.
    /// </value>
    public static string Password { get; set; }
}
