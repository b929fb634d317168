/*
 * Fits the left elevator wall to the map. It places the outside piece k_WallOutsideGap inside the
 * map's left edge, stretches the middle piece to fill the gap up to the inside piece, then sizes
 * the BoxCollider2D to cover all three pieces. Bounds come from the SpriteRenderers, so they are
 * read again after each move or scale. Awake must run before Init so the collider is cached.
 */
using UnityEngine;

public class ElevatorWallLeft : MonoBehaviour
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

        // Width before stretching, needed later to shift the collider offset.
        float oldMiddleWidth = middleBounds.size.x;

        // wallOutside
        wallOutside.position = new Vector3(
            mapBounds.min.x + outsideBounds.extents.x + k_WallOutsideGap,
            wallOutside.position.y,
            wallOutside.position.z
            );

        // wallMiddle
        outsideBounds = wallOutside.GetComponent<SpriteRenderer>().bounds;

        // Gap from the outside piece's right edge to the inside piece's left edge; outside max x
        // 1.0 and inside min x 2.5 give 1.5, so the middle is centered at 1.75.
        var doorWidth = insideBounds.min.x - outsideBounds.max.x;
        wallMiddle.position = new Vector3(
            insideBounds.min.x - doorWidth * 0.5f,
            wallMiddle.position.y,
            wallMiddle.position.z
            );
        // Scales in proportion, as old scale times target width over current width; width 0.5 at
        // scale 1 becomes scale 3 to span 1.5.
        wallMiddle.localScale = new Vector3(
            doorWidth * wallMiddle.localScale.x / middleBounds.size.x,
            wallMiddle.localScale.y,
            wallMiddle.localScale.z
            );

        // Read again after scaling. The offset below moves by (old width minus new width minus the
        // extra) halved: 0.5, 1.5 and 0.5 give -0.75, a shift to the left.
        middleBounds = wallMiddle.GetComponent<SpriteRenderer>().bounds;

        // collider
        m_BoxCollider2D.offset = new Vector2((oldMiddleWidth - middleBounds.size.x - k_ColliderSizeOffset) * 0.5f, m_BoxCollider2D.offset.y
            );
        // Width is the three pieces' widths plus k_ColliderSizeOffset; the height is kept.
        m_BoxCollider2D.size = new Vector2(
            outsideBounds.size.x + middleBounds.size.x + insideBounds.size.x + k_ColliderSizeOffset,
            m_BoxCollider2D.size.y
            );
    }
}
