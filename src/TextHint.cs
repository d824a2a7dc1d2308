/*
 * Pops up short text hints that float upward and are then pooled for reuse. Every ShowHint
 * overload ends in the six-argument one, which fills in the default colour, the Message type and a
 * zero display time. A hint is taken from the static pool by type, or created from that type's
 * prefab, then tweened up by defaultOffset. After the tween and its display time, it is moved far
 * away and returned to the pool. Competitive hints stack downward through a shared offset: each
 * hint adds to it while showing and removes its share when pooled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextHint : MonoBehaviour
{
    public SpriteText message;
    public HintType type;

    /// <summary>
    /// Marks a hint whose height was added to offsetForCompetetive and must be taken off again in
    /// PushHint.
    /// </summary>
    private bool isCompetetive;
    private static Transform hintsParent;

    public static float defaultTime = 1f;
    private static float defaultOffset = 70;
    private static Color defaultColor = new Color(1f, 0.914f, 0.655f);

    private static List<TextHint> pool = new List<TextHint>();

    public static Color DefaultColor
    {
        get { return defaultColor; }
    }

    public static void ShowHint(string message)
    {
        ShowHint(message, Vector3.zero, 0f);
    }

    public static void ShowHint(string message, float timeToShow)
    {
        ShowHint(message, Vector3.zero, timeToShow);
    }

    public static void ShowHint(string message, Vector3 parentPosition, bool hintIsCompetitive = false)
    {
        ShowHint(message, parentPosition, defaultColor, 0f, hintIsCompetitive);
    }

    public static void ShowHint(string message, Vector3 parentPosition, float timeToShow)
    {
        ShowHint(message, parentPosition, defaultColor, timeToShow, false);
    }

    public static void ShowHint(string message, Vector3 parentPosition, Color color)
    {
        ShowHint(message, parentPosition, HintType.Message, color, 0f, false);
    }

    public static void ShowHint(string message, Vector3 parentPosition, Color color, float timeToShow, bool hintIsCompetitive = false)
    {
        ShowHint(message, parentPosition, HintType.Message, color, timeToShow, hintIsCompetitive);
    }

    public static void ShowHint(string message, Vector3 parentPosition, HintType type, bool hintIsCompetitive = false)
    {
        ShowHint(message, parentPosition, type, defaultColor, 0f, hintIsCompetitive);
    }

    public static void ShowHint(string message, Vector3 parentPosition, HintType type, float timeToShow)
    {
        ShowHint(message, parentPosition, type, defaultColor, timeToShow, false);
    }

    public static void ShowHint(string message, Vector3 parentPosition, HintType hintType, Color color, bool hintIsCompetitive = false)
    {
        ShowHint(message, parentPosition, hintType, color, 0f, hintIsCompetitive);
    }

    public static void ShowHint(string message, Vector3 parentPosition, HintType hintType, Color color, float timeToShow, bool hintIsCompetitive = false)
    {
        if (hintsParent == null)
        {
            var parent = new GameObject("Hints");
            hintsParent = parent.transform;
        }

        var hint = PopHint(hintType);
        if (hint == null)
        {
            // The prefab path uses the enum name, so each HintType needs a prefab of that name
            // under UI/Hints.
            var hintObject = (GameObject)Instantiate(Resources.Load("UI/Hints/" + hintType));
            hint = hintObject.GetComponent<TextHint>();
            hint.transform.parent = hintsParent;
            hint.type = hintType;
        }

        float delay = 0f;

        hint.message.Text = message;
        // Only the plain message types get the colour; other types keep their own material colour.
        if (hintType == HintType.Message || hintType == HintType.MessageBold)
        {
            hint.SetTextColor(color);
        }

        // A competitive hint starts below the earlier competitive hints that are still showing. If
        // any are up, it waits a tenth of defaultTime before it rises.
        if (hintIsCompetitive)
        {
            hint.transform.position = parentPosition - new Vector3(0, offsetForCompetetive, 0);
            if (offsetForCompetetive != 0)
            {
                delay = defaultTime*0.1f;
            }
        }
        else
        {
            hint.transform.position = parentPosition;
        }

        iTween.MoveTo(hint.gameObject, iTween.Hash(
                                             "position", hint.transform.position + new Vector3(0, defaultOffset, 0),
                                             "delay", delay,
                                             "time", defaultTime,
                                             "easetype", "easeOutExpo",
                                             "oncomplete", "TextHintShowed",
                                             "oncompletetarget", hint.gameObject,
                                             "oncompleteparams", timeToShow)
            );

        if (hintIsCompetitive)
        {
            hint.isCompetetive = true;
            // Center minus min is half the rendered height, rounded up; e.g. a half-height of 12.3
            // adds 13, so the next competitive hint starts 13 units lower.
            var sizeOfOffset = hint.gameObject.renderer.bounds.center.y - hint.gameObject.renderer.bounds.min.y;
            offsetForCompetetive += Mathf.CeilToInt(sizeOfOffset);
        }
    }

    public void SetTextColor(Color color)
    {
        message.renderer.material.color = color;
    }
    
    protected void TextHintShowed(object timeToShow)
    {
        StartCoroutine(PushHint(this, (float)timeToShow));
    }

    private IEnumerator PushHint(TextHint hint, float time)
    {
        yield return new WaitForSeconds(time);
        // Parking the hint far along z hides it without deactivating it, and its height is taken
        // off the shared offset.
        hint.transform.position = new Vector3(0f, 0f, 10000f);
        if (hint.isCompetetive)
        {
           offsetForCompetetive -= Mathf.CeilToInt(hint.gameObject.renderer.bounds.center.y - hint.gameObject.renderer.bounds.min.y);
            hint.isCompetetive = false;
        }
        pool.Add(hint);
    }

    private static int offsetForCompetetive = 0;

    private static TextHint PopHint(HintType type)
    {
        foreach (var hint in pool)
        {
            if (hint.type == type)
            {
                // Returning right after Remove keeps the foreach from moving on over the changed
                // list.
                pool.Remove(hint);
                return hint;
            }
        }

        return null;
    }

    /// <summary>
    /// Disabling any one hint clears the whole static pool.
    /// </summary>
    private void OnDisable()
    {
        if (pool.Count > 0) pool.Clear();
    }
    
}
