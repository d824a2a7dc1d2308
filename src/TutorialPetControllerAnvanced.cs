/*
 * After the base setup, attaches femaleItem or maleItem to the pet view according to the pet's
 * gender. It takes the view's position and rotation at unit scale on the same layer. No item is
 * added when the matching prefab is null.
 */
using UnityEngine;

public class TutorialPetControllerAnvanced : TutorialPetController
{
    public GameObject maleItem;
    public GameObject femaleItem;

    //-----------------------------------MONO BEHAVIOUR METHODS--------------------------------------

    void Start()
    {
        // Must run first, since it creates pet and sets petView.
        base.Start();

        GameObject item = null;

        if (pet.Gender == Gender.Female && femaleItem != null)
        {
            item = (GameObject) Instantiate(femaleItem);
        }
        else if (pet.Gender == Gender.Male && maleItem != null)
        {
            item = (GameObject) Instantiate(maleItem);
        }

        if (item != null)
        {
            item.transform.parent = petView.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;

            item.transform.SetLayerRecursively(layer);
        }
    }
}
