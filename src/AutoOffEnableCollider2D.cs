/*
 * Turns the target 2D colliders on at each enable and off again after lifeTime seconds. If no
 * targets are assigned, it uses every Collider2D on this object.
 */
using UnityEngine;

public class AutoOffEnableCollider2D : MonoBehaviour 
{
	public Collider2D[] deactiveTargetColliderArray;
	public float lifeTime = 5;
	
	private float m_LifeTime;
	
	void Awake()
	{
		if(deactiveTargetColliderArray == null || deactiveTargetColliderArray.Length == 0)
		{
			deactiveTargetColliderArray = gameObject.GetComponents<Collider2D>();
		}
	}
	
	public void OnEnable()
	{
		m_LifeTime = lifeTime;    
		for(int i = 0; i < deactiveTargetColliderArray.Length; i++)
		{
			deactiveTargetColliderArray[i].enabled = true;
		}
	}
	
	// Unity methods
	void Update()
	{
		// Counting stops once the timer passes zero, so the colliders are turned off only once per
		// enable.
		if(m_LifeTime > 0)
		{
			m_LifeTime -= Time.deltaTime;
			if(m_LifeTime <= 0)
			{
				for(int i = 0; i < deactiveTargetColliderArray.Length; i++)
				{
					deactiveTargetColliderArray[i].enabled = false;
				}
			}
		}
	}
}
