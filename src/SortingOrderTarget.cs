/*
 * Keeps this sprite's sorting order a fixed offset from a target renderer's order, recomputed
 * every Update. SetTargetSpriteRenderer has to be called before the first Update, because the
 * target starts null and Update reads it.
 */
using UnityEngine;

public class SortingOrderTarget : MonoBehaviour {
	//////////////////////////////////////////////////////////////////////////////////////
	// private //////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	SpriteRenderer m_SpriteRenderer;
	SpriteRenderer m_TargetSpriteRenderer;

	public int offsetSortingOrder;

	//////////////////////////////////////////////////////////////////////////////////////
	// public functions  ////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////////
	void Awake() {
		m_SpriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void SetTargetSpriteRenderer(SpriteRenderer targetSpriteRenderer) {
		m_TargetSpriteRenderer = targetSpriteRenderer;
	}

	void Update() {
		// Example: a target order of 120 with an offset of 1 gives 121, just in front; an offset
		// of -1 gives 119.
		m_SpriteRenderer.sortingOrder = m_TargetSpriteRenderer.sortingOrder + offsetSortingOrder;
	}
}
