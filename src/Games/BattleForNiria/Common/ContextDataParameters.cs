namespace Games.BattleForNiria.Common
{
    /// <summary>
    /// Keys of ContextDataDTO entries: ids are GenericTypeDTO&lt;string&gt;, progress is
    /// GenericTypeDTO&lt;int&gt; and Position is a PointDTO.
    /// </summary>
    public enum ContextDataParameters : byte
    {
        ItemId = 0,
        CurrentProggress = 1,
        SkillId = 2,
        Position = 3
    }
}
