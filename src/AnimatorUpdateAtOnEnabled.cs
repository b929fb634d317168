/*
 * Steps the assigned animator by zero time whenever this component is enabled.
 */
using UnityEngine;

public class AnimatorUpdateAtOnEnabled : MonoBehaviour 
{
	public Animator animator;
	
	void OnEnable()
	{
		animator.Update(0);
	}
}
