/*
 * Shows a carousel of nine blank preview pets for choosing a kid genom. Start builds a shuffled
 * list of candidate genoms and lays out the first nine in a row, spaced by offset and centred on x
 * = 0. Each swipe starts a coroutine that slides the row one slot, destroys the pet leaving one
 * end and loads the next genom at the other end, wrapping around the list. The middle entry of
 * loadedPets is the selection, and isInitialized is cleared during a slide so further input is
 * ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetSelector : MonoBehaviour
{
    /// <summary>
    /// This scale is applied uniformly to every preview pet, including those loaded during slides.
    /// </summary>
    public float petScale;
    private List<PreviewPet> loadedPets;
    private float offset = 1.5f;
    private List<Genom> preGeneratedGenoms;
    /// <summary>
    /// This flag is false until Start has built the row and again during each slide, and
    /// SelectNext, SelectPrevious and both coroutines do nothing while it is false.
    /// </summary>
    private bool isInitialized;
    /// <summary>
    /// This is the genom list index of the middle pet, and the nine pets shown cover current - 4 to
    /// current + 4 taken modulo the list length. The value can go negative or past the count, and
    /// it is pulled back only when a slide's new index would fall outside the list.
    /// </summary>
    private int current = 4; 

    public bool IsInitialized
    {
        get
        {
            return this.isInitialized;
        }
    }

    /// <summary>
    /// Subscribes to swipe gestures.
    /// </summary>
    protected void OnEnable()
    {
        FingerGestures.OnSwipe += FingerGestures_OnSwipe;
    }

    /// <summary>
    /// Unsubscribes from swipe gestures.
    /// </summary>
    protected void OnDisable()
    {
        FingerGestures.OnSwipe -= FingerGestures_OnSwipe;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected void Start()
    {
        preGeneratedGenoms = new List<Genom>();
        PetPartsConfig petParts = Game.Configuration.PetPartsConfig;
        for (int i = 0; i < 2; i++)
        {
            // Body indices stop at Length - 2, so the last body of each gender is not offered, and
            // each remaining body contributes one genom per texture.
            for (int bodyid = 0; bodyid < petParts.GetPartsConfig(Age.Kid, (Gender)i).Length-1; bodyid++)
            {
                for (int texid = 0; texid < petParts.GetPartsConfig(Age.Kid, (Gender)i)[bodyid].Textures.Length; texid++)
                {
                    // Gender, body, texture and a trailing 0 are joined with underscores and
                    // parsed back by Genom.SetGenom, so gender 1, body 2 and texture 0 give
                    // _1_2_0_0.
                    preGeneratedGenoms.Add(new Genom(String.Format("_{0}_{1}_{2}_0", i, bodyid, texid)));
                }
            }     
        }
        
        // Only even positions are swapped, each with a random position anywhere in the list, which
        // mixes the order without fully shuffling it.
        for (int i = 0; i < preGeneratedGenoms.Count; i += 2)
        {
            int index = UnityEngine.Random.Range(0, preGeneratedGenoms.Count);
            Genom temp = preGeneratedGenoms[i];
            preGeneratedGenoms[i] = preGeneratedGenoms[index];
            preGeneratedGenoms[index] = temp;
        }
        loadedPets = new List<PreviewPet>();
        // At least nine genoms are needed here. Slot i sits at x = offset * (i - 4), so with an
        // offset of 1.5 the row spans -6 to 6 and slot 4 is at the origin.
        for (int i = 0; i < 9; i++)
        {
            PreviewPet blancpet = PetLoader.InstantiateBlancPetView(preGeneratedGenoms[i],
                                                                          new Vector3(offset * (i - 4), 0, 0),
                                                                          Quaternion.Euler(0, 0, 0));
            blancpet.PetView.gameObject.name += "__" + i;
            blancpet.PetView.transform.localScale = new Vector3(petScale, petScale, petScale);
            loadedPets.Add(blancpet);
        }
        this.isInitialized = true;
    }

    /// <summary>
    /// Selects the next.
    /// </summary>
    public void SelectNext()
    {
        if (this.isInitialized)
        {
            StartCoroutine(LoadNext());
        }
    }

    /// <summary>
    /// Selects the previous.
    /// </summary>
    public void SelectPrevious()
    {
        if (this.isInitialized)
        {
            StartCoroutine(LoadPrev());
        }
    }

    /// <summary>
    /// Gets the selected pet.
    /// </summary>
    /// <returns>The selected pet.</returns>
    public PreviewPet GetSelectedPet()
    {
        // Index 4 is the pet at the centre, both after Start and after each completed slide.
        return loadedPets[4];
    }

    /// <summary>
    /// Handles a swipe gesture.
    /// </summary>
    /// <param name="startPos">Start position.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="velocity">Velocity.</param>
    private void FingerGestures_OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        // A right swipe advances the selection and moves the row left, while a left swipe goes
        // back.
        if (direction == FingerGestures.SwipeDirection.Right && this.isInitialized)
        {
            this.SelectNext();
        }

        if (direction == FingerGestures.SwipeDirection.Left && this.isInitialized)
        {
            this.SelectPrevious();
        }
    }

    /// <summary>
    /// Loads the next.
    /// </summary>
    /// <returns>The next.</returns>
    private IEnumerator LoadNext()
    {
        if (this.isInitialized)
        {
            this.isInitialized = false;

            // The rightmost position is saved before anything moves, and the incoming pet is
            // placed there after the slide.
            Vector3 pos = this.loadedPets[this.loadedPets.Count - 1].PetView.transform.position;

            Destroy(this.loadedPets[0].PetView.gameObject);
            this.loadedPets.RemoveAt(0);

            float offsetMax = 0;
            // Each frame moves the row by offset * deltaTime, so a slide takes about one second.
            // The last step is trimmed so the total equals offset exactly: with 1.45 already moved
            // and a step of 0.1, the final step is 0.05.
            while (offsetMax < this.offset)
            {
                float offsetper = this.offset * Time.deltaTime;
                offsetMax += offsetper;
                if (offsetMax > this.offset)
                {
                    offsetper = offsetper - (offsetMax - this.offset);
                }

                foreach (PreviewPet pet in this.loadedPets)
                {
                    // Only x is kept from the current position, while y and z are reset to 0.
                    pet.PetView.transform.position = new Vector3(pet.PetView.transform.position.x - offsetper, 0, 0);
                }

                yield return null;
            }

            // The index wraps before it is used. With 20 genoms and current at 15, 15 + 5 = 20
            // exceeds 19, so current becomes -5 and the new pet uses genom 0.
            if (this.current+5 > this.preGeneratedGenoms.Count-1)
            {
                this.current -= this.preGeneratedGenoms.Count;
            }
            PreviewPet newpet = PetLoader.InstantiateBlancPetView(this.preGeneratedGenoms[current + 5], pos, Quaternion.Euler(0, 0, 0));
            this.current++;
            newpet.PetView.transform.localScale = new Vector3(petScale, petScale, petScale);
            this.loadedPets.Add(newpet);
   

            this.isInitialized = true;
        }
    }

    /// <summary>
    /// Loads the prev.
    /// </summary>
    /// <returns>The prev.</returns>
    private IEnumerator LoadPrev()
    {
        if (this.isInitialized)
        {
            this.isInitialized = false;

            Vector3 pos = this.loadedPets[0].PetView.transform.position;

            Destroy(this.loadedPets[this.loadedPets.Count - 1].PetView.transform.gameObject);
            this.loadedPets.RemoveAt(this.loadedPets.Count - 1);

            float offsetMax = 0;
            while (offsetMax < this.offset)
            {
                float offsetper = this.offset * Time.deltaTime;
                offsetMax += offsetper;
                if (offsetMax > this.offset)
                {
                    offsetper = offsetper - (offsetMax - this.offset);
                }

                foreach (PreviewPet pet in this.loadedPets)
                {
                    pet.PetView.transform.position = new Vector3(pet.PetView.transform.position.x + offsetper, 0, 0);
                }

                yield return null;
            }

            // This mirrors LoadNext's wrap. With 20 genoms and current at its starting value of 4,
            // current becomes 24, the new pet uses genom 19 and current ends at 23.
            if (current - 5 < 0)
            {
                current += preGeneratedGenoms.Count;
            }
            PreviewPet newpet = PetLoader.InstantiateBlancPetView(this.preGeneratedGenoms[current - 5], pos, Quaternion.Euler(0, 0, 0));
            this.current--;
            newpet.PetView.transform.localScale = new Vector3(petScale, petScale,petScale);
            // The new pet is inserted at the front so the list order keeps matching the
            // left-to-right order on screen.
            this.loadedPets.Insert(0, newpet);

            this.isInitialized = true;
        }
    }
}
