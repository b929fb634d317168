/*
 * Keeps a flame-thrower gauge between 0 and maxGage and scales the bar and its back light
 * vertically by the filled fraction.
 */
using UnityEngine;

public class FlameThrowerBar : MonoBehaviour {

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

		// The setter neither clamps the value nor redraws the bar.
		set
		{
			m_Gage = value;
		}
	}

	void OnEnable()
	{
		Init();
	}

	/// <summary>
	/// Only the value is refilled; the bar is redrawn by the next SetGageBar, DecreaseGage or
	/// IncreaseGage call.
	/// </summary>
	public void Init()
	{
		m_Gage = m_MaxGage;
	}

	public void DecreaseGage(float value)
	{
		m_Gage -= value;

		if (m_Gage < 0f)
		{
			m_Gage = 0f;
		}

		SetGageBar();
	}

	public void IncreaseGage(float value)
	{
		m_Gage += value;

		if (m_Gage > m_MaxGage)
		{
			m_Gage = m_MaxGage;
		}

		SetGageBar();
	}

	public void SetGageBar()
	{
		var sizeDelta = gageRectTransform.localScale;
		// Fraction of the maximum: a gage of 2.5 out of 10 gives a y scale of 0.25. x and z keep
		// the gauge's current scale, and the back light copies it as well.
		sizeDelta.y = m_Gage / m_MaxGage;
		gageRectTransform.localScale = sizeDelta;
		gageBackLightRectTransform.localScale = sizeDelta;
	}
}
