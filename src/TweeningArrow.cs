/*
 * Swings this object back and forth on local x by oscillationAmplitude, each leg taking
 * oscillationPeriod seconds, without end.
 */
using UnityEngine;

[AddComponentMenu("Tutorial/Arrow")]
public class TweeningArrow : MonoBehaviour
{
    public float oscillationAmplitude = 10f;
    public float oscillationPeriod = 0.25f;

    private void Start()
    {
        iTween.MoveBy(gameObject, iTween.Hash(
            "x", oscillationAmplitude,
            "time", oscillationPeriod,
            "islocal", true,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.linear
            ));
    }
}
