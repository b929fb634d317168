using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Rotoers Small에서 공격 시 발사하는 총알
/// </summary>
public class RotoersBullet : Projectile
{
    public Animator animator;

    //===================

    public override void PostInit()
    {
        // Overrides PostInit without calling base, so only the animation trigger is reset.
        animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    public void OnFinishIdle()
    {
        animator.SetTrigger(MetaData.k_Hash_Active);
    }
}
