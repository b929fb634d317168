/*
 * Specialises Player for a stage where the character rides a jet ski and fires a mounted gun.
 * Awake caches the jet ski sprite renderers and their authored sorting orders. LateUpdate re-adds
 * those orders to the player's own order every frame and stretches the wave and splash with the
 * vertical direction. On death the body explodes and is carried with the map scroll until it
 * reaches the entry height. Revive then force-moves it back to the play height with physics
 * simulation off, and FinishRevive restores it.
 */
using UnityEngine;

public sealed class ShootingPlayer : Player
{
    public AudioClip initClip;
    public AudioClip startClip;

    public GameObject jetSkiObject;
    public Transform jetSkiWaveTransform;
    public Transform jetSkiSplashTransform;
    public GameObject jetSkiFireEffectObject;

    public JetSkiGunController jetSkiGunController;

    public AudioClip vehicleLoopClip;
    public GameObject emoticonObject;

    private const float k_MinWave = 0.7f;
    private const float k_MaxWave = 1.0f;
    private const float k_MinSplash = 0.5f;
    private const float k_MaxSplash = 1.0f;
    private const float k_ShootingPlayerImmortalDuration = 5.0f;

    private SpriteRenderer[] m_JetSkiSpriteRendererArray;
    private int[] m_OriginalJetSkiSortingOrderArray;
    private SpriteRenderer m_JetSkiSplashSpriteRenderer;
    private PointExplosion m_PointExplosion;
    private bool m_IsDieForceMove;

    protected override void Awake()
    {
        base.Awake();

        m_JetSkiSpriteRendererArray = jetSkiObject.GetComponentsInChildren<SpriteRenderer>();
        // The authored orders are kept as offsets, so the parts keep their relative layering when
        // the player's order changes.
        m_OriginalJetSkiSortingOrderArray = new int[m_JetSkiSpriteRendererArray.Length];
        for (int i = 0; i < m_JetSkiSpriteRendererArray.Length; ++i)
        {
            m_OriginalJetSkiSortingOrderArray[i] = m_JetSkiSpriteRendererArray[i].sortingOrder;
        }

        if (jetSkiSplashTransform != null)
        {
            m_JetSkiSplashSpriteRenderer = jetSkiSplashTransform.GetComponent<SpriteRenderer>();
        }

        m_PointExplosion = GetComponent<PointExplosion>();
    }

    public override void Init()
    {
        base.Init();

        m_IsDieForceMove = false;

        jetSkiGunController.Init();
        m_PointExplosion.Init();
        // The gun starts stopped; StartGunFire must be called to turn it on.
        StopGunFire();

        if (SceneSingleton<StageManager>.Instance.stageType == StageManager.StageType.Normal)
        {
            // This overwrites the public field, so later Revive calls also pass null as the loop
            // clip.
            vehicleLoopClip = null;
        }
        SoundManager.Instance.PlayEffect2Loop(vehicleLoopClip);
        SoundManager.Instance.PlayEffect(initClip);
    }

    public override void SetMoveState(float horizontal, float vertical, float distance)
    {
        SetState(State.Move);

        m_Direction.x = horizontal;
        m_Direction.y = vertical;

        float moveX = 0;
        // Snaps horizontal input to -1, 0 or 1 with a 0.5 dead zone: 0.3 gives 0 and -0.7 gives
        // -1. Vertical input goes to the animator unchanged.
        if (horizontal > 0.5f)
        {
            moveX = 1;
        }
        else if (horizontal < -0.5f)
        {
            moveX = -1;
        }
        m_Animator.SetFloat(MetaData.k_Hash_MoveX, moveX);
        m_Animator.SetFloat(MetaData.k_Hash_MoveY, vertical);
    }

    public override void Revive()
    {
        base.Revive();

        m_IsDieForceMove = false;

        SetSimulated(false);
        // Keeps x and z and moves only to the play height. FinishRevive runs when the force move
        // reports arrival.
        StartForceMove(new Vector3(transform.position.x, SceneSingleton<StageManager>.Instance.playerPlayPosition.y, transform.position.z), FinishRevive);
        SoundManager.Instance.PlayEffect2Loop(vehicleLoopClip);

        SceneSingleton<StageManager>.Instance.SetShootingMapSpeed(StageManager.ShootingMapSpeedState.GamePlay);
    }

    private void FinishRevive()
    {
        SetSimulated(true);
        // Simulation stays off for the whole return trip, so nothing collides with the player
        // until it arrives.
        SceneSingleton<ItemManager>.Instance.ObtainAllDropItems();
    }

    protected override void StartReviveZoomAndInteractable()
    {
        SetUserControllerInteractable(false);
    }

    protected override void FinishReviveZoomAndInteractable()
    {
        SetUserControllerInteractable(true);
    }

    protected override void Update()
    {
        base.Update();

        if (m_IsDieForceMove == true)
        {
            // Stops once the body reaches the entry height, then switches the map to its
            // player-death speed.
            if (transform.position.y <= SceneSingleton<StageManager>.Instance.playerEntryPosition.y)
            {
                m_IsDieForceMove = false;
                SceneSingleton<StageManager>.Instance.SetShootingMapSpeed(StageManager.ShootingMapSpeedState.PlayerDie);
            }
            else
            {
                // Moves by the current map scroll speed each frame, so the body drifts with the
                // scenery.
                transform.Translate(0, SceneSingleton<StageManager>.Instance.shootingMapSpeed * Time.deltaTime, 0);
            }
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        for (int i = 0; i < m_JetSkiSpriteRendererArray.Length; ++i)
        {
            m_JetSkiSpriteRendererArray[i].sortingOrder = m_SpriteRenderer.sortingOrder + m_OriginalJetSkiSortingOrderArray[i];
        }

        if (m_JetSkiSplashSpriteRenderer != null)
        {
            // The fixed +10 keeps the splash above the player body.
            m_JetSkiSplashSpriteRenderer.sortingOrder = m_SpriteRenderer.sortingOrder + 10;
        }

        if (jetSkiWaveTransform != null)
        {
            // The wave's y scale follows the vertical direction over its -1 to 1 range, mapped
            // between k_MinWave and k_MaxWave. The splash below does the same with its own limits.
            jetSkiWaveTransform.localScale = new Vector3(jetSkiWaveTransform.localScale.x,
                Utils.MapInterval(m_Direction.y, -1, 1, k_MinWave, k_MaxWave),
                jetSkiWaveTransform.localScale.z);
        }
        if (jetSkiSplashTransform != null)
        {
            jetSkiSplashTransform.localScale = new Vector3(jetSkiSplashTransform.localScale.x,
                Utils.MapInterval(m_Direction.y, -1, 1, k_MinSplash, k_MaxSplash),
                jetSkiSplashTransform.localScale.z);
        }
    }

    protected override void StartDieEffect()
    {
        SoundManager.Instance.StopEffect2Loop();
        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(transform.position);
        m_PointExplosion.StartExplosion();

        m_IsDieForceMove = true;
    }

    public void StartGunFire()
    {
        jetSkiFireEffectObject.SetActive(true);
        jetSkiGunController.StartWeapon();
    }

    public void StopGunFire()
    {
        jetSkiFireEffectObject.SetActive(false);
        jetSkiGunController.StopWeapon();
    }

    protected override void StartImmortal()
    {
        invincible = true;
        // FinishImmortal is invoked by name after 5 seconds, so that method must keep its name.
        Invoke("FinishImmortal", k_ShootingPlayerImmortalDuration);

        StartBlinkReviveColor();
    }
}
