/*
 * A projectile that moves like its base class but, once its life distance runs out, switches to an
 * active animation instead of vanishing. An animation event then plays an explosion sound, passes
 * the bullet to onDNADeactive (Hans fires a spread shot from it), and ends the bullet.
 */
using UnityEngine;
using System;

public class HansDNAProjectile : Projectile
{
    public Animator animator;
    public Action<GameObject> onDNADeactive;
    public AudioClip explosionClip;

    public override void PostInit()
    {
        base.PostInit();
        animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    protected override void Update()
    {
        if (m_IsLive == false)
            return;

        if (m_Speed != 0f)
            transform.Translate(m_Direction * m_Speed * Time.deltaTime);

        if (bodyTransform != null && m_RotationSpeed != 0f)
            bodyTransform.Rotate(Vector3.forward, m_RotationSpeed * Time.deltaTime);

        if (m_UseLifeDistance)
        {
            m_LifeDistance -= m_Speed * Time.deltaTime;
            if (m_LifeDistance <= 0f)
            {
                if (OnLifeDistanceDie != null)
                    OnLifeDistanceDie(this);

                // Clearing the flag keeps the countdown from firing the trigger again, while the
                // bullet keeps moving at its speed.
                m_UseLifeDistance = false;
                animator.SetTrigger(MetaData.k_Hash_Active);
            }
        }
    }

    // Animation Event
    public void OnFireSpreadDNA()
    {
        SoundManager.Instance.PlayEffect(explosionClip);
        onDNADeactive(gameObject);
        StartDie();
    }
}
