/*
 * Shows a text in an info panel by sliding the panel from its start position to its end position.
 * After 2.5 seconds it slides the panel back, and each iTween move takes half a second.
 */
using System.Collections;
using UnityEngine;

public class CraftNotification : MonoBehaviour
{
    public GameObject Info;
    public SpriteText InfoLabel;
    public Transform InfoStartPosition;
    public Transform InfoEndPosition;

    private IEnumerator HideSkillInfo()
    {
        yield return new WaitForSeconds(2.5f);
        iTween.MoveTo(this.Info, iTween.Hash("position", this.InfoStartPosition.position, "time", 0.5f));
    }

    public void ShowSkillInfo(string text)
    {
        // string.Format with no arguments still parses the text as a format string. Doubled braces
        // collapse to single ones, and a lone brace makes it throw FormatException.
        this.InfoLabel.Text = string.Format(text);
        iTween.MoveTo(this.Info, iTween.Hash("position", this.InfoEndPosition.position, "time", 0.5f));
        // Each call starts its own hide timer. If a second text is shown within 2.5 seconds, the
        // panel slides back when the first call's timer ends.
        this.StartCoroutine(this.HideSkillInfo());
    }
}
