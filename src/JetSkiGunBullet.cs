/*
 * A gun bullet that flies straight up and damages the first BaseObject it touches. Update moves it
 * by m_Speed per second and retires it once it is above the map's top edge. The trigger handler
 * retires it on a projectile boundary or after a hit. Each hit spawns dust, and every fourth hit
 * also spawns an extra effect.
 */
using UnityEngine;

public class JetSkiGunBullet : SecondaryWeaponObject {

	private int m_Damage;
    private int m_BombId;
	private Vector3 m_Speed = Vector3.zero;

    /// <summary>
    /// This field is static, so the fourth-hit count is shared by all bullets rather than kept per
    /// bullet.
    /// </summary>
    static int m_fireCount = 0;

    public void Init(int damage, float speed, int bombId, string weaponId)
	{
        Init(weaponId);

        m_Damage = damage;
		m_Speed.y = speed;
        m_BombId = bombId;
    }

	private void OnTriggerEnter2D(Collider2D other)
	{
        if(!other.isActiveAndEnabled)
			return;

        if(other.CompareTag("ProjectileBoundary"))
        {
            OnDeactive();
            return;
        }

        var enemy = other.GetComponentInParent<BaseObject>();
		if(enemy != null)
		{
            var result = enemy.OnHit(new HitInfo(m_Damage, transform.position, Vector3.up, m_Speed.y * 0.1f, m_BombId, m_WeaponId, true));
            // The hit sound plays only when OnHit reports true. Dust and deactivation happen
            // either way.
            if(result)
            {
                PlayExplosionSound();
            }

            SceneSingleton<ExplosionManager>.Instance.StartExplosion("ShootingHitDust", transform.position);
            
            m_fireCount++;

            if(m_fireCount % 4 == 0)
            {
                SceneSingleton<ExplosionManager>.Instance.StartExplosion("ShootingHitEffect", transform.position);
            }

            OnDeactive();
		}
	}

    protected override void PlayExplosionSound()
    {
        if(explosionClips.Length < 1)
            return;

        // The integer Random.Range excludes its upper bound, so any clip can be picked and no
        // index runs past the end.
        SoundManager.Instance.PlayEffect2(explosionClips[Random.Range(0, explosionClips.Length)]);
    }

    private void Update()
    {
        if(transform.position.y > SceneSingleton<StageManager>.Instance.mapBounds.max.y)
        {
            OnDeactive();
        }

        this.transform.Translate(m_Speed * Time.deltaTime);
    }
}
