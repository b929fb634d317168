/*
 * Forwards animation-event calls to the enemy object in target: each public method calls the
 * method of the same name on it. This lets clips playing on this object drive that enemy's state
 * changes. Every call requires target to be assigned.
 */
using UnityEngine;

// BaseEnemyObject를 상속받은 AI 오브젝트를 위한 애니메이션 델리게이터 스크립트.
public class AniEventDelegator2EnemyObject : MonoBehaviour
{ 
    // 자신이 속한 적 오브젝트
    public EnemyObject target;

    /// <summary>
    /// Each forwarder calls straight through with no null check, so an unassigned target throws on
    /// the first animation event that reaches it.
    /// </summary>
    public void OnFinishIdle()
    { target.OnFinishIdle(); }

    public void OnFinishProvoke()
    { target.OnFinishProvoke(); }

    public void OnFinishMove()
    { target.OnFinishMove(); }

    protected void OnFinishBeforeAttack()
    { target.OnFinishBeforeAttack(); }

    public void OnFinishAttack()
    { target.OnFinishAttack(); }

    public void OnFinishAfterAttack()
    { target.OnFinishAfterAttack(); }

    public void OnFinishBeforeAttack2()
    { target.OnFinishBeforeAttack2(); }

    public void OnFinishAttack2()
    { target.OnFinishAttack2(); }

    public void OnFinishAfterAttack2()
    { target.OnFinishAfterAttack2(); }

    public void OnFinishAttack3()
    { target.OnFinishAttack3(); }

    public void OnFinishAttack4()
    { target.OnFinishAttack4(); }

    public void OnFinishHit()
    { target.OnFinishHit(); }

    public void OnFinishDie()
    { target.OnFinishDie(); }

    public void OnFinishSolid()
    { target.OnFinishSolid(); }

    public void OnProvokeShake()
    { target.OnProvokeShake(); }
}
