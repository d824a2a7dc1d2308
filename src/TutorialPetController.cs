/*
 * Spawns a preview of the selected pet at this transform, parents it here at scale on the given
 * layer, and publishes its view in static petView.
 */
using UnityEngine;

public class TutorialPetController : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; the last controller to start overwrites it.
    /// </summary>
    public static PetView petView;

    protected PreviewPet pet;
    public string layer = "Default";
    public Vector3 scale = new Vector3(0.1f, 0.1f, 0.1f);

    //-----------------------------------MONO BEHAVIOUR METHODS--------------------------------------

    protected void Start()
    {
        pet = PetLoader.InstantiatePreviewPetView(TutorialData.SelectedPet,
                                                  transform.position, transform.rotation);
        petView = pet.PetView;

        petView.transform.localScale = scale;
        petView.transform.parent = transform;
        petView.transform.localPosition = Vector3.zero;

        petView.transform.SetLayerRecursively(layer);
    }
}
