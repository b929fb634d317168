/*
 * A drum projectile. It plays a spin sound on either Init and shakes the camera lightly every
 * frame while active. On death it deactivates and plays an explosion sound, a stronger shake and a
 * hit explosion at its position. Touching an Obstacle kills it at once, and any other trigger gets
 * the base projectile handling.
 */
using UnityEngine;

public class Waltz2Drum1 : Projectile
{
    public AudioClip explosionClip;
    public AudioClip spinClip;
    public float explosionShakeTime = 0.3f;
    public float explosionShakeIntensity = 0.3f;
    public float rollingShakeIntensity = 0.1f;

    public override void Init(Vector3 position, float angle, float speed, float rotationSpeed, bool invincible, float lifeDistance = 0, bool isLookDirectionAtStart = false, bool isMoveRotateDirection = false)
    {
        base.Init(position, angle, speed, rotationSpeed, invincible, lifeDistance, isLookDirectionAtStart, isMoveRotateDirection);
        SoundManager.Instance.PlayEffect(spinClip);
    }

    public override void Init()
    {
        base.Init();
        SoundManager.Instance.PlayEffect(spinClip);
    }

    protected override void StartDie()
    {
        base.StartDie();

        // The drum is deactivated before the effects run; its transform.position is still read
        // afterwards to place the hit explosion.
        OnDeactive();

        // The no-overlap call keeps several drums dying together from stacking the same explosion
        // clip.
        SoundManager.Instance.PlayEffectNoOverlap(explosionClip, 0.5f);
        SceneSingleton<CameraManager>.Instance.Shake(explosionShakeTime, explosionShakeIntensity, 0.017f, true);
        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(transform.position);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Obstacle"))
        {
            StartDie();
        }
        else
        {
            base.OnTriggerEnter2D(other);
        }
    }

    protected override void Update()
    {
        base.Update();
        // Issuing a new short shake every frame produces a continuous rumble for as long as the
        // drum updates.
        SceneSingleton<CameraManager>.Instance.Shake(0.05f, rollingShakeIntensity, 0.017f, true);
    }
}
