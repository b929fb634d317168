/*
 * Draws a gauge by scaling the gauge and its back light vertically to gage divided by maxGage.
 */
using UnityEngine;

public class SecondaryWeaponGagePanel : MonoBehaviour, ISecondaryWeaponGagePanel
{
	public RectTransform gageRectTransform;

	public RectTransform gageBackLightRectTransform;

	private float m_MaxGage = 10f;

	private float m_Gage = 10f;

	public float maxGage
	{
		get
		{
			return m_MaxGage;
		}
		set
		{
			m_MaxGage = value;
		}
	}

	public float gage
	{
		get
		{
			return m_Gage;
		}
		// Negative values clamp to 0. The setter does not redraw, so SetGageBar must be called
		// after gage changes.
		set
		{
			m_Gage = value;
			if (m_Gage < 0f)
			{
				m_Gage = 0f;
			}
		}
	}

	public void Init()
	{
		m_Gage = m_MaxGage;
		base.gameObject.SetActive(true);
	}

	public void SetGageBar()
	{
		// Example: gage 4 of 10 gives a y scale of 0.4. Both transforms take the gauge's x and z
		// scale.
		Vector3 localScale = gageRectTransform.localScale;
		localScale.y = m_Gage / m_MaxGage;
		gageRectTransform.localScale = localScale;
		gageBackLightRectTransform.localScale = localScale;
	}

	/// <summary>
	/// A hidden gauge is only half transparent, not invisible.
	/// </summary>
	public void Show(bool show)
	{
		base.GetComponent<CanvasGroup>().alpha = ((!show) ? 0.5f : 1f);
	}
}
