/*
 * Refills and launches one drum through a small state machine. SpawnDrum moves from Empty to
 * Generating and starts the refill animation. OnFinishSpawn sets Placed and takes a drum from the
 * pool, and OnHitDrum sets Empty and launches that drum along drumAngle at drumSpeed.
 */
using UnityEngine;

public class DrumSpawner : ObjectPoolController
{
    public enum State
    {
        Empty,
        Generating,
        Placed
    }

    public bool canHit
    {
        get { return m_State == State.Placed; }
    }

    public GameObject drumObject;
    public GameObject guideLineObject;

    public AudioClip refillDownClip;
    public AudioClip refillUpClip;

    public float drumSpeed = 4;
    public float drumAngle = -70;

    private Drum m_CurrentDrum;

    private Animator m_Animator;

    private State m_State;

    protected override void Awake()
    {
        base.Awake();

        m_Animator = GetComponent<Animator>();
    }

    public override void Init()
    {
        base.Init();

        m_State = State.Empty;
        m_CurrentDrum = null;

        guideLineObject.transform.rotation = Quaternion.Euler(0, 0, drumAngle);
        guideLineObject.SetActive(false);
    }

    public void SpawnDrum(bool isForce = false)
    {
        if (isForce == false)
        {
            // An unforced spawn also waits for a launched drum to die. OnHitDrum sets Empty at
            // once, so the live-drum check is what blocks a refill while the drum is still flying.
            if (m_State != State.Empty || (m_CurrentDrum != null && m_CurrentDrum.isDie == false))
                return;
        }

        m_State = State.Generating;

        m_Animator.SetTrigger(MetaData.k_Hash_Active);
        SoundManager.Instance.PlayEffect(refillDownClip);
    }

    public void OnFinishSpawn()
    {
        m_State = State.Placed;

        StartDrum();
    }

    public void StartDrum()
    {
        var obj = GetObject(drumObject.name);
        m_CurrentDrum = obj.GetComponent<Drum>();
        m_CurrentDrum.transform.position = m_ObjectPool.transform.position;
    }

    public void ActiveGuideLine()
    {
        guideLineObject.SetActive(true);
    }

    public void OnHitDrum()
    {
        // Only an enabled drum in the Placed state is launched; in any other case the call does
        // nothing.
        if (m_CurrentDrum.isActiveAndEnabled == false || m_State != State.Placed)
            return;

        m_State = State.Empty;

        m_CurrentDrum.Init(m_ObjectPool.transform.position, drumAngle, drumSpeed);
    }

    public void DestoryDrum()
    {
        if (m_CurrentDrum != null && m_CurrentDrum.isActiveAndEnabled)
            m_CurrentDrum.Destroy();

    }

    /// <summary>
    /// Drum.StartDie calls this when the current drum starts dying.
    /// </summary>
    public void ChangeToEmptyState()
    {
        m_State = State.Empty;
    }

    public void OnRefillUpSound()
    {
        SoundManager.Instance.PlayEffect(refillUpClip);
    }
}
