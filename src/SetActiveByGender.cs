/*
 * Shows this object only when its gender matches the selected pet's, and treats Male as the match
 * when no pet is chosen.
 */
using UnityEngine;

public class SetActiveByGender : MonoBehaviour
{
    public Gender gender;

    private void OnEnable() 
    {
        if (TutorialData.SelectedPet != null)
        {
            gameObject.SetActiveRecursively(gender == TutorialData.SelectedPet.Gender);
        }
        else
        {
            gameObject.SetActiveRecursively(gender == Gender.Male);
        }
    }
}
