/*
 * Accumulates per-run combat and play statistics, such as damage, combos, weapon use, distance,
 * experience, collected items and event counters, and turns them into persistent rewards. Gameplay
 * code calls the Add methods as events happen, Update advances play time and expires combo windows
 * each frame, and result screens read the Get methods. Init runs at each stage start: with an
 * earlier intermediate stage it restores the snapshot taken by SaveIntermediateStageScore so
 * totals carry over, otherwise it zeroes them. SaveItemsAndExp pushes the gathered items and
 * experience into Global.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageScoreManager : Singleton<StageScoreManager>
{
	// Declaration Constants
	//----------------------------------------------------------------------
	const float k_ComboDuration = 2f;
	/// <summary>
	/// Initial capacity of m_Items only; the dictionary still grows past it.
	/// </summary>
	const int k_MaxItemCapacity = 100;

	// Declaration Field
	//----------------------------------------------------------------------
	float m_PlayTime;
	/// <summary>
	/// Play time restored from the snapshot when the current stage began, or zero on a fresh run,
	/// reported through GetPrevStagePlayTimeToFloor.
	/// </summary>
	float m_PrevIntermediateStagePlayTime;
	int m_TotalDamage;
	int m_DamageCount;
	/// <summary>
	/// Keyed by hit id; only the number of distinct keys is read back, through the HitIdCount
	/// getters.
	/// </summary>
	Dictionary<int, int> m_PrimaryWeaponHitIds = new Dictionary<int, int>();
	Dictionary<int, int> m_SecondaryWeaponHitIds = new Dictionary<int, int>();
	int m_PrimaryWeaponUseCount;
	int m_SecondaryWeaponUseCount;
	int m_MaxComboCount;
	int m_PrimaryMaxComboCount;
	int m_SecondaryMaxComboCount;
	int m_Exp;
	int m_AssistantEnemyDieCount;
	int m_ReviveCount;
	int m_PullBackCount;
	int m_PoisonCount;
	int m_SpiderWebCount;
	int m_JetDashSkiSoldierKillCount;
	int m_StopShootingPascalLaserCount;
	float m_MoveDistance;
	/// <summary>
	/// Secondary weapon ammo carried between stages; it is set from outside and is not part of the
	/// snapshot.
	/// </summary>
	float m_SecondaryWeaponRemainCount;
	Dictionary<string, int> m_DamagePerClasses;
	Dictionary<string, int> m_Items;

	bool m_IsPlaying;
	/// <summary>
	/// Each timer counts down in Update; when it reaches zero the matching m_IsAt flag clears and
	/// the next hit starts a new chain.
	/// </summary>
	float m_ComboTimer;
	float m_PrimaryComboTimer;
	float m_SecondaryComboTimer;
	bool m_IsAtCombo;
	bool m_IsAtPrimaryCombo;
	bool m_IsAtSecondaryCombo;
	int m_ComboCount;
	int m_PrimaryComboCount;
	int m_SecondaryComboCount;
    /// <summary>
    /// Snapshot fields written by SaveIntermediateStageScore and read by
    /// LoadIntermediateStageScore; total damage, hit count and combo progress have no snapshot and
    /// are per stage.
    /// </summary>
    int m_PrevStage_ReviveCount;
	float m_PrevStage_PlayTime;
	int m_PrevStage_PrimaryWeaponUseCount;
	int m_PrevStage_SecondaryWeaponUseCount;
	int m_PrevStage_MaxComboCount;
	int m_PrevStage_PrimaryMaxComboCount;
	int m_PrevStage_SecondaryMaxComboCount;
	int m_PrevStage_Exp;
	float m_PrevStage_MoveDistance;
	int m_PrevStage_PullbackCount;
	int m_PrevStage_PoisonCount;
	int m_PrevStage_SpiderWebCount;
	int m_PrevStage_JetSkiSoldierKillCount;
	int m_PrevStage_StopShootingPascalLaserCount;
	Dictionary<int, int> m_PrevStage_PrimaryWeaponHitIds = new Dictionary<int, int>();
	Dictionary<int, int> m_PrevStage_SecondaryWeaponHitIds = new Dictionary<int, int>();
	/// <summary>
	/// Secondary weapon equipped when the snapshot was taken, compared on reload to decide whether
	/// ammo is refilled.
	/// </summary>
	string m_PrevStage_SecondaryWeaponId;

	
	// Properties
	//----------------------------------------------------------------------
	public bool isPlaying { set { this.m_IsPlaying = value; } }
	/// <summary>
	/// Set by SaveItemsAndExp from the value Global returns when the experience is added.
	/// </summary>
	public int levelUpCount { get; private set; }


	// Protected, Private Methods
	//----------------------------------------------------------------------
	protected void Awake()
	{
		// The dictionaries are created here, so Init and the Add methods depend on Awake having
		// run first.
		m_Items = new Dictionary<string, int>(k_MaxItemCapacity);
		m_DamagePerClasses = new Dictionary<string, int>();
	}


	// Methods
	//----------------------------------------------------------------------
	public void Init(bool isExistPrevIntermediateStage, int retryCount)
	{
		// The values reset in this first block are per stage and are cleared on every Init,
		// whether or not a snapshot is restored.
		CancelInvoke();
		m_IsPlaying = false;
		m_IsAtCombo = false;
		m_IsAtPrimaryCombo = false;
		m_IsAtSecondaryCombo = false;
		m_ComboCount = 0;
		m_PrimaryComboCount = 0;
		m_SecondaryComboCount = 0;
		m_TotalDamage = 0;
		m_DamageCount = 0;
		m_AssistantEnemyDieCount = 0;
		m_DamagePerClasses.Clear();

		if(isExistPrevIntermediateStage)
		{
			// Items are not snapshotted, so the current collection is left as it is here.
			LoadIntermediateStageScore();
			// A retryCount of zero means first entry: ammo is refilled to the maximum when the
			// weapon recharges or differs from the saved one, otherwise the carried remainder is
			// kept. Example: saved weapon A with 3 left, still A and not rechargeable, so 3 is
			// applied.
			if(retryCount == 0)
			{
				if(SceneSingleton<WeaponManager>.Instance.secondaryWeaponRechargeable || m_PrevStage_SecondaryWeaponId != SceneSingleton<WeaponManager>.Instance.GetSecondaryWeaponId())
				{
					m_SecondaryWeaponRemainCount = SceneSingleton<WeaponManager>.Instance.secondaryWeaponMaxCount;
				}
				SceneSingleton<WeaponManager>.Instance.SetSecondaryWeaponFireCount(m_SecondaryWeaponRemainCount);
			}
			else
			{
				// On a retry the items from the failed attempt are dropped, while run totals come
				// back from the snapshot.
				RemoveItems();
			}
		}
		else
		{
			m_ReviveCount = 0;
			m_PlayTime = 0f;
			m_PrevIntermediateStagePlayTime = 0f;
			m_PrimaryWeaponUseCount = 0;
			m_SecondaryWeaponUseCount = 0;
			m_MaxComboCount = 0;
			m_PrimaryMaxComboCount = 0;
			m_SecondaryMaxComboCount = 0;
			m_MoveDistance = 0f;
			m_Exp = 0;
			m_PullBackCount = 0;
			m_PrimaryWeaponHitIds.Clear();
			m_SecondaryWeaponHitIds.Clear();
			m_PoisonCount = 0;
			m_SpiderWebCount = 0;
			m_JetDashSkiSoldierKillCount = 0;
			m_StopShootingPascalLaserCount = 0;

			RemoveItems();

			m_SecondaryWeaponRemainCount = SceneSingleton<WeaponManager>.Instance.secondaryWeaponMaxCount;
		}
	}

	/// <summary>
	/// Adds each collected item to the inventory and commits the helmet-adjusted experience;
	/// returns true if at least one item has type Schematic. m_Items is not cleared here.
	/// </summary>
	public bool SaveItemsAndExp()
	{
		Dictionary<string, int>.Enumerator iter = m_Items.GetEnumerator();

		ItemInfo itemInfo;
		bool isGainSchematic = false;
		while(iter.MoveNext())
		{
			var item = iter.Current;
			itemInfo = GameData.Instance.items[item.Key];
			if(itemInfo.itemType == "Schematic")
				isGainSchematic = true;
			Global.Instance.AddItem(itemInfo, item.Key, item.Value);
		}

		levelUpCount = (int)Global.Instance.IncreaseExp(Exp());

		return isGainSchematic;
	}

	public void AddMoveDistance(Vector3 distance)
	{
		// Sums the absolute x and y components only, ignoring z: a move of (1, -2, 5) adds 3.
		m_MoveDistance += Mathf.Abs(distance.x) + Mathf.Abs(distance.y);
	}

	public float GetMoveDistance()
	{
		// The factor of 4 is applied only on read; the snapshot keeps the unscaled sum, so a
		// stored 3 is reported as 12.
		return m_MoveDistance * 4f;
	}

	public void AddItem(string itemId)
	{
		if(m_Items.ContainsKey(itemId))
		{
			m_Items[itemId]++;
		}
		else
		{
			m_Items.Add(itemId, 1);
		}
	}

	/// <summary>
	/// Sums quantities rather than distinct ids: two of one schematic and one of another give 3.
	/// </summary>
	public int GetGainSchematicCount()
	{
		Dictionary<string, int>.Enumerator iter = m_Items.GetEnumerator();
		int count = 0;
		while(iter.MoveNext())
		{
			var item = iter.Current;
			if(GameData.Instance.items[item.Key].itemType == "Schematic")
				count += item.Value;
		}
		return count;
	}

	public void RemoveItems()
	{
		m_Items.Clear();
	}

	public Dictionary<string, int> GetItems()
	{
		return m_Items;
	}

	public int GetItemTotalCount()
	{
		Dictionary<string, int>.Enumerator iter = m_Items.GetEnumerator();

		int count = 0;
		while(iter.MoveNext())
		{
			var item = iter.Current;
			count += item.Value;
		}
		return count;
	}

	/// <summary>
	/// Stops at the first Schematic item found and returns false for an empty collection.
	/// </summary>
	public bool HasSchematic()
	{
		Dictionary<string, int>.Enumerator iter = m_Items.GetEnumerator();
		while(iter.MoveNext())
		{
			var item = iter.Current;
			if(GameData.Instance.items[item.Key].itemType == "Schematic")
			{
				return true;
			}
		}
		return false;
	}

	public int GetItemCount(string itemId)
	{
		if(!m_Items.ContainsKey(itemId))
		{
			return 0;
		}
		return m_Items[itemId];
	}

	/// <summary>
	/// Advances the overall combo chain plus either the primary or the secondary chain. A hit
	/// within 2 s of scaled time after the previous hit on that chain increments it, otherwise the
	/// chain restarts at 1: hits 1.5 s apart count 1, 2, 3, and a longer gap resets to 1. Maximums
	/// change only on increments, so single hits alone leave them at 0. Returns the overall combo
	/// count.
	/// </summary>
	public int AddDamage(HitInfo info)
	{
		m_DamageCount++;
		m_TotalDamage += info.damage;

		if(m_IsAtCombo)
		{
			m_ComboCount++;
			m_MaxComboCount = Mathf.Max(m_MaxComboCount, m_ComboCount);
			// Logged once per chained hit, not for the first hit of a chain.
			Global.Instance.IncreaseLog("Combo", 1, string.Empty);
		}
		else
		{
			m_ComboCount = 1;
		}
		m_IsAtCombo = true;
		// Each hit restores the full window rather than extending the remaining time.
		m_ComboTimer = k_ComboDuration;

		if(info.isPrimaryWeapon)
		{
			if(m_IsAtPrimaryCombo)
			{
				m_PrimaryComboCount++;
				m_PrimaryMaxComboCount = Mathf.Max(m_PrimaryMaxComboCount, m_PrimaryComboCount);
			}
			else
			{
				m_PrimaryComboCount = 1;
			}
			m_IsAtPrimaryCombo = true;
			m_PrimaryComboTimer = k_ComboDuration;
		}

		if(! info.isPrimaryWeapon)
		{
			if(m_IsAtSecondaryCombo)
			{
				m_SecondaryComboCount++;
				m_SecondaryMaxComboCount = Mathf.Max(m_SecondaryMaxComboCount, m_SecondaryComboCount);
			}
			else
			{
				m_SecondaryComboCount = 1;
			}
			m_IsAtSecondaryCombo = true;
			m_SecondaryComboTimer = k_ComboDuration;
		}

		AddDamagePerClasses(info);

		return m_ComboCount;
	}

	private void AddDamagePerClasses(HitInfo info)
	{
		// Such hits still count toward total damage and hit count but are attributed to no weapon.
		if(info.hitId == -1 || string.IsNullOrEmpty(info.weaponId))
		{
			return;
		}

		if(m_DamagePerClasses.ContainsKey(info.weaponId))
		{
			m_DamagePerClasses[info.weaponId] += info.damage;
		}
		else
		{
			m_DamagePerClasses[info.weaponId] = info.damage;
		}
	}

	public int GetDamageBySpecialWeapon(string weaponId)
	{
		if(m_DamagePerClasses.ContainsKey(weaponId) == true)
		{
			return m_DamagePerClasses[weaponId];
		}

		return 0;
	}

	/// <summary>
	/// Adds up attributed damage for every recorded weapon id whose GameData entry has the given
	/// weapon type.
	/// </summary>
	public int GetDamageByWeaponType(string weaponType)
	{
		int damage = 0;

		var iter = m_DamagePerClasses.GetEnumerator();
		while(iter.MoveNext())
		{
			if ( GameData.Instance.weapons[iter.Current.Key].weaponType == weaponType )
			{
				damage += iter.Current.Value;
			}
		}

		return damage;
	}

	public void AddPrimaryWeaponUseCount()
	{
		m_PrimaryWeaponUseCount++;
	}

	public void AddSecondaryWeaponUseCount()
	{
		m_SecondaryWeaponUseCount++;
	}

	public void SetSecondaryWeaponRemainCount(float value)
	{
		m_SecondaryWeaponRemainCount = value;
	}

	public void AddExp(int value)
	{
		m_Exp += value;
	}

	/// <summary>
	/// The helmet bonus is applied at read time; the snapshot stores the raw m_Exp, so the bonus is
	/// not compounded across stages.
	/// </summary>
	public int Exp()
	{
		return HelmetEffectManager.Instance.GetIncreasedExp(m_Exp);
	}

	public void AddReviveCount()
	{
		m_ReviveCount++;
	}

	public int GetPrevStagePlayTimeToFloor()
	{
		return Mathf.FloorToInt(m_PrevIntermediateStagePlayTime);
	}

	public int GetReviveCount()
	{
		return m_ReviveCount;
	}

	public int GetMaxCombo()
	{
		return m_MaxComboCount;
	}

	public int GetPrimaryMaxCombo()
	{
		return m_PrimaryMaxComboCount;
	}

	public int GetSecondaryMaxCombo()
	{
		return m_SecondaryMaxComboCount;
	}

	public int GetPrimaryWeaponUseCount()
	{
		return m_PrimaryWeaponUseCount;
	}

	public int GetSecondaryWeaponUseCount()
	{
		return m_SecondaryWeaponUseCount;
	}

	public int GetPlayTimeToFloor()
	{
		return Mathf.FloorToInt(m_PlayTime);
	}

	public int GetGivenDamageCount()
	{
		return m_DamageCount;
	}

	public int GetGivenTotalDamage()
	{
		return m_TotalDamage;
	}

	public void AddPullBackCount()
	{
		m_PullBackCount++;
	}

	public int GetPullBackCount()
	{
		return m_PullBackCount;
	}

	public void AddPoisonCount()
	{
		m_PoisonCount++;
	}

	public int GetPoisonCount()
	{
		return m_PoisonCount;
	}

	public void AddSpiderWebCount()
	{
		m_SpiderWebCount++;
	}

	public int GetSpiderWebCount()
	{
		return m_SpiderWebCount;
	}

	public void AddDashJetSkiSoldierKillCount()
	{
		m_JetDashSkiSoldierKillCount++;
	}

	public int GetDashJetSkiSoldierKillCount()
	{
		return m_JetDashSkiSoldierKillCount;
	}

	public void AddStopShootingPascalLaserCount()
	{
		m_StopShootingPascalLaserCount++;
	}

	public int GetStopShootingPascalLaserCount()
	{
		return m_StopShootingPascalLaserCount;
	}

	/// <summary>
	/// A new hit id is stored with 0 and later repeats increment it, so the value counts repeats
	/// after the first.
	/// </summary>
	public void AddPrimaryWeaponHitId(HitInfo info)
	{
		if(m_PrimaryWeaponHitIds.ContainsKey(info.hitId))
		{
			m_PrimaryWeaponHitIds[info.hitId]++;
		}
		else
		{
			m_PrimaryWeaponHitIds[info.hitId] = 0;
		}
	}

	public int GetPrimaryWeaponHitIdCount()
	{
		return m_PrimaryWeaponHitIds.Count;
	}

	public void AddSecondaryWeaponHitId(HitInfo info)
	{
		if(m_SecondaryWeaponHitIds.ContainsKey(info.hitId))
		{
			m_SecondaryWeaponHitIds[info.hitId]++;
		}
		else
		{
			m_SecondaryWeaponHitIds[info.hitId] = 0;
		}
	}

	public int GetSecondaryWeaponHitIdCount()
	{
		return m_SecondaryWeaponHitIds.Count;
	}

	/// <summary>
	/// Hit id dictionaries are copied entry by entry so later hits leave the snapshot unchanged;
	/// items, ammo and the per-stage damage and combo values are not saved.
	/// </summary>
	public void SaveIntermediateStageScore()
	{
		m_PrevStage_ReviveCount = m_ReviveCount;
		m_PrevStage_PlayTime = m_PlayTime;
		m_PrevStage_PrimaryWeaponUseCount = m_PrimaryWeaponUseCount;
		m_PrevStage_SecondaryWeaponUseCount = m_SecondaryWeaponUseCount;
		m_PrevStage_MaxComboCount = m_MaxComboCount;
		m_PrevStage_PrimaryMaxComboCount = m_PrimaryMaxComboCount;
		m_PrevStage_SecondaryMaxComboCount = m_SecondaryMaxComboCount;
		m_PrevStage_Exp = m_Exp;
		m_PrevStage_MoveDistance = m_MoveDistance;
		m_PrevStage_PullbackCount = m_PullBackCount;
		m_PrevStage_PoisonCount = m_PoisonCount;
		m_PrevStage_SpiderWebCount = m_SpiderWebCount;
		m_PrevStage_JetSkiSoldierKillCount = m_JetDashSkiSoldierKillCount;
		m_PrevStage_StopShootingPascalLaserCount = m_StopShootingPascalLaserCount;

		CopyDicionary(m_PrimaryWeaponHitIds, m_PrevStage_PrimaryWeaponHitIds);
		CopyDicionary(m_SecondaryWeaponHitIds, m_PrevStage_SecondaryWeaponHitIds);

		m_PrevStage_SecondaryWeaponId = SceneSingleton<WeaponManager>.Instance.GetSecondaryWeaponId();
	}

	void LoadIntermediateStageScore()
	{
		m_ReviveCount = m_PrevStage_ReviveCount;
		m_PlayTime = m_PrevStage_PlayTime;
		m_PrevIntermediateStagePlayTime = m_PrevStage_PlayTime;
		m_PrimaryWeaponUseCount = m_PrevStage_PrimaryWeaponUseCount;
		m_SecondaryWeaponUseCount = m_PrevStage_SecondaryWeaponUseCount;
		m_MaxComboCount = m_PrevStage_MaxComboCount;
		m_PrimaryMaxComboCount = m_PrevStage_PrimaryMaxComboCount;
		m_SecondaryMaxComboCount = m_PrevStage_SecondaryMaxComboCount;
		m_Exp = m_PrevStage_Exp;
		m_MoveDistance = m_PrevStage_MoveDistance;
		m_PullBackCount = m_PrevStage_PullbackCount;
		m_PoisonCount = m_PrevStage_PoisonCount;
		m_SpiderWebCount = m_PrevStage_SpiderWebCount;
		m_JetDashSkiSoldierKillCount = m_PrevStage_JetSkiSoldierKillCount;
		m_StopShootingPascalLaserCount = m_PrevStage_StopShootingPascalLaserCount;

		CopyDicionary(m_PrevStage_PrimaryWeaponHitIds, m_PrimaryWeaponHitIds);
		CopyDicionary(m_PrevStage_SecondaryWeaponHitIds, m_SecondaryWeaponHitIds);
	}

	/// <summary>
	/// Clears the destination first so it mirrors the source exactly, with no keys left from an
	/// earlier copy.
	/// </summary>
	void CopyDicionary(Dictionary<int, int> original, Dictionary<int, int> clone)
	{
		clone.Clear();
		var iter = original.GetEnumerator();
		while(iter.MoveNext())
		{
			clone.Add(iter.Current.Key, iter.Current.Value);
		}
	}

	/// <summary>
	/// Scaled Time.deltaTime is used, so play time and combo windows halt at a time scale of 0 and
	/// stretch when it is lowered: the 2 s window lasts 4 real seconds at 0.5.
	/// </summary>
	void Update()
	{
		if(m_IsPlaying)
			m_PlayTime += Time.deltaTime;
		
		if(m_IsAtCombo)
		{
			m_ComboTimer -= Time.deltaTime;
			if(m_ComboTimer <= 0f)
			{
				m_IsAtCombo = false;
			}
		}

		if(m_IsAtPrimaryCombo)
		{
			m_PrimaryComboTimer -= Time.deltaTime;
			if(m_PrimaryComboTimer <= 0f)
			{
				m_IsAtPrimaryCombo = false;
			}
		}

		if(m_IsAtSecondaryCombo)
		{
			m_SecondaryComboTimer -= Time.deltaTime;
			if(m_SecondaryComboTimer <= 0f)
			{
				m_IsAtSecondaryCombo = false;
			}
		}
	}

	/// <summary>
	/// Per-stage counter: Init clears it even when a snapshot is restored.
	/// </summary>
	public void AssistantEnemyDie()
	{
		m_AssistantEnemyDieCount++;
	}

	public int GetAssistantEnemyDieCount()
	{
		return m_AssistantEnemyDieCount;
	}
}
