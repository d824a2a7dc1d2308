using games.BattleForNiria.Client;
using UnityEngine;

/// <summary>
/// This view represents ${Elixir} power.
/// </summary>
public class ElixirView : PowerView
{
    /// <summary>
    /// The big BG
    /// </summary>
    [SerializeField]
    private GameObject bigBg;

    /// <summary>
    /// The small BG
    /// </summary>
    [SerializeField]
    private GameObject smallBg;

    /// <summary>
    /// The count format
    /// </summary>
    [SerializeField]
    private SpriteText countLabel;

    /// <summary>
    /// Initializes a new instance of the <see cref="ElixirView"/> class.
    /// </summary>
    public ElixirView()
    {
        
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <value>
    /// The count.
    /// </value>
    public int Count
    {
        get; 
        private set;
    }

    /// <summary>
    /// Sets the count.
    /// </summary>
    /// <param name="countOfItems">The count of items.</param>
    public void SetCount(int countOfItems)
    {
        Count = countOfItems;
        // Background swap comes before the label text; Count sets which background shows.
        RecalulateNumbers();
        countLabel.Text = Count.ToString(); 
    }

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        RecalulateNumbers();
    }

    /// <summary>
    /// Recalulates the numbers.
    /// </summary>
    private void RecalulateNumbers()
    {
        // Skipped before the control starts; OnEnable runs it again later.
        if (!m_started)
        {
            return; 
        }

        // Two or more digits use the wide background, e.g. 10 uses it and 9 does not.
        if (Count >= 10)
        {
            bigBg.SetActiveRecursively(true);
            smallBg.SetActiveRecursively(false);
        }
        else
        {
            bigBg.SetActiveRecursively(false);
            smallBg.SetActiveRecursively(true);
        }
    }
}
