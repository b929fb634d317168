using UnityEngine;

/// <summary>
/// Moves from start to goal with progress taken from the curve, scaling along with the same
/// progress value.
/// </summary>
public class AnimationCurveProjectile : MonoBehaviour
{
    public AnimationCurve moveCurve;
    public Transform bodyTransform;

    public Vector3 startScale = new Vector3(1f, 1f, 1f);
    public Vector3 endScale = new Vector3(3f, 3f, 1f);

    protected bool m_IsInMove;

    private Vector3 m_StartPosition;
    private Vector3 m_GoalPosition;
    private float m_RotationSpeed;

    private float m_CurveTotalTime;
    private float m_ElapsedTime;

    public void Init(Vector3 startPosition, Vector3 goalPosition, float rotationSpeed)
    {
        transform.position = startPosition;
        m_StartPosition = startPosition;
        m_GoalPosition = goalPosition;
        m_RotationSpeed = rotationSpeed;

        transform.localScale = startScale;

        // Curve time runs from 0 to the last key; Update evaluates the curve at the elapsed time
        // and stops at that key.
        m_CurveTotalTime = moveCurve[moveCurve.length - 1].time;
        m_ElapsedTime = 0f;

        m_IsInMove = true;
        PostInit();
    }

    protected virtual void PostInit()
    {
    }

    protected virtual void Update()
    {
        if (m_IsInMove == true)
        {
            // Elapsed time is passed to Evaluate as is, e.g. 0.5 s into a 2 s curve evaluates at
            // 0.5, so the curve's keys are read on their own time axis up to the last key's time.
            float rate = moveCurve.Evaluate(m_ElapsedTime);
            transform.position = Vector3.Lerp(m_StartPosition, m_GoalPosition, rate);
            transform.localScale = Vector3.Lerp(startScale, endScale, rate);

            if (bodyTransform != null && m_RotationSpeed != 0f)
            {
                bodyTransform.Rotate(Vector3.forward, m_RotationSpeed * Time.deltaTime);
            }
            
            m_ElapsedTime += Time.deltaTime;
            if (m_ElapsedTime >= m_CurveTotalTime)
            {
                // Snaps to the exact goal and scale so the result does not depend on frame timing.
                OnArrivedGoal();
            }
        }
    }

    protected virtual void OnArrivedGoal()
    {
        transform.position = m_GoalPosition;
        transform.localScale = endScale;
        m_IsInMove = false;
    }
}
