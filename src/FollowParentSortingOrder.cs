/*
 * Copies the parent SpriteRenderer's sorting order to this object's SpriteRenderer every frame, in
 * edit mode too, so the child draws at its parent's depth.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowParentSortingOrder : MonoBehaviour
{
    private SpriteRenderer m_SpriteRenderer;
    private SpriteRenderer m_ParentSpriteRenderer;

    private void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_ParentSpriteRenderer = transform.parent.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        m_SpriteRenderer.sortingOrder = m_ParentSpriteRenderer.sortingOrder;
    }
}
