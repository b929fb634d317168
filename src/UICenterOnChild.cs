/*
 * Snaps a ScrollRect to whole cells along one axis after a drag. While dragging, the rect is
 * elastic. Once the drag ends, Update waits until the scroll speed on the chosen axis falls below
 * movementStopVelocity. VelocityDraging then stops inertia and picks the nearest cell as a target,
 * and later frames ease the content there. The two flags m_IsCheckingVelocity and m_IsMoveing
 * select which phase Update runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[RequireComponent(typeof(ScrollRect))]
public class UICenterOnChild : UnityEngine.EventSystems.EventTrigger
{
    public GridLayoutGroup.Axis type = GridLayoutGroup.Axis.Vertical;

    // 스크롤 뷰
    public ScrollRect targetScrollRect;
    // 슬롯 간격
    public float cellSize;
    /// <summary>
    /// Speed in canvas units per second on the chosen axis below which the free scroll stops and
    /// the snap begins.
    /// </summary>
    public float movementStopVelocity = 1000f;

    private RectTransform targetScrollContent;


    private bool m_IsMoveing;
    private bool m_IsCheckingVelocity;
    /// <summary>
    /// Origin for cell indexing; float.MaxValue means not yet recorded.
    /// </summary>
    private float m_StartPosition;
    private float m_TargetPosition;
    private Vector3 m_MovingPosition;
    private int m_MinIndex;
    private int m_MaxIndex;

    private void Start()
    {
        m_IsMoveing = false;
        m_IsCheckingVelocity = false;
        m_StartPosition = float.MaxValue;

        targetScrollContent = targetScrollRect.content;
        targetScrollRect.movementType = ScrollRect.MovementType.Clamped;
        targetScrollRect.inertia = true;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Only the first drag records the start, so every later snap stays aligned to the same
        // grid.
        if (m_StartPosition == float.MaxValue)
        {
            if (type == GridLayoutGroup.Axis.Vertical)
                m_StartPosition = targetScrollRect.content.anchoredPosition.y;
            else
                m_StartPosition = targetScrollRect.content.anchoredPosition.x;
        }


        targetScrollRect.movementType = ScrollRect.MovementType.Elastic;
        targetScrollRect.elasticity = 0.1f;

        // Clearing both flags cancels a snap that is still waiting or easing, so the new drag
        // takes over at once.
        m_IsMoveing = false;
        m_IsCheckingVelocity = false;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        m_IsCheckingVelocity = true;
        m_IsMoveing = false;
    }

    /// <summary>
    /// Rounds the offset from the recorded start to whole cells, clamps it to the index range and
    /// turns it back into a position.
    /// </summary>
    private void VelocityDraging()
    {
        m_IsMoveing = true;
        m_IsCheckingVelocity = false;
        targetScrollRect.movementType = ScrollRect.MovementType.Clamped;
        targetScrollRect.elasticity = 0.0f;
        targetScrollRect.StopMovement();

        float currentDiff;

        if (type == GridLayoutGroup.Axis.Vertical)
            currentDiff = targetScrollContent.anchoredPosition.y;
        else
            currentDiff = targetScrollContent.anchoredPosition.x;

        float diffY = m_StartPosition - currentDiff;

        Vector2 viewSize = targetScrollRect.GetComponent<RectTransform>().rect.size;
        // Example, vertical: a 1000-high view, 200 cells and 10 children give 5 - 10 - 1 = -6, so
        // the index is held in [-6, m_MaxIndex], and m_MaxIndex is only assigned in the horizontal
        // branch.
        m_MinIndex = Mathf.FloorToInt((type == GridLayoutGroup.Axis.Vertical ? viewSize.y : viewSize.x) / cellSize) - targetScrollContent.childCount - 1;
        // A vertical list goes forward as its content moves up, a horizontal one as it moves left,
        // so the horizontal cells count up from zero where the vertical ones count down.
        if (type == GridLayoutGroup.Axis.Horizontal)
        {
            m_MaxIndex = -m_MinIndex;
            m_MinIndex = 0;
        }

        // Example: content moved up 430 gives diffY -430 and index round(-2.15) = -2, so the
        // target is start + 400.
        int index = Mathf.RoundToInt(diffY / cellSize);
        index = Mathf.Max(m_MinIndex, index);
        index = Mathf.Min(m_MaxIndex, index);
        m_TargetPosition = (-index * cellSize) + m_StartPosition;
    }

    private void StopMoveing()
    {
        targetScrollContent.anchoredPosition = m_MovingPosition;
        m_IsMoveing = false;
        m_IsCheckingVelocity = false;
    }

    private void Update()
    {
        if (m_IsCheckingVelocity == true)
        {
            if (type == GridLayoutGroup.Axis.Vertical)
            {
                if (Mathf.Abs(targetScrollRect.velocity.y) < movementStopVelocity)
                    VelocityDraging();
            }
            else
            {
                if (Mathf.Abs(targetScrollRect.velocity.x) < movementStopVelocity)
                    VelocityDraging();
            }
        }
        else if (m_IsMoveing == true)
        {
            // Each frame closes a deltaTime * 10 share of the remaining gap, about a sixth at 60
            // fps, so the motion slows near the target.
            m_MovingPosition = targetScrollContent.anchoredPosition;

            if (type == GridLayoutGroup.Axis.Vertical)
            {
                m_MovingPosition.y += (m_TargetPosition - m_MovingPosition.y) * Time.deltaTime * 10;
                targetScrollContent.anchoredPosition = m_MovingPosition;

                // Easing alone only approaches the target, so within one unit it is set exactly
                // and the snap ends.
                if (Mathf.Abs(m_MovingPosition.y - m_TargetPosition) < 1f)
                {
                    m_MovingPosition.y = m_TargetPosition;

                    StopMoveing();
                }
            }
            else
            {
                m_MovingPosition.x += (m_TargetPosition - m_MovingPosition.x) * Time.deltaTime * 10;
                targetScrollContent.anchoredPosition = m_MovingPosition;

                if (Mathf.Abs(m_MovingPosition.x - m_TargetPosition) < 1f)
                {
                    m_MovingPosition.x = m_TargetPosition;

                    StopMoveing();
                }
            }
        }
    }
}
