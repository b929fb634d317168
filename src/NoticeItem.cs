/*
 * Shows one notice that slides in from its start point to the left by its text width. It can be
 * pushed down one row as newer notices arrive, and after two seconds it fades out and returns to
 * Idle. SetText starts the cycle, MoveDown steps the notice down, and Update drives both the eased
 * motion and the fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeItem : MonoBehaviour
{
    public enum State
    {
        Idle,
        Moveing,
        Dispear
    }

    private const int k_MaxWidth = 450;

    private const int k_BgWidthOverSize = 40;

    private const int k_Height = 53;

    private const float k_AnimationSpeed = 10f;

    /// <summary>
    /// Distance on each axis under which the motion counts as arrived and snaps to the goal.
    /// </summary>
    private const float k_AnimationArriedGap = 0.1f;

    private const float k_ShowTime = 2f;

    /// <summary>
    /// Alpha lost per second once the show time ends, so the fade takes half a second.
    /// </summary>
    private const float k_AlphaDisappearTime = 2f;

    private static readonly Vector2 k_StartPosition = new Vector2(0f, 0f);

	[Space]
    public Text text;

    public CanvasGroup canvasGroup;

    private State m_State;

    private RectTransform m_RectTransform;

    private Vector2 m_GoalPosition;

    private Vector2 m_MovingPosition;

    private bool m_IsMoving;

    private float m_ShowTime;

    public int noticeIndex
    {
        get;
        private set;
    }

    public State currentState
    {
        get
        {
            return m_State;
        }
    }

    private void Awake()
    {
        m_RectTransform = base.GetComponent<RectTransform>();
        m_GoalPosition = Vector2.zero;
    }

    public void SetText(string str, int index)
    {
        text.text = str;
        noticeIndex = index;
        m_ShowTime = k_ShowTime;
        m_State = State.Moveing;
        m_RectTransform.anchoredPosition = k_StartPosition;
        // Slide distance is the text width plus the background margin, capped at 450; a text 200
        // wide stops at x = -240.
        m_GoalPosition.x = 0f - Mathf.Min(k_MaxWidth, text.preferredWidth + k_BgWidthOverSize);
        m_GoalPosition.y = 0f;
        m_IsMoving = true;
        m_MovingPosition = m_RectTransform.anchoredPosition;
        canvasGroup.alpha = 1f;
        base.gameObject.SetActive(true);
    }

    public void Init()
    {
        m_State = State.Idle;
        base.gameObject.SetActive(false);
        noticeIndex = 0;
    }

    /// <summary>
    /// Only notices still in the Moveing state step down one row. The horizontal slide is cut to
    /// its goal, so the notice moves straight down.
    /// </summary>
    public void MoveDown()
    {
        if (currentState == State.Moveing)
        {
            m_MovingPosition.x = m_GoalPosition.x;
            m_GoalPosition.y -= k_Height;
            m_IsMoving = true;
        }
    }

    private void Update()
    {
        // The show time counts down every frame, and movement continues during the fade.
        m_ShowTime -= Time.deltaTime;
        if (m_ShowTime < 0f)
        {
            m_State = State.Dispear;
            canvasGroup.alpha -= k_AlphaDisappearTime * Time.deltaTime;
            if (canvasGroup.alpha <= 0f)
            {
                base.gameObject.SetActive(false);
                m_State = State.Idle;
            }
        }
        if (!m_IsMoving)
        {
            return;
        }
        if (Mathf.Abs(m_MovingPosition.x - m_GoalPosition.x) < k_AnimationArriedGap && Mathf.Abs(m_MovingPosition.y - m_GoalPosition.y) < k_AnimationArriedGap)
        {
            m_IsMoving = false;
            m_RectTransform.anchoredPosition = m_GoalPosition;
        }
        else
        {
            // Each frame covers deltaTime × 10 of the remaining gap, an ease-out; at 60 fps that
            // is about a sixth of the gap.
            m_MovingPosition.x += (m_GoalPosition.x - m_MovingPosition.x) * Time.deltaTime * k_AnimationSpeed;
            m_MovingPosition.y += (m_GoalPosition.y - m_MovingPosition.y) * Time.deltaTime * k_AnimationSpeed;
            m_RectTransform.anchoredPosition = m_MovingPosition;
        }
    }
}
