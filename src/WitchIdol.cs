/*
 * Side-scrolling runner bonus stage. StartGame sets up tiles, Sachika, gravity and counters. While
 * m_DecreaseTime is set, each frame steps Sachika and, if she is running, the otakus and tiles,
 * adding up the distance. A fall or bomb calls ReStart: infinity mode ends with the score, and
 * otherwise a fade plays while OnResetPosition adds a time penalty and puts everything back, then
 * OnFinishFadeOut resumes play. The score comes from jewels and distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class WitchIdol : BonusStage
{
    public int scorePerJewel = 10;
    public int scorePerMoveDistance = 1;

    public float displayMoveDistanceRate = 10f;
    public int maxJumpCount = 2;
    public float reduceSecAtFail = 5f;
    public float moveSpeed = 0.7f;
    public float sachikaJumpPower = 130f;

    public AudioClip[] yoshClipArray;
    public AudioClip hitClip;
    public AudioClip otakuClip;
    public AudioClip[] failClipArray;
    public AudioClip[] restartClipArray;
    
    public ImageAutoDeactive mentImageViewer;
    public Sprite timeOverImage;
    public Sprite decreaseTimeImage;

    public WitchIdolTileController tileController;
    public Sachika sachika;
    public FadeOutAnimation fadeOutAnimation;

    public OtakusController otakusController;

    public Text gainJewelText;
    public Text moveDistanceText;
    public GameObject youshi;

    float m_TotalMoveDistance;
    int m_GainJewelCount;

    public override void Init()
    {
        base.Init();
    }

    protected override void StartGame()
    {
        base.StartGame();        

        tileController.Init(moveSpeed);
        sachika.Init(sachikaJumpPower, maxJumpCount);

        // Gravity is set for this stage and put back to MetaData.k_DefaultGravity at time over.
        Physics2D.gravity = new Vector2(0f, -9.8f);

        m_GainJewelCount = 0;
        m_TotalMoveDistance = 0f;

        sachika.ResetPosition();
        otakusController.ResetPosition();

        sachika.Run();
    }

    protected override void StartGameTimeOver()
    {
        base.StartGameTimeOver();

        Physics2D.gravity = MetaData.k_DefaultGravity;
        sachika.StopPhysics();
        SetScore();

        mentImageViewer.SetImage(timeOverImage, 3f, GotoResult);
    }

    void SetScore()
    {
        // Partial distances round up. For example, 12 jewels and a distance of 3.2 give 12*10 +
        // 4*1 = 124.
        score = (m_GainJewelCount * scorePerJewel) + (Mathf.CeilToInt(m_TotalMoveDistance) * scorePerMoveDistance);
    }

    protected override void UpdateGame()
    {
        if (m_IsGameTimeOver)
            return;

        if (m_DecreaseTime)
        {
            // False during a hit motion or after a fall, which freezes the otakus and scrolling
            // for that frame.
            if (sachika.UpdateGame())
            {
                otakusController.UpdateGame();
                // MoveUpdate's return value is added to the running total each frame.
                m_TotalMoveDistance += tileController.MoveUpdate();
                SetTotalMoveDistanceText();
            }
        }
    }

    public override void OnButtonPointerDown(int buttonIndex)
    {
        
        if (m_CurrentState == BonusStage.State.Game)
        {
            // No jumps during the fade, while m_DecreaseTime is cleared.
            if (m_DecreaseTime)
            {
                sachika.Jump();
            }
        }
    }

    public void ReStart()
    {
        SoundManager.Instance.PlayEffect(failClipArray[Random.Range(0, failClipArray.Length)]);

        if (inInfinityMode)
        {
            // The score is set before GotoResult, since StartGameTimeOver is not reached on this
            // path.
            SetScore();
            OnResetPosition();
            GotoResult();
            return;
        }
        
        mentImageViewer.SetImage(decreaseTimeImage, 1.5f, null);
        // Clearing this stops UpdateGame and jump input until OnFinishFadeOut sets it again.
        m_DecreaseTime = false;
        fadeOutAnimation.Start();
    }

    public void OnResetPosition()
    {
        // Adds reduceSecAtFail to the elapsed game time as a penalty, 5s with the default, and
        // refreshes the remaining-time text.
        m_GameElapseTime += reduceSecAtFail;
        UpdateRemainTimeText();

        sachika.Reset();
        tileController.Init(moveSpeed);
        otakusController.ResetPosition();
    }

    public void HitToObstacle()
    { 
        otakusController.MoveFoward();
        SoundManager.Instance.PlayEffect(hitClip);
        SoundManager.Instance.PlayEffect(otakuClip);
    }

    public void OnFinishFadeOut()
    {
        m_DecreaseTime = true;

        // If time ran out during the fade, the run is not restarted.
        if (!m_IsGameTimeOver)
        {
            sachika.Run();
            SoundManager.Instance.PlayEffect(restartClipArray[Random.Range(0, restartClipArray.Length)]);
        }
    }

    public void AddJewelScore()
    {
        m_GainJewelCount++;
        gainJewelText.text = "x" + m_GainJewelCount.ToString("#,##0");

        // Every tenth jewel (10, 20, ...) shows youshi and plays a random clip.
        if (m_GainJewelCount % 10 == 0)
        {
            youshi.SetActive(true);
            SoundManager.Instance.PlayEffect(yoshClipArray[Random.Range(0, yoshClipArray.Length)]);
        }
    }

    void SetTotalMoveDistanceText()
    {
        // The shown distance is scaled, so 3.2 with a rate of 10 reads "32m".
        moveDistanceText.text = (m_TotalMoveDistance * displayMoveDistanceRate).ToString("#,##0") + "m";
    }

    protected override void SetScoreText()
    {
        
    }
}
