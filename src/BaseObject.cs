/*
 * Tracks hit points for a damageable scene object and filters incoming hits before applying
 * damage. Damage sources call OnHit, which asks IsHit to reject the hit in three cases: the object
 * is invincible, its hp is already zero or less, or it has already taken that hit id from the same
 * weapon class. Accepted ids are recorded here and reported to StageScoreManager. Init must run
 * before hits arrive, since it copies the starting hp into m_Hp and resets the hit records.
 * StartDie is an empty hook that runs when hp reaches zero.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    [Header("BaseObject Properties")]
    public ObscuredInt hp = 1000;
    protected ObscuredInt m_Hp;

    protected HitInfo m_LastHitInfo;
    protected HitInfo m_LastPrimaryHitInfo;
    protected HitInfo m_LastSecondaryHitInfo;

    public ObscuredInt currentHp { get { return m_Hp; } }

    public virtual bool invincible { get; set; }

    protected Vector3 m_HitDirection;   // 혹시 물체에 맞은 방향(충돌체 종류)에 따라 맞는 모션은 다르게 하고 싶다면 사용하기.
    protected float m_HitSpeed;         // 스피드에 따라 밀려나는거 차이 두고 싶으면;
    protected int m_HitCount;           // 호출되고 나서만.

    public HitInfo lastHitInfo
    {
        get { return m_LastHitInfo; }
    }

    protected virtual void OnValidate()
    {

    }

    protected virtual void Awake()
    {

    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void Start()
    {

    }

    public virtual void Init()
    {
        m_Hp = hp;
        // A fresh HitInfo carries hitId -1, so the first tracked hit passes the id check even with
        // id 0, because 0 <= -1 is false.
        m_LastHitInfo = new HitInfo(0);
        m_LastPrimaryHitInfo = new HitInfo(0);
        m_LastSecondaryHitInfo = new HitInfo(0);
        m_HitCount = 0;
        invincible = false;

        CancelInvoke();
        StopAllCoroutines();
    }

    public virtual void OnDeactive()
    {
        gameObject.SetActive(false);
    }

    protected virtual void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns true to reject. Primary and secondary weapons keep separate ids, and each must
    /// strictly increase: if the last primary id is 5, a primary hit with id 5 is refused and 6 is
    /// accepted. An id of -1 skips this check.
    /// </summary>
    protected virtual bool CheckBombIdAndInvincible(HitInfo info)
    {
        if (invincible || m_Hp <= 0f)
            return true;

        if (info.hitId == -1)
            return false;

        if (info.isPrimaryWeapon)
        {
            return info.hitId <= m_LastPrimaryHitInfo.hitId;
        }
        else
        {
            return info.hitId <= m_LastSecondaryHitInfo.hitId;
        }
    }

    protected virtual bool SaveHitId(HitInfo info)
    {
        if (info.hitId == -1)
            return false;

        m_LastHitInfo = info;

        if (info.isPrimaryWeapon)
        {
            m_LastPrimaryHitInfo = info;
            Singleton<StageScoreManager>.Instance.AddPrimaryWeaponHitId(info);
        }
        else
        {
            m_LastSecondaryHitInfo = info;
            Singleton<StageScoreManager>.Instance.AddSecondaryWeaponHitId(info);
        }

        return true;
    }

    public virtual bool IsHit(HitInfo info)
    {
        if (CheckBombIdAndInvincible(info))
            return false;

        SaveHitId(info);
        return true;
    }

    /// <summary> 
    /// 히트함수 결국 이거 호출됨 
    /// </summary>
    public virtual bool OnHit(HitInfo info)
    {
        if (!IsHit(info))
            return false;

        m_Hp -= info.damage;
        m_HitDirection = info.direction;
        m_HitSpeed = info.speed;
        m_HitCount++;

        if (m_Hp <= 0)
            StartDie();

        return true;
    }

    protected virtual void StartDie()
    {
        // ex) animation, sound, destroy
    }
}
