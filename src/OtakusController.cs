/*
 * Moves the otaku crowd along local x. MoveFoward sets a goal ahead of the current position, and
 * UpdateGame rushes toward it. Once it arrives, the goal falls back to the default and the crowd
 * drifts slowly back.
 */
using UnityEngine;

public class OtakusController : MonoBehaviour {

    public float backMoveSpeed = 0.05f;
    public float forwardMoveSpeed = 0.7f;
    public float forwardMoveDistance = 0.45f;

    /// <summary>
    /// Target x for UpdateGame. It is ahead of the current position after MoveFoward and is the
    /// default position otherwise.
    /// </summary>
    Vector3 m_GoalPosition;
    Vector3 m_DefaultLocalPosition;

    void Awake()
    {
        m_DefaultLocalPosition = transform.localPosition;
        m_GoalPosition = m_DefaultLocalPosition;
    }
    public void ResetPosition()
    {
        transform.localPosition = m_DefaultLocalPosition;
        m_GoalPosition = m_DefaultLocalPosition;
    }

    public void UpdateGame()
    {
        // Being left of the goal means a forward move is in progress. For example, from x=0
        // MoveFoward sets the goal to 0.45, which takes about 0.64s at 0.7/s. The slow return at
        // 0.05/s then takes about 9s.
        if (transform.localPosition.x < m_GoalPosition.x)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_GoalPosition, forwardMoveSpeed * Time.deltaTime);

            // After arrival, resetting the goal to the default sends the next frames into the slow
            // return branch.
            if (Utils.IsArrived(transform.localPosition, m_GoalPosition, 0.01f))
            {
                m_GoalPosition = m_DefaultLocalPosition;
            }
        }
        else
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_GoalPosition, backMoveSpeed * Time.deltaTime);
        }
    }

    public void MoveFoward()
    {
        // The goal is measured from the current position rather than the default, so hits that
        // come close together push the crowd further ahead.
        m_GoalPosition = transform.localPosition;
        m_GoalPosition.x += forwardMoveDistance;
    }

    


}
