/*
 * Plays the linked Ulrich's landing and takeoff clips through the SoundManager, one method per
 * clip.
 */
using UnityEngine;

public class UlrichSolid : MonoBehaviour
{
    public Ulrich ulrich;
    public void OnPlayLandingSound()
    {
        SoundManager.Instance.PlayEffect(ulrich.pascalLandingClip);
    }

    public void OnPlayTakeoffSound()
    {
        SoundManager.Instance.PlayEffect(ulrich.pascalTakeoffClip);
    }
}
