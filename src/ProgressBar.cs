/*
 * Feeds a fill value from 0 to 1 into the _Progress shader property of the renderer's material.
 */
using UnityEngine;

/// <summary>
/// Использование: селектор MeshRenderer на сцене,
/// ему присваиватся этот объект
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class ProgressBar : MonoBehaviour
{
    public float progress { get; private set; }

    private Renderer thisRenderer;

    public float fullValue = 1;

    private void Awake()
    {
        SetRenderer();
    }

    private void SetRenderer()
    {
        if (thisRenderer == null)
        {
            thisRenderer = renderer;
        }
    }

    /// <summary>
    /// Divides by fullValue, which is reset to 1 when it is zero or negative, then clamps the
    /// result; e.g. 50 of 200 gives 0.25, and 300 gives 1. SetRenderer runs again here so that
    /// calls made before Awake still work.
    /// </summary>
    public void SetProgress(float value)
    {
        SetRenderer();
        
        if (fullValue <= 0)
        {
            fullValue = 1;
        }

        progress = Mathf.Clamp01(value/fullValue);
        thisRenderer.material.SetFloat("_Progress", progress);
    }
}
