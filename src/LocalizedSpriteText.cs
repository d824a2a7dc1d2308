/*
 * On Awake, fills the attached SpriteText with the localized string for the serialized key.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class LocalizedSpriteText : MonoBehaviour
{
    [SerializeField]
    private string key;

    private void Awake()
    {
        var text = LocalizedData.GetString(this.key);
        // GetString already warns and returns a placeholder for a missing key. This branch fires
        // only when the stored value is null or empty, and it logs the object's name with its
        // parent's.
        if (string.IsNullOrEmpty(text))
        {
            if (transform.parent != null)
            {
                Debug.LogWarning(string.Format("▲ This error occurred in gameobject with name: '{0}\\{1}' ▲", transform.parent.name, gameObject.name));
            }
            else
            {
                Debug.LogWarning(string.Format("▲ This error occurred in gameobject with name: '{0}' ▲", gameObject.name));
            }
        }

        var spriteText = this.gameObject.GetComponent<SpriteText>();
        spriteText.Text = text;
    }
}
