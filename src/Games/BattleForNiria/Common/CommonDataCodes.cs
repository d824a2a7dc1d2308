namespace Games.BattleForNiria.Common
{
    /// <summary>
    /// Parameter keys shared by the common operations and events (chat, friends, awards, news,
    /// purchases). The numbers the client hard-codes are listed here too.
    /// </summary>
    public enum CommonDataCodes : byte
    {
        RegistrationRequest = 0,
        LoginRequest = 1,
        User = 2,
        Timestamp = 4,
        InventoryAction = 5,
        ContextData = 14,
        Product = 17,
        Bonus = 21,
        News = 22,
        IsDailyAward = 139,
        AwardDate = 140,
        Points = 150,
        FriendsCount = 179,
        Text = 191,
        Nickname = 192,
        IsOnline = 193,
        VisitSequenceLength = 194,
        ELO = 195,
        RealMoney = 196,
        VirtualMoney = 197,
        ClientVersion = 245,
        Locale = 246,
        StoreId = 247,
        MedalIds = 248,
        UseFriendsFilter = 251,
        AccessToken = 252,
        Pets = 253,
        Count = 254,
        StartIndex = 255
    }
}
