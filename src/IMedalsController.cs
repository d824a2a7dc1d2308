/// <summary>
/// Contract for showing the information of one Medal.
/// </summary>
public interface IMedalsController
{
    void ShowMedalInfo(Medal medal);
}
