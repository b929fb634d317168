/*
 * Drives one cat enemy of the second wave. It travels between the waypoints supplied by pointMove,
 * pauses stayTime seconds at each one, and fires straight bullets through the parent CatSpawner,
 * both on arrival and after every attackDistanceInterval of horizontal travel. Once disappearTime
 * has passed, it heads back to m_OriginalPosition and removes itself without the death effects.
 * Both ways out, being killed and leaving, report to CatSpawner.OnDieCatLine so the spawner can
 * check whether the wave is over. Init must run on every reuse, since it resolves the spawner and
 * resets the timers and flags that Update relies on.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CatLineMove : EnemyObject
{
    public enum Direction
    {
        Left,
        Right,
    }

    public PointMove pointMove;

    public float stayTime = 1.0f;
    public float disappearTime = 3.0f;
    public float bulletSpeed = 5.0f;
    /// <summary>
    /// Horizontal distance in world units the cat must cover between shots while moving. With 0.5
    /// and 0.2 units per frame, the third frame reaches 0.6 and fires, and the 0.1 excess is
    /// dropped because the counter resets to zero.
    /// </summary>
    public float attackDistanceInterval = 0.5f;

    private int m_ContinousHitCount;

    private float m_StayTimer;
    private bool m_IsArrived;
    private Direction m_Direction;
    private CatSpawner m_CatSpawner;
    private float m_prevX;
    private float m_MoveDistance;

    /// <summary>
    /// Counts up from Init. Once it passes disappearTime, the next waypoint arrival switches the
    /// cat to its leaving leg.
    /// </summary>
    private float m_DisappearTimer;
    private bool m_IsDisappear;

    public override void Init()
    {
        base.Init();

        if (m_CatSpawner == null) {
            m_CatSpawner = GetComponentInParent<CatSpawner>();
        }

        m_ContinousHitCount = 0;

        m_DisappearTimer = 0.0f;
        m_IsDisappear = false;

        m_StayTimer = 0.0f;
        m_IsArrived = false;
        m_Direction = Direction.Left;
        // Baseline for the horizontal distance measured in the first moving frame.
        m_prevX = transform.position.x;

        pointMove.Init();

        // Identity rotation matches m_Direction = Left, which keeps the stored side and the body
        // in step for FlipHorizontally.
        bodyTransform.rotation = Quaternion.identity;

        SetDirection();

        SetState(State.Move);
    }

    protected override void StartDie()
    {
        base.StartDie();
        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(transform.position);
        SceneSingleton<CameraManager>.Instance.Shake(0.4f, 0.3f, 0.017f);
        m_CatSpawner.OnDieCatLine();
        OnDeactive();
    }

    protected override void SetContinousHitColor()
    {
        m_ContinousHitCount++;
        // Only every third continuous hit tints the cat, so hits 3, 6 and 9 reach the base call.
        if (m_ContinousHitCount % 3 == 0) {
            base.SetContinousHitColor();
        }
    }

    private void StartProjectiles()
    {
        m_CatSpawner.StartLinearProjectiles(transform, bulletSpeed);
    }

    private void SetDirection()
    {
        if (transform.position.x < pointMove.targetPos.x) {
            FlipHorizontally(Direction.Right);
        }
        else if (transform.position.x > pointMove.targetPos.x) {
            FlipHorizontally(Direction.Left);
        }
    }

    private void FlipHorizontally(Direction direction)
    {
        // Each real change of side turns the body 180 degrees about Y, so repeated calls with the
        // same side leave it as it is.
        if (direction == m_Direction) {
            return;
        }
        m_Direction = direction;
        bodyTransform.Rotate(Vector3.up * 180.0f);
    }

    protected override void Update()
    {
        base.Update();

        m_DisappearTimer += Time.deltaTime;

        if (m_IsArrived) {
            m_StayTimer += Time.deltaTime;
            // After the pause, the distance counter restarts and the body turns toward the
            // waypoint chosen on arrival.
            if (m_StayTimer >= stayTime) {
                m_IsArrived = false;
                m_MoveDistance = 0.0f;
                SetDirection();
            }
        }
        else {
            // While leaving, the target is the spawn position instead of the next waypoint.
            var targetPos = m_IsDisappear ? m_OriginalPosition : pointMove.targetPos;
            if (Utils.IsArrived(targetPos, transform.position)) {
                if (m_IsDisappear) {
                    // Leaving sets hp to zero without StartDie, so no explosion or camera shake
                    // plays, but the spawner's hp sum still counts this cat as gone.
                    m_Hp = 0;
                    m_CatSpawner.OnDieCatLine();
                    OnDeactive();
                }
                else {
                    // The leaving flag is set only here, so the cat still pauses and fires at this
                    // last waypoint before it heads home.
                    if (m_DisappearTimer > disappearTime) {
                        m_IsDisappear = true;
                    }
                    m_IsArrived = true;
                    m_StayTimer = 0.0f;
                    pointMove.GoNextTargetPos();

                    StartProjectiles();
                }
            }
            else {
                transform.position = Vector3.MoveTowards(transform.position, targetPos, m_Speed * Time.deltaTime);
                // Only the change in x counts toward the shot interval, so a purely vertical leg
                // never triggers distance shots.
                m_MoveDistance += Mathf.Abs(transform.position.x - m_prevX);

                if (m_MoveDistance >= attackDistanceInterval) {
                    m_MoveDistance = 0.0f;
                    StartProjectiles();
                }

                m_prevX = transform.position.x;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player") && !IsDead()) {
            m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 10.0f));
        }
    }
}
