using System.Collections;
using System.Collections.Generic;
using games.BattleForNiria.Client;
using UnityEngine;
using games.BattleForNiria.Client.Networking;

/// <summary>
/// This view defines common features of the pet.
/// Feauteres like animations, movement, facial expressions, touch events are defined in this class.
/// </summary>
public class PetView : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Pet Renderers.
    /// </summary>
    public List<Renderer> renderers;

    /// <summary>
    /// Rigs currently worn; clothing animations join the list so they play in step with the body.
    /// </summary>
    private List<RigItem> rigs = new List<RigItem>();
    private List<Animation> animations = new List<Animation>();
    private AnimationsConfig animConfig;

    #endregion

    /// <summary>
    /// Gets or sets the pet.
    /// </summary>
    /// <value>
    /// The pet.
    /// </value>
    public Pet Pet
    {
        get;
        set;
    }

    void Awake()
    {
        // The body's own Animation is kept first in the list.
        Animation rootAnimation = GetComponent<Animation>();
        if (rootAnimation != null)
        {
            animations.Add(rootAnimation);
        }
    }

    /// <summary>
    /// Stop all animations.
    /// </summary>
    protected void StopAllAnimations()
    {
        foreach (Animation a in animations)
        {
            a.Stop();
        }
    }

    void OnEnable()
    {
        PetUpdateStrategy.ChestItemUsed += PetUpdateStrategy_ChestItemUsed;
    }

    void OnDisable()
    {
        PetUpdateStrategy.ChestItemUsed -= PetUpdateStrategy_ChestItemUsed;
    }

    private void PetUpdateStrategy_ChestItemUsed(object sender, ItemReceivedEventArgs e)
    {
        // Only food gets the energy phrase; other chest items pass silently.
        if ((e.Item is ChestItem) && ((ChestItem)e.Item).Category == ChestCategory.Food)
        {
            PetPhrasesController.EnqeuePhrase(PhraseType.EnergyAdded);
        }
    }

    #region Handlers

    /// <summary>
    /// Called when user drags and drops object on pet.
    /// </summary>
    /// <param name="param">Object which contains information about dragging action.</param>
    private void OnEZDragDrop(EZDragDropParams param)
    {
        ItemView itemView = param.dragObj.gameObject.GetComponent<ItemView>();
        // Only chest items dropped on the pet count, and only when the pet accepts them.
        if (itemView != null && itemView.Item != null && itemView.Item is ChestItem)
        {
            if ((param.evt == EZDragDropEvent.Dropped))
            {
                if (Pet.ValidateItem(itemView.Item))
                {
                    // Marked handled so the dragged object is not returned to its source.
                    param.dragObj.DropHandled = true;
                    PetUpdateStrategy updateStrategy = BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<PetUpdateStrategy>();
                    if (updateStrategy != null)
                    {
                        // Use is requested from the server strategy; no local stat changes here.
                        updateStrategy.UseChestItem(itemView.Item.Id);
                    }

                    StopAllAnimations();
                }
            }
        }
    }

    /// <summary>
    /// Called when user touches the pet.
    /// </summary>
    /// <param name="ptr">The object which contains information about touch.</param>
    private void OnInput(POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            PetPhrasesController.EnqeuePhrase(PhraseType.Tapped);
        }
    }
    #endregion

    /// <summary>
    /// Plays the random animation.
    /// </summary>
    /// <param name="mode">The animation mode.</param>
    /// <param name="type">The animation type.</param>
    /// <returns></returns>
    public float PlayRandomAnimation(AnimationPlayMode mode, AnimationType type)
    {
        PetPartsConfig config = Game.Configuration.PetPartsConfig;
        string animationClip = config.GetRandomAnimName(Pet, type);        
        return PlayAnimation(animationClip, mode, type);
    }

    /// <summary>
    /// Plays the animation.
    /// </summary>
    /// <param name="animationClip">The animation clip.</param>
    /// <param name="mode">The mode.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    public float PlayAnimation(string animationClip, AnimationPlayMode mode, AnimationType type)
    {
        AnimationClip clip = null;
        // Clips are cached by name across pets; a failed load is not cached and plays nothing, so
        // the load is tried again on the next call.
        if (!Game.clipsCache.ContainsKey(animationClip))
        {
            PetPartsConfig config = Game.Configuration.PetPartsConfig;
            string path = config.GetAnimPath(Pet, animationClip, type);
            clip = Resources.Load(path, typeof(AnimationClip)) as AnimationClip;
            if (clip == null)
            {
                Debug.LogWarning("could not load " + animationClip + " at " + path);
                return 0f;
            }

            Game.clipsCache.Add(animationClip, clip);
        } 
        else 
        {
            clip = Game.clipsCache[animationClip];
        }


        foreach (Animation a in animations)
        {
            if (!a.GetClip(animationClip))
            {
                // Each animation (body and clothes) gets the clip once, then all play it together.
                a.AddClip(clip, animationClip);
            }

            a.Play(animationClip, mode);
        }

        // Return value is the clip length, used by callers for timing.
        return clip.length;
    }

    /// <summary>
    /// Applies the texture.
    /// </summary>
    /// <param name="texture">The texture.</param>
    public void ApplyTexture(Texture2D texture)
    {
        // The first renderer's material is edited once and then shared by every renderer.
        Material material = renderers[0].material;
        material.SetTexture("_MainTex", texture);
        if (material.HasProperty("_SpecTex"))
        {
            material.SetTexture("_SpecTex", texture);
        }

        foreach (Renderer r in renderers)
        {
            r.material = material;
        }
    }

    /// <summary>
    /// Determines whether the specified rig is dressed.
    /// </summary>
    /// <param name="rig">The rig.</param>
    /// <returns>
    ///   <c>true</c> if the specified rig is dressed; otherwise, <c>false</c>.
    /// </returns>
    public bool IsDressed(RigItem rig)
    {
        return rigs.Contains(rig);
    }

    /// <summary>
    /// Dresses the specified rig.
    /// </summary>
    /// <param name="rig">The rig.</param>
    public void Dress(RigItem rig)
    {
        if (!IsDressed(rig))
        {
            UnityEngine.Object toInstantiate = null;
            // Only Kid and Teen ages have prefabs; for any other age the rig is still recorded as
            // worn with nothing created.
            switch (Pet.Age)
            {
                case Age.Kid:
                    toInstantiate = Resources.Load(rig.GetPrefab(Pet.Genom.BodyId).Prefab, typeof(GameObject));
                    break;
                case Age.Teen:
                    toInstantiate = Resources.Load(rig.GetPrefab(Pet.Genom.BodyId).PrefabYoung, typeof(GameObject));                
                    break;
            }

            if (toInstantiate != null)
            {
                GameObject clothObject = (GameObject)Instantiate(toInstantiate);
                clothObject.transform.parent = transform;
                clothObject.transform.localPosition = Vector3.zero;
                clothObject.transform.localRotation = Quaternion.identity;
                clothObject.transform.localScale = Vector3.one;
                // Named after the rig id so Undress can find it again by child name.
                clothObject.name = rig.Id;
                
                Animation anim = clothObject.GetComponent<Animation>();
                if (anim != null)
                {
                    animations.Add(anim);
                }
            }

            rigs.Add(rig);            
        }
    }

    /// <summary>
    /// Dresses the specified rig.
    /// </summary>
    /// <param name="rig">The rig.</param>
    /// <param name="animationClip">The animation clip.</param>
    public void Dress(RigItem rig, string animationClip)
    {
        StopAllAnimations();
        Dress(rig);
        PlayAnimation(animationClip, AnimationPlayMode.Queue, AnimationType.Idle);
        PetPhrasesController.EnqeuePhrase(PhraseType.ClothDressed);        
    }

    /// <summary>
    /// Dresses all.
    /// </summary>
    public void DressAll()
    {
        if (Pet.Rigging != null)
        {
            foreach (RigItem rig in Pet.Rigging.AssignedItems)
            {
                Dress(rig);
            }
        }
    }

    /// <summary>
    /// Dresses all.
    /// </summary>
    /// <param name="animationClip">The animation clip.</param>
    public void DressAll(string animationClip)
    {
        StopAllAnimations();
        DressAll();
        PlayAnimation(animationClip, AnimationPlayMode.Queue, AnimationType.Idle);
    }

    /// <summary>
    /// Undresses the specified rig.
    /// </summary>
    /// <param name="rig">The rig.</param>
    public void Undress(RigItem rig)
    {
        if (IsDressed(rig))
        {
            // The child is found by rig id; the rig is dropped from the list even if no child
            // exists.
            Transform toDestroy = transform.FindChild(rig.Id);
            if (toDestroy != null)
            {
                GameObject goToDestroy = toDestroy.gameObject;
                Animation anim = goToDestroy.GetComponent<Animation>();
                animations.Remove(anim);
                Destroy(goToDestroy); 
            }

            rigs.Remove(rig);
        }
    }

    /// <summary>
    /// Undresses all.
    /// </summary>
    public void UndressAll()
    {
        // Always removes index 0 because Undress shrinks the list.
        while (rigs.Count > 0)
        {
            Undress(rigs[0]);
        }
    }

    /// <summary>
    /// Moves the pet to specified location.
      /// </summary>
    /// <param name="position">The position.</param>
    public void MoveTo(Vector3 position)
    {
        float distance = Vector3.Distance(transform.position, position);
        Vector3 rotate = Quaternion.LookRotation(position - transform.position).eulerAngles;
        iTween.RotateTo(gameObject, rotate, 0.5f);
        // The move time equals the distance, so speed is one unit per second.
        iTween.MoveTo(gameObject, position, distance);
    }
}
