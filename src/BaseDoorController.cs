/*
 * Drives a door through an Animator and a small state field. BeforeOpen, Open, Close and Closed
 * fire animator triggers and set the state; OnFinishOpen and OnFinishClose settle it to Opened or
 * Closed and run a stored callback. When the GameObject is inactive, each of those four calls
 * skips the animator and sets the state to None. In the Finish game state, opening shows the
 * indicator object. A Player collider entering an open door then stops the joystick, turns off
 * player simulation and closes the door with StartWinResult as the callback, so the win result
 * starts only once OnFinishClose runs.
 */
using UnityEngine;

public class BaseDoorController : MonoBehaviour
{
    /// <summary>
    /// Open and Close are set when the trigger fires, Opened and Closed by the finish handlers or
    /// Closed(), and None when the object was inactive.
    /// </summary>
    public enum State
    {
        None,
        Opened,
        Open,
        Closed,
        Close,
    }

    public GameObject elevatorIndicatorObject;

    public bool cameraFocusWhenOpen;

    public float cameraFocusOffsetY;

    public AudioClip openClip;
    public AudioClip closeClip;

    protected Animator m_Animator;

    public delegate void OnCallbackEvent();

    /// <summary>
    /// Set by every Close call, which replaces any earlier callback, even with null. It is invoked
    /// by OnFinishClose.
    /// </summary>
    protected OnCallbackEvent m_CloseCallbackFunciton = null;
    protected OnCallbackEvent m_OpenCallbackFunciton = null;

    protected State m_State = State.None;

    public State state
    {
        get
        {
            return m_State;
        }
    }

    protected virtual void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    public virtual void Init()
    {
        elevatorIndicatorObject.SetActive(false);
    }

    public virtual void BeforeOpen()
    {
        if (gameObject.activeSelf)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_BeforeOpen);
            m_State = State.Closed;
        }
        else
        {
            // With no animation to play, None keeps the trigger check in OnTriggerEnter2D from
            // treating this door as open.
            m_State = State.None;
        }
    }

    public virtual void Open()
    {
        if (gameObject.activeSelf)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Open);
            m_State = State.Open;
            SoundManager.Instance.PlayEffect(openClip);

            if (cameraFocusWhenOpen)
            {
                SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f, cameraFocusOffsetY);
            }
        }
        else
        {
            m_State = State.None;
        }

        // Checked whether or not the object is active, so the indicator can appear even on an
        // inactive door.
        if (SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Finish)
        {
            elevatorIndicatorObject.SetActive(true);
        }
    }

    public virtual void Close(OnCallbackEvent closeCallbackFunciton = null)
    {
        // Stored before the activity check, so an inactive door still replaces the callback.
        m_CloseCallbackFunciton = closeCallbackFunciton;

        if (gameObject.activeSelf)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Close);
            m_State = State.Close;
            SoundManager.Instance.PlayEffect(closeClip);
        }
        else
        {
            m_State = State.None;
        }
    }

    public virtual void OnFinishClose()
    {
        // The callback runs while the state is still Close, because Closed is assigned only
        // afterwards.
        if (m_CloseCallbackFunciton != null)
        {
            m_CloseCallbackFunciton();
        }

        m_State = State.Closed;
    }

    public virtual void OnFinishOpen()
    {
        if (m_OpenCallbackFunciton != null)
        {
            m_OpenCallbackFunciton();
        }

        m_State = State.Opened;

        // Returns the camera to the player with zero y offset, undoing the focus that Open set
        // with cameraFocusOffsetY.
        if (cameraFocusWhenOpen)
        {
            SceneSingleton<CameraManager>.Instance.ChangeTarget
            (
                SceneSingleton<StageManager>.Instance.playerObject.transform,
                0.5f,
                0f
            );
        }
    }

    public virtual void Closed()
    {
        if (gameObject.activeSelf)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Closed);
            m_State = State.Closed;
        }
        else
        {
            m_State = State.None;
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") &&
            other.isActiveAndEnabled &&
            SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Finish)
        {
            // Only an opening or open door reacts. Close sets the state to Close, so re-entering
            // during the close animation does nothing.
            if (m_State == State.Open || m_State == State.Opened)
            {
                SceneSingleton<StageManager>.Instance.StopJoystick();
                elevatorIndicatorObject.SetActive(false);
                // The player stops being simulated before the close starts, so it stays inside
                // while the door shuts.
                SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>().SetSimulated(false);
                Close(SceneSingleton<StageManager>.Instance.StartWinResult);
            }
        }
    }
}
