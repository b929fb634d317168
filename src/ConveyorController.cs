/*
 * Drives a conveyor belt that carries drums left to an attack spot. MoveForAttack1 places one
 * drum, and OnConveyorButtonClick places up to five roll drums in shuffled slots. Both set a
 * speed, a travel distance and a moving state, and turn on the push trigger. Update then shifts
 * the belt segments and every listed drum by the same step each frame until the distance runs out,
 * then enters the matching Ready state. DeactiveDrums hides the drums and returns to Idle, which
 * MoveForAttack1 needs before it starts again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConveyorController : MonoBehaviour
{
    /// <summary>
    /// Update scrolls only in the two Moving states. Ready states hold until DeactiveDrums resets
    /// to Idle.
    /// </summary>
    public enum conveyState
    {
        Idle,
        Attack1Moving,
        Attack2Moving,
        ReadyAttack1,
        ReadyAttack2
    }

    /// <summary>
    /// Number of slots laid out for roll drums, and so the most that drumCount can fill.
    /// </summary>
    readonly int k_Attack2DrumMaxCount = 5;
    readonly float k_RollDrumStartPotionOffset = 1f;

    public AudioClip moveStartClip;
    public AudioClip moveLoopClip;
    public AudioClip moveEndClip;

    public MoveOnTriggerStayObjects moveOnTrigger;
    public ObjectPool objectPool;

    public GameObject drumStanObject;
    public GameObject rollDrumStanObject;

    public Transform conveyorLineTransform;
    public Transform drumStartPosition;
    public Transform attack2LeftPosition;

    public Transform attack1LeftPosition;
    public Transform attack1RightPosition;

    private Transform[] conveyBeltArray;

    /// <summary>
    /// Remaining travel in world x. Update subtracts each frame's step and stops the belt once this
    /// reaches zero or below.
    /// </summary>
    private float m_DrunMoveDistance;
    private float m_LeftMoveLimit;
    private float m_RightMoveLimit;
    private float m_MoveSpeed;
    private int m_Attack2DrumCount;

    public Animator buttonAnimator;

    public float attack1MoveSpeed = 1.5f;
    public float attack2MoveSpeed = 2f;
    public float rollDrumPositionGap = 1.2f;

    public conveyState state { private set; get; }

    private List<GameObject> m_Drums = new List<GameObject>();
    public List<GameObject> drums
    {
        get
        {
            return m_Drums;
        }
    }

    void Awake()
    {
        conveyBeltArray = new Transform[conveyorLineTransform.childCount];
        for (int i = 0; i < conveyBeltArray.Length; i++)
        {
            conveyBeltArray[i] = conveyorLineTransform.GetChild(i);
        }

        // The first and last belt children set the left and right limits that Update uses for
        // wrapping.
        m_LeftMoveLimit = conveyBeltArray[0].position.x;
        m_RightMoveLimit = conveyBeltArray[conveyBeltArray.Length - 1].position.x;

        state = conveyState.Idle;
    }

    public void MoveForAttack1(bool isLeftPosition)
    {
        if (state != conveyState.Idle)
            return;

        DeactiveDrums();

        state = conveyState.Attack1Moving;

        var obj = objectPool.GetObjectForType(drumStanObject.name);
        m_Drums.Add(obj);

        obj.name = drumStanObject.name;
        obj.transform.position = drumStartPosition.position;

        m_MoveSpeed = attack1MoveSpeed;
        // The trigger's x force is the negative belt speed, so it points left like the scrolling.
        moveOnTrigger.force.x = -m_MoveSpeed;
        moveOnTrigger.gameObject.SetActive(true);

        // Distance is how far the drum must go left. For example, start x 4 and target x -1 give
        // 5, about 3.3 s at speed 1.5.
        if (isLeftPosition)
            m_DrunMoveDistance = drumStartPosition.position.x - attack1LeftPosition.position.x;
        else
            m_DrunMoveDistance = drumStartPosition.position.x - attack1RightPosition.position.x;

        SoundManager.Instance.PlayEffect(moveStartClip);
        SoundManager.Instance.PlayEffect3Loop(moveLoopClip);
    }

    public void DeactiveDrums()
    {
        foreach (var item in m_Drums)
        {
            item.gameObject.SetActive(false);
        }

        m_Drums.Clear();

        state = conveyState.Idle;
        moveOnTrigger.gameObject.SetActive(false);
        SoundManager.Instance.StopEffect3Loop();
    }

    public void OnConveyorButtonClick(int drumCount)
    {
        buttonAnimator.SetTrigger(MetaData.k_Hash_Active);
        // No state check runs here and m_Drums is not cleared, so any drums still listed move
        // along with the new ones.
        state = conveyState.Attack2Moving;

        // The extra offset matches the one added to slot 0 below, so that slot stops exactly at
        // attack2LeftPosition.
        m_DrunMoveDistance = drumStartPosition.position.x - attack2LeftPosition.position.x + k_RollDrumStartPotionOffset;
        m_MoveSpeed = attack2MoveSpeed;
        moveOnTrigger.force.x = -m_MoveSpeed;
        moveOnTrigger.gameObject.SetActive(true);

        // The first drumCount slots are true, so 0 or less gives no drums and 5 or more fills
        // every slot. For example, drumCount 2 gives true, true, false, false, false before the
        // shuffle.
        var value = new bool[k_Attack2DrumMaxCount];
        for (int i = 0; i < k_Attack2DrumMaxCount; i++)
        {
            value[i] = i < drumCount;
        }

        Utils.Shuffle(value);

        GameObject rollDrum;
        var rollDrumPosition = drumStartPosition.position;
        rollDrumPosition.x += k_RollDrumStartPotionOffset;

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i])
            {
                rollDrum = objectPool.GetObjectForType(rollDrumStanObject.name);
                rollDrum.name = rollDrumStanObject.name;

                m_Drums.Add(rollDrum);

                rollDrum.transform.position = rollDrumPosition;
            }

            // Empty slots still advance, so slot i always sits at start x + 1 + i ×
            // rollDrumPositionGap.
            rollDrumPosition.x += rollDrumPositionGap;
        }
    }

    void Update()
    {
        if (state == conveyState.Attack1Moving || state == conveyState.Attack2Moving)
        {
            Transform conveyBelt;
            Vector3 tempVector = Vector3.zero;

            for (int i = 0; i < conveyBeltArray.Length; i++)
            {
                conveyBelt = conveyBeltArray[i];

                tempVector.x = conveyBelt.position.x - m_MoveSpeed * Time.deltaTime;
                tempVector.y = conveyBelt.position.y;


                // A segment past the left limit jumps right by |left| + |right|. With limits -5
                // and 5, x -5.02 becomes 4.98.
                if (tempVector.x < m_LeftMoveLimit)
                    tempVector.x += (Mathf.Abs(m_LeftMoveLimit) + Mathf.Abs(m_RightMoveLimit));

                conveyBelt.position = tempVector;
            }

            // Reset so that z is written as zero for the drums, as it is for the belt segments.
            tempVector = Vector3.zero;

            foreach (var item in m_Drums)
            {
                tempVector.x = item.transform.position.x - m_MoveSpeed * Time.deltaTime;
                tempVector.y = item.transform.position.y;

                item.transform.position = tempVector;
            }

            m_DrunMoveDistance -= m_MoveSpeed * Time.deltaTime;
            // Arrival turns off the push trigger and the loop sound. Leaving the Moving state
            // stops the scrolling on later frames.
            if (m_DrunMoveDistance <= 0)
            {
                moveOnTrigger.gameObject.SetActive(false);

                if (state == conveyState.Attack1Moving)
                    state = conveyState.ReadyAttack1;
                else
                    state = conveyState.ReadyAttack2;

                SoundManager.Instance.StopEffect3Loop();
                SoundManager.Instance.PlayEffect(moveEndClip);
            }
        }
    }
}
