/*
 * Plays sound effects through SoundManager. The static methods play a given clip. The instance
 * methods play one from audioClips, chosen at random when there are several. The Steady variants
 * call PlaySteadyEffect instead of PlayEffect.
 */
using UnityEngine;

public class PlaySounds : MonoBehaviour
{
    public AudioClip[] audioClips;

    public static void OnPlaySound(AudioClip audioClip)
    {
        SoundManager.Instance.PlayEffect(audioClip);
    }

    public static void OnPlaySteadySound(AudioClip audioClip)
    {
        SoundManager.Instance.PlaySteadyEffect(audioClip);
    }

    public void OnPlaySound()
    {
        // An empty array plays nothing, and a single clip skips the random pick.
        if (audioClips.Length > 1)
        {
            SoundManager.Instance.PlayEffect(audioClips[Random.Range(0, audioClips.Length)]);
        }
        else if (audioClips.Length == 1)
        {
            SoundManager.Instance.PlayEffect(audioClips[0]);
        }
    }

    public void OnPlaySteadySound()
    {
        if (audioClips.Length > 1)
        {
            SoundManager.Instance.PlaySteadyEffect(audioClips[Random.Range(0, audioClips.Length)]);
        }
        else if (audioClips.Length == 1)
        {
            SoundManager.Instance.PlaySteadyEffect(audioClips[0]);
        }
    }
}
