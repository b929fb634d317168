/*
 * Stores one completion callback through Init and calls it, if one is set, when OnFinishAnimation
 * runs.
 */
using UnityEngine;

public class OctopolarEventBg : MonoBehaviour
{
	public delegate void OnCallbackEvent ();

	public AudioClip yellClip;

	event OnCallbackEvent m_EventSceneComplete;

	public void Init (OnCallbackEvent callbackFunc = null)
	{
		m_EventSceneComplete = callbackFunc;
	}

	public void OnFinishAnimation ()
	{
		if (null != m_EventSceneComplete) {
			m_EventSceneComplete ();
		}
	}
}
