/*
 * Turns one finger's touch on a UI panel into horizontal and vertical virtual-axis values for
 * CrossPlatformInputManager, and moves a base graphic and a knob graphic to show it. A press
 * records the pointer and an anchor point. Each drag measures the finger's offset from that
 * anchor, slides the anchor along once the offset passes the movement range, and writes the offset
 * divided by that range, so the output length never exceeds 1. ChangeFixedPosition picks one of
 * two press and drag strategies from a global setting: one keeps the base at its saved spot and
 * only accepts touches in a circle around it, the other moves the base to wherever the finger
 * lands. Init must run before any input, because it fetches the player and assigns the strategies
 * and sensitivity. On force-touch devices, pressure can also fire the primary weapon, using
 * separate press and release thresholds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class FloatingJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler
{
    public enum AxisOption
    {
        Both,
        OnlyHorizontal,
        OnlyVertical
    }
    /// <summary>
    /// ChangeSensitivity indexes this array with the sensitivity setting. Each value, once scaled
    /// by lossyScale.x, is the finger distance from the anchor that gives full axis output; the
    /// default index 2 gives 16.
    /// </summary>
    public float[] movementRangeArray = { 10f, 13f, 16f, 19f, 21f };
    /// <summary>
    /// Uses the same index as movementRangeArray and is passed to the player as a speed offset;
    /// index 2 gives 0.
    /// </summary>
    public float[] playerSpeedOffset = { -0.4f, -0.2f, 0, 0.2f, 0.4f };
    public AxisOption axesToUse = AxisOption.Both;
    public string horizontalAxisName = "Horizontal";
    public string verticalAxisName = "Vertical";
    public Image joystickCenter;
    public RectTransform joystickRectTransform;
    public RectTransform joystickCenterRectTransform;
    public Animator touchPressureAnimation;
    public CanvasGroup pointerUpActiveCanvasGroup;
    public GameObject primaryWeaponButtonObject;
    public GameObject primaryWeaponButtonEmptyImageObject;
    public GameObject secondaryWeaponButtonObject;
    public GameObject secondaryWeaponButtonEmptyImageObject;
    public GameObject buttonIndicatorObject;
    public Transform popupFrameImageTransform;

    public SchematicPositionSetter schematicPositionSetter;

    /// <summary>
    /// Radius in canvas units, around the resting position, inside which touches count in
    /// fixed-position mode; Start scales it into m_FixedTouchRange.
    /// </summary>
    public const float k_FixedTouchRange = 189f;
    /// <summary>
    /// How far the knob graphic may move from its resting spot in fixed-position mode; Start scales
    /// it by lossyScale.x.
    /// </summary>
    private const float k_FixedJoystickMoveRange = 16f;
    private const float k_FixedJoystickTouchSquareDistance = 3f;
    public float joystickCenterDampingTime = 0.2f;
    /// <summary>
    /// A pressure at or above this fires the primary weapon. The attack re-arms only after pressure
    /// falls to the value below or lower, so one hard press fires once.
    /// </summary>
    private const float k_3DTouchPressureActiveAttack = 6.66f;
    private const float k_3DTouchPressureReativeAttack = 3.5f;

    private Color m_PointerUpJoystickColor = new Color(0.7f,0.7f,0.7f,0.3f);

    /// <summary>
    /// Alpha 0 hides the centre image while a finger is down; SetAlphaPointUpObject switches
    /// between this colour and the one above.
    /// </summary>
    private Color m_PointerDownJoystickColor = new Color(0.7f, 0.7f, 0.7f, 0f);

    /// <summary>
    /// World position of the joystick at rest, read from the saved layout in
    /// ChangeJoystickPosition. Reset, the fixed-mode anchor and the touch-range test all measure
    /// from it.
    /// </summary>
    private Vector3 m_OriginalPosition;
    /// <summary>
    /// Anchor that axis output is measured from. It is set on press and slides along behind the
    /// finger once the finger passes m_MovementRange.
    /// </summary>
    private Vector3 m_StartPosition;
    private Vector3 m_CurrentPosition;

    private RectTransform m_PopupButtonRectTransform;

    private bool m_UseX;
    private bool m_UseY;

    private CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
    private CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;
    private CanvasGroup m_CanvasGroup;
    private Vector3 m_CurrentVelocity;
    private bool m_IsPointerDown;
    private int m_PointerId;
    private Player m_Player;
    private bool m_IsShowing;
    private bool m_IsPreviousLeftHand;

    private float m_MovementRange;
    private float m_FixedTouchRange;
    private float m_FixedJoystickMoveRange;
    private bool m_IsActived3DTouchAttack;
    private Button m_PrimaryWeaponButton;
    private bool m_IsForceTouchSupported;
    /// <summary>
    /// Set while a drag is outside the touch range, so the next drag back inside restarts the
    /// anchor at the finger instead of jumping.
    /// </summary>
    private bool m_LastPositionIsOut;
    /// <summary>
    /// Assigned only in ChangeFixedPosition, so Init must run before the first press or drag calls
    /// these delegates.
    /// </summary>
    private System.Action m_DragFunction;
    private System.Action m_PointerDownFunction;


    /// <summary>
    /// Draws the fixed touch range in the Scene view; the radius stays zero until Start has scaled
    /// it.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(joystickRectTransform.transform.position, m_FixedTouchRange);
    }

    public void OnValidate()
    {
        // ChangeSensitivity uses one index for both arrays but clamps it only against
        // movementRangeArray, so both arrays must hold five entries.
        if(movementRangeArray.Length != 5)
        {
            Debug.LogError("movementRangeArray Length Must Be 5");
        }
        if (playerSpeedOffset.Length != 5)
        {
            Debug.LogError("playerSpeedOffset Length Must Be 5");
        }
    }
    /// <summary>
    /// Input is enabled through the canvas group's raycast blocking. Turning it back on also calls
    /// Reset, which returns the joystick to rest and writes zero to the axes.
    /// </summary>
    public bool interactable
    {
        get
        {
            return m_CanvasGroup.blocksRaycasts;
        }
        set
        {
            m_CanvasGroup.blocksRaycasts = value;
            if (value)
            {
                Reset();
            }
        }
    }
    /// <summary>
    /// While true, a press starts the TimeScaleManager fade-out and a release starts its fade-in;
    /// Init turns it on.
    /// </summary>
    public bool isBulletTime
    {
        get;
        set;
    }

    private void Awake()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
        m_PrimaryWeaponButton = primaryWeaponButtonObject.GetComponent<Button>();
        m_PopupButtonRectTransform = pointerUpActiveCanvasGroup.GetComponent<RectTransform>();
        // The axes are registered here, so OnEnable's AxisExists checks find them on the first
        // enable and do not register them twice.
        CreateVirtualAxes();
    }

    private void OnEnable()
    {
        // The callback is named by a string, so renaming ChangeForceTouchSupported or this
        // GameObject requires updating this call.
        ForceTouchPlugin.SetCallbackMethod(this.name, "ChangeForceTouchSupported");
        if (m_UseX && !CrossPlatformInputManager.AxisExists(horizontalAxisName))
            CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        if (m_UseY && !CrossPlatformInputManager.AxisExists(verticalAxisName))
            CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
    }
    /// <summary>
    /// Axes are registered in Awake and removed here; OnEnable registers them again when missing.
    /// </summary>
    private void OnDisable()
    {
        if (m_UseX)
            m_HorizontalVirtualAxis.Remove();
        if (m_UseY)
            m_VerticalVirtualAxis.Remove();
        ForceTouchPlugin.RemoveCallbackMethod();
    }

    private void Start()
    {
        // Converts canvas-unit constants to screen pixels using the horizontal world scale; for
        // example, 189 at scale 0.5 gives 94.5.
        m_FixedTouchRange = k_FixedTouchRange * this.transform.lossyScale.x;
        m_FixedJoystickMoveRange = k_FixedJoystickMoveRange * this.transform.lossyScale.x;
        m_IsActived3DTouchAttack = true;
        m_IsPreviousLeftHand = false;
        ChangeJoystickPosition();
        ChangeForceTouchSupported();
    }

    public void ChangeJoystickPosition()
    {
        // Each coordinate falls back to its default on its own, so a saved X with no saved Y still
        // uses the default Y.
        Vector2 position = MetaData.k_JoystickWeaponButtonDefaultPosition;
        if (PlayerPrefs.HasKey("JoystickWeaponButtonX"))
            position.x = PlayerPrefs.GetFloat("JoystickWeaponButtonX");
        if (PlayerPrefs.HasKey("JoystickWeaponButtonY"))
            position.y = PlayerPrefs.GetFloat("JoystickWeaponButtonY");
        m_PopupButtonRectTransform.anchoredPosition = position;
        position = MetaData.k_JoystickButtonDefaultPosition;
        if (PlayerPrefs.HasKey("JoystickButtonX"))
            position.x = PlayerPrefs.GetFloat("JoystickButtonX");
        if (PlayerPrefs.HasKey("JoystickButtonY"))
            position.y = PlayerPrefs.GetFloat("JoystickButtonY");
        joystickCenterRectTransform.anchoredPosition = position;
        joystickRectTransform.anchoredPosition = position;
        // Read back as a world position after both anchored positions are set; Reset and the drag
        // code place the graphics at this point.
        m_OriginalPosition = joystickCenterRectTransform.position;
    }

    public void ChangeSensitivity()
    {
        // A missing key gives index 2. Saved values out of range are clamped; for example, 9
        // becomes 4, which gives range 21 and speed offset 0.4.
        int sensitivity = PlayerPrefs.HasKey("JoystickSensitivity") ? PlayerPrefs.GetInt("JoystickSensitivity") : 2;
        sensitivity = Mathf.Clamp(sensitivity, 0, movementRangeArray.Length - 1);
        m_MovementRange = movementRangeArray[sensitivity] * transform.lossyScale.x;
        // Relies on m_Player, which Init assigns before calling this.
        m_Player.SetSpeedOffset(playerSpeedOffset[sensitivity]);
    }

    public void ChangeFixedPosition()
    { 
        // The strategy chosen here stays until the next call, while IsInteractableTouchPosition
        // reads the global flag on every touch.
        if (Global.Instance.joystickFixedPosition)
        {
            m_DragFunction = DragFunctionFixedPosition;
            m_PointerDownFunction = PointerDownFixedPosition;
        }
        else
        {
            m_DragFunction = DragFunctionNoFixedPosition;
            m_PointerDownFunction = PointerDownNoFixedPosition;
        }
    }

    public void ChangeHideDPad()
    {
        // Reapplies the last Show value, so a change to the hide setting updates the alpha without
        // changing whether the joystick is shown.
        Show(m_IsShowing);
    }

    /// <summary>
    /// Order matters: the player must be fetched before ChangeSensitivity passes it the speed
    /// offset.
    /// </summary>
    public void Init()
    {
        Reset();
        Show(false);
        isBulletTime = true;
        if (m_Player == null)
            m_Player = SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>();
        touchPressureAnimation.enabled = false;
        ChangeHandControl();
        ChangeFixedPosition();
        ChangeSensitivity();
    }

    /// <summary>
    /// Puts both graphics and the anchor at the resting position. Zero is then written to the axes,
    /// because they are measured against the anchor itself.
    /// </summary>
    public void Reset()
    {
        joystickRectTransform.position = m_OriginalPosition;
        joystickCenterRectTransform.position = m_OriginalPosition;
        m_StartPosition = m_OriginalPosition;
        UpdateVirtualAxes(m_StartPosition);
        m_IsPointerDown = false;
    }

    /// <summary>
    /// Each axis gets (value minus anchor) divided by m_MovementRange, with the y flip cancelling
    /// the sign. For example, anchor (0,0), value (8,-4) and range 16 give 0.5 and -0.25. Every
    /// call here passes the anchor, so the output is zero, and a NaN from a zero range becomes zero
    /// too.
    /// </summary>
    private void UpdateVirtualAxes(Vector3 value)
    {
        Vector3 delta = m_StartPosition - value;
        delta.y = -delta.y;
        delta /= m_MovementRange;
        if (float.IsNaN(delta.x) || float.IsNaN(delta.y))
            delta = Vector3.zero;
        if (m_UseX)
            m_HorizontalVirtualAxis.Update(-delta.x);
        if (m_UseY)
            m_VerticalVirtualAxis.Update(delta.y);
    }
    /// <summary>
    /// Takes a vector that is already scaled; a NaN from a zero-length drag direction becomes zero.
    /// </summary>
    private void UpdateVirtualAxesWithMaxSpeed(Vector3 delta)
    {
        if (float.IsNaN(delta.x) || float.IsNaN(delta.y))
            delta = Vector3.zero;
        if (m_UseX)
            m_HorizontalVirtualAxis.Update(delta.x);
        if (m_UseY)
            m_VerticalVirtualAxis.Update(delta.y);
    }

    private void CreateVirtualAxes()
    {
        // The axis flags are fixed here, so changing axesToUse later has no effect on them.
        m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
        m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);
        if (m_UseX)
        {
            m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        }
        if (m_UseY)
        {
            m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Counts every drag start on this object, without the pointer id check the other handlers
        // make.
        m_Player.screenDragCount++;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only the finger that pressed first drives the joystick; drags from other pointers are
        // ignored.
        if (m_PointerId != eventData.pointerId)
            return;
        if (!interactable)
            return;
        if (!m_IsPointerDown)
            return;

        // Outside the allowed circle the graphics return to rest and the axes read zero. The press
        // stays held, so the finger regains control when it comes back in.
        if (!IsInteractableTouchPosition(eventData.position))
        {
            joystickRectTransform.position = m_OriginalPosition;
            joystickCenterRectTransform.position = m_OriginalPosition;
            UpdateVirtualAxes(m_StartPosition);
            m_LastPositionIsOut = true;
            return;
        }
        m_CurrentPosition = (Vector3)eventData.position;

        if(m_LastPositionIsOut)
        {
            m_LastPositionIsOut = false;
            // Restarting the anchor at the finger means re-entry starts from zero output instead
            // of a jump.
            m_StartPosition = m_CurrentPosition;
        }
        m_DragFunction.Invoke();
    }

    private void PointerDownNoFixedPosition()
    {
        // m_StartPosition already holds the touch point from OnPointerDown, so both graphics jump
        // to where the finger landed.
        m_CurrentPosition = m_StartPosition;
        joystickRectTransform.position = m_CurrentPosition;
        joystickCenterRectTransform.position = m_StartPosition;
    }
    private void PointerDownFixedPosition()
    {
        // m_StartPosition still holds the touch point here. After the swap, output is measured
        // from the resting centre; for example, a press 8 units right with range 16 gives 0.5 on
        // the first drag.
        m_CurrentPosition = m_StartPosition;
        m_StartPosition = m_OriginalPosition;
    }

    private void DragFunctionFixedPosition()
    {
        // With the finger exactly on the anchor, the distance is 0 and movedDirection becomes NaN;
        // UpdateVirtualAxesWithMaxSpeed turns that into zero.
        float distance = (m_CurrentPosition - m_StartPosition).magnitude;
        Vector3 movedDirection = (m_CurrentPosition - m_StartPosition) / distance;
        Vector3 startCursorPosition = m_StartPosition + movedDirection * m_MovementRange;

        // Slides the anchor along the drag direction so it stays exactly m_MovementRange behind
        // the finger. For example, anchor (0,0), finger (20,0) and range 16 move the anchor to
        // (4,0), and the output becomes 16/16 = 1.
        if (distance > m_MovementRange)
        {
            m_StartPosition = m_StartPosition + (m_CurrentPosition - startCursorPosition);
        }
        //change visual position

        Vector3 jockPosition = m_OriginalPosition + m_CurrentPosition - m_StartPosition;

        // The knob shows the finger's offset from the anchor, placed around the resting centre and
        // limited to m_FixedJoystickMoveRange; the base never moves in this mode.
        var distanceFromOrigin = (jockPosition - m_OriginalPosition).magnitude;

        if (distanceFromOrigin < m_FixedJoystickMoveRange)
        {
            joystickRectTransform.position = jockPosition;

        }
        else
        {
            joystickRectTransform.position = m_OriginalPosition + movedDirection * m_FixedJoystickMoveRange;
        }
        // After the anchor slide the output length is at most 1, so each axis stays within -1 to
        // 1.
        UpdateVirtualAxesWithMaxSpeed(movedDirection * (m_CurrentPosition - m_StartPosition).magnitude / m_MovementRange);
        // Pressure is checked on every drag as well as on the press, so pushing harder mid-drag
        // can fire.
        if (m_IsForceTouchSupported && Global.Instance.forceTouchOn)
            StartAttackBy3DTouchPressure();
    }
    private void DragFunctionNoFixedPosition()
    {
        float distance = (m_CurrentPosition - m_StartPosition).magnitude;
        Vector3 movedDirection = (m_CurrentPosition - m_StartPosition) / distance;
        Vector3 startCursorPosition = m_StartPosition + movedDirection * m_MovementRange;

        // Same anchor slide as DragFunctionFixedPosition. Here the base then follows the anchor
        // and the knob follows the finger, so the whole joystick trails a finger that moves past
        // the range.
        if (distance > m_MovementRange)
        {
            m_StartPosition = m_StartPosition + (m_CurrentPosition - startCursorPosition);
        }
        //change visual position
        joystickCenterRectTransform.position = m_StartPosition;
        joystickRectTransform.position = m_CurrentPosition;
        UpdateVirtualAxesWithMaxSpeed(movedDirection * (m_CurrentPosition - m_StartPosition).magnitude / m_MovementRange);
        if (m_IsForceTouchSupported && Global.Instance.forceTouchOn)
            StartAttackBy3DTouchPressure();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_PointerId != eventData.pointerId)
            return;
        // Releases count only while the player's controller input is on.
        if (!m_Player.GetUserControllerInteractable())
            return;
        if (!interactable)
            return;
        m_LastPositionIsOut = false;
        m_IsPointerDown = false;
        // Runs before Reset; SetAlphaPointUpObject does nothing while the popup group is not
        // blocking raycasts.
        SetAlphaPointUpObject(true);
        Reset();
        if (isBulletTime)
            SceneSingleton<TimeScaleManager>.Instance.StartFadeIn();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!interactable)
            return;
        // A second finger pressing while one is held is ignored, so the recorded pointer id stays
        // with the first finger.
        if (m_IsPointerDown)
            return;
        if (!IsInteractableTouchPosition(eventData.position))
            return;
        m_IsPointerDown = true;
        m_PointerId = eventData.pointerId;
        // The anchor must be set before the strategy runs, because both strategies read it as the
        // touch point.
        m_StartPosition = eventData.position;
        m_PointerDownFunction.Invoke();
        Show(true);
        SetAlphaPointUpObject(false);
        if (isBulletTime)
            SceneSingleton<TimeScaleManager>.Instance.StartFadeOut();
        if (m_IsForceTouchSupported && Global.Instance.forceTouchOn)
            StartAttackBy3DTouchPressure();
    }

    private bool IsInteractableTouchPosition(Vector2 touchPosition)
    {
        // Only fixed-position mode limits where touches count. Squared distances avoid a square
        // root; for example, at scale 1 a touch 200 units away exceeds 189 and is rejected.
        if (Global.Instance.joystickFixedPosition && Vector2.SqrMagnitude(touchPosition - (Vector2)m_OriginalPosition) > m_FixedTouchRange * m_FixedTouchRange)
            return false;
        return true;
    }

    private void StartAttackBy3DTouchPressure()
    {
        // The touch is looked up by its finger id; force is floored at 1 so a device that reports
        // 0 still stays under the threshold.
        float currentForce = Mathf.Max(1f, GetPointerForce());
        // Armed state gives hysteresis: a press past 6.66 fires once, and the next shot needs the
        // force to drop to 3.5 or less first. The animation plays and the attack disarms even when
        // the button is not interactable.
        if (m_IsActived3DTouchAttack)
        {
            if (currentForce >= k_3DTouchPressureActiveAttack && primaryWeaponButtonObject.activeSelf)
            {
                m_IsActived3DTouchAttack = false;
                touchPressureAnimation.enabled = true;
                touchPressureAnimation.Play(0, 0, 0);
                if (m_PrimaryWeaponButton.interactable)
                    m_Player.StartPrimaryWeaponByButton();
            }
        }
        else
        {
            if (currentForce <= k_3DTouchPressureReativeAttack)
                m_IsActived3DTouchAttack = true;
        }
    }

    private float GetPointerForce()
    {
        // Finds the touch whose finger id matches the recorded pointer id, or returns 0 when no
        // active touch matches.
        for (int i = 0; i < UnityEngine.Input.touchCount; ++i)
        {
            Touch touch = UnityEngine.Input.GetTouch(i);
            if (touch.fingerId == m_PointerId)
                return touch.GetForce();
        }
        return 0f;
    }

    public void Show(bool value)
    {
        m_IsShowing = value;
        // The hide-D-pad setting hides only the joystick graphic; the popup button group still
        // shows and takes touches.
        m_CanvasGroup.alpha = (value && !Global.Instance.joystickHideDPad) ? 1f : 0f;
        pointerUpActiveCanvasGroup.alpha = value ? 1f : 0f;
        pointerUpActiveCanvasGroup.blocksRaycasts = value;
    }

    private void SetAlphaPointUpObject(bool value)
    {
        // While Show(false) has turned raycasts off, this returns early, so it cannot make the
        // hidden group visible again.
        if (!pointerUpActiveCanvasGroup.blocksRaycasts)
            return;
        pointerUpActiveCanvasGroup.alpha = value ? 1f : 0.58f;//0.58 = 149 / 255
        joystickCenter.color = value ? m_PointerUpJoystickColor : m_PointerDownJoystickColor;

    }

    public void SetActivePrimaryWeapon(bool value)
    {
        // Exactly one of the button and its empty placeholder image ends up active.
        if(value)
        {
            primaryWeaponButtonObject.SetActive(true);
            primaryWeaponButtonEmptyImageObject.SetActive(false);
        }
        else
        {
            primaryWeaponButtonObject.SetActive(false);
            primaryWeaponButtonEmptyImageObject.SetActive(true);
        }
    }

    public void SetActiveSecondaryWeapon(bool value)
    {
        if (value)
        {
            secondaryWeaponButtonObject.SetActive(true);
            secondaryWeaponButtonEmptyImageObject.SetActive(false);
        }
        else
        {
            secondaryWeaponButtonObject.SetActive(false);
            secondaryWeaponButtonEmptyImageObject.SetActive(true);
        }
    }

    public void ChangeHandControl()
    {
        // Mirrors the popup frame with a 180-degree Y rotation when left-hand control is on.
        popupFrameImageTransform.rotation = Quaternion.Euler(0, Global.Instance.isLeftControl ? 180 : 0, 0);

        // Child X positions are negated only when the handedness differs from the last call, so
        // repeated calls with the same setting never flip them back.
        if(m_IsPreviousLeftHand != Global.Instance.isLeftControl)
        {
            RectTransform rect;
            for (int i = 0; i < transform.childCount; ++i)
            {
                rect = transform.GetChild(i).GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x * -1, rect.anchoredPosition.y);
            }

            for (int i = 0; i < pointerUpActiveCanvasGroup.transform.childCount; ++i)
            {
                rect = pointerUpActiveCanvasGroup.transform.GetChild(i).GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x * -1, rect.anchoredPosition.y);
            }
            schematicPositionSetter.ChangePosition();
        }
        m_IsPreviousLeftHand = Global.Instance.isLeftControl;
    }
    public void ChangeForceTouchSupported()
    {
        // Called from Start and, by name, through the force touch callback registered in OnEnable.
        m_IsForceTouchSupported = Utils.ForceTouchSupported();
    }
}
