/*
 * Coordinates the player's two weapons in a stage: a primary bomb weapon and a secondary fire
 * weapon, each taken from an optional controller object assigned before Init. It drives the
 * buttons' interactable state, icons and fill amounts. It also tracks the attack mode, which
 * decides which controller gets move, pull-back and electric events, and it stops one weapon
 * before starting the other. Init reads the player from the stage manager, so it must run before
 * any path that checks whether the player is frozen.
 */
using UnityEngine;
using UnityEngine.UI;
using EnumData;

public class WeaponManager : SceneSingleton<WeaponManager>
{
    public BombCounterPanel bombCounterPanel;
    public Button primaryButton;
    public Image primaryButtonIconImage;
    public Button secondaryButton;
    public Image secondaryButtonIconImage;
    public GameObject primaryButtonFocusObject;
    public WeaponTimerPanel weaponTimerPanel;
    public SecondaryWeaponGagePanel secondaryWeaponUseCountGage;
    public SecondaryWeaponSlotPanel secondaryWeaponUseCountSlot;

    private Player m_Player;
    public GameObject primaryWeaponControllerObject { get; set; }
    public GameObject secondaryWeaponControllerObject { get; set; }
    private PrimaryWeaponController m_PrimaryWeaponController;
    private SecondaryWeaponController m_SecondaryWeaponController;
    private WeaponController m_CurrentWeapon;
    private AttackMode m_AttackMode;
    private bool m_IsPlayerAndBombCollided;

    public AttackMode attackMode
    {
        get { return m_AttackMode; }
    }

    public PrimaryWeaponController primaryWeaponController { get { return m_PrimaryWeaponController; } }
    /// <summary>
    /// The bomb ids are static, so they persist across scene loads until Awake resets them to 0.
    /// </summary>
    public static int primaryBombId { get; set; }
    public static int secondaryBombId { get; set; }

    public enum AttackMode
    {
        Idle,           // 아무 무기도 선택 안 한 상태
        Primary,        // 1차 무기 공격(폭탄)
        Secondary,      // 2차 무기 공격(총or일반화살)
    }

    void Awake()
    {
        // 새 게임 기본 값 폭탄 Id
        primaryBombId = 0;
        secondaryBombId = 0;
    }

    /// <summary>
    /// The setter does nothing without a primary controller; otherwise the icon turns white when
    /// enabled or takes the controller's disabled color.
    /// </summary>
    bool primaryButtonInteractable
    {
        get{ return primaryButton.interactable; }
        set
        {
            if (primaryWeaponController == null)
                return;

            primaryButton.interactable = value;
            if (value == true)
            {
                primaryButtonIconImage.color = Color.white;
            }
            else
            {
                primaryButtonIconImage.color = primaryWeaponController.GetDisableButtonColor();
            }
        }
    }

    public bool secondaryButtonInteractable
    {
        get { return secondaryButton.interactable; }
        set
        {
            if (m_SecondaryWeaponController == null)
                return;

            secondaryButton.interactable = value;
            secondaryButtonIconImage.color = (value == true) ? Color.white : m_SecondaryWeaponController.GetDisableButtonColor();
        }
    }

    /// <summary>
    /// Outside Secondary mode, or without a controller, the speed multiplier is 1.
    /// </summary>
    public float secondaryWeaponMoveSpeed
    {
        get
        {
            if (m_SecondaryWeaponController == null || attackMode != AttackMode.Secondary)
                return 1;

            return m_SecondaryWeaponController.GetWeaponMoveSpeed();
        }
    }

    /// <summary>
    /// Both counts read 0 when there is no secondary controller.
    /// </summary>
    public float secondaryWeaponRemainedCount
    {
        get
        {
            if (m_SecondaryWeaponController == null)
                return 0;

            return m_SecondaryWeaponController.GetRemainedFireCount();
        }
    }

    public float secondaryWeaponMaxCount
    {
        get
        {
            if (m_SecondaryWeaponController == null)
                return 0;

            return m_SecondaryWeaponController.GetMaxFireCount();
        }
    }

    public string GetSecondaryWeaponId()
    {
        if (m_SecondaryWeaponController == null)
            return string.Empty;

        return m_SecondaryWeaponController.weaponId;
    }

    // 차징 누적 여부.
    public bool secondaryWeaponRechargeable
    {
        get
        {
            return m_SecondaryWeaponController.rechargeable;
        }
    }

    public void Init()
    {
        m_Player = SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>();
        // On a first Init the primary controller is still unset, so the setter ignores this value.
        primaryButtonInteractable = true;
        primaryButtonFocusObject.SetActive(false);

        // The mode is reset to Idle before the controllers are read, and a missing controller
        // object hides that weapon on the floating joystick.
        SetAttackMode(AttackMode.Idle);

        // 폭탄 무기
        if (primaryWeaponControllerObject != null)
        {
            m_PrimaryWeaponController = primaryWeaponControllerObject.GetComponent<PrimaryWeaponController>();
            if (m_PrimaryWeaponController)
            {
                m_PrimaryWeaponController.Init();

                SetPrimaryButtonIcon(m_PrimaryWeaponController.buttonIconSprite);
            }
        }
        else
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.SetActivePrimaryWeapon(false);
        }

        if (secondaryWeaponControllerObject != null)
        {
            // 총
            m_SecondaryWeaponController = secondaryWeaponControllerObject.GetComponent<SecondaryWeaponController>();
            if (m_SecondaryWeaponController)
            {
                m_SecondaryWeaponController.Init();

                // 버튼 아이콘 변경
                SetSecondaryButtonIcon(m_SecondaryWeaponController.buttonIconSprite);
            }
        }
        else
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.SetActiveSecondaryWeapon(false);
        }

        weaponTimerPanel.Init();

        // Reset runs last, so both controllers start from their reset state once Init finishes.
        Reset();
    }

    public void Reset()
    {
        if (m_PrimaryWeaponController)
        {
            m_PrimaryWeaponController.Reset();
        }

        if (m_SecondaryWeaponController)
        {
            m_SecondaryWeaponController.Reset();
        }
    }

    public void StartPrimaryWeapon(Vector3 position)
    {
        // The button's interactable state is the gate for dropping a bomb, and the state is
        // recomputed right after starting.
        if (!primaryButtonInteractable)
            return;

        StopSecondaryWeapon();
        m_PrimaryWeaponController.StartWeapon(position);
        SetPrimaryButtonInteractable();
    }

    public void StartSecondaryWeapon(Vector3 position)
    {
        if (m_SecondaryWeaponController == null)
            return;

        StopPrimaryWeapon();

        // 2차 무기 사용 도중 비행 무적, 보스 기계 적군 돌격 스폰 등으로 인해 조종불가 상태가 되는 경우 조이스틱 터치 후 손을 때면 2차무기 정지하도록 수정함.
        if (attackMode == AttackMode.Secondary)
        {
            StopSecondaryWeapon();

            m_Player.SetIdleState();
        }
        else
        {
            // A frozen player can't start the secondary weapon, though the branch above can still
            // stop it.
            if (m_Player.isPlayerFreeze == true)
                return;

            m_SecondaryWeaponController.StartWeapon(position);
        }
    }

    public void SetPrimaryButtonInteractable()
    {
        // The button is enabled only when a usable primary controller exists, the player isn't
        // touching a bomb and isn't frozen; the focus object is shown only on a change from
        // disabled to enabled.
        if (primaryWeaponController != null && primaryWeaponController.canUse && m_IsPlayerAndBombCollided == false && m_Player.isPlayerFreeze == false)
        {
            if (primaryButtonInteractable == false)
                primaryButtonFocusObject.SetActive(true);

            primaryButtonInteractable = true;
        }
        else
        {
            primaryButtonInteractable = false;
        }
    }

    public void SetSecondaryButtonInteractable()
    {
        if (m_SecondaryWeaponController != null && m_SecondaryWeaponController.canUse && m_Player.isPlayerFreeze == false)
        {
            secondaryButtonInteractable = true;
        }
        else
        {
            secondaryButtonInteractable = false;
        }
    }

    public void StopWeapons()
    {
        StopPrimaryWeapon();
        StopSecondaryWeapon();
    }

    void StopPrimaryWeapon()
    {
        if (m_PrimaryWeaponController)
        {
            m_PrimaryWeaponController.StopWeapon();
        }
    }

    public void StopSecondaryWeapon()
    {
        if (m_SecondaryWeaponController)
        {
            m_SecondaryWeaponController.StopWeapon();
        }
    }

    /// <summary>
    /// Only Primary mode defers to the controller; every other mode allows movement. GetClosestBomb
    /// and IncreaseBombRemainCount also call the primary controller directly, so it must exist.
    /// </summary>
    public bool CanPlayerMove()
    {
        if (m_AttackMode == AttackMode.Primary)
        {
            return m_PrimaryWeaponController.CanPlayerMove();
        }
        return true;
    }

    public GameObject GetClosestBomb(Vector3 from)
    {
        return m_PrimaryWeaponController.GetClosestBomb(from);
    }

    public void IncreaseBombRemainCount(float minCollTime = 0f)
    {
        m_PrimaryWeaponController.IncreaseRemainCount(minCollTime);
    }

    public void SetPlayerAndBombCollided(bool value)
    {
        // Storing the flag and recomputing the button keeps the primary button disabled while the
        // player overlaps a bomb.
        m_IsPlayerAndBombCollided = value;

        SetPrimaryButtonInteractable();
    }

    public void PullBackEvent()
    {
        if (m_CurrentWeapon != null)
        {
            m_CurrentWeapon.PullBackEvent();
        }
    }

    public void ElecEvent()
    {
        if (m_CurrentWeapon != null)
        {
            m_CurrentWeapon.ElecEvent();
        }
    }

    /// <summary>
    /// The mode changes only if it currently equals now; e.g. a call with Primary then Idle does
    /// nothing while in Secondary mode.
    /// </summary>
    public void SetAttackModeWithCompare(AttackMode now, AttackMode after)
    {
        if (now == m_AttackMode)
        {
            SetAttackMode(after);
        }
    }

    /// <summary>
    /// The current weapon follows the mode, and it is null in Idle or when the chosen controller is
    /// absent.
    /// </summary>
    public void SetAttackMode(AttackMode attackMode)
    {
        m_AttackMode = attackMode;

        if (attackMode == AttackMode.Primary)
        {
            m_CurrentWeapon = m_PrimaryWeaponController;
        }
        else if (attackMode == AttackMode.Secondary)
        {
            m_CurrentWeapon = m_SecondaryWeaponController;
        }
        else
        {
            m_CurrentWeapon = null;
        }
    }

    /// <summary>
    /// Each icon change resizes to the sprite's native size, re-runs the pivot helper and resets
    /// the fill to full.
    /// </summary>
    public void SetPrimaryButtonIcon(Sprite sprite)
    {
        primaryButtonIconImage.sprite = sprite;
        primaryButtonIconImage.SetNativeSize();
        primaryButtonIconImage.GetComponent<AtlasPivotToPositionOnce>().Init();

        SetPrimaryButtonIconCoolAmount(1);
    }

    public void SetSecondaryButtonIcon(Sprite sprite)
    {
        secondaryButtonIconImage.sprite = sprite;
        secondaryButtonIconImage.SetNativeSize();
        secondaryButtonIconImage.GetComponent<AtlasPivotToPositionOnce>().Init();

        SetSecondaryButtonIconCoolAmount(1);
    }

    /// <summary>
    /// The fill amount runs from 0 to 1 and shows the cooldown on the icon.
    /// </summary>
    public void SetPrimaryButtonIconCoolAmount(float amount)
    {
        primaryButtonIconImage.fillAmount = amount;
    }

    public void SetSecondaryButtonIconCoolAmount(float amount)
    {
        secondaryButtonIconImage.fillAmount = amount;
    }

    public bool IsAttackMoiton()
    {
        if (m_CurrentWeapon != null)
        {
            return m_CurrentWeapon.IsAttackMoiton();
        }
        return false;
    }

    // When player start moving, action of weappon will be stop. 
    public void OnPlayerMove()
    {
        if (m_CurrentWeapon != null)
        {
            m_CurrentWeapon.OnPlayerMove();
        }
    }

    /// <summary>
    /// After the fire count is refilled, rechargeable weapons also get their charging reset.
    /// </summary>
    public void RefillSecondaryWeaponFireCount()
    {
        if (m_SecondaryWeaponController == null)
            return;

        m_SecondaryWeaponController.RefillFireCount();

        if ( m_SecondaryWeaponController.rechargeable)
            m_SecondaryWeaponController.ResetCharging();
    }

    public void RevivePlayer()
    {
        if (m_PrimaryWeaponController)
        {
            m_PrimaryWeaponController.RevivePlayer();
        }

        if (m_SecondaryWeaponController)
        {
            m_SecondaryWeaponController.RevivePlayer();
        }
    }

    public void SetSecondaryWeaponFireCount(float value)
    {
        // After the count is set, the controller updates its own button state.
        if (m_SecondaryWeaponController)
        {
            m_SecondaryWeaponController.SetFireCount(value);
            m_SecondaryWeaponController.SetButtonInteractable();
        }
    }

    public void SetSecondaryWeaponPlayerState(bool isMoving, ref Vector3 moveDistance)
    {
        if (m_SecondaryWeaponController)
        {
            // The move distance is passed by reference, so the controller may change the caller's
            // vector; OnPlayerMove is sent only while moving.
            m_SecondaryWeaponController.SetPlayerMoveState(isMoving, ref moveDistance);
            if (isMoving)
            {
                m_SecondaryWeaponController.OnPlayerMove();
            }
        }
    }

    public void OnBulletTime()
    {
        // Bullet time is forwarded only to the primary weapon.
        if (m_PrimaryWeaponController != null)
        {
            m_PrimaryWeaponController.OnBulletTime();
        }
    }

    public void OnEndBulletTime()
    {
        if (m_PrimaryWeaponController != null)
        {
            m_PrimaryWeaponController.OnEndBulletTime();
        }
    }
}
