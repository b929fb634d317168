/*
 * Forwards animation events to Helga: Unity animation events call methods on components of the
 * animator's own GameObject, and each phase's body animator lives on its own object. This
 * component sits there and passes every event, with its index argument where there is one, to the
 * Helga method of the same name.
 */
using UnityEngine;

/// <summary>
/// Animator가 붙은 오브젝트의 Animation Event를 Helga로 전달하는 delegator
/// </summary>
public class HelgaAniEventDelegator : MonoBehaviour
{
    public Helga helga;

    /// <summary>
    /// Ends an evade; Helga ignores it when no evade is running.
    /// </summary>
    public void OnFinishEvade()
    {
        helga.OnFinishEvade();
    }

    /// <summary>
    /// 거미줄
    /// </summary>
    public void OnStartSpiderWeb()
    {
        helga.OnStartSpiderWeb();
    }

    /// <summary>
    /// 원 빙글빙글
    /// </summary>
    public void OnStartCircleGroupProjectile()
    {
        helga.OnStartCircleGroupProjectile();
    }

    public void OnStartCircleGroupProjectile2()
    {
        helga.OnStartCircleGroupProjectile2();
    }

    public void OnStartCircleProjectile()
    {
        helga.OnStartCircleProjectile();
    }

    public void OnStartLittleSpider()
    {
        helga.OnStartLittleSpider();
    }

    public void OnMakeAttack3Effect()
    {
        helga.OnMakeAttack3Effect();
    }

    public void OnPlayProvokeClip(int index)
    {
        helga.OnPlayProvokeClip(index);
    }

    public void OnPlayAttack2Sound()
    {
        helga.OnPlayAttack2Sound();
    }

    public void OnPlayAttackSound()
    {
        helga.OnPlayAttackSound();
    }

    public void OnPlayFootStepSound(int index)
    {
        helga.OnPlayFootStepSound(index);
    }
}
