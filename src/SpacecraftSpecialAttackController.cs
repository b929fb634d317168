/*
 * Fires one pooled special bullet per activation from just above the player, passing it the damage
 * and timing settings. Each shot uses up one shot of the weapon. Once no shots remain, the
 * player's attack ends at once.
 */
using UnityEngine;

public class SpacecraftSpecialAttackController : CountSecondaryWeaponController
{
    private readonly Vector3 k_StartPosition = new Vector3(0, 0.3f);

    public GameObject projectileObject;
    public float bulletSpeed = 3.0f;
    public float bulletStaySpeedRate = 0.3f;
    public float bulletStayTime = 3.0f;
    public float bulletAttackInterval = 1.0f;

    public override void Init()
    {
        base.Init();
        SetButtonInteractable();

        SetGageBar((int)m_RemainedFireCount, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountSlot);
        OnGageBar();
    }

    public override void StartWeapon(Vector3 position)
    {
        PlayStartWeaponSound();
        ShotProjectile();
    }

    public override void StopWeapon()
    {
        m_Player.OnFinishAttack();
    }

    bool ShotProjectile()
    {
        GameObject projectile = GetObject(projectileObject.name);
        projectile.transform.position = m_Player.transform.position + k_StartPosition;
        SpacecraftSpecialBullet bullet = projectile.GetComponent<SpacecraftSpecialBullet>();
        bullet.Init(damage, bulletAttackInterval, bulletSpeed, bulletStaySpeedRate, bulletStayTime, m_WeaponId);

        DecreaseFireCount();

        // canUse is read after decrementing, so the shot that uses up the last round also ends the
        // attack.
        if (!canUse)
        {
            StopWeapon();
            return false;
        }
        return true;
    }
}
