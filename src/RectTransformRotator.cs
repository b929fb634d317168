/*
 * Spins this object's RectTransform around its forward axis every frame at rotationSpeed degrees
 * per second; a negative speed spins it the other way.
 */
using UnityEngine;

[RequireComponent (typeof(RectTransform))]
public class RectTransformRotator : MonoBehaviour {
    public float rotationSpeed = 1f;

    private RectTransform m_TargetRectTransform;

    void Awake() {
        m_TargetRectTransform = GetComponent<RectTransform>();
    }
	
	void Update () {
        m_TargetRectTransform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
    }
}
