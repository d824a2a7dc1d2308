/*
 * Pulses the object's own colour between fromColor and toColor forever, each leg linear and
 * lasting half of time. ToColor and FromColor call each other by name through iTween's oncomplete,
 * and child objects keep their own colours.
 */
using UnityEngine;

public class UpdateProfileButton : MonoBehaviour
{
    public Color fromColor;
    public Color toColor;
    public float time;

    private void Start()
    {
        ToColor();
    }

    private void ToColor()
    {
        iTween.ColorTo(gameObject, iTween.Hash(
            "color", toColor,
            "time", time/2,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "FromColor",
            "oncompletetarget", gameObject,
            "includechildren", false));
    }

    private void FromColor()
    {
        iTween.ColorTo(gameObject, iTween.Hash(
            "color", fromColor,
            "time", time / 2,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "ToColor",
            "oncompletetarget", gameObject,
            "includechildren", false));
    }
}
