using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Changes scenes for the whole game (it sits on GlobalUi, which survives scene loads). A change
/// covers the screen first, by fading the fade image in or by closing the door, then loads the
/// scene; the new scene's loading code prepares the same cover (PrepareFadeIn, PrepareOpenDoor)
/// and takes it away once it is ready (FadeIn, OpenDoor). A change with TransitionType.None loads
/// at once and leaves nothing covering: the scenes reached that way (result, bonus stage, staff
/// roll, logo) bring their own opening.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public enum TransitionType
    {
        None,
        FadeInOut,
        Door,
    }

    public delegate void OnFinishEvent();

    private const float k_FadeTime = 0.5f;
    private const float k_DoorCloseTime = 0.5f;
    private const float k_DoorOpenTime = 0.5f;

    private const string k_SceneName_Logo = "Logo";
    private const string k_SceneName_Title = "Title";
    private const string k_SceneName_CutScene = "CutScene";
    private const string k_SceneName_MainMenu = "MainMenu";
    private const string k_SceneName_GamePlay = "GamePlay";
    private const string k_SceneName_GameResult = "GameResult";
    private const string k_SceneName_BonusStage = "BonusStage";
    private const string k_SceneName_StaffRoll = "StaffRoll";

    /// <summary>
    /// Full-screen image whose alpha covers the screen for fades.
    /// </summary>
    public Image fadeImage;

    /// <summary>
    /// The elevator door drawn over the screen; its animator has the Close, Closed and Open
    /// triggers.
    /// </summary>
    public Animator doorAnimator;

    public AudioClip doorCloseClip;
    public AudioClip doorOpenClip;

    private string m_PrevSceneName = string.Empty;
    private bool m_IsChangingScene;
    private bool m_IsCovered;
    private AudioClip m_PendingMusicClip;
    private Coroutine m_CoverCoroutine;

    public string currentSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// The scene that was showing when the current one was asked for.
    /// </summary>
    public string prevSceneName
    {
        get { return m_PrevSceneName; }
    }

    // -------------------- Scene changes --------------------

    public void GotoLogo()
    {
        ChangeScene(k_SceneName_Logo, TransitionType.None);
    }

    public void GotoTitle()
    {
        ChangeScene(k_SceneName_Title, TransitionType.FadeInOut);
    }

    public void GotoCutScene()
    {
        ChangeScene(k_SceneName_CutScene, TransitionType.FadeInOut);
    }

    /// <summary>
    /// Once a chapter's last stage is cleared, the way to the menu plays that chapter's cut scene
    /// first; CutSceneManager marks it played before it comes back here, so it plays once.
    /// </summary>
    public void GotoMainMenu(TransitionType transitionType)
    {
        if (HasChapterCutSceneToPlay())
        {
            GotoCutScene();
            return;
        }

        ChangeScene(k_SceneName_MainMenu, transitionType);
    }

    private bool HasChapterCutSceneToPlay()
    {
        if (!Global.Instance.IsPlayedPrologue())
        {
            return false;
        }

        string chapterId = Global.Instance.chapterId;
        ChapterInfo chapterInfo = GameData.Instance.chapters[chapterId];
        if (string.IsNullOrEmpty(chapterInfo.cutSceneId) || Global.Instance.IsPlayedCutScene(chapterId))
        {
            return false;
        }

        string lastStageId = chapterInfo.stageIdArray[chapterInfo.stageIdArray.Length - 1];
        return Global.Instance.CanEnterStage(lastStageId);
    }

    /// <summary>
    /// The stage (or game mode) to play is handed over through Global.stageId.
    /// </summary>
    public void GotoGamePlay(TransitionType transitionType, string stageId)
    {
        Global.Instance.stageId = stageId;
        ChangeScene(k_SceneName_GamePlay, transitionType);
    }

    public void GotoGameResult()
    {
        ChangeScene(k_SceneName_GameResult, TransitionType.None);
    }

    /// <summary>
    /// The bonus stage to play is handed over through Global.selectedBonusStageId.
    /// </summary>
    public void GotoBonusStage()
    {
        ChangeScene(k_SceneName_BonusStage, TransitionType.None);
    }

    public void GotoStaffRoll()
    {
        ChangeScene(k_SceneName_StaffRoll, TransitionType.None);
    }

    /// <summary>
    /// A second change asked for while one is covering the screen is ignored, so a double tap
    /// loads once.
    /// </summary>
    private void ChangeScene(string sceneName, TransitionType transitionType)
    {
        if (m_IsChangingScene)
        {
            Debug.LogWarning("[SceneLoader] Already changing scene; " + sceneName + " ignored.");
            return;
        }

        StartCoroutine(ChangeSceneRoutine(sceneName, transitionType));
    }

    private IEnumerator ChangeSceneRoutine(string sceneName, TransitionType transitionType)
    {
        m_IsChangingScene = true;
        StopCover();

        switch (transitionType)
        {
            case TransitionType.FadeInOut:
                ShowDoor(false);
                ShowFade(true);
                m_IsCovered = true;
                yield return StartCoroutine(FadeRoutine(0f, 1f, k_FadeTime));
                break;

            case TransitionType.Door:
                ShowFade(false);
                ShowDoor(true);
                m_IsCovered = true;
                doorAnimator.SetTrigger(MetaData.k_Hash_Close);
                SoundManager.Instance.PlayEffect(doorCloseClip);
                yield return new WaitForSecondsRealtime(k_DoorCloseTime);
                break;

            default:
                ShowFade(false);
                ShowDoor(false);
                m_IsCovered = false;
                break;
        }

        m_PrevSceneName = currentSceneName;
        m_IsChangingScene = false;
        SceneManager.LoadScene(sceneName);
    }

    // -------------------- Fade --------------------

    /// <summary>
    /// Covers the screen with the fade image at once, for a scene that will call FadeIn.
    /// </summary>
    public void PrepareFadeIn()
    {
        StopCover();
        ShowDoor(false);
        ShowFade(true);
        SetFadeAlpha(1f);
        m_IsCovered = true;
    }

    /// <summary>
    /// Fades the cover out over fadeTime seconds (real time, so a paused game still fades), then
    /// calls finishCallback.
    /// </summary>
    public void FadeIn(OnFinishEvent finishCallback = null, float fadeTime = k_FadeTime)
    {
        StopCover();
        PlayPendingMusic();
        m_CoverCoroutine = StartCoroutine(FadeInRoutine(finishCallback, fadeTime));
    }

    private IEnumerator FadeInRoutine(OnFinishEvent finishCallback, float fadeTime)
    {
        ShowFade(true);
        yield return StartCoroutine(FadeRoutine(fadeImage.color.a, 0f, fadeTime));
        ShowFade(false);
        m_IsCovered = false;
        m_CoverCoroutine = null;

        if (finishCallback != null)
        {
            finishCallback();
        }
    }

    private IEnumerator FadeRoutine(float fromAlpha, float toAlpha, float fadeTime)
    {
        float elapsedTime = 0f;
        SetFadeAlpha(fromAlpha);

        while (elapsedTime < fadeTime)
        {
            yield return null;
            elapsedTime += Time.unscaledDeltaTime;
            SetFadeAlpha(Mathf.Lerp(fromAlpha, toAlpha, elapsedTime / fadeTime));
        }

        SetFadeAlpha(toAlpha);
    }

    private void SetFadeAlpha(float alpha)
    {
        Color color = fadeImage.color;
        color.a = alpha;
        fadeImage.color = color;
    }

    private void ShowFade(bool show)
    {
        fadeImage.gameObject.SetActive(show);
    }

    // -------------------- Door --------------------

    /// <summary>
    /// Shows the door already closed, for a scene that will call OpenDoor.
    /// </summary>
    public void PrepareOpenDoor()
    {
        StopCover();
        ShowFade(false);
        ShowDoor(true);
        doorAnimator.SetTrigger(MetaData.k_Hash_Closed);
        m_IsCovered = true;
    }

    /// <summary>
    /// Opens the door, hides it once open, then calls finishCallback.
    /// </summary>
    public void OpenDoor(OnFinishEvent finishCallback = null)
    {
        StopCover();
        PlayPendingMusic();
        m_CoverCoroutine = StartCoroutine(OpenDoorRoutine(finishCallback));
    }

    private IEnumerator OpenDoorRoutine(OnFinishEvent finishCallback)
    {
        ShowDoor(true);
        doorAnimator.SetTrigger(MetaData.k_Hash_Open);
        SoundManager.Instance.PlayEffect(doorOpenClip);

        yield return new WaitForSecondsRealtime(k_DoorOpenTime);

        ShowDoor(false);
        m_IsCovered = false;
        m_CoverCoroutine = null;

        if (finishCallback != null)
        {
            finishCallback();
        }
    }

    private void ShowDoor(bool show)
    {
        doorAnimator.gameObject.SetActive(show);
    }

    // -------------------- Music --------------------

    /// <summary>
    /// Plays the scene's music. While the screen is covered the music waits and starts when the
    /// cover starts to open, so it begins with what it belongs to; the same clip already playing
    /// goes on without restarting.
    /// </summary>
    public void SetMusicClip(AudioClip musicClip)
    {
        if (m_IsCovered)
        {
            m_PendingMusicClip = musicClip;
            return;
        }

        m_PendingMusicClip = null;
        SoundManager.Instance.PlayMusic(musicClip);
    }

    private void PlayPendingMusic()
    {
        if (m_PendingMusicClip == null)
        {
            return;
        }

        SoundManager.Instance.PlayMusic(m_PendingMusicClip);
        m_PendingMusicClip = null;
    }

    // -------------------- Common --------------------

    private void StopCover()
    {
        if (m_CoverCoroutine != null)
        {
            StopCoroutine(m_CoverCoroutine);
            m_CoverCoroutine = null;
        }
    }
}
