using System.Collections;
using UnityEngine;

/// <summary>
/// 제트스키 레이더+보트 병사 동일로직
/// </summary>
public class BoatSoldier : JetSkiSoldier
{
    // Attack 애니매이션 실행 speed 최소치
    private const float k_SplashAnimationMinSpeed = 0.5f;
    // Attack 애니매이션 실행 speed 최대치
    private const float k_SplashAnimationMaxSpeed = 2.0f;

    public GameObject jetSkiFireEffect2Object;

    public Animator jetSkiSplashAnimator;

    /// <summary>
    /// Outer pair spreads 10 degrees away from centre, inner pair 20 degrees towards it, around
    /// straight down at -90.
    /// </summary>
    public float projectileOutsideAngle = 10.0f;  // 바깥쪽 발사 범위 각도
    public float projectileInsideAngle = 20.0f;  // 안쪽 발사 범위 각도

    /// <summary>
    /// n연발 만큼 발사체 발사
    /// </summary>
    protected override IEnumerator FireBullet()
    {
        for (int i = 0; i < bulletCount; i++) {
            jetSkiFireEffectObject.SetActive(true);
            jetSkiFireEffect2Object.SetActive(true);
            // Four shots per round, two from each muzzle, e.g. -100 and -70 from the first and
            // -110 and -80 from the second.
            m_ShootingMapEnemyController.StartProjectile(bulletPrefab.name, jetSkiFireEffectObject.transform, -90.0f - projectileOutsideAngle, bulletSpeed);
            m_ShootingMapEnemyController.StartProjectile(bulletPrefab.name, jetSkiFireEffectObject.transform, -90.0f + projectileInsideAngle, bulletSpeed);
            m_ShootingMapEnemyController.StartProjectile(bulletPrefab.name, jetSkiFireEffect2Object.transform, -90.0f - projectileInsideAngle, bulletSpeed);
            m_ShootingMapEnemyController.StartProjectile(bulletPrefab.name, jetSkiFireEffect2Object.transform, -90.0f + projectileOutsideAngle, bulletSpeed);
            yield return new WaitForSeconds(bulletInterval);
        }
    }

    /// <summary>
    /// 물결 Scale 갱신
    /// </summary>
    protected override void UpdateSplashScale() {
        // 물결도 Y축 Map
        jetSkiWaveTransform.localScale = new Vector3(jetSkiWaveTransform.localScale.x,
            Utils.MapInterval(-m_MoveSpeed, SceneSingleton<StageManager>.Instance.shootingMapSpeed, 0, k_MinWave, 1), jetSkiWaveTransform.localScale.z);

        // Between 0.5 and 2.0 times animation speed depending on movement speed relative to the
        // map.
        jetSkiSplashAnimator.speed = Utils.MapInterval(-m_MoveSpeed, SceneSingleton<StageManager>.Instance.shootingMapSpeed, 0, k_SplashAnimationMinSpeed, k_SplashAnimationMaxSpeed);
    }
}
