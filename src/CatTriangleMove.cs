/*
 * Drives one cat of the first wave. It walks the waypoints from pointMove, waits stayTime at each,
 * and when the wait ends fires a randomised fan of bullets through the parent CatSpawner before
 * turning toward the next waypoint. Its death plays the hit explosion and camera shake, then
 * reports to CatSpawner.OnDieCatTriangle, which starts the line wave once both triangle cats are
 * down. Touching the player while alive deals a hit of 1000. Init must run on every reuse from the
 * pool because it resets the wait state and the body's facing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CatTriangleMove : EnemyObject
{
    public enum Direction
    {
        Left,
        Right,
    }

    public PointMove pointMove;

    public float stayTime = 1.0f;
    /// <summary>
    /// Fan settings forwarded to the spawner's RandomRangeProjectiles on each volley: centre angle
    /// in degrees, spread, base speed, bullet count and random speed variation.
    /// </summary>
    public float bulletAngle = -60;
    public float bulletRange = 30;
    public float bulletSpeed = 5;
    public int bulletCount = 10;
    public float bulletRandomSpeedRange = 2;

    private int m_ContinousHitCount;

    private float m_StayTimer;
    private bool m_IsArrived;
    private Direction m_Direction;
    private CatSpawner m_CatSpawner;

    public override void Init()
    {
        base.Init();

        if (m_CatSpawner == null) {
            m_CatSpawner = GetComponentInParent<CatSpawner>();
        }

        m_ContinousHitCount = 0;

        m_StayTimer = 0.0f;
        m_IsArrived = false;
        m_Direction = Direction.Left;
        pointMove.Init();

        // Identity rotation matches m_Direction = Left, so FlipHorizontally's 180-degree turns
        // stay consistent with the stored side.
        bodyTransform.rotation = Quaternion.identity;

        SetDirection();

        SetState(State.Move);
    }

    protected override void StartDie()
    {
        base.StartDie();
        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(transform.position);
        SceneSingleton<CameraManager>.Instance.Shake(0.4f, 0.3f, 0.017f);
        m_CatSpawner.OnDieCatTriangle();
        OnDeactive();
    }

    protected override void SetContinousHitColor()
    {
        m_ContinousHitCount++;
        // Only every third continuous hit reaches the base tint, for example hits 3, 6 and 9.
        if (m_ContinousHitCount % 3 == 0) {
            base.SetContinousHitColor();
        }
    }

    private void StartProjectiles()
    {
        m_CatSpawner.StartRandomRangeProjectiles(transform, bulletAngle, bulletRange, bulletSpeed, bulletCount, 0.0f, 1, bulletRandomSpeedRange);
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
        // A call with the side already held does nothing, so the body turns only on a real change.
        if (direction == m_Direction) {
            return;
        }
        m_Direction = direction;
        bodyTransform.Rotate(Vector3.up * 180.0f);
    }

    protected override void Update()
    {
        base.Update();

        if (m_IsArrived) {
            m_StayTimer += Time.deltaTime;
            if (m_StayTimer >= stayTime) {
                m_IsArrived = false;
                // Unlike the line cats, this cat fires only when a pause ends, never on arrival or
                // while moving.
                StartProjectiles();
                SetDirection();
            }
        }
        else {
            if (Utils.IsArrived(pointMove.targetPos, transform.position)) {
                m_IsArrived = true;
                m_StayTimer = 0.0f;
                // The next target is chosen on arrival, so SetDirection after the pause faces the
                // new waypoint.
                pointMove.GoNextTargetPos();
            }
            else {
                transform.position = Vector3.MoveTowards(transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player") && !IsDead()) {
            // Contact damage applies only while alive, so a dying cat cannot hit the player.
            m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 10.0f));
        }
    }
}
