/*
 * Primary bomb built on Dynamite that swaps its colour changes for a looping sprite animation and
 * explodes into four diagonal moving explosions plus a line effect.
 */
using UnityEngine;

public class TurntableBomb : Dynamite
{
    const float k_FrameTime = 0.083f;

    public GameObject turntableLinePrefab;
    public GameObject turntableMovingExplosionPrefab;

    public GameObject trailExplosionPurplePrefab;
    public GameObject trailExplosionSkyPrefab;

    public Sprite[] normalSpriteArray;
    public Sprite[] blinkSpriteArray;

    bool m_IsBlink;

    float m_Timer;
    int m_FrameCount;
    int m_ArrayLength;

    /// <summary>
    /// Overridden empty, so the base validation does not run for this type.
    /// </summary>
    protected override void OnValidate()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        // Pool sizes match what StartExplosion uses: one line effect and four moving explosions
        // per blast.
        SceneSingleton<ExplosionManager>.Instance.Load(turntableLinePrefab, 1, true);
        SceneSingleton<ExplosionManager>.Instance.Load(turntableMovingExplosionPrefab, 4, true);

        SceneSingleton<ExplosionManager>.Instance.Load(trailExplosionPurplePrefab, 8, true);
        SceneSingleton<ExplosionManager>.Instance.Load(trailExplosionSkyPrefab, 8, true);

        // Both sprite arrays are indexed modulo this length, so blinkSpriteArray must have at
        // least as many sprites.
        m_ArrayLength = normalSpriteArray.Length;
    }

    public override void Init(int newDamge, float explosionMoveSpeed, float explosionLifeTime, string weaponId)
    {
        base.Init(newDamge, explosionMoveSpeed, explosionLifeTime, weaponId);
        m_Timer = 0f;
        m_FrameCount = 0;
    }

    protected override void PlayInitClip()
    {
        // Plays only when exactly one bomb is in use, e.g. max 3 and remaining 2, so the clip
        // marks the first bomb of a set.
        if (SceneSingleton<WeaponManager>.Instance.primaryWeaponController.maxBombCount - SceneSingleton<WeaponManager>.Instance.primaryWeaponController.remainBombCount == 1)
        {
            SoundManager.Instance.PlayEffect(initClips[UnityEngine.Random.Range(0, initClips.Length)]);
        }
    }

    protected override void SetNormalColor()
    {
        m_IsBlink = false;
    }

    /// <summary>
    /// The colour hooks only flip which sprite array Update draws from.
    /// </summary>
    protected override void SetRedColor()
    {
        m_IsBlink = true;
    }

    protected override void StartExplosion()
    {
        if (m_IsDead)
        {
            return;
        }

        m_IsDead = true;

        WeaponManager.primaryBombId++;

        for (int i = 0; i < 4; i++)
        {
            var explosionGo = SceneSingleton<ExplosionManager>.Instance.StartExplosion(turntableMovingExplosionPrefab.name, transform.position);
            // Angles 45, 135, 225 and 315 send the four explosions along the diagonals, all
            // sharing one bomb id.
            explosionGo.GetComponent<TurntableMovingExplosion>().Init(45f + i * 90f, m_ExplosionMoveSpeed, m_ExplosionLifeTime, m_Damage, WeaponManager.primaryBombId, m_WeaponId);
        }

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, k_BlinkPhase1Delay, 0.017f, true);

        PlayExplosionSound();
        SceneSingleton<ExplosionManager>.Instance.StartExplosion(turntableLinePrefab.name, transform.position);
    }

    protected override void Update()
    {
        base.Update();

        m_Timer += Time.deltaTime;

        if (m_Timer > k_FrameTime)
        {
            // Resetting to zero drops any overshoot, so frames advance roughly every 0.083 s or
            // slower.
            m_Timer = 0f;
            m_FrameCount++;
        }

        if (m_IsBlink)
        {
            m_SpriteRenderer.sprite = blinkSpriteArray[m_FrameCount % m_ArrayLength];
        }
        else
        {
            m_SpriteRenderer.sprite = normalSpriteArray[m_FrameCount % m_ArrayLength];
        }
    }
}
