/*
 * Gives primary weapon controllers a shared bomb count kept between 0 and maxBombCount in
 * ObscuredInt fields. Every change updates the bomb counter panel and the primary button, and each
 * decrement also records use statistics. Increases can be delayed through a coroutine. Subclasses
 * must fill m_BombList, which GetClosestBomb searches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class PrimaryWeaponController : WeaponController
{
    [Header("Weapon")]
    [Space(15.0f)]
    public GameObject weaponObject;
    public float attackMotionStayTime = 0.2f;

    [Header("(Upgrade) Count")]
    public ObscuredInt maxBombCount = 1;
    protected List<GameObject> m_BombList;
    protected ObscuredInt m_RemainBombCount;

    public virtual bool canUse
    {
        get
        {
            return m_RemainBombCount > 0;
        }
    }

    public virtual bool CanPlayerMove()
    {
        return true;
    }

    public int remainBombCount
    {
        get
        {
            return m_RemainBombCount;
        }
    }

    public override void Init()
    {
        base.Init();

        m_RemainBombCount = maxBombCount;
        // Stops delayed increases started before a re-init, so they cannot add charges after the
        // reset.
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Only active pooled objects are compared, using squared distance. It returns null when none
    /// is active.
    /// </summary>
    public GameObject GetClosestBomb(Vector3 from)
    {
        GameObject closestObject = null;
        float closestDist = float.PositiveInfinity;
        for (int i = 0; i < m_BombList.Count; ++i)
        {
            if (m_BombList[i].activeSelf)
            {
                float dist = (from - m_BombList[i].transform.position).sqrMagnitude;
                if (dist < closestDist)
                {
                    closestDist = dist;
                    closestObject = m_BombList[i];
                }
            }
        }

        return closestObject;
    }

    /// <summary>
    /// A delay of 0 or less restores a charge at once, otherwise after waiting.
    /// </summary>
    public void IncreaseRemainCount(float delay)
    {
        if (delay <= 0.0f)
        {
            IncreaseRemainCountNow();
        }
        else
        {
            StartCoroutine(IncreaseRemainCountCoroutine(delay));
        }
    }

    System.Collections.IEnumerator IncreaseRemainCountCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        IncreaseRemainCountNow();
    }

    void IncreaseRemainCountNow()
    {
        m_RemainBombCount++;
        // The count is capped, for example max 2 with 2 left stays at 2.
        if (m_RemainBombCount > maxBombCount)
            m_RemainBombCount = maxBombCount;

        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.SetActiveBombs(m_RemainBombCount);
        SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonInteractable();
    }

    protected void DecreaseRemainCount()
    {
        m_RemainBombCount--;
        // The count never drops below 0, but use is still logged each time.
        if (m_RemainBombCount < 0)
            m_RemainBombCount = 0;

        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.SetActiveBombs(m_RemainBombCount);
        SceneSingleton<WeaponManager>.Instance.SetPrimaryButtonInteractable();

        Singleton<StageScoreManager>.Instance.AddPrimaryWeaponUseCount();

        Global.Instance.IncreaseLog("UsePrimary", 1, string.Empty);
        Global.Instance.IncreaseLog("UseWeapon", 1, m_WeaponId);
    }
}
