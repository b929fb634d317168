/*
 * Drives a tutorial character. Idle, Move and Attack each set an animator trigger, the state and a
 * facing direction, which is turned into unit move values for the animator. While in Move, Update
 * translates the character along that direction using unscaled time. Attack also places the
 * dynamite object on the character and restarts it.
 */
using UnityEngine;

public class TutorialPlayer : MonoBehaviour
{
    public RectTransform speedDistanceTransform;
    public GameObject dynamiteObject;

    private Animator m_Animator;
    private RectTransform m_RectTransform;

    private State m_State;
    private Direction m_Direction;
    private float m_Speed;
    private float m_MoveX, m_MoveY;
    private Vector3 m_OriginalPosition;

    public enum State { Idle, Move, Attack };
    public enum Direction { Up, Down, Left, Right };

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_RectTransform = GetComponent<RectTransform>();
        m_OriginalPosition = m_RectTransform.anchoredPosition3D;
        // Speed is this distance per second: a reference point 120 units away gives 120 units of
        // movement each second.
        m_Speed = Vector3.Distance(speedDistanceTransform.position, m_RectTransform.position);
    }

    public void Init(Direction direction)
    {
        Idle(direction);
        // Init also returns the character to its Awake position.
        m_RectTransform.anchoredPosition3D = m_OriginalPosition;
    }
    public void Idle(Direction direction)
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
        m_State = State.Idle;

        SetDirection(direction);
    }
    public void Move(Direction direction)
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Move);
        m_State = State.Move;

        SetDirection(direction);
    }
    public void Attack(Direction direction)
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Attack);
        m_State = State.Attack;

        SetDirection(direction);

        dynamiteObject.transform.GetComponent<RectTransform>().anchoredPosition3D = m_RectTransform.anchoredPosition3D;

        // Turning it off and on again reruns its enable logic even if it was already active.
        dynamiteObject.SetActive(false);
        dynamiteObject.SetActive(true);
    }
    private void SetDirection(Direction direction)
    {
        m_Direction = direction;
        switch (m_Direction)
        {
            case Direction.Up:
                SetPlayerDirection(0, 1);
                break;
            case Direction.Down:
                SetPlayerDirection(0, -1);
                break;
            case Direction.Left:
                SetPlayerDirection(-1, 0);
                break;
            case Direction.Right:
                SetPlayerDirection(1, 0);
                break;
        }
    }
    private void SetPlayerDirection(float moveX, float moveY)
    {
        m_MoveX = moveX;
        m_MoveY = moveY;
        m_Animator.SetFloat(MetaData.k_Hash_MoveX, m_MoveX);
        m_Animator.SetFloat(MetaData.k_Hash_MoveY, m_MoveY);
    }

    private void Update()
    {
        if (m_State != State.Move) 
        {
            return;
        }

        // Unscaled time keeps it moving even when the time scale is zero.
        transform.Translate(m_MoveX * m_Speed * Time.unscaledDeltaTime, m_MoveY * m_Speed * Time.unscaledDeltaTime, 0);
    }
}
