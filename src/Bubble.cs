/*
 * Manages a speech-bubble UI object through a static instance. Spawn destroys any bubble it
 * spawned before, loads the UI/Bubble prefab from Resources, parents the copy to the given pivot
 * and records it. Show activates the bubble and sets its label text, Hide deactivates it, and
 * Close destroys the recorded one.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
    [SerializeField]
    private SpriteText label;

    private static Bubble instance;

    public void SetText(string text)
    {
        this.label.Text = text;
    }

    public void Show(string text)
    {
        this.gameObject.SetActiveRecursively(true);
        this.SetText(text);
    }

    public void Hide()
    {
        this.gameObject.SetActiveRecursively(false);
    }

    public static Bubble Spawn(Transform pivot)
    {
        if (Bubble.instance != null)
        {
            Destroy(Bubble.instance.gameObject);
        }

        // Instantiated at the world origin, then reparented and given a zero local position so it
        // sits exactly on the pivot.
        GameObject bubblePrefab = Resources.Load("UI/Bubble") as GameObject;
        GameObject bgo = (GameObject)Instantiate(bubblePrefab, Vector3.zero, Quaternion.identity);
        bgo.transform.parent = pivot;
        bgo.transform.localPosition = Vector3.zero;
        Bubble.instance = bgo.GetComponent<Bubble>();

        return Bubble.instance;
    }

    public static void Close()
    {
        if (Bubble.instance != null)
        {
            Destroy(Bubble.instance.gameObject);
        }
    }
}
