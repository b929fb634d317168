/*
 * Primary weapon that spawns RabbitBomb objects, reusing its parent's upgrade arrays and adding a
 * jump-count upgrade plus a fixed explosion scale and side-blast distance.
 */
using UnityEngine;

public class RabbitBombController : ChickenBombController
{
    public AudioClip[] plantClipArray;

    [Header("Upgrade Move - Jump Count")]
    public int jumpCount = 2;
    public int[] upgradeMove_JumpCount = new int[] { 3, 4, 5 };

    public float explosionScale = 3f;
    public float smallExplosionDistance = 1.5f;

    /// <summary>
    /// Only logs warnings about mismatched upgrade array lengths; execution continues.
    /// </summary>
    void Validate()
    {
        if (upgradeDamageArray.Length != upgradeRange_MoveSpeedArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeRange_MoveSpeedArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeRange_LifeTimeArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeRange_LifeTimeArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeMove_LifeDistanceArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeMove_LifeDistanceArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeMove_SpeedArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeMove_SpeedArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeInstallDelayArray.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeInstallDelayArray.Length");
        }

        if (upgradeDamageArray.Length != upgradeMove_JumpCount.Length)
        {
            Debug.LogWarning("Must : upgradeDamageArray.Length == upgradeInstallDelayArray.Length");
        }
    }

    protected override void PlayStartWeaponSound()
    {
        // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
        // picked; the array needs at least one clip.
        SoundManager.Instance.PlayEffect(plantClipArray[UnityEngine.Random.Range(0, plantClipArray.Length)]);
    }

    /// <summary>
    /// upgradeCount is 1-based: level 1 reads index 0, giving jumpCount 3 with the defaults. The
    /// remaining bomb count is reset to the new maximum.
    /// </summary>
    protected override void SetUpgradeValue(int upgradeCount)
    {
        damage = upgradeDamageArray[upgradeCount - 1];
        explosionMoveSpeed = upgradeRange_MoveSpeedArray[upgradeCount - 1];
        explosionLifeTime = upgradeRange_LifeTimeArray[upgradeCount - 1];
        jumpCount = upgradeMove_JumpCount[upgradeCount - 1];
        speed = upgradeMove_SpeedArray[upgradeCount - 1];
        installDelay = upgradeInstallDelayArray[upgradeCount - 1];
        maxBombCount = upgradeMaxBombCount[upgradeCount - 1];
        m_RemainBombCount = maxBombCount;
    }

    protected override void ShotProjectile()
    {
        m_Player.OnFinishAttack();

        DecreaseRemainCount();

        // The same snapped direction sets both the spawn offset and the bomb's travel, so the bomb
        // starts bombStartPosition ahead on the line it will move along.
        var direction = Utils.FreeTo8Direction(m_Player.direction);
        var position = m_Player.transform.position;
        position += direction * bombStartPosition;

        var bombGo = GetObject(m_WeaponId);
        bombGo.transform.position = position;
        var bomb = bombGo.GetComponent<RabbitBomb>();
        // explosionScale and smallExplosionDistance are not upgraded and reach every bomb
        // unchanged.
        bomb.Init(direction, damage, explosionMoveSpeed, explosionLifeTime, jumpCount, speed, m_WeaponId, explosionScale, smallExplosionDistance, minCoolTime);
    }
}
