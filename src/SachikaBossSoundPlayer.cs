/*
 * Plays the boss's indexed sound clips on request. Each method looks up a clip in one of five
 * arrays and hands it to SoundManager, ignoring any index at or past the end of the array. Provoke
 * clips use the second effect channel, and the attack 3 array can also feed the looping channel,
 * which SachikaBoss.StopAllProjectiles also silences.
 */
using UnityEngine;

public class SachikaBossSoundPlayer : MonoBehaviour
{
    public AudioClip[] provokeClipArray;
    public AudioClip[] attack1ClipArray;
    public AudioClip[] attack2ClipArray;
    public AudioClip[] attack3ClipArray;
    public AudioClip[] attack4ClipArray;

    public void OnPlayProvokeSound(int index)
    {
        // An index equal to or beyond the length plays nothing, so an array shorter than the
        // caller expects never throws for a too-large index.
        if (provokeClipArray.Length > index) {
            SoundManager.Instance.PlayEffect2(provokeClipArray[index]);
        }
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

    public void OnPlayAttack3LoopSound(int index)
    {
        // Reads the same attack3ClipArray as OnPlayAttack3Sound but plays through the looping
        // channel, which keeps going until OnStopEffect3LoopSound or the boss's StopAllProjectiles
        // stops it.
        if (attack3ClipArray.Length > index) {
            SoundManager.Instance.PlayEffect3Loop(attack3ClipArray[index]);
        }
    }

    public void OnStopEffect3LoopSound()
    {
        SoundManager.Instance.StopEffect3Loop();
    }
}
