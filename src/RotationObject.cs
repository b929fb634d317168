/*
 * Spins the object about its Z axis at rotationSpeed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class RotationObject : MonoBehaviour {
    public float rotationSpeed = 60f;

    void Update() {
        transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
    }
}
