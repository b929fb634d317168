/*
 * Boss breath projectile whose death plays an animation, and whose event fires the second breath
 * burst from its own position through the linked Eugen.
 */
using UnityEngine;

public class EugenBreathProjectile : Projectile
{
    public Animator animator;
    private Eugen m_Eugen;
    public float bottomLimitReduce = 1f;

    public void SetData(Eugen eugen)
    {
        m_Eugen = eugen;
    }

    public override void PostInit()
    {
        animator.SetTrigger(MetaData.k_Hash_Idle);
        // If y plus life distance is below the bound plus bottomLimitReduce, life is set so the
        // two meet; for example, y -6, bound -5 and reduce 1 give 2.
        if (m_LifeDistance + transform.position.y 
            < SceneSingleton<StageManager>.Instance.playerAttackBounds.min.y + bottomLimitReduce)
        {
            m_LifeDistance = SceneSingleton<StageManager>.Instance.playerAttackBounds.min.y
                - transform.position.y + bottomLimitReduce;
        }
    }
    protected override void StartDie()
    {
        animator.SetTrigger(MetaData.k_Hash_Active);
        m_IsLive = false;
    }

    public void OnFireInverseProjectile()
    {
        m_Eugen.StartBreathProjectile2(transform);
    }

}
