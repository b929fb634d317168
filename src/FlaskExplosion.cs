/*
 * A simple explosion that can burst into a ring of smaller explosions. SetSmallExplosion must run
 * first, because it supplies the count, the radius and the damage rate that OnSmallExplosion
 * reads. Each ring gets one fresh bomb id, and each small explosion deals a rounded fraction of
 * this explosion's damage.
 */
using UnityEngine;

public class FlaskExplosion : SimpleExplosion
{
    public GameObject smallExplosionObject;

    int m_SmallExplosionCount;
    float m_SmallExplosionRange;
    float m_SecondExplosionDamageRate;

    public void SetSmallExplosion(float secondExplosionDamageRate, int explosionCount, float explosionRange)
    {
        m_SmallExplosionCount = explosionCount;
        m_SmallExplosionRange = explosionRange;
        m_SecondExplosionDamageRate = secondExplosionDamageRate;
    }

    public void OnSmallExplosion()
    {
        // The circle is divided evenly: for example, 4 small explosions sit PI/2 radians apart.
        float interval = Mathf.PI * 2 / m_SmallExplosionCount;
        Vector3 position = Vector3.zero;
        // The ring starts straight below the centre and steps counterclockwise.
        float angle = -Mathf.PI / 2f;

        // The id is incremented once per ring, so every small explosion in the ring carries the
        // same bomb id.
        WeaponManager.primaryBombId++;
        int bombId = WeaponManager.primaryBombId;

        for (int i = 0; i < m_SmallExplosionCount; i++)
        {
            position.x = Mathf.Cos(angle) * m_SmallExplosionRange;
            position.y = Mathf.Sin(angle) * m_SmallExplosionRange;
            SimpleExplosion explosion = SceneSingleton<ExplosionManager>.Instance.StartExplosion(smallExplosionObject.name, transform.position + position).GetComponent<SimpleExplosion>();
            // For example, 100 damage at a rate of 0.35 gives 35, rounded to the nearest int.
            explosion.Init(Mathf.RoundToInt(m_Damage * m_SecondExplosionDamageRate), bombId, m_WeaponId);
            angle += interval;
        }

        SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.2f, 0.017f, true);
    }
}
