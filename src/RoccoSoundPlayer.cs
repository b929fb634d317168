/*
 * Public handlers play a clip chosen by index from one of several arrays through the shared
 * SoundManager. Footsteps instead cycle through their array in order.
 */
using UnityEngine;

public class RoccoSoundPlayer : MonoBehaviour
{
    public AudioClip[] provokeClipArray;
    public AudioClip[] footStepClipArray;
    public AudioClip[] attack1ClipArray;
    public AudioClip[] attack2ClipArray;
    public AudioClip[] attack3ClipArray;
    public AudioClip[] attack4ClipArray;

    /// <summary>
    /// This is the next footstep to play, and it wraps back to zero.
    /// </summary>
    private int m_FootStepClipIndex;

    public void OnPlayProvokeSound(int index)
    {
        // An index at or past the array length plays nothing. The same check guards every attack
        // handler.
        if (provokeClipArray.Length > index) SoundManager.Instance.PlayEffect(provokeClipArray[index]);
    }

    public void OnPlayFootStepClip()
    {
        // The index wraps before it is read, so with 3 clips the order is 0, 1, 2, 0, and so on.
        if (m_FootStepClipIndex >= footStepClipArray.Length) m_FootStepClipIndex = 0;

        SoundManager.Instance.PlayEffect(footStepClipArray[m_FootStepClipIndex++]);
    }

    public void OnPlayAttack1Sound(int index)
    {
        // Only attack 1 uses PlayEffectNoOverlap, with 0.5f. The other handlers use plain
        // PlayEffect.
        if (attack1ClipArray.Length > index) SoundManager.Instance.PlayEffectNoOverlap(attack1ClipArray[index], 0.5f);
    }

    public void OnPlayAttack2Sound(int index)
    {
        if (attack2ClipArray.Length > index) SoundManager.Instance.PlayEffect(attack2ClipArray[index]);
    }

    public void OnPlayAttack3Sound(int index)
    {
        if (attack3ClipArray.Length > index) SoundManager.Instance.PlayEffect(attack3ClipArray[index]);
    }

    public void OnPlayAttack4Sound(int index)
    {
        if (attack4ClipArray.Length > index) SoundManager.Instance.PlayEffect(attack4ClipArray[index]);
    }
}
