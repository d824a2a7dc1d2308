// Stand-in for the NGUI slider the game names NUISlider: only the value the game writes.
using UnityEngine;

public class NUISlider : MonoBehaviour
{
    public float sliderValue;
}
