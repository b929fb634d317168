/*
 * Mirror of the left wall for the right side. It places the outside piece k_WallOutsideGap inside
 * the map's right edge, stretches the middle piece across the gap to the inside piece, then
 * resizes the BoxCollider2D to span all three pieces. Sprite bounds are read again after each
 * change. Awake must run before Init so the collider is cached.
 */
using UnityEngine;

public class ElevatorWallRight : MonoBehaviour
{
    public Transform wallOutside;
    public Transform wallMiddle;
    public Transform wallInside;

    const float k_WallOutsideGap = 0.2f;
    const float k_ColliderSizeOffset = 0.5f;

    BoxCollider2D m_BoxCollider2D;

    void Awake()
    {
        m_BoxCollider2D = GetComponent<BoxCollider2D>();
    }

    public void Init(Bounds mapBounds)
    {
        Bounds outsideBounds = wallOutside.GetComponent<SpriteRenderer>().bounds;
        Bounds middleBounds = wallMiddle.GetComponent<SpriteRenderer>().bounds;
        Bounds insideBounds = wallInside.GetComponent<SpriteRenderer>().bounds;

        // Width before stretching, used for the collider offset shift.
        float oldMiddleWidth = middleBounds.size.x;

        // wallOutside
        wallOutside.position = new Vector3(
            mapBounds.max.x - outsideBounds.extents.x - k_WallOutsideGap,
            wallOutside.position.y,
            wallOutside.position.z
            );

        // wallMiddle
        outsideBounds = wallOutside.GetComponent<SpriteRenderer>().bounds;

        // Gap from the inside piece's right edge to the outside piece's left edge; inside max x
        // 7.0 and outside min x 8.5 give 1.5, so the middle is centered at 7.75.
        var doorWidth = outsideBounds.min.x - insideBounds.max.x;
        wallMiddle.position = new Vector3(
            insideBounds.max.x + doorWidth * 0.5f,
            wallMiddle.position.y,
            wallMiddle.position.z
            );
        // New scale is old scale times target width over current width, so width 0.5 at scale 1
        // becomes 3.
        wallMiddle.localScale = new Vector3(
            doorWidth * wallMiddle.localScale.x / middleBounds.size.x,
            wallMiddle.localScale.y,
            wallMiddle.localScale.z
            );

        // Read again after scaling. The offset below is (new width minus old width plus the extra)
        // halved: 1.5, 0.5 and 0.5 give +0.75, shifting the collider right.
        middleBounds = wallMiddle.GetComponent<SpriteRenderer>().bounds;

        // collider
        m_BoxCollider2D.offset = new Vector2((middleBounds.size.x - oldMiddleWidth + k_ColliderSizeOffset) * 0.5f, m_BoxCollider2D.offset.y);
        // Width is the three pieces' widths plus k_ColliderSizeOffset; the height is kept.
        m_BoxCollider2D.size = new Vector2(
            outsideBounds.size.x + middleBounds.size.x + insideBounds.size.x + k_ColliderSizeOffset,
            m_BoxCollider2D.size.y
            );
    }
}
