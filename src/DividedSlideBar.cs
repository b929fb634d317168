/*
 * A segmented bar whose value the player sets by dragging or clicking, where image i is shown
 * while i <= amount. A drag adds up horizontal movement and steps the amount by one each time the
 * threshold is crossed. It reports the final amount once, at drag end. A click steps up by one,
 * wraps to zero, and reports at once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DividedSlideBar : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
    public Image[] dividedImageArray;
    public float valueChangeThreshold = 10f;

    private Action<int> m_ValueChangeCallBack;
    private bool m_DargStart;
    private bool m_IsValueChanged;
    private float m_DragXAmount;
    private int m_CurrentAmount;
    private int m_LastAmount;

    public void Init(int amount, Action<int> valueChangeCallBack)
    {
        ChangeCurrentAmount(amount);
        // The callback is stored after the first draw, so Init itself never reports a value.
        m_ValueChangeCallBack = valueChangeCallBack;
    }

    private void ChangeCurrentAmount(int amount)
    {
        for (int i = 0; i < dividedImageArray.Length; i++)
        {
            dividedImageArray[i].enabled = i <= amount;
        }
        m_CurrentAmount = amount;
        m_IsValueChanged = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        m_DragXAmount += eventData.delta.x;

        // With a threshold of 10, deltas of 4, 4 and 3 total 11 and step up once, and then the sum
        // restarts at 0.
        if (m_DragXAmount >= valueChangeThreshold)
        {
            m_CurrentAmount++;
        }
        else if (m_DragXAmount <= -valueChangeThreshold)
        {
            m_CurrentAmount--;
        }

        if (m_CurrentAmount != m_LastAmount)
        {
            // A drag clamps to 0 through Length, while a click wraps at Length - 1. Both Length
            // and Length - 1 show every image.
            m_CurrentAmount = Mathf.Clamp(m_CurrentAmount, 0, dividedImageArray.Length);
            m_LastAmount = m_CurrentAmount;
            m_DragXAmount = 0f;
            ChangeCurrentAmount(m_CurrentAmount);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_DragXAmount = 0f;
        m_DargStart = true;
        m_IsValueChanged = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_DargStart = false;
        if (m_IsValueChanged)
        {
            m_IsValueChanged = false;
            // Init must have set the callback before any drag ends or click arrives.
            m_ValueChangeCallBack(m_CurrentAmount);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_DargStart == false)
        {
            m_CurrentAmount++;
            if (m_CurrentAmount >= dividedImageArray.Length)
            {
                m_CurrentAmount = 0;
            }
            ChangeCurrentAmount(m_CurrentAmount);
            m_ValueChangeCallBack(m_CurrentAmount);
        }
        else
        {
            // A click that arrives while the drag flag is still set only clears the flag and does
            // not step the value.
            m_DargStart = false;
        }
    }
}
