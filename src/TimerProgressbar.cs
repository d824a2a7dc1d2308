using UnityEngine;

/// <summary>
/// Shows the Match3Timer fraction on the EZ GUI progress bar on the same GameObject. It subscribes
/// only while enabled, so a disabled bar gets no ticks.
/// </summary>
public class TimerProgressbar : MonoBehaviour
{
    private UIProgressBar progressBar;

    protected void OnEnable()
    {
		Match3Timer.Tick += Match3Timer_Tick;
    }

    protected void OnDisable()
    {
		Match3Timer.Tick -= Match3Timer_Tick;
    }

    protected void Awake()
    {
        progressBar = gameObject.GetComponent<UIProgressBar>();
    }

    private void Match3Timer_Tick(object sender, TimerTickEventArgs e)
    {
        // Ticks is a float, so this division is floating point. MaxValue 0 gives infinity or NaN
        // before the clamp is applied.
        progressBar.Value = Mathf.Clamp01(e.Ticks / e.MaxValue);
    }
}
