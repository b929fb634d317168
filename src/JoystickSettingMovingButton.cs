/*
 * Base for joystick layout buttons that the player drags to a new spot. Awake works out drag
 * bounds from two corner markers and a factor that turns screen-pixel drag deltas into local
 * units. Each drag clamps the button inside those bounds. Ending a drag recolors the button, calls
 * the subclass's SaveValues and invokes the callback given to Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoystickSettingMovingButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public RectTransform buttonDragAreaTopLeft;		// 인게임 좌표를 정하기 위해 대상을 명시
	public RectTransform buttonDragAreaBottomRight;

	public Image[] slectedImageArray;
	public Color unselectedColor;
	public Color selectedColor;
	
	protected RectTransform m_RectTransform;
	protected float m_MoveDistanceScale;
		
	System.Action m_ChangeValueCallBack;

	float m_MoveBoundMinX;
	float m_MoveBoundMaxX;

	float m_MoveBoundMinY;
	float m_MoveBoundMaxY;

	void Awake()
	{
		m_RectTransform = GetComponent<RectTransform>();

		// transform.position은 UI에서는 위험하다.(Width, Height가 다를 수 있기 때문)
		m_MoveBoundMinX = buttonDragAreaTopLeft.localPosition.x + m_RectTransform.sizeDelta.x * 0.5f;
		m_MoveBoundMaxX = buttonDragAreaBottomRight.localPosition.x - m_RectTransform.sizeDelta.x * 0.5f;

		// The Y bounds are also shifted by half the screen height, converted to local units
		// through lossyScale.y.
		m_MoveBoundMinY = buttonDragAreaBottomRight.localPosition.y + m_RectTransform.sizeDelta.y * 0.5f + Screen.height * 0.5f / transform.lossyScale.y;
		m_MoveBoundMaxY = buttonDragAreaTopLeft.localPosition.y - m_RectTransform.sizeDelta.y * 0.5f + Screen.height * 0.5f / transform.lossyScale.y;

		// Example: with lossyScale.x 0.5, a 10-pixel drag moves the button 20 units; this x factor
		// is used for both axes.
		m_MoveDistanceScale = 1/transform.lossyScale.x;
	}

	public virtual void Init(System.Action changeValueCallBack)
	{
		m_ChangeValueCallBack = changeValueCallBack;
	}

	/// <summary>
	/// Mirrors the button around its anchor on x and saves at once.
	/// </summary>
	public void InversPositionX()
	{
		m_RectTransform.anchoredPosition = new Vector2(-m_RectTransform.anchoredPosition.x, m_RectTransform.anchoredPosition.y);
		SaveValues();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		SetAllowColor(selectedColor);
		// Moving to last sibling draws the pressed button above its siblings.
		transform.SetAsLastSibling();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		SetAllowColor(unselectedColor);
	}
	
	public void OnBeginDrag(PointerEventData eventData)
	{
		SetAllowColor(selectedColor);
	}

	public void OnDrag(PointerEventData eventData)
	{
		// 마우스 포인터의 화면 움직임을 버튼이 UI좌표계에서 얼마만큼 움직여야 하는 지를 계산함.
		Vector2 newPosition = m_RectTransform.anchoredPosition + eventData.delta * m_MoveDistanceScale;

		// 터치영역으로 유저가 지정한 박스 안에서만 움직임
		newPosition.x = Mathf.Clamp(newPosition.x, m_MoveBoundMinX, m_MoveBoundMaxX);
		newPosition.y = Mathf.Clamp(newPosition.y, m_MoveBoundMinY, m_MoveBoundMaxY);

		m_RectTransform.anchoredPosition = newPosition;
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{	
		SetAllowColor(unselectedColor);
		SaveValues();
		// Init must have run before a drag ends, since the callback is invoked without a null
		// check.
		m_ChangeValueCallBack();
	}

	protected virtual void SaveValues()
	{

	}
	
	public virtual void SaveAsDefaultValue()
	{

	}

	void SetAllowColor(Color color)
	{
		for(int i=0; i < slectedImageArray.Length; i++)
		{
			slectedImageArray[i].color= color;
		}
	}
}
