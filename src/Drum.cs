/*
 * A pooled drum that stays still until launched, then flies in a straight line and explodes on its
 * first trigger contact. Init gives it a direction and speed, and OnTriggerEnter2D hits whatever
 * BaseObject it touches. StartDie returns the parent DrumSpawner to Empty, then runs four
 * staggered explosions and deactivates the drum.
 */
using UnityEngine;

public class Drum : BaseObject
{
    public AudioClip explosionClip;
    public AudioClip spinClip;

    public GameObject bodyObject;

    private Animator m_Animator;

    private DrumSpawner m_DrumSpawner;

    private bool m_IsDie;
    private float m_Speed;
    private Vector3 m_Direction;

    public bool isDie
    {
        get { return m_IsDie; }
    }

    protected override void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Resets the drum on each reuse from the pool. Speed is set to 0, so a re-enabled drum does
    /// not move until Init.
    /// </summary>
    protected override void OnEnable()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
        m_IsDie = false;
        m_Speed = 0;

        bodyObject.SetActive(true);
    }

    protected override void Start()
    {
        base.Start();

        m_DrumSpawner = GetComponentInParent<DrumSpawner>();
    }

    public void Init(Vector3 position, float angle, float speed)
    {
        base.Init();

        transform.position = position;
        m_Speed = speed;
        m_Direction = Utils.AngleToDirection(angle);

        m_Animator.SetTrigger(MetaData.k_Hash_Active);
        SoundManager.Instance.PlayEffect(spinClip);

        m_IsDie = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The dying check keeps a second contact during the explosion from hitting again or
        // restarting it.
        if (m_IsDie)
            return;

        if (other.isActiveAndEnabled)
        {
            var baseObject = other.GetComponentInParent<BaseObject>();
            if (baseObject)
                baseObject.OnHit(new HitInfo(1000, transform.position, m_Direction, m_Speed));

            // The drum explodes on any active collider, whether or not a BaseObject was found to
            // hit.
            StartDie();
        }
    }

    protected override void StartDie()
    {
        m_IsDie = true;
        m_DrumSpawner.ChangeToEmptyState();
        StartCoroutine(StartExplosion());
    }

    public void Destroy()
    {
        StartDie();
    }

    const float k_ExplosionInterval = 0.05f;

    /// <summary>
    /// The offsets put the four blasts at the corners of a 0.4 by 0.4 square around the drum.
    /// </summary>
    static readonly float[] explosionOffsetXArray = new float[] { -0.2f, 0.2f, -0.2f, 0.2f };
    static readonly float[] explosionOffsetYArray = new float[] { 0.2f, -0.2f, -0.2f, 0.2f };

    private System.Collections.IEnumerator StartExplosion()
    {
        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.3f, 0.017f);
        SoundManager.Instance.PlayEffect(explosionClip);

        var offset = Vector3.zero;

        for (int i = 0; i < 4; i++)
        {
            offset.x = explosionOffsetXArray[i];
            offset.y = explosionOffsetYArray[i];

            SceneSingleton<ExplosionManager>.Instance.StartStickBombExplosion(transform.position + offset);

            yield return new WaitForSeconds(k_ExplosionInterval);

            // The body hides after the first blast and its 0.05 s wait. The drum deactivates after
            // the fourth wait, about 0.2 s in.
            if(i == 0)
            {
                m_Animator.SetTrigger(MetaData.k_Hash_Idle);
                bodyObject.SetActive(false);
            }
                
        }

        OnDeactive();
    }

    void Update()
    {
        if (m_IsDie)
            return;

        // Translate moves in the drum's local space, so the direction is relative to the drum's
        // rotation.
        if (m_Speed > 0)
            transform.Translate(m_Direction * m_Speed * Time.deltaTime);
    }
}
