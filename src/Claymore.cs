/*
 * Handles a planted mine that shows its guide line, waits k_FireDelay seconds, then explodes once
 * and returns to the pool. Init stops any earlier countdown and starts a new one. StartDie sets
 * off the big circle explosion, a trail explosion, a camera shake and a sound before calling
 * OnDeactive.
 */
using System.Collections;
using UnityEngine;

public class Claymore : PrimaryWeaponObject
{
    const float k_FireDelay = 2.4f;
    public Transform explosionTransform;
    public GameObject guideLineObject;
    public GameObject claymoreExplosionPrefab;
    SortingOrderOnce m_SortingOrderOnce;

    protected override void Awake()
    {
        // Caches the SortingOrderOnce component so Init can reset it each time the mine is reused
        // from the pool.
        m_SortingOrderOnce = GetComponent<SortingOrderOnce>();
    }

    public void Init(int newDamage, string weaponId)
    {
        // Stopping earlier coroutines means a reused mine never keeps an old countdown.
        StopAllCoroutines();
        m_Damage = newDamage;
        Init(weaponId);
        m_SortingOrderOnce.Reset();
        StartCoroutine(StartFire());
    }

    IEnumerator StartFire()
    {
        guideLineObject.SetActive(true);
        yield return new WaitForSeconds(k_FireDelay);
        StartDie();
    }

    protected override void StartDie()
    {
        base.StartDie();
        StartExplosion();
        OnDeactive();
    }

    void StartExplosion()
    {
        // A fresh primary bomb id is taken for each mine and passed to its big explosion.
        WeaponManager.primaryBombId++;
        GameObject go = SceneSingleton<ExplosionManager>.Instance.StartExplosion(claymoreExplosionPrefab.name, explosionTransform.position);
        BigCircleExplosion circleExplosion = go.GetComponent<BigCircleExplosion>();
        circleExplosion.Init(m_Damage, WeaponManager.primaryBombId, m_WeaponId);

        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(explosionTransform.position, 1f);
        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.4f, 0.017f, true);

        PlayExplosionSound();
    }
}
