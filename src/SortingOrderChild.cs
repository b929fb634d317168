/*
 * Each frame, sets the sorting order of this object's sprite renderers on the "Object" layer from
 * its world y, so objects lower on screen draw in front. The object's own renderer gets -100 × y,
 * truncated to an int. Every other collected renderer gets that value plus
 * childSortingOrderOffset. Renderers are gathered once in Awake, inactive ones included, so
 * children added later are not updated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;


public class SortingOrderChild : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////////////////
	// private //////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	SpriteRenderer[] m_ChildSpriteRendererArray;

	public int childSortingOrderOffset;

	SpriteRenderer m_SelfSpriteRenderer;


	//////////////////////////////////////////////////////////////////////////////////////
	// public functions  ////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		m_SelfSpriteRenderer = GetComponent<SpriteRenderer>();

		SpriteRenderer[] srcList = GetComponentsInChildren<SpriteRenderer>(true);
		List<SpriteRenderer> dst = new List<SpriteRenderer>();
		for (int i = 0; i < srcList.Length; i++) {
			if (srcList [i].sortingLayerName == "Object") {
				dst.Add(srcList [i]);
			}
		}

		m_ChildSpriteRendererArray = dst.ToArray();
	}

	void Update()
	{       
		// The cast truncates toward zero. Example: y = 1.234 gives -123, and y = -2.5 gives 250.
		int sortingOrder = (int) (transform.position.y * -100 );

		for (int i = 0; i < m_ChildSpriteRendererArray.Length; i++)
		{
			if (m_SelfSpriteRenderer == m_ChildSpriteRendererArray[i]) {
				
				m_ChildSpriteRendererArray[i].sortingOrder = sortingOrder;
			} else {
				
				m_ChildSpriteRendererArray[i].sortingOrder = sortingOrder + childSortingOrderOffset;
			}
		}
	}
}
