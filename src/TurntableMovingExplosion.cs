/*
 * Alternates trail explosions between two prefabs looked up by name in ExplosionManager:
 * odd-numbered calls use the sky prefab, even ones the purple.
 */
using UnityEngine;

public class TurntableMovingExplosion : MovingExplosion
{
    public GameObject trailExplosionPurplePrefab;
    public GameObject trailExplosionSkyPrefab;

    private int m_TrailExplosionCount;

    protected override void StartExplosion()
    {
        m_TrailExplosionCount++;
        if (m_TrailExplosionCount % 2 == 0)
            SceneSingleton<ExplosionManager>.Instance.StartExplosion(trailExplosionPurplePrefab.name, transform.position);
        else
            SceneSingleton<ExplosionManager>.Instance.StartExplosion(trailExplosionSkyPrefab.name, transform.position);
    }
}
