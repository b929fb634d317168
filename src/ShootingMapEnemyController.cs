/*
 * Runs a scrolling shooting stage as an enemy that cannot be hit itself. Awake sorts the
 * spawn-point children by height, Update scrolls the spawn group and activates one pooled enemy
 * per frame as each point drops below y 8, and CheckFinish, polled once a second after Init, wins
 * the stage once the top point is below the player and no pooled object is active. Init must run
 * before play, since it resets the spawn index, group position, pool and projectiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootingMapEnemyController : EnemyObject
{
	public Transform enemyPositionGroupTransform;

	public ObjectPool enemyObjectPool;

	public LinearProjectiles linearProjectiles;

	[Header("ShootingMapEnemyController")]
    [Space]
	public bool autoClearStage = true;

	public float mapDialogueSpeed = 2f;

	public float mapPlaySpeed = 5f;

	/// <summary>
	/// Spawn points sorted by rising y, so m_AppearIndex meets them in the order they scroll into
	/// view.
	/// </summary>
	private List<Transform> m_EnemyTransformList;

	private Vector3 m_OriginalEnemyGroupPosition;

	/// <summary>
	/// Index of the next spawn point to activate; it only rises until Init resets it.
	/// </summary>
	private int m_AppearIndex;

	public override bool invincible
	{
		get
		{
			return base.invincible;
		}
		set
		{
			base.invincible = value;
			// Spreads the flag to the BaseObjects of pooled objects active right now; enemies
			// spawned later keep their own setting.
			InvincibleAllObjects(value);
		}
	}

	protected override void Awake()
	{
		// Zero hit points on both fields, and OnHit returns false, so this controller never takes
		// damage itself.
		hp = 0;
		m_Hp = 0;
		m_EnemyTransformList = new List<Transform>();
		m_OriginalEnemyGroupPosition = enemyPositionGroupTransform.position;
		for (int i = 0; i < enemyPositionGroupTransform.childCount; i++)
		{
			m_EnemyTransformList.Add(enemyPositionGroupTransform.GetChild(i));
		}
		m_EnemyTransformList.Sort((Transform a, Transform b) => a.position.y.CompareTo(b.position.y));
		enemyObjectPool = GetComponentInChildren<ObjectPool>();
		Transform x = base.transform.Find("TextBalloonPosition");
		if (x != null)
		{
			textBalloonTransform = x;
		}
		else
		{
			textBalloonTransform = base.transform;
		}
	}

	public override void Init()
	{
		CancelInvoke();
		StopAllCoroutines();
		SceneSingleton<StageManager>.Instance.shootingMapDialogueSpeed = mapDialogueSpeed;
		SceneSingleton<StageManager>.Instance.shootingMapPlaySpeed = mapPlaySpeed;
		// The player is looked up once, on the first Init, and kept for later calls.
		if (m_PlayerObject == null)
		{
			m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
			m_Player = m_PlayerObject.GetComponent<Player>();
		}
		m_EnemyType = EnemyType.Main;
		SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(0f);
		m_AppearIndex = 0;
		// Moves the spawn group back to its Awake position and deactivates every pooled and spawn
		// child so a replay starts empty.
		enemyPositionGroupTransform.position = m_OriginalEnemyGroupPosition;
		enemyObjectPool.transform.position = Vector3.zero;
		Utils.DeactiveChildrens(enemyObjectPool.transform);
		Utils.DeactiveChildrens(enemyPositionGroupTransform);
		linearProjectiles.StopFire();
		linearProjectiles.Reset();
		// Polling starts one second after Init and repeats every second until CancelInvoke in the
		// next Init.
		InvokeRepeating("CheckFinish", 1f, 1f);
	}

	public override bool OnHit(HitInfo info)
	{
		return false;
	}

	private void CheckFinish()
	{
		// Only checks during play, so a win is not declared during dialogue or after the game
		// ends.
		if (SceneSingleton<StageManager>.Instance.gameState != StageManager.GameState.Playing)
		{
			return;
		}

		// The last entry is the highest spawn point, so the stage cannot end until every spawn
		// point has scrolled below the player.
		if (m_EnemyTransformList != null && 
			m_EnemyTransformList[m_EnemyTransformList.Count - 1].position.y > m_Player.transform.position.y)
			return;

		if (IsExistActiveObject())
			return;

		linearProjectiles.StopFire();
		SceneSingleton<StageManager>.Instance.WinGame(false, new HitInfo(1000), null);
		StartCoroutine(DisplayStageClearDialogue());
	}

	public override void OnFinishStageStartDialogue()
	{
		StartCoroutine(SceneSingleton<StageManager>.Instance.DisplayStartPlay(true));
	}

	public override void StartPlay()
	{
	}

	public void InvincibleAllObjects(bool value)
	{
		for (int i = 0; i < enemyObjectPool.transform.childCount; i++)
		{
			Transform child = enemyObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				BaseObject[] componentsInChildren = child.GetComponentsInChildren<BaseObject>();
				for (int j = 0; j < componentsInChildren.Length; j++)
				{
					componentsInChildren[j].invincible = value;
				}
			}
		}
	}

	public bool IsExistActiveObject()
	{
		for (int i = 0; i < enemyObjectPool.transform.childCount; i++)
		{
			Transform child = enemyObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				return true;
			}
		}
		return false;
	}

	protected override void Update()
	{
		if (SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Playing)
		{
			// Scrolls at the shared shootingMapSpeed from StageManager, the same value
			// ShootingMapMoving reads.
			enemyPositionGroupTransform.Translate(0f, SceneSingleton<StageManager>.Instance.shootingMapSpeed * Time.deltaTime, 0f);
		}
		if (!(SceneSingleton<StageManager>.Instance.playerObject != null) || m_AppearIndex >= m_EnemyTransformList.Count)
		{
			return;
		}
		// Spawns at most one enemy per frame, at the moment its point drops below y 8.
		if (m_EnemyTransformList[m_AppearIndex].position.y < 8f)
		{
			GameObject spawnPrefab = m_EnemyTransformList[m_AppearIndex].GetComponent<ShootingMapEnemySpawnInfo>().spawnPrefab;
			// Pool objects are looked up by prefab name, which is why ShootingMapEnemySpawnInfo
			// checks the pool in the editor.
			GameObject objectForType = enemyObjectPool.GetObjectForType(spawnPrefab.name);
			BaseObject[] componentsInChildren = objectForType.GetComponentsInChildren<BaseObject>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// Init runs on each BaseObject in the pooled object before it is moved to the
				// spawn point.
				componentsInChildren[i].Init();
			}
			objectForType.transform.position = m_EnemyTransformList[m_AppearIndex].position;
			m_AppearIndex++;
		}
	}

	public void StartProjectile(string projectileName, Transform attackTransform, float angle, float speed)
	{
		linearProjectiles.SetSpeed(speed);
		linearProjectiles.StartFire(projectileName, attackTransform, angle, 0f);
	}

	private IEnumerator DisplayStageClearDialogue()
	{
		yield return new WaitForSeconds(1f);
		StartStageClearDialogue();
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// Two red editor lines at x -2.5 and 2.5 running up to y 50000.
		Gizmos.DrawLine(new Vector3(-2.5f, 0f), new Vector3(-2.5f, 50000f));
		Gizmos.DrawLine(new Vector3(2.5f, 0f), new Vector3(2.5f, 50000f));
	}
}
