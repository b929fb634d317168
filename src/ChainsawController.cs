/*
 * Runs a fuel-driven melee weapon that stays on until it is stopped or its fuel is used up.
 * StartWeapon shows the blade and effect and starts a loop sound. Each Update keeps the weapon on
 * the player and turns a wobble angle, which SetPlayerMoveState adds to the player's movement.
 * Every damageInterval seconds Update opens the colliders under a fresh bomb id and burns fuel.
 * OnTriggerEnter2D turns contacts into hits, sparks, a sound and a pull-back on the player.
 * LateUpdate matches the blade sprite to the player's body sprite, and StopWeapon hides everything
 * and returns the attack mode to Idle.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class ChainsawController : FuelSecondaryWeaponController
{
    public float damageInterval = 0.08f;

    readonly Vector3 k_StartPosition = new Vector3(0f, 0f, 0);

    [Space(15)]
    public AudioClip fireClip;
    public AudioClip loopClip;
    public AudioClip finishClip;
    public AudioClip hitClip;
    public GameObject hitEffectObject;
    public Sprite[] weaponImageArray;
    public Collider2D[] colliderArray;
    public GameObject effectObject;

    /// <summary>
    /// Sparks are lifted 0.21 units above the contact direction and placed no more than 0.6 units
    /// from the chainsaw.
    /// </summary>
    float m_HitEffectOffsetY = 0.21f;
    float m_HitEffectMaxDistance = 0.6f;

    [Header("Upgrade PlayerSpeed")]
    public float weaponMoveSpeed = 0.8f;
    public float[] upgradeWeaponMoveSpeed = {0.9f, 1f, 1.1f};
    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = {6, 8, 10};

    public float pullBackScale = 0.8f;

    /// <summary>
    /// Set once per damage pulse, so every hit landed during one pulse carries the same id.
    /// </summary>
    int m_BombId;

    /// <summary>
    /// Time gathered toward the next damage pulse; a pulse keeps the leftover beyond
    /// damageInterval.
    /// </summary>
    float m_FireTimer;

    public float moveResistPower = 1f;
    public float moveResistRotationSpeed = 720f;

    /// <summary>
    /// An angle in degrees that Update keeps in the 0 to 360 range.
    /// </summary>
    float m_CurrentMoveResistDegree = 0;

    SpriteRenderer m_SpriteRenderer;
    SpriteRenderer m_PlayerSpriteRenderer;

    /// <summary>
    /// Maps a player body sprite name to the matching blade sprite; Awake fills it, and LateUpdate
    /// reads it.
    /// </summary>
    Dictionary<string, Sprite> weaponImages = new Dictionary<string, Sprite>();

    void Validate()
    {
        if (upgradeWeaponMoveSpeed.Length != upgradeDamageArray.Length)
        {
            Debug.LogWarning("Must : upgradeWeaponMoveSpeed.Length == upgradeDamageArray.Length");
        }

        if (upgradeWeaponMoveSpeed.Length != upgradeDamageArray.Length)
        {
            Debug.LogWarning("Must : upgradeWeaponMoveSpeed.Length == upgradeDamageArray.Length");
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // Two sprites with the same name in weaponImageArray make Dictionary.Add throw.
        for(int i = 0; i < weaponImageArray.Length; i++)
        {
            weaponImages.Add(weaponImageArray[i].name, weaponImageArray[i]);
        }
    }

    public override void Init()
    {
        base.Init();
        int upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
        if (upgradeCount > 0)
        {
            weaponMoveSpeed = upgradeWeaponMoveSpeed[upgradeCount - 1];
            damage = upgradeDamageArray[upgradeCount - 1];
            // The fuel tier comes from upgradeDurationArray and uses the same index as speed and
            // damage.
            fuel = upgradeDurationArray[upgradeCount - 1];
        }

        damage = HelmetEffectManager.Instance.GetIncreasedSecondaryWeaponDamage((int)damage, m_WeaponId);
        // The colliders stay off until Update's first damage pulse.
        SetCollidersActive(false);
        m_PlayerSpriteRenderer = m_Player.bodySpriteRenderer;
        m_Fuel = (float)fuel;
        m_IsFire = false;
        m_FireTimer = 0;
        m_WeaponMoveSpeed = weaponMoveSpeed;
        m_Player.SetSecondaryWeaponImage(playerWeaponImage, SecondaryWeaponType.None);

        m_SpriteRenderer.enabled = false;
        effectObject.SetActive(false);

        SetButtonInteractable();
        SetGageBar((float)m_Fuel, SceneSingleton<WeaponManager>.Instance.secondaryWeaponUseCountGage);
    }

    public override void StartWeapon(Vector3 position)
    {
        m_IsFire = true;
        m_SpriteRenderer.enabled = true;
        effectObject.SetActive(true);

        OnGageBar();

        m_Player.SetAttack2RotationState();

        SceneSingleton<WeaponManager>.Instance.SetAttackMode(WeaponManager.AttackMode.Secondary);
        SoundManager.Instance.PlayEffect2Loop(loopClip);
    }

    public override void PullBackEvent()
    {
    }

    public override void ElecEvent()
    {
        StopWeapon();
    }

    public override void SetPlayerMoveState(bool isMoving, ref Vector3 moveDistance)
    {
        m_Player.SetAttack2RotationState();
        // A vector turning at moveResistRotationSpeed degrees per second is added to the player's
        // movement. At 720 it circles twice a second with length moveResistPower per second, so
        // the player wobbles while attacking.
        moveDistance += Utils.AngleToDirectionVector3(m_CurrentMoveResistDegree) * moveResistPower * Time.deltaTime;
    }

    public override void StopWeapon()
    {
        if (!m_IsFire)
        {
            return;
        }
        m_IsFire = false;
        m_SpriteRenderer.enabled = false;
        effectObject.SetActive(false);
        SetCollidersActive(false);

        OffGageBar();

        SetButtonInteractable();
        m_Player.OnFinishAttack();

        SceneSingleton<WeaponManager>.Instance.SetAttackModeWithCompare(WeaponManager.AttackMode.Secondary, WeaponManager.AttackMode.Idle);
        SoundManager.Instance.StopEffect2Loop();
        SoundManager.Instance.PlayEffect2(finishClip);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_IsFire)
        {
            return;
        }
        if (other.isActiveAndEnabled)
        {
            BaseObject baseObject = other.GetComponentInParent<BaseObject>();
            if (!baseObject)
            {
                return;
            }

            // The vector points from the target to the chainsaw and is passed as the hit
            // direction; below it is flipped to point at the target for spark placement.
            Vector3 hitDirection = gameObject.transform.position - other.transform.position;
            baseObject.OnHit(new HitInfo((int)damage, transform.position, hitDirection, 2f, m_BombId, m_WeaponId, true));
            // hit effect
            hitDirection *= -1;
            // Clamps the spark offset; for example, a target 1.0 away is brought back to 0.6 along
            // the same direction.
            if (Utils.SqrMagnitudeXY(hitDirection) > m_HitEffectMaxDistance * m_HitEffectMaxDistance)
            {
                hitDirection.Normalize();
                hitDirection *= m_HitEffectMaxDistance;
            }
            // The integer overload excludes its upper bound, so one or two sparks appear.
            int count = Random.Range(1, 3);
            hitDirection.y += m_HitEffectOffsetY;
            for (int i = 0; i < count; i++)
            {
                GameObject effect = GetObject(hitEffectObject.name);
                // The jitter builds up across iterations, so the second spark is offset from the
                // first one rather than from the contact point.
                hitDirection.y += Random.Range(-0.2f, 0.2f);
                hitDirection.x += Random.Range(-0.2f, 0.2f);
                effect.transform.position = transform.position + hitDirection;
                effect.GetComponent<StayPosition>().SetOriginalPosition();
                effect.transform.localScale = Vector3.one * Random.Range(0.5f, 1f);
                Animator animator = effect.gameObject.GetComponent<Animator>();
                animator.speed = Random.Range(0.5f, 1.5f);
            }
            // hit effect

            SoundManager.Instance.PlayEffect2(hitClip);
            // Each hit pulls the player back from the target's position, scaled by pullBackScale.
            m_Player.StartPullBackByWeapon(other.transform.position, pullBackScale);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!m_IsFire)
        {
            return;
        }

        // The weapon is moved onto the player each frame, so its colliders strike around the
        // player.
        transform.position = m_Player.transform.position;
        m_CurrentMoveResistDegree += moveResistRotationSpeed * Time.deltaTime;
        // Wraps the angle; for example, 355 plus 14.4 becomes 9.4.
        if (m_CurrentMoveResistDegree > 360)
        {
            m_CurrentMoveResistDegree -= 360;
        }

        // The colliders stay on from a pulse frame until the next frame, when the else branch
        // turns them off. For example, a timer of 0.085 drops to 0.005 with colliders on, and the
        // next frame turns them off and adds time again.
        if (m_FireTimer > damageInterval)
        {
            m_FireTimer -= damageInterval;
            m_BombId = ++WeaponManager.secondaryBombId;
            SetCollidersActive(true);
            // Each pulse burns exactly damageInterval of fuel, not the frame's real elapsed time.
            DecreaseFuel(damageInterval);
            if (!canUse)
            {
                // When the fuel runs out, the player's StartSecondaryWeapon is called instead of
                // StopWeapon.
                m_Player.StartSecondaryWeapon();
            }
        }
        else
        {
            SetCollidersActive(false);
            m_FireTimer += Time.deltaTime;
        }
    }

    void LateUpdate()
    {
        if (!m_IsFire)
        {
            return;
        }
        // A body sprite with no matching blade sprite leaves the last blade image in place.
        if (!weaponImages.ContainsKey(m_PlayerSpriteRenderer.sprite.name))
        {
            return;
        }
        m_SpriteRenderer.sprite = weaponImages[m_PlayerSpriteRenderer.sprite.name];
    }

    void SetCollidersActive(bool active)
    {
        for (int i = 0; i < colliderArray.Length; i++)
        {
            colliderArray[i].enabled = active;
        }
    }
}
