/*
 * Every LateUpdate, sets each "Object"-layer renderer's order to a y-based value plus the order it
 * had at Awake. This lets the parts keep their layering while the object moves. Awake fills
 * parallel arrays sized for all renderers, then trims them to the matches. The gizmo shows the
 * shifted point.
 */
using UnityEngine;


public class SortingOrderChildWithOffset : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////////////////
	// private //////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	SpriteRenderer[] m_ChildSpriteRenderers;
	int[] m_ChildSpriteRendererOrders;
	public float positionOffsetY;

	//////////////////////////////////////////////////////////////////////////////////////
	// public functions  ////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		m_ChildSpriteRenderers = new SpriteRenderer[renderers.Length];
		m_ChildSpriteRendererOrders = new int[renderers.Length];

		int index = 0;
		for (int i = 0; i < renderers.Length; i++) {
			
			if (renderers[i].sortingLayerName == "Object") {
				
				m_ChildSpriteRenderers [index] = renderers[i];
				// The base order is kept apart, so the per-frame value replaces the order instead
				// of piling up on it.
				m_ChildSpriteRendererOrders [index] = renderers[i].sortingOrder;
				index ++;
			}
		}
		System.Array.Resize<SpriteRenderer>(ref m_ChildSpriteRenderers , index);
		System.Array.Resize<int>(ref m_ChildSpriteRendererOrders , index);
	}

	void LateUpdate()
	{       
		// Example: y 0.8 with offset -0.3 gives 0.5, so -50. A part with base order 3 gets -47.
		int sortingOrder = (int)((transform.position.y + positionOffsetY) * -100);

		for (int i = 0; i < m_ChildSpriteRenderers.Length; i++)
		{
			m_ChildSpriteRenderers[i].sortingOrder = sortingOrder + m_ChildSpriteRendererOrders[i];
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Vector3 position = transform.position;
		position.y += positionOffsetY;
		Gizmos.DrawSphere(position, 0.13f);
	}
}
