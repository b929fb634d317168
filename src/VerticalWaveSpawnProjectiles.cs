/*
 * Spawns one projectile per wave in a column that zigzags sideways while each wave steps down.
 * Init stores spacing and counts. Fire picks a random starting column and direction, copies the
 * origin and starts a coroutine that spawns waves m_WaveSpawnInterval apart, and Reset or
 * disabling stops it. The coroutine steps the shared m_IndexX and m_StartDirection fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class VerticalWaveSpawnProjectiles : MonoBehaviour
{
	public GameObject nameObject;

	private ProjectileController m_ProjectileController;
	private Transform m_AttackTransform;
	private Vector3 m_StartPosition;

	private float m_SpawnDistanceX;
	private int m_MaxWidthCount;
	private float m_SpawnDistanceY;
	private int m_WaveSpawnCount;
	private float m_WaveSpawnInterval;
	private int m_StartDirection;
	private int m_IndexX;

	public int audioPlayPerSpawnCount = 3;
	public AudioClip spawnClip;

	private void Awake()
	{
		m_ProjectileController = GetComponent<ProjectileController>();
	}

	private void OnDisable()
	{
		Reset();
	}

	public void Reset()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// 수직 웨이브가 발생하기 위한 초기화.
	/// </summary>
	/// <param name="attackTransform">발사체의 발생 위치.</param>
	/// <param name="spawnDistanceX">X축으로 각각의 발사체가 생성되는 거리.</param>
	/// <param name="widthBand">수직 웨이브의 가로배열의 크기.</param>
	/// <param name="spawnDistanceY">Y축으로 각각의 발사체가 생성되는 거리.</param>
	/// <param name="waveSpawnCount">생성되는 총 Wave의 숫자.</param>
	/// <param name="waveSpawnInterval">Wave가 생성되는 간격.</param>
	public void Init(Transform attackTransform,
					 float spawnDistanceX,
					 int widthBand,
					 float spawnDistanceY,
					 int waveSpawnCount,
					 float waveSpawnInterval)
	{
		m_AttackTransform = attackTransform;

		m_SpawnDistanceX = spawnDistanceX;
		m_MaxWidthCount = widthBand;

		m_SpawnDistanceY = spawnDistanceY;
		m_WaveSpawnCount = waveSpawnCount;
		m_WaveSpawnInterval = waveSpawnInterval;
	}

	public void Fire()
	{
		if (m_AttackTransform == null)
		{
			Debug.LogError("MultiCircleSpawnProjectiles is not Initiallized");
			return;
		}

		if (Random.value > 0.5f)
			m_StartDirection = 1;
		else
			m_StartDirection = -1;

		// The integer Random.Range excludes its upper bound, so with widthBand 3 the start column
		// is -2 to 1.
		m_IndexX = Random.Range(-m_MaxWidthCount + 1, m_MaxWidthCount - 1);
		// The origin is copied once, so moving the attack transform later does not shift the
		// waves.
		m_StartPosition = m_AttackTransform.position;
		StartCoroutine(SpawnProjectiles());
	}

	private IEnumerator SpawnProjectiles()
	{
		for (int i = 0; i < m_WaveSpawnCount; ++i)
		{
			// The first wave spawns without waiting.
			if (i > 0)
				yield return new WaitForSeconds(m_WaveSpawnInterval);

			MakeWave(i);
		}
	}

	private void MakeWave(int index)
	{
		Vector3 position = m_StartPosition;

		// Reaching the edge reverses the step, so the column bounces between -m_MaxWidthCount and
		// m_MaxWidthCount. With band 3, starting at column 2 and stepping +1, the columns go 3, 2,
		// 1 and onward.
		if (Mathf.Abs(m_IndexX) >= m_MaxWidthCount)
		{
			m_StartDirection *= -1;
		}
		m_IndexX += m_StartDirection;
		position.x += m_IndexX * m_SpawnDistanceX;
		// Wave n sits n * m_SpawnDistanceY below the origin.
		position.y -= index * m_SpawnDistanceY;

		m_ProjectileController.StartProjectile(nameObject.name, position, 0, 0f, 0, true, 0, false, false);


		// Wave 0 always plays the sound, and after that every audioPlayPerSpawnCount-th wave does.
		if (index % audioPlayPerSpawnCount == 0)
			SoundManager.Instance.PlayEffect(spawnClip);
	}
}
