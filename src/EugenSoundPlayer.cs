/*
 * Plays effect clips for the boss's provoke and four attacks, each method choosing the clip at the
 * given index from its own array.
 */
using UnityEngine;

public class EugenSoundPlayer : MonoBehaviour
{
    public AudioClip[] provokeClipArray;
    public AudioClip[] attack1ClipArray;
    public AudioClip[] attack2ClipArray;
    public AudioClip[] attack3ClipArray;
    public AudioClip[] attack4ClipArray;

    public void OnPlayProvokeSound(int index)
    {
        // Indexes at or past the array length are ignored.
        if (provokeClipArray.Length > index)
        {
            SoundManager.Instance.PlayEffect(provokeClipArray[index]);
        }
    }

    public void OnPlayAttack1Sound(int index)
    {
        if(attack1ClipArray.Length > index)
        {
            // Attack1 clips use the no-overlap variant with 0.5f; the other methods use plain
            // PlayEffect.
            SoundManager.Instance.PlayEffectNoOverlap(attack1ClipArray[index], 0.5f);
        }
    }

    public void OnPlayAttack2Sound(int index)
    {
        if (attack2ClipArray.Length > index)
        {
            SoundManager.Instance.PlayEffect(attack2ClipArray[index]);
        }
    }
    
    public void OnPlayAttack3Sound(int index)
    {
        if(attack3ClipArray.Length > index)
        {
            SoundManager.Instance.PlayEffect(attack3ClipArray[index]);
        }
    }
    public void OnPlayAttack4Sound(int index)
    {
        if(attack4ClipArray.Length > index)
        {
            SoundManager.Instance.PlayEffect(attack4ClipArray[index]);
        }
    }
}
