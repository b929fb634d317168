/*
 * Drives a vertical stage as a chain of states triggered by the player's height. Each time the
 * player rises past the Y line for the current state, the falling spawner is started or stopped,
 * or the next enemy group is switched on. Init sets the state to Idle, gives the falling spawner
 * the player transform and the drop settings, hides all three groups, and sets the stage's
 * ambience and background music to the same clip. Update checks only the current state's line, so
 * the lines fire in a fixed order and the state advances at most once per frame. EnemyGroup3 is
 * the final state.
 */
using UnityEngine;
using System.Collections;

public class Pascal2Sub : EnemyController
{
    private enum StageState
    {
        BeforeInit = 0,
        Idle,
        Drop1,
        EnemyGroup1,
        Drop2,
        EnemyGroup2,
        EnemyGroup3,
    }

    public AudioClip stageAmbienceClip;
    public float dropStartLineY; // 낙하1시작.
    public float drop1StopLineY; // 낙하1중지.
    public float drop2StartLineY; // 낙하2시작.
    public float grup2ActiveLineY; // 2그룹 몬스터 시작.
    public float grup3ActiveLineY; // 3그룹 몬스터 시작.
    [Header("Drop Info")]
    public float dropMinInterval;
    public float dropMaxInterval = 0.5f;
    public float dropTargetRadius = 0.5f;
    public float dropFallingSpeed = 30f;
    public FallingSpawner fallingSpawner;
    public GameObject enemyGroup1;
    public GameObject enemyGroup2;
    public GameObject enemyGroup3;

    /// <summary>
    /// Defaults to BeforeInit, which has no case in Update's switch, so no line is checked until
    /// Init sets Idle.
    /// </summary>
    private StageState m_CurrentStageState;

    /// <summary>
    /// Draws each trigger line in the editor across x from -4 to 4. Cyan marks the lines that start
    /// drops; blue marks the lines that stop drop 1 or activate groups 2 and 3.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(new Vector3(-4, dropStartLineY), new Vector3(4, dropStartLineY));
        Gizmos.DrawLine(new Vector3(-4, drop2StartLineY), new Vector3(4, drop2StartLineY));

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(new Vector3(-4, drop1StopLineY), new Vector3(4, drop1StopLineY));
        Gizmos.DrawLine(new Vector3(-4, grup2ActiveLineY), new Vector3(4, grup2ActiveLineY));
        Gizmos.DrawLine(new Vector3(-4, grup3ActiveLineY), new Vector3(4, grup3ActiveLineY));       
    }

    public override void Init()
    {
        base.Init();
        // The player references are static on EnemyObject and are filled here only when nothing
        // has set them yet.
        if (EnemyObject.m_PlayerObject == null)
        {
            EnemyObject.m_PlayerObject = StageManager.Instance.playerObject;
            EnemyObject.m_Player = EnemyObject.m_PlayerObject.GetComponent<Player>();
        }
        m_CurrentStageState = StageState.Idle;
        // The spawner aims at the player transform, so it has to be initialized after the player
        // reference is resolved above.
        fallingSpawner.Init(EnemyObject.m_Player.transform);
        fallingSpawner.SetValues(
            dropMinInterval,
            dropMaxInterval,
            dropTargetRadius,
            dropFallingSpeed);

        enemyGroup1.SetActive(false);
        enemyGroup2.SetActive(false);
        enemyGroup3.SetActive(false);

        StageManager.Instance.stageAmbienceClip = stageAmbienceClip;
        StageManager.Instance.stageBgmClip = stageAmbienceClip;
    }

    /// <summary>
    /// Left empty so that the base class does not move the camera toward this object's enemies.
    /// </summary>
    protected override void SetCameraTargetPositionToCenterOfEnemyObjects()
    {
    }

    protected override void Update()
    {
        base.Update();

        switch (m_CurrentStageState)
        {
            case StageState.Idle:
                if (EnemyObject.m_Player.transform.position.y > dropStartLineY)
                {
                    StartDrop1();
                }
                break;
            case StageState.Drop1:
                if (EnemyObject.m_Player.transform.position.y > drop1StopLineY)
                {
                    StopDrop1();
                }
                break;
            case StageState.EnemyGroup1:
                // Group 1 stays active while drop 2 runs; this line only restarts the falling
                // spawner.
                if (EnemyObject.m_Player.transform.position.y > drop2StartLineY)
                {
                    StartDrop2();
                }
                break;
            // Drop 2 has no stop line of its own; crossing the group 2 line both stops the drop
            // and shows group 2.
            case StageState.Drop2:
                if (EnemyObject.m_Player.transform.position.y > grup2ActiveLineY)
                {
                    ActiveEnemyGroup2();
                }
                break;
            case StageState.EnemyGroup2:
                if (EnemyObject.m_Player.transform.position.y > grup3ActiveLineY)
                {
                    ActiveEnemyGroup3();
                }
                break;
            case StageState.EnemyGroup3:
                break;
        }
    }

    /// <summary>
    /// Waits 12 seconds before the clear dialogue only when the fade flag is set; otherwise the
    /// dialogue starts at once.
    /// </summary>
    IEnumerator DisplayStageClearDialogue(bool isEnemyDieFadeInOut)
    {
        if (isEnemyDieFadeInOut == true)
            yield return new WaitForSeconds(12f);
        StartStageClearDialogue();
    }

    void ActiveEnemyGroup3()
    {
        m_CurrentStageState = StageState.EnemyGroup3;
        enemyGroup3.SetActive(true);
    }

    void ActiveEnemyGroup2()
    {
        m_CurrentStageState = StageState.EnemyGroup2;
        fallingSpawner.StopFire();
        enemyGroup2.SetActive(true);
    }

    void StopDrop1()
    {
        m_CurrentStageState = StageState.EnemyGroup1;
        fallingSpawner.StopFire();
        enemyGroup1.SetActive(true);
    }

    /// <summary>
    /// Both drops call StartFire with the same argument, so they differ only in the line that
    /// triggers them and in what follows.
    /// </summary>
    void StartDrop1()
    {
        m_CurrentStageState = StageState.Drop1;
        fallingSpawner.StartFire(true);
    }

    void StartDrop2()
    {
        m_CurrentStageState = StageState.Drop2;
        fallingSpawner.StartFire(true);
    }
}
