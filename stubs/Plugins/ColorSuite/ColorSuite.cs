// Stand-in for ColorSuite (the Colorsuite colour-grading image effect): a camera component that
// keeps its settings; nothing is drawn, so they change no picture.
using UnityEngine;

public class ColorSuite : MonoBehaviour
{
    public float colorTemp;

    public float saturation = 1.0f;
}
