/*
 * Builds the enemy's model in a battle scene. Start takes the enemy pet from the current location,
 * cast to BattleLocation, and hands it to CreateEnemyPetInstance. That method places the model at
 * a named child pivot, or at the origin, through PetLoader. Regular pets are then scaled and moved
 * to a layer, and their view is kept in a static field so that the static PlayRandomAnimation can
 * drive it.
 */
using UnityEngine;

public class EnemyPetController : MonoBehaviour
{
    #region Fields
    private BattleLocation location;
    private static PetView enemyPetView;
    /// <summary>
    /// This is the uniform scale for all three axes of a created pet view, and mobs do not receive
    /// it.
    /// </summary>
    public float petScale = 200F;
    public string layer = "UI";
    public bool hasCollider = true;
    #endregion

    #region Unity methods
    void Start()
    {
        if (Game.CurrentLocation != null)
        {
            location = (BattleLocation)Game.CurrentLocation;
        }
        CreateEnemyPetInstance(location.BattleInfo.EnemyPet);
    }
    #endregion

    #region Methods
    public void CreateEnemyPetInstance(EnemyPet pet)
    {
        // Both pivots are found by child name on this object. A missing child gives null, and the
        // code then falls back to the world origin with no rotation.
        Transform petPosition = transform.FindChild("DefaultPetPosition");
        Transform mobPosition = transform.FindChild("DefaultMobPosition");

        // A genom gender of 2 takes the mob path, where the mob gets only a position and rotation
        // and enemyPetView keeps whatever it held before.
        if (pet.Genom.Gender == 2)
        {
            if (mobPosition != null)
            {
                CreateMobInstance(pet.Genom, mobPosition);
            }
            else
            {
                CreateMobInstance(pet.Genom, Vector3.zero, Quaternion.identity);
            }
        }
        else
        {
            if (petPosition != null)
            {
                enemyPetView = CreateEnemyPetInstance(pet, petPosition);
            }
            else
            {
                enemyPetView = CreateEnemyPetInstance(pet, Vector3.zero, Quaternion.identity);
            }

            enemyPetView.transform.localScale = new Vector3(petScale, petScale, petScale);
            // The layer is taken by name from the layer field.
            enemyPetView.transform.SetLayerRecursively(LayerMask.NameToLayer(layer));
        }
    }

    public GameObject CreateMobInstance(Genom genom, Vector3 position, Quaternion rotation)
    {
        GameObject mob = PetLoader.InstantiateMob(genom);
        mob.transform.position = position;
        mob.transform.rotation = rotation;

        return mob;
    }

    /// <summary>
    /// The pivot's world position and rotation are read once, so moving the pivot later does not
    /// move the mob.
    /// </summary>
    public GameObject CreateMobInstance(Genom genom, Transform pivot)
    {
        return CreateMobInstance(genom, pivot.position, pivot.rotation);
    }

    public PetView CreateEnemyPetInstance(EnemyPet pet, Vector3 position, Quaternion rotation)
    {
        return PetLoader.InstantiateEnemyPetView(pet, position, rotation);
    }

    public PetView CreateEnemyPetInstance(EnemyPet pet, Transform pivot)
    {
        return CreateEnemyPetInstance(pet, pivot.position, pivot.rotation);
    }

    /// <summary>
    /// Because the method is static, it reaches the view stored most recently by any controller
    /// instance, and it does nothing until a non-mob enemy has been created.
    /// </summary>
    public static void PlayRandomAnimation(AnimationPlayMode playMode, AnimationType type)
    {
        if (enemyPetView != null)
        {
            enemyPetView.PlayRandomAnimation(playMode, type);
        }
    }

    #endregion
}
