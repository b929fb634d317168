/*
 * Runs an invincible, hp-less stage enemy that rains pooled AlleyGatorDropObject obstacles down
 * while the player climbs, and ends the stage once the player is high enough. Init clears the pool
 * and hooks up the player. StartPlay pre-fills the shaft with objects that have already fallen and
 * enters the drop state. Update then moves every object each frame, spawns new batches on a random
 * interval, and steps from InDrop to StopDrop to MeetDoor as the player's y passes the two cached
 * lines. Reaching the door line calls WinGame and schedules the clear dialogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AlleyGatorSub : EnemyObject
{
    [Space]
    [Header("AlleyGatorSub")]
    public AudioClip stageAmbienceClip;
    public GameObject indicatorObject;
    public Transform objectStopLine;
    public Transform doorOpenLine;
    public Transform fistDropObjectUnderLine;
    public BaseDoorController elevatorController;
    public ObjectPool objectPool;
    public GameObject[] dropObjectArray;
    public Transform[] dropPositionArray;

    public float dropMinSpeed = -2f;
    public float dropMaxSpeed = -1.5f;
    /// <summary>
    /// Entry i weights a batch of i+1 objects, so {2, 3, 1} weights batches of one, two and three
    /// objects; MakeDropObjects shows the full draw.
    /// </summary>
    public int[] objectCountRateAtaTime = new int[] { 2, 3, 1 };
    public float dropMinInterval = 0.75f;
    public float dropMaxInterval = 2f;

    private DropObjectState m_DropState;
    private List<AlleyGatorDropObject> m_DropObjectList = new List<AlleyGatorDropObject>();
    private List<AlleyGatorDropObject> m_RemoveableObject = new List<AlleyGatorDropObject>();
    private float m_ElapsedDropTime;

    private int m_ObjectCountTotalRate;
    /// <summary>
    /// Distance below the player's y past which a drop object is deactivated and taken off the
    /// list.
    /// </summary>
    private readonly float m_ObjectRemoveThresHold = 6;
    private float m_OjbectStopLine;
    private float m_DoorOpenLine;
    private float m_DropInteval;

    protected override void OnValidate()
    {
        // A batch can hold up to objectCountRateAtaTime.Length objects, each on its own shuffled
        // position, so the position array needs at least that many entries.
        if (objectCountRateAtaTime.Length != dropPositionArray.Length)
        {
            Debug.LogError("dropPositionXArray Length must be same objectCountRateAtaTime Length ");
        }

        var count = 0;
        for (var i = 0; i < objectCountRateAtaTime.Length; i++)
        {
            count += objectCountRateAtaTime[i];
        }

        if (count <= 0)
        {
            Debug.LogError("Must Be objectCountRateAtaTime total value > 0)");
        }

        // Speeds must be negative because speed.y is applied as a translation each frame, and a
        // negative value moves objects down.
        if (dropMinSpeed >= 0 || dropMaxSpeed >= 0)
        {
            Debug.LogError("Must Be dropSpeed < 0)");
        }
    }

    /// <summary>
    /// Does not call base.Awake. It sets only the fields this object uses and caches the y of both
    /// lines, so Update compares plain floats.
    /// </summary>
    protected override void Awake()
    {
        hp = 0;
        m_Hp = 0;

        m_OriginalPosition = transform.position;
        var headPosition = transform.Find("TextBalloonPosition");
        if (headPosition != null)
        {
            textBalloonTransform = headPosition;
        }
        else
        {
            textBalloonTransform = transform;
        }

        m_OjbectStopLine = objectStopLine.position.y;
        m_DoorOpenLine = doorOpenLine.position.y;
    }

    public override void Init()
    {
        hp = 0;
        // Both lists are emptied and the pool children deactivated, so nothing from an earlier run
        // is moved again.
        RemoveAllDropObjects();

        m_ObjectCountTotalRate = 0;
        for (var i = 0; i < objectCountRateAtaTime.Length; i++)
        {
            m_ObjectCountTotalRate += objectCountRateAtaTime[i];
        }

        SceneSingleton<StageManager>.Instance.HideHpBar();

        m_DropState = DropObjectState.BeforeStart;
        m_EnemyType = EnemyType.Main;

        if (m_PlayerObject == null)
        {
            m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
            m_Player = m_PlayerObject.GetComponent<Player>();
        }

        // Reparented under the camera so the indicator moves with the view.
        indicatorObject.transform.SetParent(SceneSingleton<CameraManager>.Instance.gameObject.transform);
        indicatorObject.SetActive(true);

        SceneSingleton<StageManager>.Instance.stageAmbienceClip = stageAmbienceClip;
        SceneSingleton<StageManager>.Instance.stageBgmClip = stageAmbienceClip;
    }

    private void RemoveAllDropObjects()
    {
        m_DropObjectList.Clear();
        m_RemoveableObject.Clear();
        Utils.DeactiveChildrens(objectPool.transform);
    }

    public override void StartPlay()
    {
        // Must run before the state becomes InDrop, because it sets m_ElapsedDropTime and
        // m_DropInteval, which Update then counts against.
        MakeFirstObjects();
        m_DropState = DropObjectState.InDrop;
        m_Player.StartSecondaryWeapon();
        SceneSingleton<CameraManager>.Instance.ChangeTarget(m_Player.transform, 0.5f, 0f);
    }

    public override void PlayerRevived()
    {
        m_Player.StartSecondaryWeapon();
    }

    private void MakeFirstObjects()
    {
        // Target height for the pre-fill. dropMaxInterval * dropMaxSpeed is negative, so with 2
        // and -1.5 the target is 3 units above the under line.
        var moveCountTotalUntilCleared = fistDropObjectUnderLine.position.y - dropMaxInterval * dropMaxSpeed;
        var tryCount = 100;
        // Spawns a batch and advances every object by one interval, with no removals, until the
        // first object falls to the target or 100 batches have been made. MoveDropObjects always
        // returns true here.
        do
        {
            MakeDropObjects();
            tryCount--;
        }
        while (m_DropObjectList[0].transform.position.y > moveCountTotalUntilCleared && MoveDropObjects(m_DropInteval, true) && tryCount > 0);

        if (m_DropObjectList.Count <= 0)
        {
            Debug.LogError("MakeDropObjects Fail!!");
            return;
        }

        // Shifts the whole column so the first object sits exactly on the under line, keeping the
        // spacing between objects.
        var moveCountTotalUntilFirstStop = fistDropObjectUnderLine.position.y - m_DropObjectList[0].transform.position.y;
        var moveVector = new Vector3(0f, moveCountTotalUntilFirstStop, 0f);
        var enumerator = m_DropObjectList.GetEnumerator();
        GameObject last = null;
        while (enumerator.MoveNext())
        {
            enumerator.Current.transform.Translate(moveVector);
            last = enumerator.Current.gameObject;
        }

        // Turns how far the newest object sits below the spawn row into elapsed time. With the
        // object 1 unit below and dropMinSpeed -2, the timer starts at 0.5 s, so the next batch
        // arrives that much sooner. dropPositionArray[0] is whichever entry the last shuffle put
        // first.
        moveCountTotalUntilFirstStop = last.transform.position.y - dropPositionArray[0].transform.position.y;
        m_ElapsedDropTime = moveCountTotalUntilFirstStop / dropMinSpeed;
    }

    //AlleyGatorDropObject Move translate
    private bool MoveDropObjects(float deltaTime, bool isFirstMaking = false)
    {
        // Moves every object first, then during play collects objects to drop. They are removed
        // through a second list because the list being enumerated cannot be changed.
        var enumerator = m_DropObjectList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.transform.Translate(enumerator.Current.speed * deltaTime);
        }

        if (!isFirstMaking)
        {
            // remove object behind character position
            var targetY = m_Player.transform.position.y;
            enumerator = m_DropObjectList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // An object goes when it is more than 6 units below the player, e.g. player at y
                // 10 and object at 3.9, or when it has already been deactivated.
                if (targetY - enumerator.Current.transform.position.y > m_ObjectRemoveThresHold || !enumerator.Current.gameObject.activeSelf)
                {
                    m_RemoveableObject.Add(enumerator.Current);
                }
            }

            if (m_RemoveableObject.Count > 0)
            {
                enumerator = m_RemoveableObject.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    enumerator.Current.gameObject.SetActive(false);
                    m_DropObjectList.Remove(enumerator.Current);
                }

                m_RemoveableObject.Clear();
            }
        }

        return true;
    }

    private void MakeDropObjects()
    {
        //Make Drop Object
        var randomCount = Random.Range(0, m_ObjectCountTotalRate + 1);
        var randomSum = 1;
        // The interval drawn here is the one Update subtracts right after this call returns.
        m_DropInteval = Random.Range(dropMinInterval, dropMaxInterval);
        for (var i = 0; i < objectCountRateAtaTime.Length; i++)
        {
            if (randomCount < objectCountRateAtaTime[i])
            {
                randomSum += i;
                break;
            }

            randomCount -= objectCountRateAtaTime[i];
        }

        //Drop Object Setting who, where, how fast
        Utils.ShuffleArray(dropPositionArray);
        for (var i = 0; i < randomSum; i++)
        {
            // Picks a prefab at random and takes a pooled instance by that prefab's name.
            var alleyGatorDropObject = objectPool.GetObjectForType(dropObjectArray[Random.Range(0, dropObjectArray.Length)].name).GetComponent<AlleyGatorDropObject>();
            alleyGatorDropObject.Init();
            alleyGatorDropObject.speed.y = Random.Range(dropMinSpeed, dropMaxSpeed);
            alleyGatorDropObject.transform.position = dropPositionArray[i].position;
            m_DropObjectList.Add(alleyGatorDropObject);
        }
    }

    protected override void Update()
    {
        if (m_DropState == DropObjectState.InDrop)
        {
            MoveDropObjects(Time.deltaTime);
            // Past the stop line no more batches spawn, but existing objects keep falling and
            // being removed.
            if (m_Player.transform.position.y > m_OjbectStopLine)
            {
                m_DropState = DropObjectState.StopDrop;
            }
            else
            {
                m_ElapsedDropTime += Time.deltaTime;
                if (m_ElapsedDropTime > m_DropInteval)
                {
                    MakeDropObjects();
                    // Subtracts rather than zeroing to keep the overshoot. Elapsed 1.0 past an old
                    // interval of 0.9, with a newly drawn interval of 1.5, leaves -0.5, so the
                    // next batch comes 2.0 s later.
                    m_ElapsedDropTime -= m_DropInteval;
                }
            }
        }
        else if (m_DropState == DropObjectState.StopDrop)
        {
            MoveDropObjects(Time.deltaTime);
            if (m_Player.transform.position.y > m_DoorOpenLine)
            {
                m_DropState = DropObjectState.MeetDoor;
                // StopDrop is the only state with this transition, so WinGame and the dialogue
                // coroutine run once.
                SceneSingleton<StageManager>.Instance.WinGame(isEnemyDieFadeInOut, new HitInfo(0), null);
                StartCoroutine(DisplayStageClearDialogue(isEnemyDieFadeInOut));
            }
        }
        else if (m_DropState == DropObjectState.MeetDoor)
        {
            MoveDropObjects(Time.deltaTime);
        }
    }

    public override void OnFinishStageStartDialogue()
    {
        StartCoroutine(SceneSingleton<StageManager>.Instance.DisplayStartPlay(true));
    }

    private IEnumerator DisplayStageClearDialogue(bool isEnemyDieFadeInOut)
    {
        if (isEnemyDieFadeInOut)
        {
            // A fade-out ending waits a fixed 12 s; otherwise the wait is the base class's
            // item-drop interval.
            yield return new WaitForSeconds(12f);
        }
        else
        {
            yield return new WaitForSeconds(k_DieDropItemInterval);
        }

        indicatorObject.SetActive(false);
        StartStageClearDialogue();
    }

    public override BaseDoorController GetElevatorController(BaseDoorController controller)
    {
        // Returns this stage's own elevator when one is assigned, otherwise the base choice.
        if (elevatorController != null)
        {
            return elevatorController;
        }
        return base.GetElevatorController(controller);
    }

    /// <summary>
    /// Always reports no hit, so this object takes no damage.
    /// </summary>
    public override bool OnHit(HitInfo info)
    {
        //Invincibility in stage
        return false;
    }

    /// <summary>
    /// Left empty because this object never dies and so never drops items.
    /// </summary>
    public override void SetAndEnableItemDrop(int normalHitDropCount, int damagedHitDropCount, int dieDropCount)
    {
        // Have to do not anything because not death
    }

    /// <summary>
    /// States only move forward: BeforeStart until StartPlay, InDrop while spawning, StopDrop after
    /// the stop line, MeetDoor after the door line.
    /// </summary>
    private enum DropObjectState
    {
        BeforeStart,
        InDrop,
        StopDrop,
        MeetDoor
    }
}
