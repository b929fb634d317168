/*
 * Each frame, runs the disappear update and eases the object from its start position toward a
 * fixed point distance units along direction.
 */
using UnityEngine;

public class Oil : DisappearObject {
    private float m_DampingTime;
    private Vector3 m_TargetPosition;
    private Vector3 m_CurrentVelocity;

    public void Init(Vector3 position, Vector3 direction, float time, float distance)
    {
        Init();

        transform.position = position;
        m_DampingTime = time;
        // direction is not normalized, so its length also multiplies the travel distance.
        m_TargetPosition = position + direction * distance;
    }

    protected override void Update()
    {
        UpdateDisappear();
        transform.position = Vector3.SmoothDamp(transform.position, m_TargetPosition, ref m_CurrentVelocity, m_DampingTime);
    }
}
