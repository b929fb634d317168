/*
 * Runs a projectile whose death only stops it and plays the animator's active trigger rather than
 * deactivating it. PostInit sets the idle trigger on each launch, and the root rotation can be
 * reset on death.
 */
using UnityEngine;

public class ProjectileAniTriggerActiveWhenDie : Projectile
{
    public Animator animator;

    public bool defaultRotationWhenDie = true;

    public override void PostInit()
    {
        animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    protected override void StartDie()
    {
        m_IsLive = false;
        animator.SetTrigger(MetaData.k_Hash_Active);

        if(defaultRotationWhenDie)
        {
            transform.localRotation = Quaternion.identity;
        }
    }
}
