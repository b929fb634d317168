/*
 * Pins the object to targetPosition in world space every LateUpdate, overriding moves made earlier
 * that frame.
 */
using UnityEngine;

public class SetPositionWhenLateUpdate : MonoBehaviour {
    public Vector3 targetPosition = Vector3.zero;

    public void LateUpdate() {
        transform.position = targetPosition;
    }
}
