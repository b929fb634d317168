/*
 * Snaps the first active collider with the configured tag that enters this 2D trigger onto the
 * anchor transform and reports it once through the callback given to Init. It then keeps that
 * object pinned to the anchor every frame until Init or disabling releases it.
 */
using UnityEngine;

public class AttachTrigger : MonoBehaviour
{
	public Transform attachedPositionTransform;

	public string targetTagName;

	private AttachTrigger.OnAttachEvent m_CallbackFunction;

	private GameObject m_TargetObject;

	public delegate void OnAttachEvent(GameObject targetObject);

	private void OnDisable()
	{
		this.m_TargetObject = null;
	}

	public void Init(AttachTrigger.OnAttachEvent newCallbackFunction, bool canAttach = false)
	{
		this.m_CallbackFunction = newCallbackFunction;
		this.m_TargetObject = null;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only one object is held at a time, so tagged colliders that enter while one is held are
		// ignored.
		if (this.m_TargetObject == null && other.CompareTag(this.targetTagName) && other.isActiveAndEnabled)
		{
			this.m_TargetObject = other.gameObject;
			this.m_TargetObject.transform.position = this.attachedPositionTransform.position;
			if (this.m_CallbackFunction != null)
			{
				this.m_CallbackFunction(this.m_TargetObject);
			}
		}
	}

	private void Update()
	{
		if (this.m_TargetObject != null)
		{
			this.m_TargetObject.transform.position = this.attachedPositionTransform.position;
		}
	}
}
