/// <summary>
/// Medal icons take no drag and drop. A tap shows the medal's details instead.
/// </summary>
public class MedalItemStrategy : IDroppable
{
    public MedalItemStrategy(IMedalsController controller, Medal medal)
    {
        this.MedalsController = controller;
        this.Medal = medal;
    }

    public IMedalsController MedalsController { get; private set; }

    public Medal Medal { get; private set; }

    public void OnEZDragDrop(EZDragDropParams param, ItemView item)
    {
        // do nothing
    }

    public void OnInput(POINTER_INFO ptr, ItemView item)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            this.MedalsController.ShowMedalInfo(this.Medal);
            SoundPlayer.PlaySound("ButtonClick");
        }
    }
}
