/*
 * Acts as the main enemy of a stage made of little toadies. Some toadies are placed in the scene
 * under a parent transform, and the rest come from a continuous spawner. Awake records each placed
 * toadie and its starting position. Init puts them back, reactivates and idles them, then
 * configures the spawner and hooks its all-dead callback. WakeUp starts them and the spawner. The
 * stage is won only when the all-dead callback arrives after the spawner has finished.
 */
using UnityEngine;

public class PascalSub : EnemyObject
{
    public Transform littleToadiesParent;
    public LittleToadieContinuousSpawner littleToadieSpawner;
    public float spawnLittleToadieMoveSpeed = 2f;
    public BaseDoorController elevatorController;    

    LittleToadie[] m_DepolyedToadieArray;
    Vector3[] m_DepolyedToadiePositionArray;

    /// <summary>
    /// Setting invincibility also applies it to each placed toadie and to each toadie the spawner
    /// has created so far.
    /// </summary>
    public override bool invincible
    {
        get
        {
            return base.invincible;
        }
        set
        {
            base.invincible = value;
            for (int i = 0; i < littleToadiesParent.childCount; ++i)
            {
                m_DepolyedToadieArray[i].invincible = value;
            }
            littleToadieSpawner.SetEveryToadieInvincible(value);
        }
    }

    /// <summary>
    /// Caches the components and positions once, so that every later Init can restore the original
    /// layout.
    /// </summary>
    protected override void Awake()
    {
        m_DepolyedToadieArray = new LittleToadie[littleToadiesParent.childCount];
        m_DepolyedToadiePositionArray = new Vector3[littleToadiesParent.childCount];
        for (int i = 0; i < littleToadiesParent.childCount; ++i)
        {
            m_DepolyedToadieArray[i] = littleToadiesParent.GetChild(i).GetComponent<LittleToadie>();
            m_DepolyedToadiePositionArray[i] = m_DepolyedToadieArray[i].transform.position;
        }
    }

    public override void Init()
    {
        if (EnemyObject.m_PlayerObject == null)
        {
            EnemyObject.m_PlayerObject = StageManager.Instance.playerObject;
            EnemyObject.m_Player = EnemyObject.m_PlayerObject.GetComponent<Player>();
        }

        m_EnemyType = EnemyType.Main;

        // Hides the hp bar by setting its alpha to zero.
        StageManager.Instance.hpBar.SetAlpha(0f);
        littleToadieSpawner.Init();
        littleToadieSpawner.SetMoveSpeed(spawnLittleToadieMoveSpeed);
        // The spawner reports through this callback when its toadies are all dead.
        littleToadieSpawner.OnLittleToadiesAllDead = OnLittleToadiesAllDead;

        for (int i = 0; i < littleToadiesParent.childCount; ++i)
        {
            m_DepolyedToadieArray[i].transform.position = m_DepolyedToadiePositionArray[i];
            m_DepolyedToadieArray[i].gameObject.SetActive(true);
            m_DepolyedToadieArray[i].SetStateIdleAndStop();
        }
    }

    public override void WakeUp()
    {
        for (int i = 0; i < m_DepolyedToadieArray.Length; ++i)
        {
            // Placed toadies are idled and stopped in Init; this Init call brings them into play.
            m_DepolyedToadieArray[i].Init();
        }
        littleToadieSpawner.StartSpawn();
    }

    /// <summary>
    /// Returns early while the spawner is still running, so toadies that die before all spawns are
    /// out do not end the stage.
    /// </summary>
    void OnLittleToadiesAllDead(HitInfo info)
    {
        if (littleToadieSpawner.IsAllSpawnComplete == false)
            return;

        StageManager.Instance.WinGame(isEnemyDieFadeInOut, info, transform);
        StartStageClearDialogue();
    }

    /// <summary>
    /// Ignores the argument and returns the configured elevator controller.
    /// </summary>
    public override BaseDoorController GetElevatorController(BaseDoorController controller)
    {
        return elevatorController;
    }
}
