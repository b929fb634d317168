/*
 * Restarts the bullet's animation from time zero whenever the projectile is initialised.
 */
using UnityEngine;

public class HansBullet3 : Projectile {
    public Animator animator;

    public override void PostInit() {
        base.PostInit();
        animator.Play(0, 0, 0.0f);
    }
}
