/*
 * Bomb dropped by a drone: OnStartExplosion hides it and triggers a circle explosion, a camera
 * shake and a sound.
 */
using UnityEngine;

public class DroneBomb : SecondaryWeaponObject
{
    int                 m_Damage;

    public void Init( int damage, string weaponId )
    {   
        Init( weaponId );
        m_Damage = damage;
    }

    public void OnStartExplosion()
    {
        gameObject.SetActive(false);
        // The pre-increment gives each explosion a fresh shared bomb id.
        SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion( transform.position, m_Damage, ++WeaponManager.secondaryBombId, m_WeaponId, 1f );
        SceneSingleton<CameraManager>.Instance.Shake(0.15f, 0.5f, 0.017f, true);
        PlayExplosionSound();
    }
}
