/*
 * Builds pet GameObjects from resources, where public entry points create or receive a Pet and
 * pass it to an assembler. AssemblePet loads the main mesh prefab and texture from paths that
 * PetPartsConfig derives from the pet, links the prefab's PetView to the pet, places it and
 * dresses it. AssembleDummy does the same without dressing and removes the collider, while
 * AssembleMob loads a prefab by body id. Callers get back either the pet's view or the preview pet
 * holding it.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class PetLoader
{
    #region Methods
    
    public static PetView InstantiatePlayerPetView(PlayerPet pet, Vector3 position, Quaternion rotation)
    {
        AssemblePet(pet, position, rotation);

        return pet.PetView;
    }
    
    /// <summary>
    /// The view is returned through pet.PetView, which AssemblePet has just set after destroying
    /// any earlier view of this pet.
    /// </summary>
    public static PetView InstantiateEnemyPetView(EnemyPet pet, Vector3 position, Quaternion rotation)
    {
        AssemblePet(pet, position, rotation);

        return pet.PetView;
    }
    
    public static PreviewPet InstantiatePreviewPetView(Genom genom, Vector3 position, Quaternion rotation)
    {
        PreviewPet pet = new PreviewPet(Game.UserInfo.Username, genom);
        AssemblePet(pet, position, rotation);
        
        return pet;
    }
    
    public static PreviewPet InstantiatePreviewPetView(Pet template, Vector3 position, Quaternion rotation)
    {
        PreviewPet pet = new PreviewPet(template);
        // Setting TotalExperience runs Pet's experience update, so the preview's level and
        // experience follow the template's.
        pet.TotalExperience = template.TotalExperience;
        AssemblePet(pet, position, rotation);

        return pet;
    }
    
    public static PreviewPet InstantiateBlancPetView(Genom genom, Vector3 position, Quaternion rotation)
    {
        // The genom's underscore-joined ToString form serves as the preview pet's name.
        PreviewPet pet = new PreviewPet(genom.ToString(), genom);
        AssembleDummy(pet, position, rotation);

        return pet;
    }
     
    public static GameObject InstantiateMob(Genom genom)
    {
        return AssembleMob(genom);
    }
    #endregion

    #region Assembling methods
    private static GameObject AssembleDummy(Pet pet, Vector3 position, Quaternion rotation)
    {
        PetPartsConfig petPartsConfig = Game.Configuration.PetPartsConfig;

        GameObject go = GameObject.Instantiate(
            Resources.Load(petPartsConfig.GetMainMeshPath(pet), typeof(GameObject)),
            Vector3.zero,
            Quaternion.identity
            ) as GameObject;
        PetView view = go.GetComponent<PetView>();
        // The PetView setter also points the view back at this pet, which ApplyTexture and later
        // dressing rely on.
        pet.PetView = view;
        GameObject.Destroy(view.collider);

        Texture2D texture = Resources.Load(petPartsConfig.GetTexturePath(pet)) as Texture2D;
        view.ApplyTexture(texture);


        go.transform.parent = go.transform;
        go.transform.position = position;
        go.transform.rotation = rotation;
        // The genom's ToString output, such as _0_2_1_0, is appended to the instance name.
        go.name += pet.Genom;

        return go;
    }
    
    private static GameObject AssemblePet(Pet pet, Vector3 position, Quaternion rotation)
    {
        // Reassembling a pet destroys its previous view object before the new one is created.
        if (pet.PetView != null)
        {
            GameObject.Destroy(pet.PetView.gameObject);
        }

        PetPartsConfig petPartsConfig = Game.Configuration.PetPartsConfig;

        GameObject go = null;
        {
            go = GameObject.Instantiate(
                Resources.Load(petPartsConfig.GetMainMeshPath(pet), typeof(GameObject)),
                Vector3.zero,
                Quaternion.identity
                ) as GameObject;
            PetView view = go.GetComponent<PetView>();
            pet.PetView = view;

            Texture2D texture = Resources.Load(petPartsConfig.GetTexturePath(pet)) as Texture2D;
            pet.PetView.ApplyTexture(texture);
        }

        go.transform.parent = go.transform;
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.name += pet.Genom;
        
        // Dressing runs only after PetView has been set, because ApplyRigging reads the view from
        // the pet.
        ApplyRigging(pet);

        return go;
    }
    

    private static GameObject AssembleMob(Genom genom)
    {
        // Mob prefabs are found by BodyId under Mobs/, so BodyId 3 loads Mobs/3. A PetView is then
        // added, and the PackedSprite renders through the UI manager's camera.
        var go = GameObject.Instantiate(Resources.Load("Mobs/" + genom.BodyId, typeof (GameObject))) as GameObject;
        go.AddComponent<PetView>();
        var packedSprite = go.GetComponent<PackedSprite>();
        packedSprite.RenderCamera = UIManager.instance.camera;

        return go;
    }

    private static void ApplyRigging(Pet pet)
    {
        pet.PetView.DressAll();
    }
    #endregion
}
