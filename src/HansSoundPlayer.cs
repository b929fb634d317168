/*
 * Plays sound effects by category and index. Each handler plays the clip at the given index from
 * its array and does nothing when the index is at or past the array's end; the evade clip has no
 * index.
 */
using UnityEngine;

public class HansSoundPlayer : MonoBehaviour {
    public AudioClip[] provokeClipArray;
    public AudioClip[] attack1ClipArray;
    public AudioClip[] attack2ClipArray;
    public AudioClip[] attack3ClipArray;
    public AudioClip[] attack4ClipArray;
    public AudioClip[] attack5ClipArray;
    public AudioClip evadeClip;
    public void OnPlayProvokeSound(int index) {
        if (provokeClipArray.Length > index) {
            SoundManager.Instance.PlayEffect(provokeClipArray[index]);
        }
    }

    public void OnPlayAttack1Sound(int index) {
        if (attack1ClipArray.Length > index) {
            // Only this handler avoids overlapping plays, by passing 0.5f to PlayEffectNoOverlap.
            SoundManager.Instance.PlayEffectNoOverlap(attack1ClipArray[index], 0.5f);
        }
    }

    public void OnPlayAttack2Sound(int index) {
        if (attack2ClipArray.Length > index) {
            SoundManager.Instance.PlayEffect(attack2ClipArray[index]);
        }
    }

    public void OnPlayAttack3Sound(int index) {
        if (attack3ClipArray.Length > index) {
            SoundManager.Instance.PlayEffect(attack3ClipArray[index]);
        }
    }

    public void OnPlayAttack4Sound(int index) {
        if (attack4ClipArray.Length > index) {
            SoundManager.Instance.PlayEffect(attack4ClipArray[index]);
        }
    }

    public void OnPlayAttack5Sound(int index) {
        if (attack5ClipArray.Length > index) {
            SoundManager.Instance.PlayEffect(attack5ClipArray[index]);
        }
    }

    public void OnPlayEvadeSound() {
        SoundManager.Instance.PlayEffect(evadeClip);
    }
}
