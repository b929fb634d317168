/*
 * Bonus stage where every level gives each bomb point a random color, and the player presses the
 * matching buttons in order. A select mark moves from point to point. Finishing all points scores
 * scorePerLevel, or double within duobleScoreTimeLimit. A wrong button or the per-level time limit
 * calls StartFail, which ends the game in infinity mode and otherwise waits in Hit until the
 * hands' animation calls OnFinishHit. Input only counts in WaitInput.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTheBomb : BonusStage
{
    [Header("Game")]
    public int scorePerLevel = 50;
    public float duobleScoreTimeLimit = 2f;
    public float timeLimitPerLevel = 5f;

    [Header("Audios")]
    public AudioClip missClip;
    public AudioClip bombExplosionClip;
    public AudioClip[] successClipArray;
    public AudioClip levelSuccessClip;
    public AudioClip skipButtonClip;

    public ImageAutoDeactive mentImageViewer;
    public Sprite successMentImage;
    public Sprite successX2MentImage;
    public Sprite missImage;
    public Sprite timeOverImage;

    public RectTransform fireTimerGageTransform;

    public SetTheBombPoint[] pointArray;
    public GameObject selectMarkObject;

    public SetTheBombHands hands;
    GameState m_CurrentGameState;
    /// <summary>
    /// Index of the point that the next button press must match.
    /// </summary>
    int m_CurrentIndex;

    float m_ElapseTimePerLevel;

    enum GameState
    {
        WaitInput = 0,
        Hit,
        TimeOver
    }
    protected override void UpdateGame()
    {
        if (m_IsGameTimeOver)
            return;

        if (m_CurrentGameState == GameState.WaitInput)
        {
            m_ElapseTimePerLevel += Time.deltaTime;

            // The gauge shrinks from 1 to 0. With a 5s limit it has scale 0.6 after 2s, and Max
            // keeps it from going negative.
            fireTimerGageTransform.localScale = new Vector3(Mathf.Max(0f, 1f - m_ElapseTimePerLevel / timeLimitPerLevel), 1f);

            // Once StartFail leaves WaitInput, this timer stops.
            if (m_ElapseTimePerLevel >= timeLimitPerLevel)
            {
                StartFail();
            }

            return;
        }
    }

    protected override void StartGameTimeOver()
    {
        base.StartGameTimeOver();

        m_CurrentGameState = GameState.TimeOver;
        // In infinity mode a miss ends the run, so it shows the miss image instead of time over.
        if (inInfinityMode)
        {
            mentImageViewer.SetImage(missImage, 3f, GotoResult);
        }
        else
        {
            mentImageViewer.SetImage(timeOverImage, 3f, GotoResult);
        }
    }

    protected override void StartGame()
    {
        base.StartGame();
        StartNextLevel();
    }

    void StartNextLevel()
    {
        if (m_IsGameTimeOver)
            return;

        for (int i = 0; i < pointArray.Length; i++)
        {
            pointArray[i].SetRandomColor();
        }

        // Resetting the index and the timer here also clears any failed level.
        m_CurrentIndex = 0;
        SetSelectMark();

        m_ElapseTimePerLevel = 0f;

        m_CurrentGameState = GameState.WaitInput;
    }

    void StartNextPoint()
    {
        if (m_IsGameTimeOver)
            return;

        m_CurrentIndex++;

        if (m_CurrentIndex >= pointArray.Length)
        {
            // All points done. For example, finishing within 1.8s scores 50*2 = 100 with the
            // defaults.
            if (m_ElapseTimePerLevel <= duobleScoreTimeLimit)
            {
                mentImageViewer.SetImage(successX2MentImage, 0.5f, null);
                score += scorePerLevel * 2;
            }
            else
            {
                mentImageViewer.SetImage(successMentImage, 0.5f, null);
                score += scorePerLevel;
            }
            // StartNextLevel puts the index back to 0 before any further input, so pointArray is
            // not read past its end.
            StartNextLevel();

            SoundManager.Instance.PlayEffect(levelSuccessClip);
        }
        else
        {
            SetSelectMark();


        }
    }

    void SetSelectMark()
    {
        selectMarkObject.transform.position = pointArray[m_CurrentIndex].transform.position;
    }

    protected override void OnGameButtonClick(int buttonIndex)
    {
        if (m_CurrentGameState != GameState.WaitInput)
            return;

        // The button index is compared with the sprite index on the point, so the button order
        // must match imageArray. successClipArray is also indexed by button.
        if (pointArray[m_CurrentIndex].selectedColor == buttonIndex)
        {
            hands.Fire();

            StartNextPoint();

            SoundManager.Instance.PlayEffect(successClipArray[buttonIndex]);
        }
        else
        {
            StartFail();
        }
    }

    void StartFail()
    {
        // Plays the hands' hit animation, which leads to OnFinishFire and OnFinishHit.
        hands.StartHit();

        if (inInfinityMode)
        {
            // A single mistake ends the run in infinity mode.
            StartGameTimeOver();
        }
        else
        {
            SoundManager.Instance.PlayEffect(missClip);

            // bomb miss
            m_CurrentGameState = GameState.Hit;
            mentImageViewer.SetImage(missImage, 0.5f, null);
        }
    }

    /// <summary>
    /// Called from SetTheBombHands when the hit animation ends. It starts a fresh level with new
    /// colors unless time is up.
    /// </summary>
    public void OnFinishHit()
    {
        if (m_IsGameTimeOver)
            return;

        StartNextLevel();
    }
}
