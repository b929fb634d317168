/*
 * Spawns Rotoers arms from a pool around a target transform, alternating right and left. Init
 * stores the target, count, interval and attack state and cancels pending spawns. AttackOneShot
 * then creates all the arms at once, while AttackWithInterval spawns the first immediately and
 * schedules the rest by Invoke. Each spawn picks a random point within targetWidth and
 * targetHeight of the target, pushes it targetOffset to its side, clamps it to boundsLimit when
 * that has a size, and hands the arm its Rotoers, state and facing.
 */
using UnityEngine;

/// <summary>
/// Rotoers에서 사용하는 팔을 관리해주는 Spawner
/// </summary>
public class RotoersSideArmSpanwer : MonoBehaviour
{
    public Rotoers rotoers;
    public GameObject rotoersAarmObject;
    public ObjectPool objectPool;
    public Bounds boundsLimit;

    private Transform m_TargetTransform;

    private MovingObject.State m_AttackState;
    private uint m_AttackIndex; // 짝/홀을 구분해서 오른/왼쪽을 정하기 위해 사용한다. 0부터 시작함.

    public float targetOffset = 3f;
    public float targetHeight = 3f;
    public float targetWidth = 1.4f;

    private int m_Count = 7;
    private float m_Interval = 0.2f;

    //======= External

    public void Init(Transform attackTransform, int newCount, float interval, MovingObject.State attackState)
    {
        // Drops any spawns still queued from a previous AttackWithInterval.
        CancelInvoke();

        m_TargetTransform = attackTransform;
        m_Count = newCount;
        m_Interval = interval;
        m_AttackState = attackState;
    }

    public void StopAttack()
    {
        CancelInvoke();
        // Resetting the counter makes the next wave start on the right again.
        m_AttackIndex = 0;
    }

    // 자체 method
    private void StartAttack()
    {
        //=====랜덤성=====

        Vector3 position = UnityEngine.Random.insideUnitSphere;
        // insideUnitSphere keeps x and y within -1..1, so the point stays within targetWidth and
        // targetHeight of the target.
        position.x *= targetWidth;
        position.y *= targetHeight;
        position += m_TargetTransform.position; // 파라미터로 넘어온 타겟 포지션을 기준으로 한다.

        // Post-increment, so indexes 0, 2, 4 go right and 1, 3 go left; the counter keeps running
        // across waves until StopAttack.
        bool isRightSide = (m_AttackIndex++) % 2 == 0; // 0이면 짝수. 0부터 시작함.

        if (isRightSide) // aim의 좌우 랜덤성 부여
        {
            position.x += targetOffset;
        }
        else
        {
            position.x -= targetOffset;
        }

        // A zero-size bounds disables clamping; when clamping applies, z is also set to 0.
        if (boundsLimit.size.x > 0f || boundsLimit.size.y > 0f)
            position = new Vector3(Mathf.Clamp(position.x, boundsLimit.min.x, boundsLimit.max.x), Mathf.Clamp(position.y, boundsLimit.min.y, boundsLimit.max.y), 0f);

        GameObject go = objectPool.GetObjectForType(rotoersAarmObject.name, position);
        RotoersArm arm = go.GetComponent<RotoersArm>();
        arm.SetAttack(rotoers, m_AttackState);
        arm.SetAttack34Value(isRightSide);
    }

    /// <summary>
    /// 지정 횟수만큼 한번에 생성
    /// </summary>
    public void AttackOneShot()
    {
        for (int i = 0; i < m_Count; i++)
        {
            StartAttack();
        }
    }

    /// <summary>
    /// 지정 횟수만큼 Interval을 두고 생성
    /// </summary>
    public void AttackWithInterval()
    {
        for (int i = 0; i < m_Count; i++)
        {
            if (i == 0)
            {
                StartAttack();
            }
            else
            {
                // Call i runs i * m_Interval seconds later: 0.2, 0.4, 0.6 and so on for a 0.2
                // interval. The method is looked up by name, so renaming StartAttack stops these
                // calls.
                Invoke("StartAttack", i * m_Interval);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // The boxes are drawn around the world origin, not around the target.
        Gizmos.DrawWireCube(new Vector3(targetOffset, 0f), new Vector3(targetWidth, targetHeight));
        Gizmos.DrawWireCube(new Vector3(-targetOffset, 0f), new Vector3(targetWidth, targetHeight));
    }
}
