/*
 * Serves as the base for bomb objects. It holds damage, weapon id and a dead flag, plays a random
 * clip from initClips on Init and from explosionClips on explosion, and on deactivation tells
 * WeaponManager to restore a charge with no delay.
 */
using UnityEngine;

public class PrimaryWeaponObject : BaseObject
{
    public AudioClip[] initClips;
    public AudioClip[] explosionClips;

    [SerializeField]
    protected int m_Damage;

    protected string m_WeaponId;

    protected bool m_IsDead;

    /// <summary>
    /// Subclasses set m_Damage before calling this, because the helmet increase is applied here to
    /// whatever m_Damage holds. m_IsDead is reset so a pooled object can explode again.
    /// </summary>
    protected void Init(string weaponId)
    {
        base.Init();
        m_WeaponId = weaponId;

        m_Damage = HelmetEffectManager.Instance.GetIncreasedPrimaryWeaponDamage(m_Damage, m_WeaponId);

        m_IsDead = false;

        if (initClips.Length == 0)
            return;

        PlayInitClip();
    }

    protected virtual void PlayInitClip()
    {
        // The integer Random.Range excludes its upper bound, so any index of initClips can be
        // picked.
        SoundManager.Instance.PlayEffect(initClips[Random.Range(0, initClips.Length)]);
    }

    protected void PlayExplosionSound()
    {
        if (explosionClips.Length == 0)
            return;

        SoundManager.Instance.PlayEffect(explosionClips[Random.Range(0, explosionClips.Length)]);
    }

    public override void OnDeactive()
    {
        base.OnDeactive();

        SceneSingleton<WeaponManager>.Instance.IncreaseBombRemainCount(0f);
    }
}
