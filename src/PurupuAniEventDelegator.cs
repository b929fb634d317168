using UnityEngine;

/// <summary>
/// Forwards animation events from the animator's child object to Purupu, which holds the logic.
/// </summary>
public class PurupuAniEventDelegator : MonoBehaviour
{
    public Purupu purupu;

    public void FireProjectile1(int index)
    {
        purupu.FireProjectile1(index);
    }

    public void FireProjectile2(int index)
    {
        purupu.FireProjectile2(index);
    }

    //anim event
    public void ProvokeEffect(int kind)
    {
        purupu.ProvokeEffect(kind);
    }

    //anim event
    public void CoustomEvent1(int kind) // kind = 0 : 불필라 시작. kind = 1 : 불필라 끝.
    {
        purupu.CoustomEvent1(kind);
    }

    //anim event
    public void CoustomEvent2(int kind)
    {
        purupu.CoustomEvent2(kind);
    }
}
