/*
 * Pools and starts the boss's sub-enemy waves: first a pair of triangle-moving cats, then, once
 * both are down, a pair of line-moving cats, then a single call to the callback registered in
 * Init. It also lends its two projectile components to the cats, which call back into it to fire.
 * After the first full run, m_IsAppearAfterBoss stops the chain until Init clears it, so later
 * triangle waves started by the boss neither spawn line cats nor fire the callback again.
 */
using UnityEngine;

public class CatSpawner : ObjectPoolController
{
    public delegate void OnDieAllSubEnemyCallback();

    public GameObject catTriangleMoveFromLeft;
    public GameObject catTriangleMoveFromRight;
    public GameObject catLineMoveFromLeft;
    public GameObject catLineMoveFromRight;

    /// <summary>
    /// Set by Init. SachikaBoss passes OnFinishSubEnemyWaves here.
    /// </summary>
    private OnDieAllSubEnemyCallback m_DieAllSubEnemyCallback;

    private RandomRangeProjectiles m_RandomRangeProjectiles;
    private LinearProjectiles m_LinearProjectiles;

    private bool m_IsAppearAfterBoss;

    protected override void Awake()
    {
        base.Awake();
        m_RandomRangeProjectiles = GetComponent<RandomRangeProjectiles>();
        m_LinearProjectiles = GetComponent<LinearProjectiles>();
    }

    public void Init(OnDieAllSubEnemyCallback dieAllSubEnemyCallback)
    {
        base.Init();
        m_IsAppearAfterBoss = false;
        m_DieAllSubEnemyCallback = dieAllSubEnemyCallback;
    }

    public void StartCatTriangle()
    {
        // The pool is keyed by prefab name. The enemy script may sit on an inactive child, so the
        // search includes inactive objects before the child is activated and initialised.
        var clone = GetObject(catTriangleMoveFromLeft.name);
        var catTriangle = clone.GetComponentInChildren<CatTriangleMove>(true);
        catTriangle.gameObject.SetActive(true);
        catTriangle.Init();

        clone = GetObject(catTriangleMoveFromRight.name);
        catTriangle = clone.GetComponentInChildren<CatTriangleMove>(true);
        catTriangle.gameObject.SetActive(true);
        catTriangle.Init();
    }

    public void OnDieCatTriangle()
    {
        if (m_IsAppearAfterBoss) {
            return;
        }

        // Sums the hp of both triangle pools. The line wave starts only when the total is zero or
        // below, whichever cat died last.
        if (GetCatTrianglesHp() <= 0) {
            StartCatLine();
        }
    }

    public int GetCatTrianglesHp()
    {
        return GetMovingObjectsCurrentHp(catTriangleMoveFromLeft.name) + GetMovingObjectsCurrentHp(catTriangleMoveFromRight.name);
    }

    private void StartCatLine()
    {
        var clone = GetObject(catLineMoveFromLeft.name);
        var catLine = clone.GetComponentInChildren<CatLineMove>(true);
        catLine.gameObject.SetActive(true);
        catLine.Init();

        clone = GetObject(catLineMoveFromRight.name);
        catLine = clone.GetComponentInChildren<CatLineMove>(true);
        catLine.gameObject.SetActive(true);
        catLine.Init();
    }

    public void OnDieCatLine()
    {
        if (m_IsAppearAfterBoss) {
            return;
        }

        // Same zero-or-below rule for the line pair. Since the flag is then set, a later call
        // returns at the top.
        if (GetMovingObjectsCurrentHp(catLineMoveFromLeft.name) + GetMovingObjectsCurrentHp(catLineMoveFromRight.name) <= 0) {
            // Init must have registered the callback before the line wave can end.
            m_DieAllSubEnemyCallback();
            m_IsAppearAfterBoss = true;
        }
    }

    public void StartRandomRangeProjectiles(Transform attackTransform, float angle, float range, float speed, int count, float interval, int intervalCount, float randomSpeedRange)
    {
        m_RandomRangeProjectiles.Init(attackTransform, angle, range, speed, count, interval, intervalCount, randomSpeedRange);
        m_RandomRangeProjectiles.StartFire();
    }

    public void StartLinearProjectiles(Transform attackTransform, float speed)
    {
        // Both line cats share this one component, so each shot re-initialises it with the
        // caller's transform and speed before firing at -90 degrees.
        m_LinearProjectiles.Init(attackTransform, speed, 0.0f, false);
        m_LinearProjectiles.StartFire(attackTransform, -90.0f);
    }
}
