/*
 * Holds the object every LateUpdate at the world position captured by SetOriginalPosition; before
 * that call, it is held at the origin.
 */
using UnityEngine;

public class StayPosition : MonoBehaviour {
    private Vector3 m_OriginalPosition;

    public void SetOriginalPosition() {
        m_OriginalPosition = transform.position;
    }
    private void LateUpdate() {
        transform.position = m_OriginalPosition;
    }
}
