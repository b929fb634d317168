// Stand-in for Colorful (Colorful FX camera effects): components with the members the game sets, no effect.
using UnityEngine;

namespace Colorful
{
    public class Glitch : MonoBehaviour
    {
    }

    public class AnalogTV : MonoBehaviour
    {
    }
}
