/*
 * Places four box colliders as walls around a map area, pulled inward by gap, and computes the
 * open rectangle between their inner faces.
 */
using UnityEngine;

public class MapBoundaries : MonoBehaviour
{
    public BoxCollider2D topCollider;
    public BoxCollider2D bottomCollider;
    public BoxCollider2D leftCollider;
    public BoxCollider2D rightCollider;
    public float gap;

    Transform m_ParentTransform;

    void Awake()
    {
        // Collider offsets are in the parent's local space, which is why Init divides world values
        // by the parent's scale; Awake has to run before Init.
        m_ParentTransform = transform.parent;    
    }

    public void Init(Bounds mapBounds)
    {
        Vector3 localScale = m_ParentTransform.localScale;
        // Each wall's inner face sits at the bound moved inward by gap, and half the collider size
        // is added outward; e.g. max.y 10, gap 1, scale 1 and height 2 put the top center at 9 + 1
        // = 10.
        topCollider.offset = new Vector2(mapBounds.center.x / localScale.x, (mapBounds.max.y - gap) / localScale.y + (topCollider.size.y * 0.5f));
        bottomCollider.offset = new Vector2(mapBounds.center.x / localScale.x, (mapBounds.min.y + gap) / localScale.y - (bottomCollider.size.y * 0.5f));
        leftCollider.offset = new Vector2((mapBounds.min.x + gap) / localScale.x - (leftCollider.size.x * 0.5f), mapBounds.center.y / localScale.y);
        rightCollider.offset = new Vector2((mapBounds.max.x - gap) / localScale.x + (rightCollider.size.x * 0.5f), mapBounds.center.y / localScale.y);
    }

    public Bounds GetActiveBounds()
    {
        // The center is the midpoint of opposing wall centers, and the size spans between inner
        // faces, both in offset units with no parent scale applied back.
        Vector3 center = new Vector3((rightCollider.offset.x + leftCollider.offset.x) * 0.5f, (topCollider.offset.y + bottomCollider.offset.y) * 0.5f, 0);
        Vector3 size = new Vector3((rightCollider.offset.x - (rightCollider.size.x * 0.5f)) - (leftCollider.offset.x + (leftCollider.size.x * 0.5f)),
            (topCollider.offset.y - (topCollider.size.y * 0.5f)) - (bottomCollider.offset.y + (bottomCollider.size.y * 0.5f)), 0);

        Bounds b = new Bounds(center, size);

        return b;
    }
}
