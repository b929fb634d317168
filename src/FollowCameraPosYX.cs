/*
 * Moves this object by a fraction of how far the camera manager has moved since it was first
 * found, on each chosen axis. It does nothing until a CameraManager instance exists.
 */
using UnityEngine;

public class FollowCameraPosYX : MonoBehaviour 
{
	private Transform m_CameraTransform;
	private Vector3 m_OriginalPosition;
	private Vector3 m_CameraOriginalPosition;
	private Vector3 m_TargetPosition;
	
	public float followPercent = -0.15f;
	public bool followX = true;
	public bool followY = true;
	
	void Awake()
	{
		m_OriginalPosition = transform.position;
		m_TargetPosition = m_OriginalPosition;
	}
	
	void LateUpdate()
	{
		if(!SceneSingleton<CameraManager>.hasInstance)
		{
			return;
		}
		if(m_CameraTransform == null)
		{
			m_CameraTransform = SceneSingleton<CameraManager>.Instance.transform;
			m_CameraOriginalPosition = m_CameraTransform.position;
		}
		
		m_TargetPosition = m_OriginalPosition;
		
		if(followY)
		{
			// Example: with followPercent -0.15, a camera that rose by 10 moves this object down
			// by 1.5.
			m_TargetPosition.y -= ((m_CameraOriginalPosition.y - m_CameraTransform.position.y) * followPercent);
		}
		if(followX)
		{
			m_TargetPosition.x -= ((m_CameraOriginalPosition.x - m_CameraTransform.position.x) * followPercent);
		}
		
		transform.position = m_TargetPosition;
	}
}
