/*
 * Manages the two-Otto encounter as one enemy. Damage to either Otto comes out of one shared m_Hp
 * pool. When the pool reaches zero, both Ottos walk to their change positions, and after both
 * arrive SuperOtto replaces them with its own pool and health bar.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Otto2Controller : EnemyController
{
	[Header ("Otto2Controller")]
	public Otto2 otto1;
	public Otto2 otto2;
	public SuperOtto superOtto;
	public int ottoHp;
	public int superOttoHp;

	bool m_IsSuperOttoMode;

	public override void Init ()
	{
		// Pending Invoke calls and coroutines from an earlier run are stopped before any state is
		// reset.
		CancelInvoke ();
		StopAllCoroutines ();

		m_IsSuperOttoMode = false;

		otto1.hp = (ObscuredInt)ottoHp;
		otto2.hp = (ObscuredInt)ottoHp;
		superOtto.hp = (ObscuredInt)superOttoHp;

		otto1.Init ();
		otto2.Init ();
		superOtto.Init ();

		m_NormalItemDropMaxHp = ottoHp;
		m_DamagedItemDropMaxHp = superOttoHp;

		otto1.SetEnemyController (this);
		otto2.SetEnemyController (this);
		superOtto.SetEnemyController (this);

		// otto1 runs the pair checks, and each Otto needs otherOtto set before its first Idle
		// update.
		otto1.isPrimaryOtto = true;
		otto2.isPrimaryOtto = false;
		otto1.otherOtto = otto2;
		otto2.otherOtto = otto1;

		m_EnemyType = EnemyType.Main;
		ResetEnemyObjectArray ();
	}

	public override void SetAndEnableItemDrop (int normalHitDropCount, int damagedHitDropCount, int dieDropCount)
	{
		m_UseBaseSetAndEnableItemDropFunction = true;
		base.SetAndEnableItemDrop (normalHitDropCount, damagedHitDropCount, dieDropCount);
	}

	public override bool OnHit (HitInfo info)
	{
		// The controller itself accepts no hits; damage reaches it only through DecreaseHp.
		return false;
	}

	void ResetEnemyObjectArray ()
	{
		if (!m_IsSuperOttoMode) {
			subEnemyObjectArray = new EnemyObject[] { otto1, otto2 };
			otto1.gameObject.SetActive (true);
			otto2.gameObject.SetActive (true);
			superOtto.SetIdleAnimationAndDeActive ();
			hp = (ObscuredInt)ottoHp;
			m_Hp = (ObscuredInt)ottoHp;
		} else {
			subEnemyObjectArray = new EnemyObject[] { superOtto };
			otto1.SetIdleAnimationAndDeActive ();
			otto2.SetIdleAnimationAndDeActive ();
			superOtto.gameObject.SetActive (true);
			hp = (ObscuredInt)superOttoHp;
			m_Hp = (ObscuredInt)superOttoHp;
		}

		StageManager.Instance.SetHpBar (gameObject, m_Hp, true);
		StageManager.Instance.hpBar.SetFillMax ();
		StageManager.Instance.hpBar.VisibleEnemyName (true);
	}

	public void DecreaseHp (int damage)
	{
		// Example: with ottoHp 100, hits of 60 on otto1 and 40 on otto2 bring the pool to 0 and
		// start the change.
		m_Hp = (ObscuredInt)((int)m_Hp - damage);
		if (m_Hp <= 0) {
			invincible = true;
			otto1.ChangeSuperOtto ();
			otto2.ChangeSuperOtto ();
		}
	}

	public void ArrivedSuperOttoChangePosition ()
	{
		// This guard keeps the swap from running twice.
		if (m_IsSuperOttoMode) {
			return;
		}

		m_IsSuperOttoMode = true;
		ResetEnemyObjectArray ();
		superOtto.WakeUp ();
	}
}
