/*
 * Restarts the animator's current layer-0 state at a random normalized time between the min and
 * max rates, on enable, on start, or both, as the two flags choose.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationRandomStartUtil : MonoBehaviour 
{
	private Animator m_Animator;
	public float randomStartMinRate = 0f;
	public float randomStartMaxRate = 1f;
	public bool onEnableTrigger = true;
	public bool onStartTrigger = false;

	void Awake()
	{
		m_Animator = GetComponent<Animator>();
		if(m_Animator == null)
		{
			Debug.LogError("m_Animator is Null");
		}
	}
	void Start()
	{
		OnStart();
	}
	void OnStart()
	{
		if(onStartTrigger)
		{
			SetRandomStart();
		}	
	}
	void OnEnable()
	{
		if(onEnableTrigger)
		{
			SetRandomStart();
		}
	}

	private void SetRandomStart()
	{
		// The float Range includes both ends.
		m_Animator.Play(0, 0, Random.Range(randomStartMinRate, randomStartMaxRate));
	}
}
