/*
 * Fires poison bombs and runs the damage-over-time that their smoke causes. Init applies the
 * upgrade level and helmet bonus, then fills the object pools. StartWeapon places a pooled
 * PoisonBomb ahead of the player and gives it MakePoisonSmoke as its callback, which spawns a
 * pooled PoisonBombSmoke. Enemies entering that smoke are registered through AddPoisonTarget, and
 * Update hits every registered target on a shared timer until its hit count runs out or it dies.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoisonBombController : PrimaryWeaponController
{
    public GameObject explosionObject;
    public GameObject smokeObject;
    /// <summary>
    /// Distance added twice in StartWeapon: once along the raw player direction, once along its
    /// 8-way snapped form.
    /// </summary>
    const float k_StartPosition = 0.18f;
    /// <summary>
    /// Update processes poison targets only once more than this many seconds have built up, not
    /// every frame.
    /// </summary>
    const float k_PoisonCheckInterval = 0.33f;

    // Upgrade value
    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = new int[] { 11, 13, 15 };

    [Header("Upgrade Poison")]
    public int poisonDamage = 3;
    /// <summary>
    /// Indexed by upgrade level minus one in Init, like every upgrade array here; the plain value
    /// above applies at level zero.
    /// </summary>
    public int[] upgradePoisonDamageArray = new int[] { 4, 5, 6 };
    public int poisonDamageCount = 5;
    public int[] upgradePoisonDamageCountArray = new int[] { 6, 7, 8 };
    public float poisonDamageInterval = 1f;

    [Header("Upgrade Range")]
    public float explosionMoveSpeed = 2.5f;
    public float[] upgradeRange_MoveSpeedArray = new float[] { 2.7f, 2.9f, 3.1f };

    [Space(15)]
    public float explosionLifeTime = 0.26f;
    public float[] upgradeLifeTimeArray = new float[] { 0.29f, 0.32f, 0.35f };

    float m_PoisonCheckTime;

    List<PoisonTargetInfo> m_PoisonTargetList = new List<PoisonTargetInfo>();
    /// <summary>
    /// Removals are collected here during the foreach in Update and applied afterwards, because
    /// removing from m_PoisonTargetList mid-iteration would throw.
    /// </summary>
    List<PoisonTargetInfo> m_RemovePoisonTargetList = new List<PoisonTargetInfo>();

    void Validate()
    {
        if (upgradeDamageArray.Length != upgradeRange_MoveSpeedArray.Length)
        {
            Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeRange_MoveSpeedArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeLifeTimeArray.Length)
        {
            Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeRange_LifeTimeArray.Length");
        }

        if (upgradeDamageArray.Length != upgradePoisonDamageCountArray.Length)
        {
            Debug.LogError("Must : upgradeMaxBombCount.Length == upgradePoisonDamageCountArray.Length");
        }

        if (upgradeDamageArray.Length != upgradePoisonDamageCountArray.Length)
        {
            Debug.LogError("Must : upgradeMaxBombCount.Length == upgradePoisonDamageCountArray.Length");
        }
    }

    /// <summary>
    /// You can call this method once
    /// </summary>
    public override void Init()
    {
        base.Init();

        m_PoisonTargetList.Clear();

        // Example: a next upgrade count of 3 gives upgradeCount 2, so index 1 is read: damage 13,
        // poison damage 5, poison count 7. At 0 or below the inspector defaults stay.
        int upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (upgradeCount > 0)
        {
            damage = upgradeDamageArray[upgradeCount - 1];
            m_RemainBombCount = maxBombCount;
            explosionMoveSpeed = upgradeRange_MoveSpeedArray[upgradeCount - 1];
            explosionLifeTime = upgradeLifeTimeArray[upgradeCount - 1];
            poisonDamage = upgradePoisonDamageArray[upgradeCount - 1];
            poisonDamageCount = upgradePoisonDamageCountArray[upgradeCount - 1];
        }

        //helmet
        poisonDamage = HelmetEffectManager.Instance.GetIncreasedPrimaryWeaponDamage(poisonDamage, m_WeaponId);

        // Pools maxBombCount bombs under the weapon id, and the explosion pool gets eight per
        // bomb, e.g. 24 for three bombs.
        Load(weaponObject, maxBombCount, true);
        m_BombList = m_ObjectPool.GetObjectPoolList(m_WeaponId);
        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.Init(maxBombCount);
        SceneSingleton<ExplosionManager>.Instance.Load(explosionObject, maxBombCount * 8, true);
    }

    public override int GetUpgradeCount()
    {
        return upgradeDamageArray.Length;
    }

    public override void StartWeapon(Vector3 position)
    {
        PlayStartWeaponSound();

        // When the snapped direction equals the aim, e.g. straight right, the spawn point moves
        // 0.18 twice, 0.36 in total.
        position += m_Player.direction * k_StartPosition;
        var moveDirection = Utils.FreeTo8Direction(m_Player.direction);
        position += moveDirection * k_StartPosition;

        DecreaseRemainCount();

        var go = GetObject(m_WeaponId);

        go.transform.position = position;

        var bomb = go.GetComponent<PoisonBomb>();
        bomb.Init(damage, m_WeaponId, MakePoisonSmoke);
        m_Player.SetAttackState();
    }

    public void MakePoisonSmoke(Vector3 position)
    {
        var go = GetObject(smokeObject.name);

        go.GetComponent<PoisonBombSmoke>().Init(explosionLifeTime, position);
    }

    public override void StopWeapon()
    {
    }

    void Update()
    {
        if (m_PoisonTargetList.Count == 0)
        {
            return;
        }

        m_PoisonCheckTime += Time.deltaTime;
        // With the defaults, a new target starts at 1 s; about three checks of just over 0.33 s
        // take it below zero, it is hit, and 1 s is added to the negative remainder so the
        // overshoot carries into the next interval.
        if (m_PoisonCheckTime > k_PoisonCheckInterval)
        {
            foreach (var i in m_PoisonTargetList)
            {
                if (i.targetEnemy.IsDead() || !i.targetEnemy.gameObject.activeSelf)
                {
                    m_RemovePoisonTargetList.Add(i);
                    continue;
                }

                i.remainTime -= m_PoisonCheckTime;
                if (i.remainTime <= 0f)
                {
                    i.remainTime += poisonDamageInterval;

                    i.remainCount--;

                    i.targetEnemy.OnHit(new HitInfo(poisonDamage, i.targetEnemy.transform.position, Vector3.zero, 0f, -1, m_WeaponId, false, true));

                    // With poisonDamageCount 5 an enemy takes five hits, about one per second,
                    // unless AddPoisonTarget refills the count.
                    if (i.remainCount <= 0)
                    {
                        m_RemovePoisonTargetList.Add(i);
                    }
                }
            }

            m_PoisonCheckTime = 0f;

            if (m_RemovePoisonTargetList.Count > 0)
            {
                foreach (var i in m_RemovePoisonTargetList)
                {
                    m_PoisonTargetList.Remove(i);
                }

                m_RemovePoisonTargetList.Clear();
            }
        }
    }

    public void AddPoisonTarget(BaseObject baseObject)
    {
        var enemy = baseObject as EnemyObject;

        if (enemy == null || enemy.IsDead())
        {
            return;
        }

        foreach (var i in m_PoisonTargetList)
        {
            if (i.targetEnemy == enemy)
            {
                // Re-entering smoke refills the hit count but keeps remainTime, so the tick rhythm
                // continues instead of restarting and the enemy is never listed twice.
                i.remainCount = poisonDamageCount;
                return;
            }
        }

        var newTarget = new PoisonTargetInfo();
        newTarget.targetEnemy = enemy;
        newTarget.remainTime = poisonDamageInterval;
        newTarget.remainCount = poisonDamageCount;
        m_PoisonTargetList.Add(newTarget);
    }
}

/// <summary>
/// Per-enemy poison state. It is a class so the changes Update makes through the foreach variable
/// persist in the list.
/// </summary>
class PoisonTargetInfo
{
    public EnemyObject targetEnemy;
    public float remainTime;
    public int remainCount;
}
