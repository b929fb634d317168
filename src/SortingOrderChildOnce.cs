/*
 * Applies the same y-based ordering once instead of every frame. Awake sets the own renderer to
 * -100 × y and the other "Object"-layer renderers to that value plus childSortingOrderOffset.
 * ExecuteInEditMode makes this run in the editor as well. Reset, called by the editor and by
 * subclasses, recomputes the order for the current position.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

[ExecuteInEditMode]
public class SortingOrderChildOnce : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////////////////
	// private //////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	public int childSortingOrderOffset;

	SpriteRenderer m_SelfSpriteRenderer;


	//////////////////////////////////////////////////////////////////////////////////////
	// public functions  ////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		m_SelfSpriteRenderer = GetComponent<SpriteRenderer>();

		SpriteRenderer[] childRenderers = GetComponentsInChildren<SpriteRenderer>(true);

		int sortingOrder = (int)(transform.position.y * -100 );

        for (int i = 0; i < childRenderers.Length; i++)
        {
            if (childRenderers[i].sortingLayerName == "Object")
            {
                // Without its own SpriteRenderer, m_SelfSpriteRenderer is null, and every matching
                // renderer gets the offset.
                if (m_SelfSpriteRenderer == childRenderers[i])
                {
                    childRenderers[i].sortingOrder = sortingOrder;
                }
                else
                {
                    childRenderers[i].sortingOrder = sortingOrder + childSortingOrderOffset;
                }
            }
        }
	}

    public void Reset()
    {
        Awake();
    }
}
