/*
 * Once the selector is initialized, a tap stores the chosen pet in TutorialData before the base
 * view handles the input.
 */
using UnityEngine;

public class PetSelectionTutorialView : SimpleTutorialView
{
    public PetSelector petSelector;

    protected override void InputDelegate(ref POINTER_INFO ptr)
	{
        if (petSelector.IsInitialized)
        {
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            {
                TutorialData.SelectedPet = petSelector.GetSelectedPet();
            }

            base.InputDelegate(ref ptr);
        }
	}
}
