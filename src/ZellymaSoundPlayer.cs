/*
 * Sound hooks for the Zellyma fight, each playing one clip through SoundManager. The indexed hooks
 * ignore any index at or beyond their array length, and the flying hook cycles through its clips
 * in order.
 */
using UnityEngine;

public class ZellymaSoundPlayer : MonoBehaviour
{
    public AudioClip[] provokeClipArray;
    public AudioClip[] flyingpClipArray;
    public AudioClip[] attack2ClipArray;
    public AudioClip[] attack3ClipArray;
    public AudioClip[] harpoonClipArray;

    /// <summary>
    /// The next flying clip to play. With 3 clips, successive calls play 0, 1, 2, then 0 again.
    /// </summary>
    int m_FlyingClipIndex;

    public void OnPlayProvokeSound(int index)
    {
        if (provokeClipArray.Length > index)
            SoundManager.Instance.PlayEffect(provokeClipArray[index]);
    }

    public void OnPlayFlyingClip()
    {
        // The wrap is checked before playing, so the post-increment past the last clip is
        // corrected on the following call.
        if (m_FlyingClipIndex >= flyingpClipArray.Length)
            m_FlyingClipIndex = 0;

        SoundManager.Instance.PlayEffect(flyingpClipArray[m_FlyingClipIndex++]);
    }

    public void OnPlayAttack2Sound(int index)
    {
        if (attack2ClipArray.Length > index)
            SoundManager.Instance.PlayEffect(attack2ClipArray[index]);
    }

    public void OnPlayAttack3Sound(int index)
    {
        if (attack3ClipArray.Length > index)
            SoundManager.Instance.PlayEffect(attack3ClipArray[index]);
    }

    public void OnPlayHarpoonSound(int index)
    {
        if (harpoonClipArray.Length > index)
            SoundManager.Instance.PlayEffect(harpoonClipArray[index]);
    }
}
