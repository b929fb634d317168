/*
 * Drops thunder strikes near a target in two steps. Init stores the count, interval, range and
 * target, and shrinks and shifts the player attack bounds into a spawn area. After StartGrounds,
 * Update takes spawnCount pooled objects, one per interval, at random points within targetRange of
 * the target, clamped to that area, and keeps their Animators. StartThunders replays and triggers
 * every kept animator, then clears the list and stops spawning.
 */
using UnityEngine;

using System.Collections.Generic;

public class Ulrich2ThunderSpanwer : MonoBehaviour {
	int m_SpawnCount;
	float m_SpawnInterval;
	
	public Vector3 mapBoundReduce = new Vector3(.3f, 3.6f);
	public float mapBoundOffsetY = -1.7f;
	float m_TargetRange;
	
	public ObjectPool objectPool;
	public GameObject thunderNameObject;
	
	Transform m_TargetTransform;
	
	Bounds m_BoundsLimit;
	
	bool m_IsInFire;
	float m_ElapsedTime;
	int m_RemainSpawnCount;
	
	List<Animator> m_ThunderAnimators = new List<Animator> ();
	
	public void Init(int spawnCount, float spawnInterval, float targetRange, Transform targetTransform){
		m_SpawnCount = spawnCount;
		m_SpawnInterval = spawnInterval;
		m_TargetRange = targetRange;
		m_TargetTransform = targetTransform;
		
		m_BoundsLimit = SceneSingleton<StageManager>.Instance.playerAttackBounds;
		// Expand with a negative vector shrinks the box, by 0.3 on x and 3.6 on y in total with
		// the defaults; the center then moves down by 1.7.
		m_BoundsLimit.Expand (-mapBoundReduce);
		m_BoundsLimit.center = m_BoundsLimit.center + new Vector3 (0, mapBoundOffsetY);
	}
	
	public void StartGrounds(){
		m_ThunderAnimators.Clear ();
		
		m_IsInFire = true;
		
		m_RemainSpawnCount = m_SpawnCount;
		// Starting the timer at a full interval makes the first strike appear on the next Update.
		m_ElapsedTime = m_SpawnInterval;
	}
	
	public void StartThunders(){
		foreach (var thunderAnimator in m_ThunderAnimators) {
			thunderAnimator.Play(0,0,0);
			thunderAnimator.SetTrigger (MetaData.k_Hash_Active);
		}
		m_ThunderAnimators.Clear ();
		// The list is already empty here, so this call only ends spawning and hides nothing.
		StopFire();
	}
	
	public void StopFire(){
		m_IsInFire = false;
		
		foreach (var thunderAnimator in m_ThunderAnimators) {
			thunderAnimator.gameObject.SetActive(false);
		}
	}
	
	void Update () {
		if (!m_IsInFire) {
			return;
		}
		
		m_ElapsedTime += Time.deltaTime;
		if(m_ElapsedTime >= m_SpawnInterval){
			// Subtracting instead of zeroing keeps the leftover time, so the spacing does not
			// drift with frame length.
			m_ElapsedTime -= m_SpawnInterval;
			
			Vector3 position = m_TargetTransform.position + (Vector3)Random.insideUnitCircle * m_TargetRange;
			position = new Vector3(Mathf.Clamp(position.x, m_BoundsLimit.min.x, m_BoundsLimit.max.x), Mathf.Clamp(position.y, m_BoundsLimit.min.y, m_BoundsLimit.max.y), 0);
			
			Animator thunderAnimator = objectPool.GetObjectForType(thunderNameObject.name, position).GetComponent<Animator>();
			// The trigger is reset so a reused pooled animator waits for StartThunders.
			thunderAnimator.ResetTrigger (MetaData.k_Hash_Active);
			
			m_ThunderAnimators.Add(thunderAnimator);
			
			--m_RemainSpawnCount;
			// Example: spawnCount 5 stops after the fifth strike. The kept animators remain until
			// StartThunders or StopFire.
			if(m_RemainSpawnCount <= 0){
				m_IsInFire = false;
			}
		}
	}
	
	public void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(m_BoundsLimit.center, m_BoundsLimit.size);
	}
}
