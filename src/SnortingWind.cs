/*
 * Moves a wind sprite straight down at 22 units per second and sends it back to its start once it
 * falls more than 7 units below, so it loops as a stream. Init sets the start and a separate
 * current position, so several winds can be spaced along the same path.
 */
using UnityEngine;

public class SnortingWind : MonoBehaviour
{
    private const float k_Speed = 22f;
    private const float k_EndPositionOffsetY = 7f;

    private Vector3 m_StartPosition;
    private Vector3 m_EndPosition;

    public void Init(Vector3 startPosition, Vector3 currentPosition)
    {
        m_StartPosition = startPosition;
        m_EndPosition = startPosition + Vector3.down * k_EndPositionOffsetY;

        transform.position = currentPosition;
    }

    private void Update()
    {
        transform.position += Vector3.down * k_Speed * Time.deltaTime;

        if (transform.position.y < m_EndPosition.y)
        {
            transform.position = m_StartPosition;
        }
    }
}
