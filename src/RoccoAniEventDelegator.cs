/*
 * Forwards each of its four public calls to the same-named method on the assigned rocco, so events
 * raised on another object reach it.
 */
using UnityEngine;

public class RoccoAniEventDelegator : MonoBehaviour
{
    public Rocco rocco;

    public void OnStartPoisonBomb()
    {
        rocco.OnStartPoisonBomb();
    }

    public void OnStartAttack2Projectile()
    {
        rocco.OnStartAttack2Projectile();
    }

    public void OnAttack3Rush()
    {
        rocco.OnAttack3Rush();
    }

    public void OnAttack4ProjectileStart()
    {
        rocco.OnAttack4ProjectileStart();
    }
}
