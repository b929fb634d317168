/*
 * Spawns pairs of gravity bullets that spread outward symmetrically from the line's position, one
 * pair per interval, each bullet aimed at -90 degrees plus a random offset within ± the angle
 * range. After bulletCount pairs the line deactivates itself.
 */
using UnityEngine;

public class HansGravityLine : MonoBehaviour
{
    public AudioClip fireClip;
    public GameObject bulletObject;

    private ObjectPool m_ObjectPool;
    private int m_BulletCount;
    private float m_BulletDistance;
    private float m_BulletInterval;
    private float m_BulletSpeed;
    private float m_BulletAngleRange;
    private float m_ElapsedTime;
    private int m_MadeBulletCount;

    public void Init(ObjectPool objectPool, int bulletCount, float bulletDistance, float bulletInterval, float bulletSpeed, float bulletAngleRange)
    {
        m_ObjectPool = objectPool;
        m_BulletCount = bulletCount;
        m_BulletDistance = bulletDistance;
        m_BulletInterval = bulletInterval;
        m_BulletSpeed = bulletSpeed;
        m_BulletAngleRange = bulletAngleRange;
        // Seeded to a full interval so the first pair spawns on the first Update after Init.
        m_ElapsedTime = bulletInterval;
        m_MadeBulletCount = 0;

        SoundManager.Instance.PlayEffect(fireClip);
    }

    private void Update()
    {
        m_ElapsedTime += Time.deltaTime;
        if(m_ElapsedTime >= m_BulletInterval)
        {
            m_ElapsedTime -= m_BulletInterval;

            var position = transform.position;
            // The pair moves outward by bulletDistance each step; with 0.2, the pair at index 3
            // sits 0.6 either side of the line's x. At index 0 both bullets overlap at the centre.
            position.x += (m_MadeBulletCount * m_BulletDistance);
            var bullet1 = m_ObjectPool.GetObjectForType(bulletObject.name, position);
            bullet1.GetComponent<HansGravityBullet>().Init(Random.Range(-m_BulletAngleRange, m_BulletAngleRange) - 90f, m_BulletSpeed, m_MadeBulletCount == 0);

            position = transform.position;
            position.x -= (m_MadeBulletCount * m_BulletDistance);
            var bullet2 = m_ObjectPool.GetObjectForType(bulletObject.name, position);
            // Only the first bullet of the first pair is marked to play the sound.
            bullet2.GetComponent<HansGravityBullet>().Init(Random.Range(-m_BulletAngleRange, m_BulletAngleRange) - 90f, m_BulletSpeed, false);

            ++m_MadeBulletCount;
            if(m_MadeBulletCount >= m_BulletCount)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
