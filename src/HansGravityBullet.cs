/*
 * A bullet that stays put after Init until OnStartMove lets it travel in a straight line. It hits
 * the player for 1000, passing its direction and speed, and deactivates at a projectile boundary.
 */
using UnityEngine;

public class HansGravityBullet : MonoBehaviour
{
    public AudioClip fireClip;

    private Vector3 m_Direction;
    private float m_Speed;
    private bool m_IsMove;
    private bool m_IsFirstChild;

    public void Init(float angle, float speed, bool isFirstChild)
    {
        m_Direction = Utils.AngleToDirection(angle);
        m_Speed = speed;
        m_IsMove = false;
        m_IsFirstChild = isFirstChild;
    }

    // On animation event
    public void OnStartMove()
    {
        m_IsMove = true;
        // Only the first bullet in a gravity line plays the fire sound, so a line makes one sound
        // rather than one per bullet.
        if(m_IsFirstChild)
        {
            SoundManager.Instance.PlayEffect(fireClip);
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled && other.CompareTag("Player"))
        {
            BaseObject baseObject = other.GetComponentInParent<BaseObject>();
            if (baseObject != null)
            {
                // Direction and speed go into the HitInfo along with the damage and position.
                baseObject.OnHit(new HitInfo(1000, transform.position, m_Direction, m_Speed));
            }
        }
        if (other.CompareTag("ProjectileBoundary"))
        {
            gameObject.SetActive(false);
            return;
        }
    }

    private void Update()
    {
        if (!m_IsMove)
            return;

        transform.Translate(m_Direction * m_Speed * Time.deltaTime);
    }
}
