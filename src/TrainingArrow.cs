/*
 * Fades the object's colour to a fully transparent grey and back, forever, with each leg taking
 * timeToAnim seconds.
 */
using UnityEngine;

public class TrainingArrow : MonoBehaviour
{
    public float timeToAnim = 1f;
    Color transparentWhite = new Color(0.5f, 0.5f, 0.5f, 0f);

    void Start()
    {
        iTween.ColorTo(gameObject, iTween.Hash(
                                       "color", transparentWhite,
                                       "time", timeToAnim,
                                       "looptype", iTween.LoopType.pingPong));
    }
}
