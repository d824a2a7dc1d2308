/// <summary>
/// One leaderboard row showing position, level, name and a localized score. The position text
/// starts at size 38 and shrinks as the score grows: 30 above 9999, 25 above 99999, 22 above 999999
/// and 20 above 9999999. For example, a score of 150000 ends at size 25.
/// </summary>
public class TopTenItemView : UIListItem
{
    public SpriteText number;
    public SpriteText level;
    public SpriteText nickname;
    public SpriteText score;

    public void SetText(int petPosition, int petLevel, string petName, int petScore)
    {
        this.nickname.Text = petName;
        this.score.Text = string.Format(LocalizedData.GetString("Code.TopTenItemView.Score"), petScore);
        this.level.text = petLevel.ToString();
        this.number.Text = petPosition.ToString();
        this.number.SetCharacterSize(38f);

        if (petScore > 9999)
        {
            this.number.SetCharacterSize(30f);
        }

        if (petScore > 99999)
        {
            this.number.SetCharacterSize(25f);
        }

        if (petScore > 999999)
        {
            this.number.SetCharacterSize(22f);
        }

        if (petScore > 9999999)
        {
            this.number.SetCharacterSize(20f);
        }
    }
}
