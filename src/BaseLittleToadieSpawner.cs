/*
 * Spawns pooled little toadies and cosmetic drop particles, and tracks how many toadies are alive
 * so a listener learns when the last one dies. Subclasses set the toadie speed and call
 * CreateLittleToadie. Toadies report through IncreaseLittleToadieCount and
 * DecreaseLittleToadieCount.
 */
using System;
using UnityEngine;

public class BaseLittleToadieSpawner : ObjectPoolController
{
	private const int k_CircleParticleCount = 1;

	private const int k_DirectionParticleCount = 2;

	private const float k_DirectionParticleDeltaAngle = 30f;

	private const float k_ParticleDropHeight = 0.1f;

	private const float k_ParticleDropExtraMinSpeed = 0.5f;

	private const float k_ParticleDropExtraMaxSpeed = 2f;

	private const float k_ParticleHeightSpeedRate = 0.5f;

	public GameObject[] littleToadieObject;

	public GameObject[] littleToadieParticleObjectArray;

	public Action<HitInfo> OnLittleToadiesAllDead;

	protected int m_LiveLittleToadieCount;

	protected int m_ParticleCount;

	protected float m_LittleToadieSpeed;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Init()
	{
		base.Init();
		this.m_LiveLittleToadieCount = 0;
		this.m_ParticleCount = 0;
		// Init removes every subscriber, so listeners must subscribe again after each Init.
		this.OnLittleToadiesAllDead = null;
	}

	protected LittleToadie CreateLittleToadie(Vector3 position)
	{
		// Picks one prefab at random and asks the pool for an instance by that prefab's name.
		GameObject pooledObject = base.GetObject(this.littleToadieObject[UnityEngine.Random.Range(0, this.littleToadieObject.Length)].name);
		LittleToadie component = pooledObject.GetComponent<LittleToadie>();
		component.Init(position, this.m_LittleToadieSpeed);
		return component;
	}

	public void IncreaseLittleToadieCount()
	{
		this.m_LiveLittleToadieCount++;
	}

	public void DecreaseLittleToadieCount(HitInfo info)
	{
		this.m_LiveLittleToadieCount--;
		// The count is clamped at zero, so any decrement that reaches zero or lower fires the
		// callback again.
		if (this.m_LiveLittleToadieCount <= 0)
		{
			this.m_LiveLittleToadieCount = 0;
			if (this.OnLittleToadiesAllDead != null)
			{
				this.OnLittleToadiesAllDead(info);
			}
		}
	}

	private void StartParticle(Vector3 position, Vector3 direction, float height, float speed = 4f, float heightSpeed = 1f)
	{
		// Cycles through the first five particle prefabs in order, so the array must hold at least
		// five entries.
		string name = this.littleToadieParticleObjectArray[this.m_ParticleCount % 5].name;
		this.m_ParticleCount++;
		GameObject pooledObject = base.GetObject(name);
		DropObject component = pooledObject.GetComponent<DropObject>();
		component.Init(position, direction, speed, height, heightSpeed);
	}

	/// <summary>
	/// Drops one particle in a random direction and two aimed within 30 degrees either side of the
	/// given direction, or in random directions when speed is zero or less. For example, with speed
	/// 3 an aimed particle moves at 3.5 to 5 and rises at half that, 1.75 to 2.5.
	/// </summary>
	public void StartParticles(Vector3 position, Vector3 direction, float speed)
	{
		float directionAngle = Utils.DirectionToAngle(direction);
		float angle = 0f;
		for (int i = 0; i < k_CircleParticleCount; i++)
		{
			angle = UnityEngine.Random.Range(0f, 360f);
			Vector3 particleDirection = Utils.AngleToDirection(angle);
			float particleSpeed = UnityEngine.Random.Range(k_ParticleDropExtraMinSpeed, k_ParticleDropExtraMaxSpeed);
			this.StartParticle(position, particleDirection, k_ParticleDropHeight, particleSpeed, particleSpeed * k_ParticleHeightSpeedRate);
		}
		for (int j = 0; j < k_DirectionParticleCount; j++)
		{
			if (speed > 0f)
			{
				angle = directionAngle + UnityEngine.Random.Range(-k_DirectionParticleDeltaAngle, k_DirectionParticleDeltaAngle);
			}
			else
			{
				angle = UnityEngine.Random.Range(0f, 360f);
			}
			Vector3 particleDirection = Utils.AngleToDirection(angle);
			float particleSpeed = speed + UnityEngine.Random.Range(k_ParticleDropExtraMinSpeed, k_ParticleDropExtraMaxSpeed);
			this.StartParticle(position, particleDirection, k_ParticleDropHeight, particleSpeed, particleSpeed * k_ParticleHeightSpeedRate);
		}
	}
}
