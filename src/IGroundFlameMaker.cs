using UnityEngine;

/// <summary>
/// A flame weapon controller that leaves burning ground where its flames land; a Flame finds it in
/// its parents.
/// </summary>
public interface IGroundFlameMaker
{
    GameObject StartGroundFlame(Vector3 position);
}
