/*
 * Forwards each received event to the linked Eugen method of the same name, converting the
 * collider flag from int to bool.
 */
using UnityEngine;

public class EugenAniEventDelegator : MonoBehaviour
{
    public Eugen eugen;

    public void OnStartGroundFlame(int index)
    {
        eugen.OnStartGroundFlame(index);
    }

    public void OnStartMove()
    {
        eugen.OnStartMove();
    }

    public void OnChangeSortingLayer(int isShadowMode)
    {
        eugen.OnChangeSortingLayer(isShadowMode);
    }

    public void OnFireRangeProjectile()
    {
        eugen.OnFireRangeProjectile();
    }

    /// <summary>
    /// 1 enables the colliders; any other value disables them.
    /// </summary>
    public void OnSetEnableBodyColliders(int enabled)
    {
        eugen.OnSetEnableBodyColliders(enabled == 1);
    }

    public void OnStartXFlames()
    {
        eugen.OnStartXFlames();
    }

    public void OnFireBreathProjectile()
    {
        eugen.OnFireBreathProjectile();
    }
}
