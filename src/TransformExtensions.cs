using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Puts the object and all its children, at any depth, on the layer.
    /// </summary>
    public static void SetLayerRecursively(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).SetLayerRecursively(layer);
        }
    }

    public static void SetLayerRecursively(this Transform transform, string layerName)
    {
        transform.SetLayerRecursively(LayerMask.NameToLayer(layerName));
    }

    /// <summary>
    /// Sets the world z coordinate and keeps x and y.
    /// </summary>
    public static void Z(this Transform transform, float z)
    {
        Vector3 position = transform.position;
        transform.position = new Vector3(position.x, position.y, z);
    }
}
