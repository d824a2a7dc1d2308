using UnityEngine;

/// <summary>
/// Контроллер UI фона комнаты.
/// </summary>
public class UIHouseController : UIRiggingViewController
{
    /// <summary>
    /// Камера, которая рендерит комнату.
    /// </summary>
    public Camera roomCamera;

    /// <summary>
    /// Вызывается при заезде панели.
    /// </summary>
    protected override void MoveInPanel()
    {
        // Replaces the background renderer with the room camera while the panel is shown; with no
        // background controller the camera is left as it was.
        base.MoveInPanel();

        if (backgroundController != null)
        {
            backgroundController.renderer.enabled = false;

            roomCamera.enabled = true;
        }
    }

    /// <summary>
    /// Вызывается при выезде панели.
    /// </summary>
    protected override void MoveOutPanel()
    {
        base.MoveOutPanel();

        if (backgroundController != null)
        {
            // Undoes MoveInPanel: the background shows again and the room camera stops rendering.
            backgroundController.gameObject.renderer.enabled = true;

            roomCamera.enabled = false;
        }
    }
}
