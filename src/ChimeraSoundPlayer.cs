/*
 * Plays the Chimera's sound effects through SoundManager. Each indexed method plays the clip at
 * that index in its array and ignores indexes past the array's end. Chimera itself calls
 * OnPlayAttack2Sound with 1 to 4 for the head volleys. Footsteps take no index and step through
 * their array in order.
 */
using UnityEngine;

public class ChimeraSoundPlayer : MonoBehaviour
{
    public AudioClip[] provokeClipArray;

    public AudioClip[] provokeDamagedClipArray;

    public AudioClip[] footStepClipArray;
    /// <summary>
    /// Index of the next footstep clip; it wraps to 0 once it reaches the array length.
    /// </summary>
    private int m_FootStepClipIndex;

    public AudioClip[] attack1ClipArray;

    public AudioClip[] attack2ClipArray;

    public AudioClip[] attack3ClipArray;

    public AudioClip[] attack4ClipArray;

    public AudioClip[] attack5ClipArray;

    public AudioClip[] attack6ClipArray;

    public void OnPlayProvokeSound(int index)
    {
        // An index at or past the array length plays nothing rather than throwing.
        if (provokeClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(provokeClipArray[index]); }
    }

    public void OnPlayProvokeDamagedSound(int index)
    {
        if (provokeDamagedClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(provokeDamagedClipArray[index]); }
    }

    public void OnPlayFootStepClip()
    {
        if (m_FootStepClipIndex >= footStepClipArray.Length) { m_FootStepClipIndex = 0; }
        // Post-increment plays the current clip and then advances, so 3 clips play in the order 0,
        // 1, 2, 0.
        SoundManager.Instance.PlayEffect(footStepClipArray[m_FootStepClipIndex++]);
    }

    public void OnPlayAttack1Sound(int index)
    {
        if (attack1ClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(attack1ClipArray[index]); }
    }
    public void OnPlayAttack2Sound(int index)
    {
        if (attack2ClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(attack2ClipArray[index]); }
    }
    public void OnPlayAttack3Sound(int index)
    {
        if (attack3ClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(attack3ClipArray[index]); }
    }
    public void OnPlayAttack4Sound(int index)
    {
        if (attack4ClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(attack4ClipArray[index]); }
    }
    public void OnPlayAttack5Sound(int index)
    {
        if (attack5ClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(attack5ClipArray[index]); }
    }
    public void OnPlayAttack6Sound(int index)
    {
        if (attack6ClipArray.Length > index)
        { SoundManager.Instance.PlayEffect(attack6ClipArray[index]); }
    }
}
