/*
 * Places the player's pet in a scene. Start passes Game.MyPet to CreatePlayerPetInstance, which
 * uses PetLoader to put the view at the DefaultPetPosition child's pose, or at the origin if that
 * child is missing. The view is then scaled and moved to the named layer, and it loses its
 * collider when hasCollider is false. It is stored in a static field that the static
 * PlayRandomAnimation uses.
 */
using UnityEngine;

public class PlayerPetController : MonoBehaviour
{
    #region Fields

    public bool playRandomAnimations;

    /// <summary>
    /// This field is shared by all instances, so each creation overwrites it, and it stays null
    /// until the first pet is created.
    /// </summary>
    public static PetView playerPetView;

    public float petScale = 200F;
    public string layer = "UI";
    public bool hasCollider = true;

    #endregion

    #region UI ungine callbacks
    void Start()
    {
        CreatePlayerPetInstance(Game.MyPet);
    }
    #endregion

    #region Methods
    public PetView CreatePlayerPetInstance(PlayerPet pet)
    {
        Transform petPosition = transform.FindChild("DefaultPetPosition");

        if (petPosition != null)
        {
            playerPetView = CreatePlayerPetInstance(pet, petPosition);
        }
        else
        {
            playerPetView = CreatePlayerPetInstance(pet, Vector3.zero, Quaternion.identity);
        }

        if (!hasCollider && playerPetView.collider != null)
        {
            Destroy(playerPetView.collider);
        }

        playerPetView.transform.localScale = new Vector3(petScale, petScale, petScale);
        // This overload of SetLayerRecursively takes the layer name directly rather than a layer
        // number.
        playerPetView.transform.SetLayerRecursively(layer);
        return playerPetView;
    }

    public PetView CreatePlayerPetInstance(PlayerPet pet, Transform position)
    {
        return CreatePlayerPetInstance(pet, position.position, position.rotation);
    }

    public PetView CreatePlayerPetInstance(PlayerPet pet, Vector3 position, Quaternion rotation)
    {
        return PetLoader.InstantiatePlayerPetView(pet, position, rotation);
    }

    public void OnEZDragDrop(EZDragDropParams param)
    {
        if (param.evt == EZDragDropEvent.CancelDone)
        {
        }
    }

    public static void PlayRandomAnimation(AnimationPlayMode playMode, AnimationType type)
    {
        if (playerPetView != null)
        {
            playerPetView.PlayRandomAnimation(playMode, type);
        }
    }

    #endregion
}
