/// <summary>
/// Message box data that adds a day number to the inherited text.
/// </summary>
public class FiveDays : MessageBoxViewData
{
    public FiveDays(string text, int day) : base(text)
    {
        Day = day;
    }

    public int Day { get; private set; }
}
