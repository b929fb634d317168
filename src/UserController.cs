/*
 * Turns input into per-frame movement of the Player's transform and layers timed overrides on top.
 * Each Update handles one mode in priority order: a pull-back along a speed curve, an electric
 * stun that only counts down, or normal movement, where a force move toward a target replaces
 * stick input. Movement is then scaled by WeaponManager's secondary-weapon rules, blocked by
 * spider webs, and fed to score tracking. FinishPullBack, FinishElec and the force-move delegate
 * report when each override ends.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(Player))]
public class UserController : MonoBehaviour
{
    public delegate void OnForceMoveArrivedEvent();

    public AnimationCurve pullBackSpeedCurve;
    public float verticalSpeedRate = 1f;

    private const string k_AxisNameHorizontal = "Horizontal";
    private const string k_AxisNameVertical = "Vertical";
    private const float k_MaximumDeltaTime = 0.13f;

    private Vector3 m_MoveDistance = Vector3.zero;
    
    private Rigidbody2D m_Rigidbody;
    private Player m_Player;
    private bool m_IsInteractable;

    private float m_PullBackTime;
    private bool m_IsPullBack;
    private Vector3 m_PullBackDirection;
    private float m_PullBackTimer;

    private float m_ElecTime;
    private bool m_IsElec;
    private float m_ElecTimer;

    private OnForceMoveArrivedEvent m_ForceMoveCallbackFunction;
    private bool m_IsForceMove;
    private Vector3 m_ForceMovePosition;

    public bool isPullBack
    {
        get { return m_IsPullBack; }
    }

    public bool isElec
    {
        get { return m_IsElec; }
    }

    public float pullBackTime
    {
        get { return m_PullBackTime;}
    }

    public bool interactable
    {
        get
        {
            return m_IsInteractable;
        }

        set
        {
            // Zeroes both axes when control returns, so a stick value left over from before can't
            // move the player on the first frame.
            if (value == true && CrossPlatformInputManager.AxisExists(k_AxisNameHorizontal))
            {
                CrossPlatformInputManager.SetAxisZero(k_AxisNameHorizontal);
                CrossPlatformInputManager.SetAxisZero(k_AxisNameVertical);
            }

            m_IsInteractable = value;
        }
    }

    void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_Player = GetComponent<Player>();

        // A pull-back lasts as long as the curve's last key, so a last key at 0.4 gives a 0.4 s
        // push.
        m_PullBackTime = pullBackSpeedCurve[pullBackSpeedCurve.length - 1].time;
    }

    public void Init()
    {
        m_Rigidbody.velocity = Vector2.zero;
        m_IsPullBack = false;
        m_IsElec = false;
        m_IsForceMove = false;
    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        if (m_IsInteractable == false)
        {
            transform.Translate(Vector3.zero);
        }
        else
        {
            //카메라를 옮기는 동안 캐릭터를 움직이면 시야를 벗어나기 때문에, 해당상황에서는 입력을 처리하지 않자.
            if (Time.unscaledDeltaTime > k_MaximumDeltaTime && m_IsForceMove == false)
            {
                // A frame longer than 0.13 s drops input for that frame, but a force move still
                // runs so scripted moves finish.
                return;
            }

            if (m_IsPullBack == true)
            {
                if (m_PullBackTimer < m_PullBackTime)
                {
                    // The curve gives speed over time, so the frame step is direction times curve
                    // value times deltaTime; a value of 5 at 60 fps moves about 0.083 units.
                    Vector3 pullBackDistanceForBack = m_PullBackDirection * pullBackSpeedCurve.Evaluate(m_PullBackTimer) * Time.deltaTime;
                    transform.Translate(new Vector3(pullBackDistanceForBack.x, pullBackDistanceForBack.y, 0f));
                    m_PullBackTimer += Time.deltaTime;
                }
                else
                {
                    m_IsPullBack = false;
                    m_Player.FinishPullBack();
                }
            }
            else if (m_IsElec == true)
            {
                // The stun only waits out its duration; no input is read and no movement happens
                // meanwhile.
                if (m_ElecTimer < m_ElecTime)
                {
                    m_ElecTimer += Time.deltaTime;
                }
                else
                {
                    m_IsElec = false;
                    m_Player.FinishElec();
                }
            }
            else
            {
                float inputHorizontal = 0f;
                float inputVertical = 0f;
                float translateX;
                float translateY;
                if (m_IsForceMove == true)
                {
                    // The arrival tolerance is twice this frame's step (speed 5 at 0.02 s gives
                    // 0.2 units), so the player reaches the target without stepping past it and
                    // back.
                    if (Utils.IsArrived(transform.position, m_ForceMovePosition, m_Player.GetSpeed() * 2f * Time.deltaTime))
                    {
                        // The flag is cleared before the callback runs, so the callback can start
                        // another force move. The inputs stay zero, so this frame moves nothing.
                        FinishForceMove();

                        if (m_ForceMoveCallbackFunction != null)
                        {
                            m_ForceMoveCallbackFunction();
                        }
                    }
                    else
                    {
                        Vector3 direction = (m_ForceMovePosition - transform.position).normalized;
                        inputHorizontal = direction.x;
                        inputVertical = direction.y;
                    }
                    // Force moves use scaled time, while stick input below uses unscaled time, so
                    // player control keeps its pace under slow motion. A time scale of exactly 0
                    // is already handled at the top.
                    translateX = inputHorizontal * m_Player.GetSpeed() * Time.deltaTime;
                    translateY = inputVertical * m_Player.GetSpeed() * verticalSpeedRate * Time.deltaTime;
                }
                else
                {
                    if (CrossPlatformInputManager.AxisExists(k_AxisNameHorizontal))
                    {
                        inputHorizontal = CrossPlatformInputManager.GetAxis(k_AxisNameHorizontal);
                        inputVertical = CrossPlatformInputManager.GetAxis(k_AxisNameVertical);
                    }
                    translateX = inputHorizontal * m_Player.GetSpeed() * Time.unscaledDeltaTime;
                    translateY = inputVertical * m_Player.GetSpeed() * verticalSpeedRate * Time.unscaledDeltaTime;
                }

                // Both force moves and stick input are dropped when the weapon, death or
                // attack-touch checks refuse movement.
                if (SceneSingleton<WeaponManager>.Instance.CanPlayerMove() == true && m_Player.IsDead() == false && m_Player.CanMoveByAttackTouch())
                {
                    m_MoveDistance.x = translateX;
                    m_MoveDistance.y = translateY;

                    if (SceneSingleton<WeaponManager>.Instance.attackMode == WeaponManager.AttackMode.Secondary)
                    {
                        // In secondary mode the step is scaled and may be altered through the ref
                        // parameter. This branch never changes the player's idle or move state.
                        m_MoveDistance *= SceneSingleton<WeaponManager>.Instance.secondaryWeaponMoveSpeed;

                        SceneSingleton<WeaponManager>.Instance.SetSecondaryWeaponPlayerState((Mathf.Approximately(inputHorizontal, 0f) == false || Mathf.Approximately(inputVertical, 0f) == false),
                            ref m_MoveDistance);
                            
                        // A spider web blocks the translation but not the state updates.
                        if (m_Player.inSpiderWeb == false)
                        {
                            transform.Translate(m_MoveDistance);
                            // Distance counts toward the score only while the game is playing.
                            if (SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Playing)
                            {
                                Singleton<StageScoreManager>.Instance.AddMoveDistance(m_MoveDistance);
                            }
                        }
                    }
                    else
                    {
                        if (m_Player.inSpiderWeb == false)
                        {
                            transform.Translate(m_MoveDistance);
                            if (SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Playing)
                            {
                                Singleton<StageScoreManager>.Instance.AddMoveDistance(m_MoveDistance);
                            }
                        }

                        if (Mathf.Approximately(inputHorizontal, 0f) == true && Mathf.Approximately(inputVertical, 0f) == true)
                        {
                            // Returns to idle only from Move, so a released stick doesn't
                            // overwrite other states set elsewhere.
                            if (m_Player.state == MovingObject.State.Move)
                            {
                                m_Player.SetIdleState();
                            }
                        }
                        else
                        {
                            // The summed absolute step is passed as the move distance; steps of
                            // 0.1 and -0.05 give 0.15.
                            float value = Mathf.Abs(translateX) + Mathf.Abs(translateY);
                            m_Player.SetMoveState(inputHorizontal, inputVertical, value);
                        }
                    }
                }
            }
        }
    }
    
    public void PullBack(Vector3 fromPosition, float pullBackScale = 1f)
    {
        // Points away from fromPosition and is scaled by pullBackScale, which multiplies the curve
        // speed. If both positions coincide, the normalized vector is zero and the pull-back only
        // waits out its time.
        m_PullBackDirection = (transform.position - fromPosition).normalized * pullBackScale;
        m_IsPullBack = true;
        m_PullBackTimer = 0f;
    }

    public void Elec(float duration)
    {
        m_ElecTime = duration;
        m_IsElec = true;
        // A stun cancels any pull-back in progress, which matters because Update checks pull-back
        // before the stun.
        m_IsPullBack = false;
        m_ElecTimer = 0f;
    }

    public void StartForceMove(Vector3 forceMovePosition, OnForceMoveArrivedEvent callbackFunction = null)
    {
        m_ForceMoveCallbackFunction = callbackFunction;
        m_IsForceMove = true;
        m_ForceMovePosition = forceMovePosition;
    }

    public void FinishForceMove()
    {
        m_IsForceMove = false;
    }
}
