/*
 * Base class for weapons that use an object pool. Init derives the weapon id and caches the Player
 * once. The virtual hooks default to doing nothing, and subclasses override the ones they need.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class WeaponController : ObjectPoolController
{
    public ObscuredInt damage = 1000;
    public Sprite buttonIconSprite;

    public AudioClip startWeaponClip;

    protected Player m_Player;

    protected string m_WeaponId;

    public string weaponId
    {
        get { return m_WeaponId; }
    }

    /// <summary>
    /// Subclasses must call this before using m_WeaponId or m_Player.
    /// </summary>
    public override void Init()
    {
        
        // Drops the last 17 characters of the object name. The name must have at least 17
        // characters, or Substring throws.
        m_WeaponId = gameObject.name.Substring(0, gameObject.name.Length - 17);

        base.Init();

        // The player is looked up only on the first Init and reused after that.
        if (m_Player == null)
        {
            m_Player = SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>();
        }
    }

    public abstract void StartWeapon(Vector3 position);
    public abstract void StopWeapon();

    public abstract int GetUpgradeCount();

    protected virtual void PlayStartWeaponSound()
    {
        SoundManager.Instance.PlayEffect(startWeaponClip);
    }

    public virtual void PullBackEvent()
    {

    }

    public virtual void ElecEvent()
    {

    }

    /// <summary>
    /// 공격 모션 후딜레이 진행중. AttackMode.Primary 유지
    /// </summary>
    public virtual bool IsAttackMoiton()
    {
        return false;
    }

    public virtual void OnPlayerMove()
    {

    }

    public virtual void OnBulletTime()
    {

    }

    public virtual void OnEndBulletTime()
    {

    }

    public virtual Color GetDisableButtonColor()
    {
        return Color.red;
    }

    public virtual void RevivePlayer()
    {

    }
}
