/*
 * Empty component marked to run in edit mode. It defines no behavior.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DamagedSpriteChangerLateSetter : MonoBehaviour
{
}
