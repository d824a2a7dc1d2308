using UnityEngine;

/// <summary>
/// A medal slot in a medals list row; medalView is the medal's icon placed in it.
/// </summary>
public class MedalItemView : MonoBehaviour
{
    public ItemView medalView;
    public GameObject highlight;

    public Medal Medal { get; set; }

    public void Highlight(bool on)
    {
        if (highlight != null)
        {
            highlight.SetActiveRecursively(on);
        }
    }
}
