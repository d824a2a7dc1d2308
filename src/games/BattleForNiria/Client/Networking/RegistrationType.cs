namespace games.BattleForNiria.Client.Networking
{
    /// <summary>
    /// Which registration a RegistrationFailEventArgs refers to.
    /// </summary>
    public enum RegistrationType
    {
        Unknown,
        Application,
        Facebook,
        Vkontakte
    }
}
