// Stand-in for UnityStandardAssets.ImageEffects (Unity Standard Assets camera effects): components with the members the game sets, no effect.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour
    {
    }

    public class NoiseAndScratches : MonoBehaviour
    {
    }

    public class ColorCorrectionCurves : MonoBehaviour
    {
        public float saturation = 1.0f;
    }
}
