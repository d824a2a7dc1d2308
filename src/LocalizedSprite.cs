/*
 * On Awake, instantiates a per-language prefab from Resources as a child centred on this object.
 * If none exists, it logs an error with the path and object name.
 */
using UnityEngine;

public class LocalizedSprite : MonoBehaviour
{
    [SerializeField]
    private string prefabName;

    private void Awake()
    {
        var path = string.Format("LocalizedSprites/{0}/{1}", Game.Settings.Language, this.prefabName);

        var obj = Resources.Load(path) as GameObject;
        if (obj != null)
        {
            var instance = (GameObject)Instantiate(obj, transform.position, Quaternion.identity);
            // Setting parent keeps the world position, so localPosition is zeroed afterwards to
            // sit exactly on the parent.
            instance.transform.parent = transform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            Debug.LogError(string.Format("Could not find localized sprite at path: '{0}'\nGameObject name: {1}", path, gameObject.name));
        }
    }
}
