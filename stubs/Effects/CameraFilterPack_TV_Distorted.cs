// Stand-in for CameraFilterPack_TV_Distorted (Camera Filter Pack effect): a component with the members the game sets, no effect.
using UnityEngine;

public class CameraFilterPack_TV_Distorted : MonoBehaviour
{
}
