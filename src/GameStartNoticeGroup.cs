/*
 * Freezes play behind a start notice and resumes it. OnStartEvent shows the back image, stops time
 * and turns on grayscale. OnFinishEvent restores time, removes grayscale, triggers the back
 * image's Active animation and deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStartNoticeGroup : MonoBehaviour
{
    public GameObject gameStartBackImage;

    private Animator m_gameStartBackAnimator;
    /// <summary>
    /// Hashed once, so SetTrigger does not hash the string on each call.
    /// </summary>
    protected static readonly int k_Hash_Active = Animator.StringToHash("Active");

    private void Awake()
    {
        m_gameStartBackAnimator = gameStartBackImage.GetComponent<Animator>();
    }

    public void OnStartEvent()
    {
        gameStartBackImage.SetActive(true);
        StopTime();
    }
    public void OnFinishEvent()
    {
        PlayTime();
        m_gameStartBackAnimator.SetTrigger(k_Hash_Active);
        SetDeactive();
    }

    private void StopTime()
    {
        SceneSingleton<TimeScaleManager>.Instance.StopTime();
        SceneSingleton<CameraManager>.Instance.SetGrayscaleActive(true);
    }

    private void PlayTime()
    {
        SceneSingleton<TimeScaleManager>.Instance.PlayTime();
        SceneSingleton<CameraManager>.Instance.SetGrayscaleActive(false);
    }

    private void SetDeactive()
    {
        gameObject.SetActive(false);
    }
}
