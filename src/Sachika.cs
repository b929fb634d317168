/*
 * Runner character for the WitchIdol stage. Jump allows up to m_JumpMaxCount jumps until
 * SachikaFoot reports a landing. Obstacles start a hit motion and a blinking grace period, and
 * bombs or falling off restart through WitchIdol. Items add jewels. UpdateGame returns false while
 * she is hit or has fallen, and WitchIdol uses that to pause scrolling.
 */
using UnityEngine;

public class Sachika : MonoBehaviour
{
    public AudioClip jumpClip;
    public AudioClip doubleJumpClip;

    public WitchIdol witchidol;

    public SpriteRenderer bodySprite;

    /// <summary>
    /// Only y is set, in Init, so the jump force points straight up.
    /// </summary>
    Vector3 m_JumpPower = Vector3.zero;
    
    bool m_IsInHitMotion;
    int m_CurrentTrigger;

    int m_JumpMaxCount;
    int m_JumpCount;
    Vector3 m_DefaultLocalPosition;

    /// <summary>
    /// Tint used on the blinking frames, with alpha 0.3 so she looks see-through.
    /// </summary>
    Color m_BlankColor = new Color(1f, 1f, 10f, 0.3f);
    int m_HitBlankCount;
    float m_ElapsedBlankTime;

    public float blankInterval = 0.07f;
    public int blankCount = 14;

    Animator m_Animator;
    Rigidbody2D m_Rigidbody;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody2D>();

        m_DefaultLocalPosition = transform.localPosition;
    }

    public void Init(float sachikaJumpPower, int jumpMaxCount)
    {
        m_JumpPower.y = sachikaJumpPower;
        m_JumpMaxCount = jumpMaxCount;
        m_JumpCount = 0;
        m_IsInHitMotion = false;

        SetTrigger(MetaData.k_Hash_Idle);
    }

    public bool UpdateGame()
    {
        // A local y below -0.8 counts as falling off the track. Physics is frozen and the method
        // returns false so the stage skips this frame.
        if (transform.localPosition.y < -0.8f)
        {
            witchidol.ReStart();
            StopPhysics();
            return false;
        }

        // Each interval lowers the count and switches the tint, white on even counts.
        // StartHitBlankMode sets 14*2 = 28, so the first update shows the blank tint at 27, and
        // the blinking ends white at 0.
        if (m_HitBlankCount > 0)
        {
            if (m_ElapsedBlankTime >= blankInterval)
            {
                m_HitBlankCount--;
                bodySprite.color = (m_HitBlankCount % 2 == 0) ? Color.white : m_BlankColor;
                m_ElapsedBlankTime -= blankInterval;
            }
            else
            {
                // Time only builds up on frames without a switch, so each blink lasts at least one
                // blankInterval.
                m_ElapsedBlankTime += Time.deltaTime;
            }
        }

        return !m_IsInHitMotion;
    }

    void StartHitBlankMode()
    {
        m_HitBlankCount = blankCount * 2;
        // Starting with a full interval makes the first blink happen on the next UpdateGame.
        m_ElapsedBlankTime = blankInterval;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Colliders that are disabled or inactive are ignored.
        if (!collision.isActiveAndEnabled)
            return;

        // Obstacles only count while no blinking is left, which gives a grace period after each
        // hit.
        if (m_HitBlankCount == 0 && collision.gameObject.CompareTag("Obstacle"))
        {
            m_IsInHitMotion = true;
            StartHitBlankMode();
            witchidol.HitToObstacle();
            SetTrigger(MetaData.k_Hash_Hit);
            return;
        }

        if (collision.gameObject.CompareTag("Bomb"))
        {
            SetTrigger(MetaData.k_Hash_Idle);
            witchidol.ReStart();
            StopPhysics();
            return;
        }

        if (collision.gameObject.CompareTag("Item"))
        {
            witchidol.AddJewelScore();
            // Hiding the jewel stops it from being collected twice.
            collision.gameObject.SetActive(false);
        }
    }

    public void StopPhysics()
    {
        m_Rigidbody.simulated = false;
    }

    public void Reset()
    {
        m_IsInHitMotion = false;
        bodySprite.color = Color.white;
        m_HitBlankCount = 0;

        // Turns physics back on after StopPhysics. The velocity is zeroed below so speed from a
        // fall does not carry over.
        m_Rigidbody.simulated = true;

        ResetPosition();

        m_JumpCount = 0;
        m_Rigidbody.velocity = Vector2.zero;

        SetTrigger(MetaData.k_Hash_Idle);
    }

    public void ResetPosition()
    {
        transform.localPosition = m_DefaultLocalPosition;
    }

    public void Jump()
    {
        // Extra presses are ignored once the limit is reached. With a limit of 2 this allows one
        // double jump.
        if (m_JumpCount >= m_JumpMaxCount)
        {
            return;
        }

        if (m_JumpCount == 0)
        {
            SoundManager.Instance.PlayEffect(jumpClip);
        }
        else
        {
            SoundManager.Instance.PlayEffect(doubleJumpClip);
        }

        m_JumpCount++;
        // Zeroing the velocity first gives every jump the same height, whether she is rising or
        // falling.
        m_Rigidbody.velocity = Vector2.zero;
        m_Rigidbody.AddForce(m_JumpPower);

        SetTrigger(MetaData.k_Hash_Jump);
    }

    public void Run()
    {
        SetTrigger(MetaData.k_Hash_Move);
    }

    public void Landed()
    {
        // Touching the boundary without a jump in progress does not restart the run animation.
        if (m_JumpCount == 0)
            return;

        m_JumpCount = 0;
        Run();
    }

    void SetTrigger(int newTrigger)
    {
        // Repeats of the current trigger are skipped. While Hit is current, every trigger is
        // blocked until OnFinishHit resets it.
        if (m_CurrentTrigger == newTrigger || m_CurrentTrigger == MetaData.k_Hash_Hit)
            return;

        m_CurrentTrigger = newTrigger;
        m_Animator.SetTrigger(m_CurrentTrigger);

        if (m_CurrentTrigger != MetaData.k_Hash_Hit)
        {
            m_IsInHitMotion = false;
        }
    }

    public void OnFinishHit()
    {
        m_IsInHitMotion = false;
        // -1 matches no trigger hash, so the guard lets the following Run through.
        m_CurrentTrigger = -1;
        Run();
    }
}
