/*
 * Base view for a tutorial step: Show brings its panel in and Hide dismisses it, and each does
 * nothing when no panel is set.
 */
using UnityEngine;

public class TutorialView : MonoBehaviour
{
    public UIPanel panel = null;

    public TutorialViewsController controller;

    public virtual void Show()
    {
        if (panel != null)
        {
            panel.BringIn();
        }
    }

    public virtual void Hide()
    {
        if (panel != null)
        {
            panel.Dismiss();
        }
    }
}
