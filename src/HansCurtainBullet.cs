/*
 * Holds the settings for one pooled curtain bullet and, in OnFire, launches either a single
 * projectile or an even fan through the ProjectileController. It also deals 1000 damage to the
 * player on contact and deactivates itself at a projectile boundary.
 */
using UnityEngine;

public class HansCurtainBullet : MonoBehaviour
{
    public GameObject nameObject;
    private ProjectileController m_ProjectileController;
    private float m_FireAngle;
    private float m_Speed;
    private int m_SubBulletCount;
    private float m_SubBulletMaxAngle;
    private AudioClip m_FireClip;

    public void Init(ProjectileController projectileController, float fireAngle, float speed, int subBulletCount = 1, float subBulletMaxAngle = 10f, AudioClip fireClip = null)
    {
        m_ProjectileController = projectileController;
        m_FireAngle = fireAngle;
        m_Speed = speed;
        m_SubBulletCount = subBulletCount;
        m_SubBulletMaxAngle = subBulletMaxAngle;
        m_FireClip = fireClip;
    }

    public void OnFire()
    {
        // Only the first bullet of each curtain receives a clip from HansCurtainProjectiles; the
        // others pass null.
        SoundManager.Instance.PlayEffect(m_FireClip);
        if(m_SubBulletCount == 1)
        {
            m_ProjectileController.StartProjectile(nameObject.name, transform.position, m_FireAngle, m_Speed);
        }
        else
        {
            // The fan is centred on the fire angle. With an angle of 90, a width of 10 and 3
            // sub-bullets, it fires at 85, 90 and 95 degrees; a count of 1 takes the branch above
            // and avoids dividing by zero.
            float fireAngle = m_FireAngle - (m_SubBulletMaxAngle / 2f);
            for(int i = 0; i < m_SubBulletCount; ++i)
            {
                m_ProjectileController.StartProjectile(
                    nameObject.name,
                    transform.position,
                    fireAngle + i * (m_SubBulletMaxAngle / (m_SubBulletCount - 1)),
                    m_Speed);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.isActiveAndEnabled && other.CompareTag("Player"))
        {
            BaseObject baseObject = other.GetComponentInParent<BaseObject>();
            if (baseObject != null)
            {
                baseObject.OnHit(new HitInfo(1000, transform.position));
            }
        }
        // The boundary check runs whether or not the player was hit, so a bullet touching both
        // still deactivates.
        if (other.CompareTag("ProjectileBoundary"))
        {
            OnDeactive();
            return;
        }
    }

    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }
}
