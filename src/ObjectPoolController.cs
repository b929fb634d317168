/*
 * Fronts an ObjectPool found among this object's children and drives the pooled objects, which the
 * loops treat as the direct children of the pool's transform. Each loop walks those children,
 * keeping only active ones (and, in the per-type methods, those whose name equals the type string
 * exactly), to start them, kill them with a hit, deactivate them or sum their hp. Awake must
 * assign the pool before Load, GetObject or any loop runs, since only Reset checks it for null.
 */
using UnityEngine;

public class ObjectPoolController : MonoBehaviour
{
	//--------- Object Pool ---------
	protected ObjectPool m_ObjectPool;

	//--------------------------------
	//         Monobehaviours
	//--------------------------------
	protected virtual void Awake()
	{
		//--------- Object Pool ---------
		if (m_ObjectPool == null)
		{
			// Searched only when nothing has assigned the pool yet, so a subclass can set it
			// before calling base Awake.
			m_ObjectPool = GetComponentInChildren<ObjectPool>();
		}
	}

	//--------------------------------
	//         Object Pool
	//--------------------------------
	public virtual void Load(GameObject gameObject, int count, bool willGrow = true)
	{
		// AddEntry gets the full count, not the shortfall: with 3 objects already pooled under the
		// prefab's name and count 5, it is called with 5.
		if (m_ObjectPool.GetObjectCount(gameObject.name) < count)
		{
			m_ObjectPool.AddEntry(gameObject, count, willGrow);
		}
	}

	protected virtual void OnDisable()
	{		
		CancelInvoke();
		StopAllCoroutines();
	}

	public virtual void Init()
	{
		// Pending Invoke calls and coroutines on this component stop before the pooled children
		// are deactivated.
		CancelInvoke();
		StopAllCoroutines();

		Reset();
	}

	public virtual void Reset()
	{
		// The null check lets Reset run before Awake has found a pool.
		if (m_ObjectPool != null) Utils.DeactiveChildrens(m_ObjectPool.transform);
	}

	public GameObject GetObject(string objectType)
	{
		return m_ObjectPool.GetObjectForType(objectType);
	}

	//--------------------------------
	//         Moving Object
	//--------------------------------
	public int GetObjectCount(string objectType)
	{
		return m_ObjectPool.GetObjectCount(objectType);
	}

	public void StartPlayMovingObjects(string objectType)
	{		
		for (int i = 0; i < m_ObjectPool.transform.childCount; ++i)
		{
			Transform child = m_ObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf && child.name == objectType)
			{
				MovingObject MoveObject = child.GetComponentInChildren<MovingObject>();
				MoveObject.StartPlay();
			}
		}
	}

	public void StartPlayAllMovingObjects()
	{
		for (int i = 0; i < m_ObjectPool.transform.childCount; ++i)
		{
			Transform child = m_ObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				MovingObject MoveObject = child.GetComponentInChildren<MovingObject>();
				MoveObject.StartPlay();
			}
		}
	}

	public void KillMovingObjects(string objectType)
	{
		CancelInvoke();
		StopAllCoroutines();

		for (int i = 0; i < m_ObjectPool.transform.childCount; ++i)
		{
			Transform child = m_ObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf && child.name == objectType)
			{
				MovingObject MoveObject = child.GetComponentInChildren<MovingObject>();
				// The hit carries the object's hp field as its amount and is placed at the child's
				// position.
				MoveObject.OnHit(new HitInfo(MoveObject.hp, child.position));
			}
		}
	}

	public void KillObjects(string objectType)
	{
		for (int i = 0; i < m_ObjectPool.transform.childCount; ++i)
		{
			Transform child = m_ObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf && child.name == objectType)
			{
				// Deactivates directly, with no OnHit call.
				child.gameObject.SetActive(false);
			}
		}
	}

	public void KillAllMovingObjects()
	{
		CancelInvoke();
		StopAllCoroutines();

		for (int i = 0; i < m_ObjectPool.transform.childCount; ++i)
		{
			Transform child = m_ObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				MovingObject MoveObject = child.GetComponentInChildren<MovingObject>();
				// Unlike KillMovingObjects, active children without a MovingObject are skipped.
				if (MoveObject) MoveObject.OnHit(new HitInfo(MoveObject.hp, child.position));
			}
		}
	}

	public int GetMovingObjectsCurrentHp(string objectType)
	{
		int hp = 0;
		for (int i = 0; i < m_ObjectPool.transform.childCount; ++i)
		{
			Transform child = m_ObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf && child.name == objectType)
			{
				MovingObject MoveObject = child.GetComponentInChildren<MovingObject>();
				if (MoveObject != null)
				{
					// Two matching active objects with 30 and 20 give 50; with no match the result
					// stays 0.
					hp += MoveObject.currentHp;
				}
			}
		}
		return hp;
	}

	public int GetAllMovingObjectsCurrentHp()
	{
		int hp = 0;
		for (int i = 0; i < m_ObjectPool.transform.childCount; ++i)
		{
			Transform child = m_ObjectPool.transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				MovingObject MoveObject = child.GetComponentInChildren<MovingObject>();
				if (MoveObject != null)
				{
					hp += MoveObject.currentHp;
				}
			}
		}
		return hp;
	}
}
