/*
 * Runs a C4 charge that the C4Controller places, through four states. During Install it follows
 * the player and counts down a timer shown on the weapon timer panel. In WaitExplosion it stays in
 * place until StartDie switches it to Explosion. It then fires a coroutine of circle explosions
 * and finally calls OnDeactive, which returns it to Idle. The bomb reports back to its controller
 * through ReadyToExplosion and C4Deactived, and the controller reads `state` to decide whether a
 * press places, detonates or cancels.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(FollowObject))]
public class C4 : PrimaryWeaponObject
{
    private const float k_ExplosionInterval = 0.05f;
    private const float k_InsideExplosionRange = 0.2f;
    private const float k_OutsideExplosionRange = 0.5f;

    public enum State
    {
        Idle,
        Install,
        WaitExplosion,
        Explosion
    }

    public FollowObject followObject;

    public int extraExplosionCount;
    public float installDelay = 1.5f;
    public AudioClip bombPlant;
    public AudioClip bombRemote;

    private float m_InstallDelay;
    private State m_State;

    /// <summary>
    /// Static, so every C4 instance shares one controller reference. The first Init fills it from
    /// the parent hierarchy and later Inits reuse it.
    /// </summary>
    static C4Controller m_C4Controller;

    public State state
    {
        get
        {
            return m_State;
        }
    }

    /// <summary>
    /// Damage is set before Init(weaponId) because that call passes m_Damage through the helmet
    /// damage increase, so the boost applies to the new value. The FollowObject offset is the
    /// bomb's position minus the player's, so the bomb keeps its spot relative to the player while
    /// installing.
    /// </summary>
    public void Init(int newDamage, float newInstallDelay, int newExtraExplosionCount, string weaponId)
    {
        m_Damage = newDamage;
        installDelay = newInstallDelay;
        extraExplosionCount = newExtraExplosionCount;

        Init(weaponId);

        m_State = State.Install;
        m_InstallDelay = installDelay;

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();

        if (m_C4Controller == null)
            m_C4Controller = GetComponentInParent<C4Controller>();

        followObject.Init(SceneSingleton<StageManager>.Instance.playerObject.transform, transform.position - SceneSingleton<StageManager>.Instance.playerObject.transform.position);
    }

    /// <summary>
    /// The player is held in place only while the timer is still running.
    /// </summary>
    public bool CanPlayerMove()
    {
        if (m_State == State.Install)
            return false;

        return true;
    }

    /// <summary>
    /// Returns false once the bomb is armed (or idle), so movement or events can no longer remove
    /// an armed bomb. The controller uses the result to decide whether to clear the player/bomb
    /// collision flag.
    /// </summary>
    public bool CancelInstall()
    {
        if (m_State != State.Install)
            return false;

        SoundManager.Instance.StopEffect();
        OnDeactive();

        return true;
    }

    /// <summary>
    /// Reached both by a cancelled install and at the end of the explosion coroutine. Each path
    /// resets to Idle and lets the controller start its cooldown.
    /// </summary>
    public override void OnDeactive()
    {
        base.OnDeactive();

        m_State = State.Idle;
        m_C4Controller.C4Deactived();
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
    }

    protected override void StartDie()
    {
        base.StartDie();

        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();

        m_State = State.Explosion;
        StartCoroutine(StartExplosion());

        SoundManager.Instance.StopEffectLoop();
        SoundManager.Instance.PlayEffect(bombRemote);
    }

    void Update()
    {
        if (m_State != State.Install)
            return;

        // When the countdown ends, the bomb arms. The controller is told so its next C4Deactived
        // starts a cooldown, the button is re-enabled so a second press can detonate, and
        // following stops.
        if (m_InstallDelay <= 0f)
        {
            m_State = State.WaitExplosion;
            m_C4Controller.ReadyToExplosion();
            SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
            SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonInteractable();

            SoundManager.Instance.PlayEffect(bombPlant);

            followObject.Stop();
        }
        else
        {
            m_InstallDelay -= Time.deltaTime;
            // Progress rises from 0 to 1, for example installDelay 1.5 with 0.75 left gives 1 -
            // 0.5 = 0.5. A zero installDelay never reaches this division, because the zero check
            // above fires on the first Update.
            SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(1f - (float)(m_InstallDelay / installDelay));
        }
    }

    IEnumerator StartExplosion()
    {
        // m_IsDead is set before the first yield, so a second StartDie cannot start a second
        // volley.
        if (m_IsDead == true)
            yield break;

        m_IsDead = true;

        yield return new WaitForSeconds(0.1f);

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.5f, 0.017f);

        PlayExplosionSound();

        // All blasts of one detonation share a single freshly incremented id.
        int bombId = ++WeaponManager.primaryBombId;

        // The position is captured once, so every blast is centred on where the bomb was when the
        // sequence began.
        Vector3 position = transform.position;
        Vector3 offset = Vector3.zero;

        // Four blasts land on the corners of a square 0.2 out on each axis, in the order top-left,
        // bottom-right, bottom-left, top-right, 0.05 s apart.
        offset.x = -k_InsideExplosionRange;
        offset.y = k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + offset, m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);

        offset.x = k_InsideExplosionRange;
        offset.y = -k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + offset, m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);

        offset.x = -k_InsideExplosionRange;
        offset.y = -k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + offset, m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);

        offset.x = k_InsideExplosionRange;
        offset.y = k_InsideExplosionRange;
        SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + offset, m_Damage, bombId, m_WeaponId);
        yield return new WaitForSeconds(k_ExplosionInterval);

        // Extra blasts fall at random angles on a circle of radius 0.5. With extraExplosionCount 2
        // there are six blasts in all, and OnDeactive runs about 0.1 + 6 × 0.05 = 0.4 s after the
        // coroutine starts.
        for (int i = 0; i < extraExplosionCount; ++i)
        {
            Vector3 extraPosition = Utils.AngleToDirection(Random.Range(0f, 360f));
            SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(position + k_OutsideExplosionRange * extraPosition, m_Damage, bombId, m_WeaponId);
            yield return new WaitForSeconds(k_ExplosionInterval);
        }

        OnDeactive();
    }
}
