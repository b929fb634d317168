/*
 * Starts the idle animation after init, and on death clears the live flag and triggers the active
 * animation.
 */
using UnityEngine;

public class RoccoProjectile : Projectile
{
    public Animator animator;

    public override void PostInit()
    {
        animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    protected override void StartDie()
    {
        m_IsLive = false;
        animator.SetTrigger(MetaData.k_Hash_Active);
    }
}
