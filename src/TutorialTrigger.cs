/*
 * Advances the tutorial when the left mouse button goes down over this collider, using a ray from
 * the UI camera up to 1000 units.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("Tutorial/Trigger")]
public class TutorialTrigger : MonoBehaviour
{
    void Update()
    {
        Ray ray = UIManager.instance.camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && collider.Raycast(ray, out hit, 1000))
        {
            TutorialViewsController.Instance.MoveNext();
        }
    }
}
