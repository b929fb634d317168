/*
 * Offsets an eye from its resting local position toward the player by up to moveRangeRadius in x
 * and y. Until a player object exists it only retries the lookup each frame.
 */
using UnityEngine;

public class HansEye : MonoBehaviour
{
    public float moveRangeRadius = 0.5f;

    private Transform m_TargetTransform;
    private Vector3 m_OriginalLocalPosition;
    private Vector3 m_Direction;

    private void Start()
    {
        m_OriginalLocalPosition = transform.localPosition;
    }

    private void Update()
    {
        if (m_TargetTransform == null)
        {
            if (SceneSingleton<StageManager>.Instance.playerObject != null)
            {
                m_TargetTransform = SceneSingleton<StageManager>.Instance.playerObject.transform;
            }
            return;
        }
        m_Direction = m_TargetTransform.position - transform.position;
        m_Direction.Normalize();
        // The direction is normalised before scaling, so the offset always has length up to the
        // radius; z is left unscaled.
        m_Direction.x *= moveRangeRadius;
        m_Direction.y *= moveRangeRadius;
        transform.localPosition = m_OriginalLocalPosition + m_Direction;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, moveRangeRadius * 2f);
    }
}
