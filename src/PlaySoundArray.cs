/*
 * Exposes index-based methods that play or stop clips from audioClips through the SoundManager
 * singleton.
 */
using UnityEngine;

public class PlaySoundArray : MonoBehaviour
{
    public AudioClip[] audioClips;

    public void OnPlaySound(int soundIndex)
    {
        // An index at or past the end of the array plays nothing.
        if (soundIndex < audioClips.Length)
        {
            SoundManager.Instance.PlayEffect(audioClips[soundIndex]);
        }
    }

    public void OnPlaySoundLoop(int soundIndex)
    {
        if (soundIndex < audioClips.Length)
        {
            SoundManager.Instance.PlayEffectLoop(audioClips[soundIndex]);
        }
    }

    public void OnStopSoundLoop()
    {
        SoundManager.Instance.StopEffectLoop();
    }

    public void OnPlayMusic(int soundIndex)
    {
        SoundManager.Instance.PlayMusic(audioClips[soundIndex], 0);
    }
	
    public void OnStopMusic(float fadeTime)
    {
        SoundManager.Instance.StopMusic(fadeTime);
    }
}
