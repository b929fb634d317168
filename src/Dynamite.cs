/*
 * Runs a dynamite whose fuse timer counts down each frame, then makes four moving explosions and
 * deactivates. While the fuse burns, the sprite flashes to blinkSprite for 0.1 s. Flashes repeat
 * every 0.4 s from 3 s left and every 0.2 s from 1.5 s left, and the sprite stays on blinkSprite
 * from 0.5 s left. Blinking is driven by Unity Invoke calls named by method string, so renaming
 * those methods breaks it silently.
 */
using UnityEngine;

public class Dynamite : PrimaryWeaponObject
{
    protected const float k_BlinkPhase1StartTime = 3f;
    protected const float k_BlinkPhase1Delay = 0.4f;

    protected const float k_BlinkPhase2StartTime = 1.5f;
    protected const float k_BlinkPhase2Delay = 0.2f;

    protected const float k_BlinkPhase3StartTime = 0.5f;

    protected const float k_DangerColorDelay = 0.1f;

    /// <summary>
    /// The default 2.5 s is below the 3 s phase-1 threshold, so blinking starts on the first
    /// Update.
    /// </summary>
    public float fuseTime = 2.5f;

    public Sprite blinkSprite;
    public AudioClip bombFuseClip;

    protected SpriteRenderer m_SpriteRenderer;
    protected float m_ExplosionMoveSpeed;
    protected float m_ExplosionLifeTime;
    protected float m_FuseTimer;
    protected int m_BlinkPhase;
    protected Sprite m_NormalSprite;

    protected override void Awake()
    {
        base.Awake();

        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_NormalSprite = m_SpriteRenderer.sprite;
    }

    public virtual void Init(int newDamge, float explosionMoveSpeed, float explosionLifeTime, string weaponId)
    {
        m_Damage = newDamge;
        m_ExplosionMoveSpeed = explosionMoveSpeed;
        m_ExplosionLifeTime = explosionLifeTime;

        // Phase and fuse are reset so a pooled dynamite starts its blink sequence again.
        m_BlinkPhase = 0;
        m_FuseTimer = fuseTime;
        SoundManager.Instance.PlayEffectLoop(bombFuseClip);
        Init(weaponId);
    }

    protected virtual void Update()
    {
        // Once the fuse reaches zero, blinking is no longer updated. StartDie deactivates the
        // object, and m_IsDead blocks a second explosion.
        if (m_FuseTimer <= 0f)
        {
            StartDie();
        }
        else
        {
            SetBlinkPhase();
            m_FuseTimer -= Time.deltaTime;
        }
    }

    protected override void StartDie()
    {
        base.StartDie();

        SoundManager.Instance.StopEffectLoop();
        StartExplosion();

        OnDeactive();
    }

    protected virtual void StartExplosion()
    {
        if (m_IsDead == true)
            return;

        m_IsDead = true;

        WeaponManager.primaryBombId++;

        // i * 90 gives blasts at 0, 90, 180 and 270 degrees, all sharing one id.
        for (int i = 0; i < 4; ++i)
            SceneSingleton<ExplosionManager>.Instance.StartMovingExplosion(transform.position, i * 90, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage, WeaponManager.primaryBombId, m_WeaponId);

        // The 0.4 s blink delay is reused as the shake duration.
        SceneSingleton<CameraManager>.Instance.Shake(0.3f, k_BlinkPhase1Delay, 0.017f);

        PlayExplosionSound();
    }

    protected virtual void SetNormalColor()
    {
        m_SpriteRenderer.sprite = m_NormalSprite;
    }

    protected virtual void SetRedColor()
    {
        m_SpriteRenderer.sprite = blinkSprite;
    }

    /// <summary>
    /// Cancelling the pending restore first makes each flash last a full 0.1 s even when flashes
    /// come close together.
    /// </summary>
    protected virtual void BlinkDangerColor()
    {
        CancelInvoke("SetNormalColor");
        SetRedColor();

        Invoke("SetNormalColor", k_DangerColorDelay);
    }

    /// <summary>
    /// The previous repeat is cancelled so phases do not stack two blink loops.
    /// </summary>
    void StartBlinkDangerColor(float delay)
    {
        CancelInvoke("BlinkDangerColor");
        InvokeRepeating("BlinkDangerColor", 0f, delay);
    }

    protected virtual void StopBlinkAndSetRedColor()
    {
        CancelInvoke("BlinkDangerColor");
        CancelInvoke("SetNormalColor");
        SetRedColor();
    }

    /// <summary>
    /// Phases advance only in order and at most one per frame. With a 2.5 s fuse, phase 1 starts at
    /// once, phase 2 at 1.5 s and phase 3 at 0.5 s.
    /// </summary>
    protected void SetBlinkPhase()
    {
        if (m_BlinkPhase == 0 && m_FuseTimer <= k_BlinkPhase1StartTime)
        {
            m_BlinkPhase = 1;
            StartBlinkDangerColor(k_BlinkPhase1Delay);
        }
        else if (m_BlinkPhase == 1 && m_FuseTimer <= k_BlinkPhase2StartTime)
        {
            m_BlinkPhase = 2;
            StartBlinkDangerColor(k_BlinkPhase2Delay);
        }
        else if (m_BlinkPhase == 2 && m_FuseTimer <= k_BlinkPhase3StartTime)
        {
            m_BlinkPhase = 3;
            StopBlinkAndSetRedColor();
        }
    }
}
