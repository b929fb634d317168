/*
 * Plays sound effects picked from clip arrays. The provoke and attack methods ignore an index at
 * or past the end of their array, so a missing clip plays nothing. Footsteps take no index and
 * cycle through their array in order.
 */
using UnityEngine;

public class Ulrich2SoundPlayer : MonoBehaviour {
	public AudioClip[] provokeClipArray;
	public AudioClip[] footStepClipArray;
	public AudioClip[] attack1ClipArray;
	public AudioClip[] attack2ClipArray;
	public AudioClip[] attack3ClipArray;
	public AudioClip[] attack4ClipArray;
	
	int m_FootStepClipIndex;
	
	public void OnPlayProvokeSound(int index)
	{
		if (provokeClipArray.Length > index) {
			SoundManager.Instance.PlayEffect(provokeClipArray[index]);
		}
	}
	
	public void OnPlayFootStepClip()
	{
		// Wraps to the first clip after the last, so with three clips the calls play 0, 1, 2, 0, 1
		// and so on.
		if (m_FootStepClipIndex >= footStepClipArray.Length) {
			m_FootStepClipIndex = 0;
		}
		SoundManager.Instance.PlayEffect(footStepClipArray[m_FootStepClipIndex++]);
	}
	
	public void OnPlayAttack1Sound(int index)
	{
		if (attack1ClipArray.Length > index) {
			SoundManager.Instance.PlayEffect(attack1ClipArray[index]);
		}
	}
	
	public void OnPlayAttack2Sound(int index)
	{
		if (attack2ClipArray.Length > index) {
			SoundManager.Instance.PlayEffect(attack2ClipArray[index]);
		}
	}
	
	public void OnPlayAttack3Sound(int index)
	{
		if (attack3ClipArray.Length > index) {
			SoundManager.Instance.PlayEffect(attack3ClipArray[index]);
		}
	}
	
	public void OnPlayAttack4Sound(int index)
	{
		if (attack4ClipArray.Length > index) {
			SoundManager.Instance.PlayEffect(attack4ClipArray[index]);
		}
	}
}
