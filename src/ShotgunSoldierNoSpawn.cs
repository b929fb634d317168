/*
 * An ElectricSoldier variant that walks for a set time and then attacks. After the first attack it
 * throws stick bombs at the player in Attack2, then returns to Idle. Its Update replaces the base
 * Update and handles only Move. Once m_MoveTime passes m_MoveToIdleTime it switches to Attack;
 * until then it feeds the walking direction to the animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShotgunSoldierNoSpawn : ElectricSoldier
{
    public GameObject guideLine;

    public StickBombController stickBombController;
    public Transform attackPositionTransform;

    public int soliderSpawnCount;
    public float levelIncreaseStickBombCount = 0.5f;

    public int stickBombCount = 1;
    public float stickBombDistanceRange = 2.5f;

    public int spawnSoldierAttackDamage = 10;
    public float spawnSoldierAttackDelay = 1;
    public float spawnSoldierElectricShockTime = 2;
    public float spawnSoldierIdleTime = 1;
    public float spawnSoldierIdleTimeInterval = 5f;
    public float spawnSoldierMinMoveTime = 2f;
    public float spawnSoldierMaxMoveTime = 10f;
    public float spawnSoldierNoticeTime = 0.5f;
    public float spawnSoldierNoticeRate = 1;

    public override void Init()
    {
        stickBombController.Init();

        base.Init();

        // The damaged item-drop hp limit is set to 0 and the normal one to the full hp, truncated
        // to an int.
        m_DamagedItemDropMaxHp = 0;
        m_NormalItemDropMaxHp = (int)hp;
    }

    protected override void InitAttack()
    {
        base.InitAttack();

        // The bomb count is capped by the controller's maximum. For example, a cap of 3 and
        // stickBombCount 1 give 1.
        var maxStickBomb = Mathf.Min(stickBombController.GetStickBombMaxCount(), stickBombCount);
        stickBombController.SetValues(maxStickBomb, stickBombDistanceRange);
    }

    public override void StartPlay()
    {
        base.StartPlay();
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        if (guideLine != null)
        {
            guideLine.SetActive(true);
        }
    }

    public override void OnFinishAfterAttack()
    {
        if (IsDead())
            return;

        // A living soldier always goes from the first attack on to Attack2, and OnFinishAttack2
        // then returns it to Idle.
        SetState(State.Attack2);
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();

        SoundManager.Instance.PlayEffect(attack2Clip);
    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
            return;

        base.OnFinishAttack2();

        SetState(State.Idle);
    }

    protected override void StartDie()
    {
        base.StartDie();
    }

    public void OnStartStickBomb()
    {
        // Passes the soldier's position, the attack point's local offset and where the player is
        // at this moment.
        stickBombController
            .StartStickBombs(transform.position, attackPositionTransform.localPosition, m_Player.transform.position);
    }

    protected override void OnTargetHitTriggerEvent(GameObject targetObject)
    {
        // The hit always lands on the player, whatever targetObject entered the trigger.
        m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.down, 2));
    }

    protected override void Update()
    {
        if (m_State == State.Move)
        {
            if (m_MoveTime > m_MoveToIdleTime)
            {
                SetState(State.Attack);
                return;
            }

            m_MoveTime += Time.deltaTime;

            // MoveX and MoveY are the cosine and sine of the angle in degrees, so 90° gives (0,
            // 1).
            m_Animator.SetFloat(MetaData.k_Hash_MoveX, Mathf.Cos(m_FollowMove.targetDirectionAngle * Mathf.Deg2Rad));
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, Mathf.Sin(m_FollowMove.targetDirectionAngle * Mathf.Deg2Rad));
        }
    }
}
