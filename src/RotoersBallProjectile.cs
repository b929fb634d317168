/*
 * Bouncing ball projectile for Rotoers. PostInit shrinks the map bounds by boundReduce and leaves
 * the ball inactive until the OnFinishStart animation event makes it live. Update then reflects
 * its direction off the shrunken left, right and bottom edges and a fixed top at y 1.7, before the
 * base projectile moves it. Each bounce plays a sound and counts toward the limit set in Init;
 * reaching it starts the die animation.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Rotoers(Large)에서 사용하는 공
/// </summary>
public class RotoersBallProjectile : Projectile
{
    private const float k_BoundYLimit = 1.7f;

    public AudioClip boundClip;

    public Animator animator;

    private Bounds m_MapBound;
    private int m_BouncedCount;
    private int m_BounceCount;

    public float boundReduce = 0.8f;

    //======= External

    public override void PostInit()
    {
        base.PostInit();
        m_MapBound = SceneSingleton<StageManager>.Instance.mapBounds;
        // A negative expand shrinks the size, half per side: with 0.8, a map spanning x -10..10
        // becomes -9.6..9.6.
        m_MapBound.Expand(-boundReduce);
        m_BouncedCount = 0;
        animator.SetTrigger(MetaData.k_Hash_Idle);
        m_IsLive = false;
    }

    public void Init(Vector3 position, float speed, float angle, int bounceCount)
    {
        m_BounceCount = bounceCount;
        base.Init(position, angle, speed, 0f, true, 0f, false, false); // Projectile.Init()에서 대부분의 값을 세팅.
    }

    public void OnFinishStart()
    {
        animator.SetTrigger(MetaData.k_Hash_Active);
        m_IsLive = true;
    }

    //======= Method

    protected override void Update()
    {
        if (!m_IsLive)
        {
            return;
        }

        // 방향이 왼쪽이면서 min.x가 볼의 포지션보다 크면, 혹은 방향이 오른쪽이면서 max.x가 볼의 포지션보다 작으면
        if ((m_Direction.x < 0 && m_MapBound.min.x > transform.position.x) || (m_Direction.x > 0 && m_MapBound.max.x < transform.position.x))
        {
            IncreaseBounceCount();
            m_Direction.x = -m_Direction.x;
        }
        // 방향이 아래 쪽이면서 min.y가 볼의 포지션보다 크면, 혹은 방향이 위 쪽이면서 1.7F가 볼의 포지션보다 작으면 
        else if ((m_Direction.y < 0 && m_MapBound.min.y > transform.position.y) || ((m_Direction.y > 0 && k_BoundYLimit < transform.position.y)))
        {
            IncreaseBounceCount();
            m_Direction.y = -m_Direction.y;
        }

        base.Update();
    }

    protected override void StartDie()
    {
        m_IsLive = false;
        animator.SetTrigger(MetaData.k_Hash_Die);
    }

    private void IncreaseBounceCount()
    {
        SoundManager.Instance.PlayEffect(boundClip);

        m_BouncedCount++;
        // A limit of 0 or 1 ends the ball on its first bounce.
        if (m_BouncedCount >= m_BounceCount)
        {
            StartDie();
        }
    }
}
