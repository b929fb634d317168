/*
 * Runs the staff-roll scene's timeline. Init resets sound, fades in, places the player looking
 * down, plays the elevator sound and starts a coroutine that shows the elevator and waits 4
 * seconds before the pages animate. There are two exits, and both lead to the title scene.
 * DisplayTitle is public and is started by other code: it waits 1 s, removes the elevator, fades
 * music over 3 s, hides the skip button and leaves 1.5 s later. OnFinish takes the shorter skip
 * path, with a fade-out overlay and a 0.5 s music fade, and leaves after 0.4 s. Awake caches the
 * Player component, so Init relies on Awake having run first.
 */
using UnityEngine;
using System.Collections;

public class StaffRollManager : SceneSingleton<StaffRollManager>
{
    //----------------------------------------------------------------------
    // UNITYLIFECYCLE
    //----------------------------------------------------------------------
    void Awake()
    {
        m_Player = playerObject.GetComponent<Player>();
        // Snaps the player onto its parent's position; Init repeats this after Player.Init.
        m_Player.transform.position = m_Player.transform.parent.transform.position;
    }

    //----------------------------------------------------------------------
    // PUBLIC
    //----------------------------------------------------------------------
    public StaffRollController staffRollController;
    public GameObject staffRollStartFadeIn;
    public GameObject staffRollFinishFadeOut;
    public GameObject skipButton;

    public GameObject playerObject;
    private Player m_Player;
    public GameResultElevatorController elevatorController;
    public AudioClip elevatorDownClip;

    //----------------------------------------------------------------------
    // PRIVATE
    //----------------------------------------------------------------------
    public void Init()
    {
        SoundManager.Instance.Init();

        staffRollController.Init();

        // フェードインさせる
        staffRollStartFadeIn.SetActive(true);
        // Player.Init runs before the position is snapped again and the player is turned to look
        // down.
        m_Player.Init();
        m_Player.transform.position = m_Player.transform.parent.transform.position;
        m_Player.LookDown();

        SoundManager.Instance.PlaySteadyEffect(elevatorDownClip);
        // Started after the steady elevator sound so the elevator appears with its sound already
        // playing.
        StartCoroutine(DisplayStaffRoll());

        UnityAnalytics.Instance.CustomEvent("StaffRoll");
    }

    private IEnumerator DisplayStaffRoll()
    {
        elevatorController.Appear();
        // The elevator has 4 seconds on screen before the page animation begins.
        yield return new WaitForSeconds(4.0f);

        staffRollController.StartPageAnimation();
    }

    public IEnumerator DisplayTitle()
    {
        yield return new WaitForSeconds(1.0f);
        elevatorController.Disappear();
        // Music fades over 3 s, but the scene changes 2.5 s after the fade starts (0 s here plus
        // 1.5 s below).
        SoundManager.Instance.StopMusic(3.0f);
        skipButton.SetActive(false);

        yield return new WaitForSeconds(1.5f);
        GotoTitle();
    }

    private IEnumerator DisplaySkipStaffRoll()
    {
        // フェードアウトさせる
        staffRollFinishFadeOut.SetActive(true);
        elevatorController.Disappear();
        SoundManager.Instance.StopMusic(0.5f);

        // The 0.4 s wait is shorter than the 0.5 s music fade, so the scene change starts before
        // the fade ends.
        yield return new WaitForSeconds(0.4f);

        GotoTitle();
    }

    public void OnFinish()
    {
        // Only starts the skip coroutine; the fade-out, elevator exit and scene change all happen
        // inside it.
        StartCoroutine(DisplaySkipStaffRoll());
    }

    private void GotoTitle()
    {
        GlobalUi.Instance.sceneLoader.GotoTitle();
    }
}
