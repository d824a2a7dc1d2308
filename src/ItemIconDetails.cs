/*
 * Shows an item's non-zero effects as stat icons in two columns of slots. Health, attack, defence
 * and energy go on the left, and red, green and blue stones go on the right. Each icon is one
 * shared Transform that moves between a cache parent and a slot parent, so it appears in at most
 * one place at a time. ShowIcons first parks every icon in the cache, then fills slots in the
 * order the item's effects are enumerated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemIconDetails : MonoBehaviour
{
    private enum IconSide
    {
        Right,
        Left
    }
    [SerializeField] private Transform[] leftIconPositions;
    [SerializeField] private Transform[] rightIconPositions;
    [SerializeField] private Transform redInfo;
    [SerializeField] private Transform greenInfo;
    [SerializeField] private Transform blueInfo;
    [SerializeField] private Transform attackInfo;
    [SerializeField] private Transform defenceInfo;
    [SerializeField] private Transform healthInfo;
    [SerializeField] private Transform energyInfo;
    [SerializeField] private Transform cache;
    /// <summary>
    /// Number of left slots taken during the current ShowIcons call, which is also the index of the
    /// next free left slot.
    /// </summary>
    private int leftGroupCount;
    private int rightGroupCount;

    public void ShowIcons(Item item)
    {
        // The counters must reset before any icon is placed, or the slots used by the previous
        // item would be skipped.
        leftGroupCount = 0;
        rightGroupCount = 0;
        HideIcons();
        foreach (KeyValuePair<string, int> effect in item.Effects)
        {
            // Zero effects are skipped, so a label never shows a zero value.
            if (effect.Value != 0)
            {
                switch (effect.Key)
                {
                    case "Health":
                        RemoveIconFromCache(healthInfo, effect.Value, IconSide.Left);
                        break;
                    case "Attack":
                        RemoveIconFromCache(attackInfo, effect.Value, IconSide.Left);
                        break;
                    case "Defence":
                        RemoveIconFromCache(defenceInfo, effect.Value, IconSide.Left);
                        break;
                    case "Energy":
                    // Energy and MaxEnergy share one icon. If both are non-zero, the icon is
                    // placed twice, ends in the later slot, and both slots are counted.
                    case "MaxEnergy":
                        RemoveIconFromCache(energyInfo, effect.Value, IconSide.Left);
                        break;
                    case "RedStones":
                        RemoveIconFromCache(redInfo, effect.Value, IconSide.Right);
                        break;
                    case "BlueStones":
                        RemoveIconFromCache(blueInfo, effect.Value, IconSide.Right);
                        break;
                    case "GreenStones":
                        RemoveIconFromCache(greenInfo, effect.Value, IconSide.Right);
                        break;
                }
            }
        }
    }

    public void HideIcons()
    {
        MoveIconToCahce(attackInfo);
        MoveIconToCahce(defenceInfo);
        MoveIconToCahce(energyInfo);
        MoveIconToCahce(healthInfo);
        MoveIconToCahce(redInfo);
        MoveIconToCahce(greenInfo);
        MoveIconToCahce(blueInfo);
    }

    /// <summary>
    /// Writes a signed label on the icon's first child: 5 becomes "+ 5" and -3 becomes "- 3".
    /// </summary>
    private void SetTextToChildObject(Transform parent, int value)
    {
        Transform textObj = parent.GetChild(0);
        if (textObj != null)
        {
            SpriteText txt = textObj.GetComponent<SpriteText>();
            if (txt != null)
            {
                txt.Text = value > 0 ? string.Format("+ {0}", value) : string.Format("- {0}", Math.Abs(value));
            }
            else
            {
                Debug.LogError("There are no SpriteText object in IconObj");
            }
        }
        else
        {
            Debug.LogError("There are no child object in IconObj");
        }
    }

    private void MoveIconToCahce(Transform obj)
    {
        // The icon is reparented to the cache and its local position is reset, which takes it out
        // of any slot it held.
        obj.parent = cache;
        obj.localPosition = Vector3.zero;
    }
    private void RemoveIconFromCache(Transform obj, int value, IconSide side)
    {
        // Only three slots per side are used, whatever the length of the position arrays. A fourth
        // effect on the same side is logged and not shown.
        if ((side == IconSide.Left && leftGroupCount >= 3) || (side == IconSide.Right && rightGroupCount >= 3))
        {
            Debug.LogWarning("There is no enough slot's to display item's effects");
            return;
        }
        if (side == IconSide.Left)
        {
            obj.parent = leftIconPositions[leftGroupCount];
            leftGroupCount++;
        }
        else if (side == IconSide.Right)
        {
            obj.parent = rightIconPositions[rightGroupCount];
            rightGroupCount++;
        }
        // After reparenting, zeroing the local position snaps the icon onto the slot's pivot
        // before its label is set.
        obj.localPosition = Vector3.zero;
        SetTextToChildObject(obj, value);
    }
}
