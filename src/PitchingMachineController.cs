/*
 * Placeable pitching machine: a secondary weapon that is installed over time and then fires
 * PitchingMachineBomb projectiles on a reload timer until its fuel runs out. StartWeapon moves the
 * state from BeforeIntall to Install and places the machine in front of the player. Update fills
 * the timer panel, and once installSpeed has elapsed StartPitcingMachine switches to Fire. In
 * Fire, each reloadSpeed interval fires a bomb and takes fuel, and StopPitcingMachine then moves
 * to FireComplete. Movement, pull-back and electric events cancel only an unfinished install, and
 * the secondary button is enabled only in BeforeIntall.
 */
using UnityEngine;

public class PitchingMachineController : FuelSecondaryWeaponController
{
    /// <summary>
    /// FireComplete has no Update branch; only Init and RevivePlayer move the state back to
    /// BeforeIntall.
    /// </summary>
    private enum State
    {
        BeforeIntall,
        Install,
        Fire,
        FireComplete
    }

    public AudioClip finishClip;
    public AudioClip plantClip;
    public Transform explosionPosition;
    public GameObject bombObject;
    public Animator machineAnimator;
    public GameObject installMachine;
    public GameObject fireEffect;
    public SortingOrderOnce[] sortingOrderArray;

    [Header("Upgrade Bomb Move Speed")]
    public float bombRange = 10.0f;
    public float[] upgradeBombRange = { 12.0f, 14.0f, 16.0f, 18.0f };

    [Header("Upgrade Install Speed")]
    public float installSpeed = 3.0f; // 설치 시간
    public float[] upgradeInstallSpeed = { 2.7f, 2.4f, 2.1f, 1.8f };

    [Header("Upgrade Reload Speed")]
    public float reloadSpeed = 1.5f; // 점화 시간
    public float[] upgradeReloadSpeed = { 1.3f, 1.2f, 1.0f, 0.8f };

    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = { 5, 6, 7, 8 };


    private State m_State;
    private float m_InstallTime;
    private float m_ReloadTime;
    /// <summary>
    /// Distance ahead of the player, along its facing direction, at which the machine is placed.
    /// </summary>
    private float m_InstallPosition = 0.3f;

    private readonly Vector3 k_StartPosition = new Vector3(0.0f, 0.5f);

    /// <summary>
    /// Init reads all four upgrade arrays with the same index, so their lengths must match.
    /// </summary>
    private void Validate()
    {
        if (upgradeBombRange.Length != upgradeInstallSpeed.Length)
        {
            Debug.LogWarning("Must : upgradeBombRange.Length == upgradeInstallSpeed.Length");
        }

        if (upgradeBombRange.Length != upgradeReloadSpeed.Length)
        {
            Debug.LogWarning("Must : upgradeBombRange.Length == upgradeReloadSpeed.Length");
        }

        if (upgradeBombRange.Length != upgradeDamageArray.Length)
        {
            Debug.LogWarning("Must : upgradeBombRange.Length == upgradeDamageArray.Length");
        }
    }

    public override void Init()
    {
        base.Init();

        // Upgrade count minus one, with the arrays read at idx - 1; for example, a next-upgrade
        // count of 2 gives idx 1 and bombRange 12.0. A count of 1 or less keeps the inspector
        // values.
        var idx = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (idx > 0)
        {
            bombRange = upgradeBombRange[idx - 1];
            installSpeed = upgradeInstallSpeed[idx - 1];
            reloadSpeed = upgradeReloadSpeed[idx - 1];
            damage = upgradeDamageArray[idx - 1];
        }

        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage(damage, m_WeaponId);
        // Install time is adjusted through ref by helmet effects; reloadSpeed is not adjusted.
        HelmetEffectManager.Instance.CalSecondaryWeaponInstallTime(ref installSpeed);

        m_Fuel = fuel;
        m_IsFire = false;
        m_Player.SetSecondaryWeaponImage(playerWeaponImage, -1);
        SetGageBar(m_Fuel, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountGage);
        m_State = State.BeforeIntall;
        // Both machine visuals start hidden; only StartWeapon and StartPitcingMachine show them.
        machineAnimator.gameObject.SetActive(false);
        installMachine.SetActive(false);
        SetButtonInteractable();
    }

    public override void RevivePlayer()
    {
        base.RevivePlayer();
        // StopPitcingMachine acts only in Fire; afterwards the state returns to BeforeIntall from
        // any state, so the weapon can be placed again.
        StopPitcingMachine();
        m_State = State.BeforeIntall;
        SetButtonInteractable();
    }

    public override void StartWeapon(Vector3 position)
    {
        // Only one machine at a time: a start is refused until the state is back to BeforeIntall.
        if (m_State != State.BeforeIntall)
            return;

        m_State = State.Install;
        m_InstallTime = 0.0f;
        installMachine.SetActive(true);
        m_Player.SetAttackState();
        // For example, a direction of (1, 0) places the machine 0.3 to the right of the player.
        transform.position = m_Player.transform.position + m_Player.direction * m_InstallPosition;
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Active();
        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Secondary);

        // The sorting helpers are reset for each new placement.
        for (int i = 0; i < sortingOrderArray.Length; ++i)
        {
            sortingOrderArray[i].Reset();
        }

        PlayStartWeaponSound();
    }

    public override void StopWeapon()
    {
        // Only an unfinished install is cancelled; a machine already in Fire keeps firing.
        if (m_State == State.Install)
        {
            m_State = State.BeforeIntall;
            m_Player.OnFinishAttack();
            installMachine.SetActive(false);
            SetButtonInteractable();
            SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
            SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
            SoundManager.Instance.StopEffect2();
        }
    }

    protected override void Update()
    {
        base.Update();

        switch (m_State)
        {
            case State.Install:
                // Install completes on the frame after the time reaches installSpeed; until then
                // the machine follows the player's position and facing.
                if (m_InstallTime >= installSpeed)
                {
                    StartPitcingMachine();
                }
                else
                {
                    m_InstallTime += Time.deltaTime;
                    SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.SetTimerValue(m_InstallTime / installSpeed);
                    transform.position = m_Player.transform.position + m_Player.direction * m_InstallPosition;
                }
                break;

            case State.Fire:
                // The timer keeps the remainder, so the average rate stays at one bomb per
                // reloadSpeed; fuel drops by reloadSpeed per bomb, so fuel 6 covers four 1.5 s
                // reloads.
                m_ReloadTime += Time.deltaTime;
                if (m_ReloadTime >= reloadSpeed)
                {
                    m_ReloadTime -= reloadSpeed;
                    DecreaseFuel(reloadSpeed);
                    FireBomb();
                }

                // Checked every frame in Fire, so the machine stops as soon as canUse turns false.
                if (!canUse)
                {
                    StopPitcingMachine();
                }
                break;
        }
    }

    private void FireBomb()
    {
        // The fire effect is only switched on here, at each shot.
        fireEffect.SetActive(true);

        var newObject = GetObject(bombObject.name);
        newObject.transform.position = transform.position + k_StartPosition;

        var bultObject = newObject.GetComponent<PitchingMachineBomb>();
        // bombRange is passed as the bomb's starting speed, so range upgrades make bombs slide
        // farther before drag stops them.
        bultObject.Init(bombRange, damage, m_WeaponId);
    }

    private void StartPitcingMachine()
    {
        // The gauge is shown from here on, and the player leaves attack mode while the machine
        // fires by itself.
        m_State = State.Fire;
        machineAnimator.gameObject.SetActive(true);
        installMachine.SetActive(false);

        OnGageBar();

        // Reload starts at zero, so the first bomb comes a full reloadSpeed after install.
        m_ReloadTime = 0.0f;
        // The button is now disabled because the state is Fire.
        SetButtonInteractable();
        SceneSingleton<WeaponManager>.Instance.weaponTimerPanel.Deactive();
        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
        SoundManager.Instance.PlayEffect2(plantClip);
    }

    private void StopPitcingMachine()
    {
        if (m_State != State.Fire)
            return;

        m_State = State.FireComplete;
        OffGageBar();

        SoundManager.Instance.PlayEffect2(finishClip);
        // The finish plays a hit explosion at the explosionPosition marker and hides the firing
        // machine.
        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(explosionPosition.position);
        machineAnimator.gameObject.SetActive(false);
    }

    public override void SetButtonInteractable()
    {
        // FireComplete keeps the button disabled until Init or RevivePlayer sets BeforeIntall.
        SceneSingleton<WeaponManager>.Instance.secondaryButtonInteractable = m_State == State.BeforeIntall;
    }

    public override void OnPlayerMove()
    {
        StopWeapon();
    }

    public override void PullBackEvent()
    {
        StopWeapon();
    }

    public override void ElecEvent()
    {
        StopWeapon();
    }

    public override bool IsAttackMoiton()
    {
        // Counts as attacking only during the install phase.
        return m_State == State.Install;
    }

    /// <summary>
    /// Left empty, so this controller makes no movement adjustment.
    /// </summary>
    public override void SetPlayerMoveState(bool isMoving, ref Vector3 moveDistance) {}
}
