/*
 * Spawns explosion, hit and fragment effects from a child ObjectPool, where each effect type is
 * looked up by its prefab name. Prefabs are registered through Load. Each Start method takes a
 * pooled object of a fixed type name, places it, and hands the call's parameters to that object's
 * own Init component. Init stops pending invokes and coroutines and then calls Reset, which
 * deactivates every pooled child and rewinds the fragment counter, so effects from a previous run
 * vanish at once.
 */
using UnityEngine;

public class ExplosionManager : SceneSingleton<ExplosionManager> {
    /// <summary>
    /// Chance, compared with Random.value, that StartSubExplosion picks the large variant; 0.2
    /// means about one sub explosion in five.
    /// </summary>
    const float k_SubLargeExplosionShowRate = 0.2f;
    /// <summary>
    /// Integer Random.Range excludes its maximum, so StartFragments spawns 15, 16 or 17 fragments,
    /// never 18.
    /// </summary>
    const int k_FragmentMinCount = 15;
    const int k_FragmentMaxCount = 18;
    const float k_ParticleMinSpeed = 5f;
    const float k_ParticleMaxSpeed = 6f;
    const float k_ParticleHeightSpeedMinRate = 0.4f;
    const float k_ParticleHeightSpeedMaxRate = 0.6f;
    ObjectPool m_ObjectPool;

    public GameObject[] enemyFragmentArray;
    /// <summary>
    /// Counts fragments spawned since the last Reset and picks the next fragment prefab in
    /// StartFragment.
    /// </summary>
    protected int m_ParticleCount;
    ShootingMapMoving m_ShootingMapMoving;

    void Awake() {
        // The pool is found on a child object, so every other method depends on Awake having run
        // first.
        m_ObjectPool = GetComponentInChildren<ObjectPool>();
    }

    /// <summary>
    /// willGrow is passed straight to the pool entry. A type name must be registered here before
    /// any Start method can fetch it.
    /// </summary>
    public void Load(GameObject gameObject, int count, bool willGrow = true) {
        m_ObjectPool.AddEntry(gameObject, count, willGrow);
    }

    public virtual void Init() {
        CancelInvoke();
        StopAllCoroutines();

        Reset();
    }

    public virtual void Reset() {
        Utils.DeactiveChildrens(m_ObjectPool.transform);
        m_ParticleCount = 0;
    }

    public GameObject StartStickBombExplosion(Vector3 position) {
        // This type is fetched without a position; the position goes to StickBombExplosion.Init
        // instead.
        GameObject explosion = m_ObjectPool.GetObjectForType("StickBombExplosion");
        StickBombExplosion stickBombExplosion = explosion.GetComponent<StickBombExplosion>();
        stickBombExplosion.Init(position);

        return explosion;
    }

    public GameObject StartMovingExplosion(Vector3 position, float angle, float speed, float lifeTime, int damage, int bombId, string weaponId) {
        GameObject explosion = m_ObjectPool.GetObjectForType("MovingExplosion", position);
        MovingExplosion movingExplosion = explosion.GetComponent<MovingExplosion>();
        movingExplosion.Init(angle, speed, lifeTime, damage, bombId, weaponId);

        return explosion;
    }

    public GameObject StartSmallCircleExplosion(Vector3 position, int damage, int bombId, string weaponId, float scale = 1f) {
        GameObject explosion = m_ObjectPool.GetObjectForType("CircleExplosion_Small", position);
        CircleExplosion circleExplosion = explosion.GetComponent<CircleExplosion>();
        circleExplosion.Init(damage, bombId, weaponId, scale);

        return explosion;
    }

    public GameObject StartCircleExplosion(Vector3 position, int damage, int bombId, string weaponId, float scale = 1f) {
        GameObject explosion = m_ObjectPool.GetObjectForType("CircleExplosion", position);
        CircleExplosion circleExplosion = explosion.GetComponent<CircleExplosion>();
        circleExplosion.Init(damage, bombId, weaponId, scale);

        return explosion;
    }

    public GameObject StartBigCircleExplosion(Vector3 position, int damage, int bombId, string weaponId) {
        GameObject explosion = m_ObjectPool.GetObjectForType("BigCircleExplosion", position);
        BigCircleExplosion bigCircleExplosion = explosion.GetComponent<BigCircleExplosion>();
        bigCircleExplosion.Init(damage, bombId, weaponId);

        return explosion;
    }

    public GameObject StartExplosion(string explosionObjectName, Vector3 position) {
        GameObject explosion = m_ObjectPool.GetObjectForType(explosionObjectName, position);

        return explosion;
    }

    public GameObject StartTrailExplosion(Vector3 position, float scale = 1f, int sortingOrder = 0) {
        GameObject explosion = m_ObjectPool.GetObjectForType("TrailExplosion", position);
        TrailExplosion trailExplosion = explosion.GetComponent<TrailExplosion>();
        trailExplosion.Init(scale, sortingOrder);

        return explosion;
    }

    public GameObject StartHitExplosion(Vector3 position) {
        GameObject explosion = m_ObjectPool.GetObjectForType("HitExplosion", position);
        HitExplosion hitExplosion = explosion.GetComponent<HitExplosion>();
        hitExplosion.Init();

        return explosion;
    }

    public GameObject StartSubExplosion(Vector3 position) {
        // A Random.value below 0.2 picks the large variant: 0.15 gives SubLargeExplosion and 0.5
        // gives SubSmallExplosion.
        string objName = (Random.value < k_SubLargeExplosionShowRate)? "SubLargeExplosion" : "SubSmallExplosion";
        GameObject explosion = m_ObjectPool.GetObjectForType(objName, position);

        return explosion;
    }

    public void StartFragments(Vector3 position) {
        float angle = 0f;
        int fragmentCount = Random.Range(k_FragmentMinCount, k_FragmentMaxCount);

        for (int i = 0; i < fragmentCount; i++) {
            // Each fragment gets its own random heading over the full circle, which is then turned
            // into a direction vector.
            angle = Random.Range(0.0f, 360.0f);
            Vector3 direction = Utils.AngleToDirection(angle);

            float speed = Random.Range(k_ParticleMinSpeed, k_ParticleMaxSpeed);
            // Vertical launch speed is 40 to 60 percent of the horizontal speed, so speed 5.5 with
            // rate 0.5 gives 2.75. Every fragment starts at height 0.
            StartFragment(position, direction, height: 0f, speed: speed, heightSpeed: speed * Random.Range(k_ParticleHeightSpeedMinRate, k_ParticleHeightSpeedMaxRate));
        }
    }

    private void StartFragment(Vector3 position, Vector3 direction, float height, float speed = 4f, float heightSpeed = 1f) {
        // Fragment prefabs are used in turn, so with three entries the counts 0, 1, 2, 3 pick
        // indices 0, 1, 2, 0. An empty array makes the modulo throw DivideByZeroException. The
        // pool type is looked up by the prefab's name, so each prefab must be registered under
        // that name.
        string objName = enemyFragmentArray[m_ParticleCount % enemyFragmentArray.Length].name;
        m_ParticleCount++;

        GameObject gameObj = m_ObjectPool.GetObjectForType(objName);
        DropObject particle = gameObj.GetComponent<DropObject>();
        particle.Init(position, direction, speed, height, heightSpeed);
    }
}
